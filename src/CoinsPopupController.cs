using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pays coins into the total and shows them for showTime seconds, then runs onCompleted.
/// </summary>
public class CoinsPopupController : MonoBehaviour
{
	public Text coinsText;
	public float showTime = 1.5f;

	/// <summary>
	/// save and allowMultiplier as in GameStateManager.AddCoins. With giftSkin a random gift skin may
	/// come too, at SkinsManager's gift chance.
	/// </summary>
	public void GiveCoins(int amount, GameResourceItemId source, Action onCompleted, bool giftSkin, bool save, bool allowMultiplier)
	{
		int coins = allowMultiplier ? amount * GameStateManager.Instance.GetCoinsMultiplier() : amount;
		GameStateManager.Instance.AddCoins(amount, save, allowMultiplier);
		AnalyticsManager.CoinsGained(coins, GameResourceItemType.Reward, source);
		bool skin = giftSkin && UnityEngine.Random.value < SkinsManager.Instance.UnlockSkinRandomProbability();
		coinsText.text = "+" + coins;
		gameObject.SetActive(true);
		LeanTween.delayedCall(gameObject, showTime, () => {
			gameObject.SetActive(false);
			if (skin)
				SkinMenuUIController.Instance.UnlockRandomSkin(true);
			if (onCompleted != null)
				onCompleted();
		});
	}
}
