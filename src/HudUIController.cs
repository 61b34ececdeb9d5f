using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-run HUD, shown while PLAYING: score, stage, combo bar and multiplier, bonus boxes, the next
/// rival to beat and the pause button. The continue menu shows it without the pause button.
/// </summary>
public class HudUIController : MenuUIController
{
	public static HudUIController Instance { get; private set; }

	public Text scoreText;
	public Text stageText;
	public Text multiplierText;
	public Image bar;
	public HUDBonusBoxesScript bonusBoxes;
	public LivesScoresUIController livesScores;
	public PauseUIController pauseUI;
	public GameObject pauseButton;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		Init();
	}

	public override void Init()
	{
		gameState = GameStateType.PLAYING;
		base.Init();
	}

	public override void OnGameStatePlay(GameStateType type)
	{
		base.OnGameStatePlay(type);
		bonusBoxes.Init();
		livesScores.Init();
		livesScores.ShowView();
		pauseButton.SetActive(true);
		Show(false);
	}

	public override void OnGameStateStop(GameStateType type)
	{
		base.OnGameStateStop(type);
		livesScores.HideView();
		Hide(false);
	}

	public void ShowContinueHud()
	{
		pauseButton.SetActive(false);
		Show(false);
	}

	public void OnPartySeparatorReached()
	{
		livesScores.ShowView();
	}

	public void UpdateScoreMultiplier(int multiplier)
	{
		multiplierText.text = "x" + multiplier;
	}

	/// <summary>
	/// The multiplier shows only while a combo runs.
	/// </summary>
	public void UpdateBarProgress(float progress, bool comboActive)
	{
		bar.fillAmount = progress;
		multiplierText.gameObject.SetActive(comboActive);
	}

	public void OnPauseButtonClick()
	{
		pauseUI.Show();
	}

	void Update()
	{
		scoreText.text = GameStateManager.Instance.GetGameInfo().Score.ToString();
		bonusBoxes.UpdateBoxes();
	}
}
