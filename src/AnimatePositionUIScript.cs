using UnityEngine;

public class AnimatePositionUIScript : MonoBehaviour
{
	float time = 0.2f;
	public AnimatePositionType showMovement;
	public AnimatePositionType hideMovement;
	public float delay;
	RectTransform rectTransform;
	Vector3 defaultPosition;

	//if object is incative while its show animation will wait until you active him

	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();

	}

	void OnEnable()
	{
		Show();
	}

	void OnDisable()
	{
		// Stops the show tween and puts the element back at rest, so the next Show reads its rest
		// position.
		LeanTween.cancel(rectTransform.gameObject);
		rectTransform.position = defaultPosition;
		Hide();
	}


	protected virtual void Show()
	{
		defaultPosition = rectTransform.position;
		// Snap off-screen before tweening so the element isn't seen at rest during the delay.
		rectTransform.position = GetHiddenPosition();
		LeanTween.moveX(rectTransform.gameObject, defaultPosition.x, time).setFrom(GetHiddenPosition().x).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
	}


	protected virtual void Hide()
	{
	}


	Vector3 GetHiddenPosition()
	{
		// Centre sits half a width left of x zero, so the element starts just past the left edge.
		return new Vector3(-rectTransform.rect.width / 2, defaultPosition.y, defaultPosition.z);
	}

}
