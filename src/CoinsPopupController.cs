using System;
using UnityEngine;

/// <summary>
/// Pays coins into the total and shows itself for showTime seconds, then runs onCompleted.
/// </summary>
public class CoinsPopupController : MonoBehaviour
{
	public float showTime = 1.5f;

	/// <summary>
	/// save and allowMultiplier go to GameStateManager.AddCoins. With giftSkin, a random gift skin
	/// may come too, with SkinsManager's gift probability; the skins menu then unlocks it.
	/// </summary>
	public void GiveCoins(int amount, GameResourceItemId source, Action onCompleted, bool giftSkin, bool save, bool allowMultiplier)
	{
		GameStateManager manager = GameStateManager.Instance;
		// Read first: it also ends an expired multiplier before AddCoins applies it.
		int multiplier = allowMultiplier ? manager.GetCoinsMultiplier() : 1;
		manager.AddCoins(amount, save, allowMultiplier);
		AnalyticsManager.CoinsGained(amount * multiplier, GameResourceItemType.Reward, source);

		bool unlockSkin = giftSkin && UnityEngine.Random.value < SkinsManager.Instance.UnlockSkinRandomProbability();
		gameObject.SetActive(true);
		LeanTween.delayedCall(gameObject, showTime, () => {
			gameObject.SetActive(false);
			if (unlockSkin)
				SkinMenuUIController.Instance.UnlockRandomSkin(true);
			if (onCompleted != null)
				onCompleted();
		});
	}
}
