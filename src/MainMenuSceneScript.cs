/*
 * Runs the main menu. On start it loads the game scene additively while holding activation,
 * optionally initializes Facebook and logs into the social service, then activates the scene,
 * disables its camera and plays the logo, sounds and music. A player logged in to Facebook gets a
 * tap-to-start prompt. Others see menu buttons; hiding them raises a "hide" animation event that
 * starts the game. Starting flashes a transition, re-enables the camera, switches the game state
 * to PLAYING on a first play or to the skins menu otherwise, and unloads the menu scene. The
 * loading and starting flags make Update ignore taps until loading ends and after a start.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuSceneScript : MonoBehaviour {

    public string sceneToLoad = string.Empty;
    public AccelerometerCameraMovement accelerometer;

    public Text loadingUI;
    public Text tapToStartUI;
    private bool loading = false;
    private bool tapToStart = false;
    private bool starting = false;

    private string currentScene;
    public Animator logoAnimator;
    public Animator menuUIAnimator;
    private AnimationEvents menuAnimationEvents;
    public Image background;
    private Camera cam;

    public bool IsLoading
    {
        get
        {
            return this.loading;
        }
    }

    private void Awake()
    {
        loadingUI.gameObject.SetActive(false);
        tapToStartUI.gameObject.SetActive(false);
        currentScene = SceneManager.GetActiveScene().name;
        // Set in Awake, before Start begins the additive load of the game scene.
        GameStateManager.AUTO_START = false;
        Constants.INITIAL_GAMESTATE = GameStateType.PLAYING;

        menuAnimationEvents = menuUIAnimator.GetComponent<AnimationEvents>();
        // The "hide" event, raised by the HideButtons animation, is the only route from the
        // buttons to StartGame.
        menuAnimationEvents.EventAnimation += HandleMenuAnimationEvent;

        ServicesManager.Init();
    }

    private void Start()
    {
        Load();
    }

    private void Update()
    {
        if (loading || starting)
        {
            return;
        }

        // A tap only counts after the logged-in branch of LoadSceneCo sets tapToStart; starting
        // then blocks further taps.
        if (Input.GetMouseButtonDown(0) && tapToStart)
        {
            starting = true;
            MasterAudio.PlaySound("game_start_sound");
            FadePlaylistToVolume(0f, 1.25f);
            StartGame();
        }
    }

    private void Load()
    {
        loading = true;
        StartCoroutine(LoadSceneCo());
    }

    private IEnumerator LoadSceneCo()
    {
        loadingUI.gameObject.SetActive(true);
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
        // Activation is held back until the Facebook and social login steps have run.
        async.allowSceneActivation = false;

        if (GameStatePrefs.FacebookLogin) {
            yield return StartCoroutine(FacebookManager.Instance.InitializationCoroutine());
        }

        if (GameStatePrefs.SocialLogin) {
            ServicesManager.Login();
        }

        async.allowSceneActivation = true;
        // Yields until the additive load finishes activating.
        while (!async.isDone)
        {
            yield return async;
        }
        // Keeps the camera that is Camera.main after the load, disabled until StartGame's
        // transition re-enables it.
        cam = Camera.main;
        cam.enabled = false;
        // Waits one frame before starting the flash.
        yield return null;
        ((TransitionFlashUIController)TransitionsController.Instance.FlashTransition).Flash();
        logoAnimator.Play("Loop");
        MasterAudio.PlaySound("game_start_logo");
        MasterAudio.PlaySound("game_start_voice");
        MasterAudio.StartPlaylist("PlaylistControllerMainMenu", "MainMenuMusic");
        loadingUI.gameObject.SetActive(false);
        // Logged-in players get the tap prompt after 1 s; otherwise the buttons appear after 0.5
        // s. Both clear loading only when their delay fires.
        if (FacebookManager.Instance.IsLoggedIn())
        {
            LeanTween.delayedCall(gameObject, 1f, (obj) => {
                tapToStart = true;
                loading = false;
                tapToStartUI.gameObject.SetActive(true);
            });
        } else
        {
            LeanTween.delayedCall(gameObject, 0.5f, (obj) => {
                menuUIAnimator.Play("ShowButtons");
                loading = false;
            });
        }

        AnalyticsManager.ScreenVisited(GameScreen.MainMenu);
        NotificationManager.CheckPushNotificationCallback();
    }

    public void Skip()
    {
        // Plays the hide animation; the resulting "hide" event calls StartGame.
        CloseMenuAndStartGame();
    }

    public void ConnectToFacebook()
    {
        StartCoroutine(FacebookLoginCoroutine());
    }

    private void CloseMenuAndStartGame()
    {
        MasterAudio.PlaySound("game_start_sound");
        menuUIAnimator.Play("HideButtons");
        FadePlaylistToVolume(0f, 1.25f);
    }

    private void StartGame()
    {
        TransitionsController.Instance.FlashTransition.Show((Transition t) => {
            cam.enabled = true;
            if (GameStatePrefs.IsFirstPlay())
            {
                GameStateManager.Instance.ChangeStateTo(GameStateType.PLAYING, true);
            } else
            {
                GameStateManager.Instance.ChangeStateTo(GameStateType.SKINS_MENU, true);
            }
            SceneManager.UnloadSceneAsync(currentScene);
        }, 0.5f);
    }

    private void HandleMenuAnimationEvent(string eventName)
    {
        if (eventName == "hide")
        {
            StartGame();
        }
    }

    private IEnumerator FacebookLoginCoroutine()
    {
        LoadingScreenUIController.Instance.Show(true);
        AnalyticsManager.FacebookConnectClick(GameScreen.MainMenu);
        yield return StartCoroutine(FacebookManager.Instance.InitializationCoroutine());
        if (FacebookManager.Instance.IsLoggedIn())
        {
            AnalyticsManager.FacebookConnectCompleted(GameScreen.MainMenu);
            // Only a successful login closes the menu; otherwise the loading screen is hidden and
            // the buttons stay.
            LeanTween.delayedCall(gameObject, 0.3f, CloseMenuAndStartGame);
        }
        LoadingScreenUIController.Instance.Hide(true);
    }

    private void FadePlaylistToVolume(float volume, float time)
    {
        MasterAudio.FadePlaylistToVolume("PlaylistControllerMainMenu", volume, time);
    }
}
