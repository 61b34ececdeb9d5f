/// <summary>
/// The coins bar that fills up to the random skin cost (NewCoinsBarUIControllerV3).
/// </summary>
public interface CoinsBarUI
{
	int CurrentCoinsCount { get; }
	void Init();
	bool IsActive();
	void StartUpdate();
	void UpdateCoins();
	void UpdateCoinsValue(int totalCoins);
	bool IsFull();
	void PlayFullAnimation();
}
