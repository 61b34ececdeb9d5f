using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LivesScoresItemUIScript : MonoBehaviour {

	public Text scoreText;
	public Text nameText;
	public Image photoImage;
	public Mask photoMask;
	/// <summary>
	/// Fetched once from the mask's own GameObject in Configure, then reused on later calls.
	/// </summary>
	Image photoMaskImage;
	public Image photoFb;
	public Color defaultTextColor;
	public Color playerTextColor;

	PlayerData data;
	public PlayerData Data { get { return data;} }


	public Material flashMaterial;


	public void UpdateScore()
	{
		// Configure must run first, since it sets data.
		scoreText.text = data.remainingScore.ToString ();
	}

	Animator animator;

	public event System.Action<LivesScoresItemUIScript> EventHideCompleteCompleted;

	#region API
	public void Configure( PlayerData data )
	{

		// The Animator is looked up only here, so Configure must be called before Show, Complete
		// or Hide.
		if (animator == null) {
			animator = GetComponent<Animator> ();
		}
		this.data = data;

		UpdateScore ();
		nameText.text = data.userName;
		scoreText.color = data.isMe ? playerTextColor : defaultTextColor;
		nameText.color = data.isMe ? playerTextColor : defaultTextColor;

		// The mask, its image and the frame image are switched on together only for Facebook
		// players.
		photoMask.enabled = data.isFacebook;

		if (photoMaskImage == null) {
			photoMaskImage = photoMask.gameObject.GetComponent<Image>();
		}

		photoMaskImage.enabled = data.isFacebook;

		photoFb.enabled = data.isFacebook;

		// A null avatar keeps whatever sprite was shown before.
		if (data.avatar != null) {
			photoImage.sprite = data.avatar;
		}
	}

	public void Show()
	{
		// Show puts brightness back at 0.5, the value CompleteFlash ends on.
		flashMaterial.SetFloat ("_Brightness", 0.5f);



		animator.Play ("Show");
	}
	public void Complete()
	{
		
		animator.Play ("Complete");

		CompleteFlash ();

	}
	public void Hide()
	{
		animator.Play ("Hide");
	}

	[ContextMenu ("CompleteFlash")]
	public void CompleteFlash()
	{
		// Tweens _Brightness from 1 down to 0.5 over 0.2 seconds; this component is passed as the
		// update parameter and cast back inside the callback.
		LeanTween.value (gameObject, (float val, object obj) => 
		{
			LivesScoresItemUIScript script = (LivesScoresItemUIScript)obj;
			script.flashMaterial.SetFloat ("_Brightness", val);
		}, 1f, 0.5f, 0.2f).setOnUpdateParam (this);
	}
	#endregion


	#region callbacks
	public void OnHideCompleted()
	{
		// Raises the event with this item only when a handler is subscribed.
		if (EventHideCompleteCompleted != null) {
			EventHideCompleteCompleted.Invoke (this);
		}
	}
	#endregion

}
