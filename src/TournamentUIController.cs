/*
 * Runs the tournament screen, which has a local leaderboard and a friends leaderboard behind two
 * tabs and tracks which one is current. Show builds the leaderboards on first use and keeps input
 * off until the show animation completes. It then picks a leaderboard with pending position
 * animations, local first, or else the current one. Hide also turns input off, and when the hide
 * animation completes both leaderboards are notified before EventOnClose is raised. A Facebook
 * login, from the connect button's coroutine or from the FacebookManager login event, reloads the
 * friends leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentUIController : MenuUIController {

	public GameObject leaderboardPrefab;
	public GameObject leaderboardsContainer;

	public Button localTabButton;
	public GameObject localTabSelector;

	public Button friendsTabButton;
	public GameObject friendsTabSelector;

	public LeaderboardViewUI friendsLeaderboard;
	public LeaderboardViewUI localLeaderboard;
	/// <summary>
	/// Null until the first Show. ShowLeaderboard compares against it to skip reselecting a tab,
	/// and the login coroutine clears it to force a redisplay.
	/// </summary>
	private LeaderboardViewUI currentLeaderboard = null;

	private bool          leaderboardsCreated = false;
	
	//--- Facebook
	public GameObject     buttonFbConnect;
	public GameObject     buttonFbInvites;
	public GameObject     fbConnectPanelPrefab;

	private GraphicRaycaster graphicRaycaster;

	//--
	// Eventos
	//--
	public event System.Action<TournamentUIController> EventOnClose;

	private TournamentManager tournamentManager;
	
	//--
	// Métodos unity
	//--
	private void Awake () {
		this.Init();
	}

	private void OnDestroy() {
		FacebookManager.Instance.EventLogin -= this.HandleFacebookLogin;
	}

	/// <summary>
	/// Runs InitLeaderboards first because tournamentManager may still be null. It then reloads the
	/// friends tournament, hides the empty-state content and skips position animations, so the new
	/// list appears already in place.
	/// </summary>
	private void HandleFacebookLogin() {
		this.InitLeaderboards();
		this.friendsLeaderboard.SetTournament(this.tournamentManager.GetFriendsTournament());
		this.friendsLeaderboard.SetEmptyContentVisible(false);
		this.friendsLeaderboard.SkipPositionAnimations();
	}
	
	public override void Init() {
		base.Init();
		// Removed first, so a repeated Init keeps a single handler; OnDestroy removes it.
		FacebookManager.Instance.EventLogin -= this.HandleFacebookLogin;
		FacebookManager.Instance.EventLogin += this.HandleFacebookLogin;
	}

	/// <summary>
	/// Reads each leaderboard's player position and matching icon, so both leaderboards must
	/// already exist.
	/// </summary>
	public TournamentButtonData GetTournamentButtonData() {
		var data = new TournamentButtonData();
		data.localPosition = this.localLeaderboard.GetPlayerPosition();
		data.localPositionIcon = this.localLeaderboard.GetPositionIcon(data.localPosition);
		data.friendsPosition = this.friendsLeaderboard.GetPlayerPosition();
		data.friendsPositionIcon = this.friendsLeaderboard.GetPositionIcon(data.friendsPosition);
		return data;
	}

	//--
	// Métodos propios
	//--
	public void InitLeaderboards() {
		if (this.tournamentManager == null) {
			this.tournamentManager = GameStateManager.Instance.GetTournamentManager();
		}
		if (!this.leaderboardsCreated) {
			this.CreateLeaderboards();
		}
	}

	/// <summary>
	/// The local leaderboard must already be assigned. The friends one is created from
	/// leaderboardPrefab under leaderboardsContainer when unassigned, with its position reset to
	/// zero and its scale to one. It starts inactive and uses fbConnectPanelPrefab as its
	/// empty-state content.
	/// </summary>
	private void CreateLeaderboards() {
		//--
		// Leaderboard local
		//--
		this.localLeaderboard.tournamentController = this;
		this.localLeaderboard.SetTournament(this.tournamentManager.GetLocalTournament(false));

		//--
		// Leaderboard de amigos
		//--
		if (this.friendsLeaderboard == null) {
			this.friendsLeaderboard = Instantiate(this.leaderboardPrefab).GetComponent<LeaderboardViewUI>();
			this.friendsLeaderboard.transform.SetParent(this.leaderboardsContainer.transform);
			this.friendsLeaderboard.transform.localPosition = Vector3.zero;
			this.friendsLeaderboard.transform.localScale = Vector3.one;
			this.friendsLeaderboard.name = "FriendsLeaderboard";
		}
		this.friendsLeaderboard.tournamentController = this;
		this.friendsLeaderboard.emptyLeaderboardPrefab = this.fbConnectPanelPrefab;
		this.friendsLeaderboard.SetTournament(this.tournamentManager.GetFriendsTournament());

		this.friendsLeaderboard.gameObject.SetActive(false);

		this.leaderboardsCreated = true;
	}

	public bool HasAnimationsToShow() {
		return (this.localLeaderboard.HasAnimationsToShow() || this.friendsLeaderboard.HasAnimationsToShow());
	}

	public override void Show(bool animate = true) {
		// Input stays off until OnShowAnimationCompleted, so the tabs cannot be pressed during the
		// animation.
		this.SetInputEnabled(false);
		
		if (!this.leaderboardsCreated) {
			this.InitLeaderboards();
		}

		this.UpdateFbButtons();

		base.Show(animate);

		if (this.currentLeaderboard == null) {
			this.currentLeaderboard = this.localLeaderboard;
		}
		this.friendsLeaderboard.SetEmptyContentVisible(!FacebookManager.Instance.IsLoggedIn());

		// forceShow makes ShowLeaderboard run even when the chosen leaderboard is already current.
		// Example: local has no animations and friends has some, so friends becomes current even
		// if local was selected last.
		if (this.localLeaderboard.HasAnimationsToShow()) {
			this.ShowLeaderboard(this.localLeaderboard, true, true);
		} else if (this.friendsLeaderboard.HasAnimationsToShow()) {
			this.ShowLeaderboard(this.friendsLeaderboard, true, true);
		} else {
			this.ShowCurrentLeaderboard(true);
		}
	}

	private void UpdateFbButtons() {
		var isLoggedIn = FacebookManager.Instance.IsLoggedIn();
		this.buttonFbConnect.SetActive(!isLoggedIn);
		this.buttonFbInvites.SetActive(isLoggedIn);
	}

	/// <summary>
	/// SpriteState is a struct, so it is copied, changed and assigned back; changing
	/// button.spriteState.disabledSprite directly does not compile.
	/// </summary>
	private void SetDisabledSprite(Button button, Sprite sprite) {
		var newSpriteState = button.spriteState;
		newSpriteState.disabledSprite = sprite;
		button.spriteState = newSpriteState;
	}

	/// <summary>
	/// The selected tab is made non-interactable and its disabled sprite set to its pressed sprite,
	/// so it looks held down; the other tab becomes interactable with its highlighted sprite as the
	/// disabled sprite. On the first showing, ShowContent is not called.
	/// </summary>
	private void ShowCurrentLeaderboard(bool isFirstTime = false) {
		//--
		// Local
		//--
		if (this.localLeaderboard == this.currentLeaderboard) {
			AnalyticsManager.ScreenVisited(GameScreen.TournamentLocal);
			this.localLeaderboard.RefreshPlayerInfo();
			this.localLeaderboard.Show();
			
			this.localTabButton.interactable = false;
			this.SetDisabledSprite(this.localTabButton, this.localTabButton.spriteState.pressedSprite);
			this.localTabSelector.SetActive(true);
		} else {
			this.localTabButton.interactable = true;
			this.SetDisabledSprite(this.localTabButton, this.localTabButton.spriteState.highlightedSprite);
			this.localTabSelector.SetActive(false);
		}

		//--
		// Friends
		//--
		if (this.friendsLeaderboard == this.currentLeaderboard) {
			AnalyticsManager.ScreenVisited(GameScreen.TournamentFriends);
			this.friendsLeaderboard.Show();

			this.friendsTabButton.interactable = false;
			this.SetDisabledSprite(this.friendsTabButton, this.friendsTabButton.spriteState.pressedSprite);
			this.friendsTabSelector.SetActive(true);
		} else {
			this.friendsTabButton.interactable = true;
			this.SetDisabledSprite(this.friendsTabButton, this.friendsTabButton.spriteState.highlightedSprite);
			this.friendsTabSelector.SetActive(false);
		}

		if (!isFirstTime) {
			this.currentLeaderboard.ShowContent();
		}
	}

	public void ShowCurrentLeaderboardContent() {
		this.currentLeaderboard.ShowContent();
	}
	public void ShowFriendsLeaderboard() {
		this.ShowLeaderboard(this.friendsLeaderboard);
	}
	
	public void ShowLocalLeaderboard() {
		this.ShowLeaderboard(this.localLeaderboard);
	}

	/// <summary>
	/// Without forceShow, selecting the current leaderboard does nothing. The previous leaderboard
	/// is hidden only when it differs, so a forced reshow never hides the one being shown.
	/// </summary>
	private void ShowLeaderboard(LeaderboardViewUI leaderboard, bool isFirstTime = false, bool forceShow = false) {
		if (this.currentLeaderboard == leaderboard && !forceShow) {
			return;
		}

		if (this.currentLeaderboard != null && this.currentLeaderboard != leaderboard) {
			this.currentLeaderboard.Hide();
		}

		this.currentLeaderboard = leaderboard;
		this.ShowCurrentLeaderboard(isFirstTime);
	}
	
	public override void Hide(bool animate = true) {
		this.SetInputEnabled(false);
		base.Hide(animate);
	}

	public void OnQuitButtonClick() {
		this.Hide();
	}
	public override void OnShowAnimationCompleted() {
		base.OnShowAnimationCompleted();
		this.SetInputEnabled(true);
	}

	public override void OnHideAnimationCompleted() {
		base.OnHideAnimationCompleted();
		if (this.friendsLeaderboard != null) {
			this.friendsLeaderboard.OnCloseParentView();
		}

		if (this.localLeaderboard != null) {
			this.localLeaderboard.OnCloseParentView();
		}
		if (this.EventOnClose != null) {
			this.EventOnClose(this);
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Alpha9)) {
			this.currentLeaderboard.TestReorder();
		}
	}

	public void OnFacebookConnectClick() {
		this.StartCoroutine(this.FacebookLoginCoroutine());
	}

	/// <summary>
	/// Waits for FacebookManager's initialization behind the loading screen. On a successful login,
	/// a current friends leaderboard is cleared so ShowLeaderboard does not return early, and no
	/// Hide is called. The buttons are updated and the loading screen is hidden whether or not the
	/// login succeeded.
	/// </summary>
	private IEnumerator FacebookLoginCoroutine() {
		SkinMenuUIController.Instance.loadinScreen.Show(true);
		AnalyticsManager.FacebookConnectClick(GameScreen.TournamentFriends);
		yield return StartCoroutine(FacebookManager.Instance.InitializationCoroutine());
		if (FacebookManager.Instance.IsLoggedIn()) {
			AnalyticsManager.FacebookConnectCompleted(GameScreen.TournamentFriends);
			if (this.currentLeaderboard == this.friendsLeaderboard) {
				this.currentLeaderboard = null;
			}
			this.ShowFriendsLeaderboard();
		}
		this.UpdateFbButtons();
		SkinMenuUIController.Instance.loadinScreen.Hide(true);
	}

	//--
	// Métodos de debug
	//--
	public void OnRestartLocalTournamentClick() {
		// The duration check reads the current leaderboard's tournament, but the timeout always
		// goes to the local leaderboard.
		if (this.currentLeaderboard.GetTournament().hasDuration) {
			this.localLeaderboard.Timeout();
		}
	}

	public void OnTestReorderClick() {
		if (this.currentLeaderboard.GetTournament().hasDuration) {
			this.currentLeaderboard.TestReorder();
		}
	}

	/// <summary>
	/// The raycaster is looked up once and cached. Both the raycaster and the inherited canvasGroup
	/// are switched so that clicks are blocked.
	/// </summary>
	public void SetInputEnabled(bool enabled) {
		if (this.graphicRaycaster == null) {
			this.graphicRaycaster = GetComponent<GraphicRaycaster>();
		}
		this.graphicRaycaster.enabled = enabled;
		this.canvasGroup.interactable = enabled;
	}
}
