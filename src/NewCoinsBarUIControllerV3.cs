/*
 * Skin progress bar that shows the total coins against the random skin unlock cost.
 * UpdateCoinsValue sets the fill images, the remaining coins text and the full flag, and turns the
 * unlock button on or off. StartUpdate keeps a base fill at the old level and fades in a white
 * overlay while the value rises; UpdateCoins reads the final total from the game info and fades
 * the overlay out again. FadeImage is a shared alpha tween helper also used by the popup
 * controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewCoinsBarUIControllerV3 : BarUIController, CoinsBarUI {

	#region Members

	public Text randomSkinBarText;

    public Image barFill;
    public Image barFillWhite;
    public Image barFillBase;

	public Button randomSkinButton;
	public Animator randomSkinBarAnimator;

	private GameStateInfo gameInfo;
    /// <summary>
    /// Stays -1 until UpdateCoins first runs.
    /// </summary>
    private int currentCoinsCount = -1;

    private bool canUnlockSkin;

    public CanvasGroup canvasGroup;

	#endregion

	#region Init

	public void Init () {
		gameInfo = GameStateManager.Instance.GetGameInfo();
	}

    public bool IsActive() {
        return SkinsManager.Instance.CanUnlockSkinRandom();
    }

	#endregion

    bool isFull = false;
    bool prevRandomSkinButtonEnabled = true;

    public int CurrentCoinsCount { get { return currentCoinsCount; } }

    public void PlayFullAnimation() {
        randomSkinBarText.text = "GET IT NOW!";
        randomSkinBarAnimator.Play("Full");
    }

    public bool IsFull() {
        return isFull;
    }

	public void StartUpdate() {
		// The base fill keeps the level from before the count, so the overlay shows the gain.
		barFillBase.fillAmount = barFill.fillAmount;

		FadeBarWhite(barFillWhite.color.a, 1);
	}

	#region Skins bar update

	public void UpdateCoins () {

		currentCoinsCount = gameInfo.TotalCoins;

		UpdateCoinsValue(currentCoinsCount);

		// If the overlay is visible it is faded out; otherwise the base fill is brought up to the
		// current level.
		if (barFillWhite.color.a > 0) {
			FadeBarWhite(barFillWhite.color.a, 0);
		} else {
			barFillBase.fillAmount = barFill.fillAmount;
		}
	}

    #endregion

    public override void OnHide() {

    }

	public override void OnShowCompleted() {

		TryShowTutorialIfNeeded();
	}

	public void UpdateCoinsValue(int totalCoins) {

		if (Constants.UNLOCK_SKIN_RANDOM_COST > totalCoins) {

			// The bar is not full

            isFull = false;

            // With a cost of 100 and 40 coins this shows "60 TO GO" and a fill of 0.4; in the full
            // case the text is left alone until PlayFullAnimation changes it.
            randomSkinBarText.text = string.Format("{0} TO GO", Constants.UNLOCK_SKIN_RANDOM_COST - totalCoins);

            barFill.fillAmount = Mathf.Min(1, (float)totalCoins / Constants.UNLOCK_SKIN_RANDOM_COST);
            barFillWhite.fillAmount = barFill.fillAmount;

		} else {

            // The bar is full

            barFill.fillAmount = 1;
            barFillWhite.fillAmount = barFill.fillAmount;

            isFull = true;
		}

		UpdateRandomSkinButton(totalCoins);
	}

	#region Animations

	private void FadeBarWhite(float from, float to) {
		FadeImage(barFillWhite, from, to, 0.33f, 0);
	}

	public static void FadeImage(Image image, float from, float to, float time, float delay = 0) {

		image.color = new Color(image.color.r, image.color.g, image.color.b, from);

		// Cancelling every tween on the image's GameObject lets a new fade replace one still
		// running instead of fighting it.
		LeanTween.cancel(image.gameObject);

		LeanTween.value(image.gameObject, (float alpha, object obj) => {

			Image i = (Image)obj;

			i.color = new Color(i.color.r, i.color.g, i.color.b, alpha);

		}, from, to, time).setOnUpdateParam(image).setDelay(delay);
	}

	#endregion

	#region Check flags

	private void UpdateRandomSkinButton(int totalCoins) {

		// Random button visibility
		canUnlockSkin = Constants.UNLOCK_SKIN_RANDOM_COST <= totalCoins;
		// The button is usable exactly when the total reaches the cost; below it the bar animator
		// goes back to Default.
		randomSkinButton.interactable = canUnlockSkin;

        if (!canUnlockSkin) {
            randomSkinBarAnimator.Play("Default");
        }
		
	}

	private void TryShowTutorialIfNeeded() {

		if (!canUnlockSkin || !randomSkinButton.interactable) {
			return;
		}
	}

    #endregion

    #region UI actions

    public void OnButtonClick() {

	}

	#endregion

	void Update() {

		prevRandomSkinButtonEnabled = IsButtonInteractable();
	}

	private bool IsButtonInteractable() {
		return randomSkinButton.IsInteractable();
	}
}
