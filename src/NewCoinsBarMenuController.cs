/*
 * Drives the skin coin bar popup after coins are won. AnimateCoinsWon picks one of three paths: a
 * full popup where the counter and coin animation run together, a small on-top update for gains
 * under 50 that still leave the bar short of the unlock cost, or no animation when there is
 * nothing new. When counting ends, the bar either turns into the claim state or closes, and the
 * completion callback is fired once from OnHideCompleted. Init must run first, since it fetches
 * the bar, the animator and the game info used by every other method.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class NewCoinsBarMenuController : MonoBehaviour {

	#region Members

	private Animator animator;

	public GameObject barObject;
	private CoinsBarUI bar;

	private Action completedCallback;
	private Action<int> updateCallback;

	private GameStateInfo gameInfo;

	public event Action EventOnClosed;

	public CanvasGroup buttons;

	public Image glowFull;
	public Image glowNormal;

	public NewCoinsBarCoinsController coinsController;

	/// <summary>
	/// True only after ShowMenu; it decides whether a finished count closes the menu with an
	/// animation or completes at once.
	/// </summary>
	private bool showing = false;

	#endregion

	#region Init

	public void Init() {

		if (bar == null) {
			bar = barObject.GetComponent<CoinsBarUI>();
		}

		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		// The animator is reset to Default only while the bar reports itself active.
		if (IsActive()) {

			animator.Play("Default");

			showing = false;
		}

		gameInfo = GameStateManager.Instance.GetGameInfo();

		bar.Init();

		bar.UpdateCoins();

		glowFull.gameObject.SetActive(false);
		glowNormal.gameObject.SetActive(false);
	}

	public void UpdateCoins() {
		bar.UpdateCoins();
	}

	#endregion

	#region Show & hide

	public void ShowMenu() {

		animator.Play("Show");
		// Advances the animator a little so the Show state is applied right away instead of on the
		// next frame.
		animator.Update(0.01f);

		showing = true;
	}

	public bool IsActive() {
		return bar.IsActive();
	}

	public void ShowOnTop() {

		animator.Play("ShowOnTop");

		showing = false;
	}

	public void CloseMenu() {

		animator.Play("CloseMenu");

		// The normal glow fades out along with the close animation.
		FinishAnimation();

		showing = false;
	}

	public void HideUI() {
		animator.Play("HideUI");

		showing = false;
	}

	public void SetHidden() {
		// Starting at normalized time 1 jumps straight to the end pose of the claim hide.
		animator.Play("HideOnClaim", -1, 1f);
		showing = false;
	}

	public void OnShowCompleted() {
	}

	public void OnHideCompleted() {

		// The completion callback is cleared after it runs, so a second hide completion does not
		// repeat it.
		OnCompletedCallback();

		glowFull.gameObject.SetActive(false);
		coinsController.OnHide();

		if (EventOnClosed != null) {
			EventOnClosed();
		}
	}

	public void OnHideOnClaimCompleted() {
		glowFull.gameObject.SetActive(false);
		coinsController.OnHide();
	}

	#endregion

    private void StartAnimation(int fromCoins, int toCoins, bool playSoundAtEnd) {

        bar.StartUpdate();

        glowNormal.gameObject.SetActive(true);
        NewCoinsBarUIControllerV3.FadeImage(glowNormal, 0, 1, 0.5f, 1);

        // Percentages are clamped to 1, even when total coins exceed the unlock price; the counter
        // still runs to the total.
        float startPercentage = Mathf.Min(1, (float)fromCoins / Constants.UNLOCK_SKIN_RANDOM_COST);
        float finalPercentage = Mathf.Min(1, (float)toCoins / Constants.UNLOCK_SKIN_RANDOM_COST);

        float barCoinsInitialDelay = 0.5f;
        float barCoinsDelay = 1.3f;
        float barCoinsStartDelay = 1f;

        float time = Utils.GetAnimateCoinsWonTime(fromCoins, toCoins);

        coinsController.ShowAndMove(time, startPercentage, finalPercentage, barCoinsInitialDelay, barCoinsStartDelay);
        // The counter starts after 1.8 seconds (1.3 plus 0.5), while the bar coins start after 0.5
        // seconds.
        StartCoroutine(Utils.AnimateCoinsWonCoroutine(fromCoins, toCoins, UpdateCoinsDelegate, UpdateCoinsAnimationCompleted, barCoinsDelay + barCoinsInitialDelay, false));
    }

    private void FinishAnimation() {

		if (glowNormal.color.a > 0) {
			NewCoinsBarUIControllerV3.FadeImage(glowNormal, glowNormal.color.a, 0, 0.33f, 0);
		}
	}

	public bool AnimateCoinsWon(int currentCoinsCount, Action<int> updateCallback, Action completedCallback) { 
		
		// The bar count starts at -1 before its first update, so a fresh bar always counts as
		// behind the total.
		if(currentCoinsCount < gameInfo.TotalCoins || bar.CurrentCoinsCount < gameInfo.TotalCoins){

			// Small gains that cannot fill the bar are counted up in the on-top view without the
			// update callback, and the method returns false.
			if (gameInfo.TotalCoins - bar.CurrentCoinsCount < 50 && gameInfo.TotalCoins < Constants.UNLOCK_SKIN_RANDOM_COST) {

				this.completedCallback = completedCallback;
				this.updateCallback = null;

				this.ShowOnTop();

				StartCoroutine(Utils.AnimateCoinsWonCoroutine(bar.CurrentCoinsCount, gameInfo.TotalCoins, UpdateCoinsDelegate, UpdateCoinsAnimationCompleted, 0.5f, true));

                return false;
			}

			this.completedCallback = completedCallback;
			this.updateCallback = updateCallback;

			ShowMenu();

			StartAnimation(bar.CurrentCoinsCount, gameInfo.TotalCoins, false);

			// True is returned only when the full popup is shown and counting.
			return true;

		}else{
			AnimateCoinsWonOnTop(completedCallback);
            return false;
		}
	}

	private void AnimateCoinsWonOnTop(Action completedCallback) {

		this.completedCallback = completedCallback;

		// Nothing new to count, so completion runs at once; the on-top view is shown only if the
		// bar is not full.
		UpdateCoinsAnimationCompleted();

		if (!bar.IsFull()) {
			ShowOnTop();
		}
	}

	#region Animate bar & Claim

	private void UpdateCoinsAnimationCompleted() {

		bar.UpdateCoins();

		// A full bar turns into the claim state and the menu stays open; otherwise an open menu
		// closes after 0.33 seconds, and a menu that is not showing completes straight away.
		if(bar.IsFull()){
			ShowClaim();
		}else if (showing) {
			LeanTween.delayedCall(gameObject, 0.33f, (obj) => {
				NewCoinsBarMenuController menu = (NewCoinsBarMenuController)obj;
				menu.CloseMenu();
			}).setOnCompleteParam(this);
		} else {
			OnHideCompleted();
		}
	}

	private void ShowClaim() {

		MasterAudio.PlaySound("skin_bar_claim_sound");

		bar.PlayFullAnimation();

		glowFull.gameObject.SetActive(true);
		glowNormal.gameObject.SetActive(false);

		FlashUIController.Instance.Flash();

		// Restarts the claim loop from its first frame, then brings the claim button in after 0.33
		// seconds.
		animator.Play("ClaimLoop", -1, 0);

		ShowClaimButton(0.33f);
	}

	private void OnCompletedCallback() {

		if (completedCallback != null) {
			completedCallback();
		}
		completedCallback = null;
	}

	private void ShowClaimButton(float delay) {

		buttons.interactable = false;
		// The button block starts 120 units low and non-interactable; halfway through the tween it
		// is at -60 with alpha 0.5.
		buttons.transform.localPosition = Vector3.up * -120;

		LeanTween.value(buttons.gameObject, (float val, object obj) => {

			CanvasGroup canvasGroup = (CanvasGroup)obj;

			canvasGroup.alpha = val;
			canvasGroup.transform.localPosition = Vector3.up * -120 * (1 - val);

		}, 0, 1, 0.4f).setOnUpdateParam(buttons).setOnComplete((obj) => {

			CanvasGroup canvasGroup = (CanvasGroup)obj;

			// It becomes clickable only after the tween ends, so it cannot be pressed while still
			// moving.
			canvasGroup.interactable = true;
			canvasGroup.transform.localPosition = Vector3.zero;

		}).setOnCompleteParam(buttons).setDelay(delay).setEase(LeanTweenType.easeOutQuad);
	}

    #endregion

    private void UpdateCoinsDelegate(int i) {

        if (updateCallback != null) {
            updateCallback(i);
        }

        // The update callback runs before the bar is redrawn with the same value.
        bar.UpdateCoinsValue(i);
    }

    #region UI actions

    public void OnClaimButtonClick() {

		// Clicking disables the buttons at once, so repeated clicks do not request the unlock more
		// than once.
		buttons.interactable = false;

		FlashUIController.Instance.Flash();

		SkinMenuUIController.Instance.OnUnlockRandomSkinClick();
	}

	#endregion

	void Update() {
		// Debug

		if (Input.GetKeyDown(KeyCode.Q)) {
			// Q and W show and close the menu by hand.
			ShowMenu();
		}

		if (Input.GetKeyDown(KeyCode.W)) {
			CloseMenu();
		}
	}
}
