using UnityEngine;

/// <summary>
/// Gives in-run coins won at a point of the stage. The amount already carries the coins multiplier
/// where the caller applies it; multiplied only marks that.
/// </summary>
public class RewardAnimationScript : MonoBehaviour
{
	public static void GiveReward(int amount, Vector3 position, bool multiplied)
	{
		GameStateManager.Instance.GetGameInfo().CurrentGameCoins += amount;
	}
}
