using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds in-run coins and floats a "+N" text up from where they were won.
/// </summary>
public class RewardAnimationScript : MonoBehaviour
{
	static RewardAnimationScript instance;

	public Text text;
	public float time = 0.8f;
	public float speed = 1f;

	float life;

	void Awake()
	{
		instance = this;
		text.enabled = false;
	}

	/// <summary>
	/// The amount already carries the coins multiplier; multiplied marks it in the text.
	/// </summary>
	public static void GiveReward(int amount, Vector3 position, bool multiplied)
	{
		GameStateManager.Instance.GetGameInfo().CurrentGameCoins += amount;
		if (instance == null)
			return;
		instance.transform.position = position;
		instance.text.text = "+" + amount + (multiplied ? " x" + GameStateManager.Instance.GetCoinsMultiplier() : "");
		instance.text.enabled = true;
		instance.life = instance.time;
	}

	void Update()
	{
		if (life <= 0f)
			return;
		float dt = TimeController.Instance.DeltaTime;
		life -= dt;
		transform.position += Vector3.up * speed * dt;
		text.enabled = life > 0f;
	}
}
