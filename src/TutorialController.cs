/*
 * Runs at most one guided tutorial at a time over the UI. Activating one shows the block layer,
 * parents the pointing hand to the tutorial's hand position, fades the overlay in and raises the
 * tutorial's elements above the block layer. Deactivating reverses these steps and hides the whole
 * object. The completion flag for each tutorial is read lazily from GameStatePrefs and cached, and
 * EventShowTutorial and EventHideTutorial let other code react.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

	private static TutorialController _instance = null;
	public static TutorialController Instance {
		get {
			if (_instance == null) {
				GameObject gameObject = GameObject.FindGameObjectWithTag("Tutorial");
				if (gameObject != null) {
					_instance = gameObject.GetComponent<TutorialController>();
				}
			}
			return _instance;
		}
	}

	public TutorialScript     giftButtonTutorial;
	public TutorialScript     rouletteButtonTutorial;
	public TutorialScript     rouletteSpinTutorial;
	public GameObject         handInstance;
	public GameObject         blockLayer;

	private CanvasGroup canvasGroup;

	private TutorialScript currentTutorial;

	/// <summary>
	/// Null means the flag has not been read yet; the first get loads the stored value and caches
	/// it.
	/// </summary>
	private bool? isBuyRandomSkinCompleted;
	private bool? isGiftButtonCompleted;
	private bool? isRouletteButtonCompleted;
	private bool? isRouletteSpinCompleted;

	public event System.Action EventShowTutorial;
	public event System.Action EventHideTutorial;

	//--
	// Properties
	//--
	public bool IsGiftButtonActive {
		get { return this.currentTutorial == this.giftButtonTutorial; }
	}

	public bool IsRouletteButtonActive {
		get { return this.currentTutorial == this.rouletteButtonTutorial; }
	}

	public bool IsRouletteSpinActive {
		get { return this.currentTutorial == this.rouletteSpinTutorial; }
	}

	/// <summary>
	/// Setting true both caches and stores the flag; setting false changes only the cached value
	/// and leaves the stored flag as it was. The other three flags work the same way.
	/// </summary>
	public bool IsBuyRandomSkinCompleted {
		get {
			if (this.isBuyRandomSkinCompleted == null) {
				this.isBuyRandomSkinCompleted = GameStatePrefs.GetTutorialCompleted("BuyRandomSkin");
			}
			return this.isBuyRandomSkinCompleted.Value;
		}
		set {
			this.isBuyRandomSkinCompleted = value;
			if (value) {
				GameStatePrefs.SetTutorialCompleted("BuyRandomSkin", true);
			}
		}
	}
	public bool IsGiftButtonCompleted {
		get {
			if (this.isGiftButtonCompleted == null) {
				this.isGiftButtonCompleted = GameStatePrefs.GetTutorialCompleted("GiftButton");
			}
			return this.isGiftButtonCompleted.Value;
		}
		set {
			this.isGiftButtonCompleted = value;
			if (value) {
				GameStatePrefs.SetTutorialCompleted("GiftButton", true);
			}
		}
	}
	public bool IsRouletteButtonCompleted {
		get {
			if (this.isRouletteButtonCompleted == null) {
				this.isRouletteButtonCompleted = GameStatePrefs.GetTutorialCompleted("RouletteButton");
			}
			return this.isRouletteButtonCompleted.Value;
		}
		set {
			this.isRouletteButtonCompleted = value;
			if (value) {
				GameStatePrefs.SetTutorialCompleted("RouletteButton", true);
			}
		}
	}
	public bool IsRouletteSpinCompleted {
		get {
			if (this.isRouletteSpinCompleted == null) {
				this.isRouletteSpinCompleted = GameStatePrefs.GetTutorialCompleted("RouletteSpin");
			}
			return this.isRouletteSpinCompleted.Value;
		}
		set {
			this.isRouletteSpinCompleted = value;
			if (value) {
				GameStatePrefs.SetTutorialCompleted("RouletteSpin", true);
			}
		}
	}

	//--
	// Métodos unity
	//--
	void Awake () {
		// FindGameObjectWithTag only finds active objects, so the Instance lookup runs before the
		// object deactivates itself. When this object carries the Tutorial tag, the cached
		// reference then survives while it is inactive.
		this.canvasGroup = GetComponent<CanvasGroup>();
		this.handInstance.SetActive(false);
		this.blockLayer.SetActive(false);
		_ = TutorialController.Instance;
		this.gameObject.SetActive(false);
	}
	
	//--
	// Métodos públicos
	//--
	public void ActivateRouletteButtonTutorial() {
		this.ActivateTutorial(this.rouletteButtonTutorial);
	}

	public void ActivateRouletteSpinTutorial() {
		this.ActivateTutorial(this.rouletteSpinTutorial);
	}

	public void ActivateGiftButtonTutorial() {
		this.ActivateTutorial(this.giftButtonTutorial);
	}

	/// <summary>
	/// Does nothing when no tutorial is active. EventHideTutorial is raised after currentTutorial
	/// is cleared, so listeners already see IsTutorialActive as false.
	/// </summary>
	public void DeactivateTutorial() {
		if (this.currentTutorial == null) {
			return;
		}
		this.DeactivateTutorial(this.currentTutorial);
		this.currentTutorial = null;

		this.OnHideTutorial();
	}

	private void OnShowTutorial() {
		if (this.EventShowTutorial != null) {
			this.EventShowTutorial();
		}
	}

	private void OnHideTutorial() {
		if (this.EventHideTutorial != null) {
			this.EventHideTutorial();
		}
	}
	//--
	// Métodos privados
	//--
	private void ActivateTutorial(TutorialScript tutorial) {
		// A request made while another tutorial is active is ignored, not queued. The hand is
		// moved and shown only when the tutorial has a hand position.
		if (this.currentTutorial != null) {
			return;
		}
		this.gameObject.SetActive(true);
		if (tutorial.handPosition != null) {
			this.handInstance.transform.SetParent(tutorial.handPosition);
			this.handInstance.transform.localRotation = Quaternion.identity;
			this.handInstance.transform.localPosition = Vector3.zero;
			this.handInstance.transform.localScale = Vector3.one;
			this.handInstance.SetActive(true);
		}

		// LeanTween raises the alpha from 0 to 1 over 0.2 seconds after a 0.35 second delay.
		// Passing this as the update parameter lets the callback set the alpha without capturing
		// the controller. blocksRaycasts takes effect at once, so input is held even before the
		// fade shows.
		this.canvasGroup.alpha = 0;
		LeanTween.value(this.gameObject, (float alpha, object obj) => {
			var self = (TutorialController) obj;
			self.canvasGroup.alpha = alpha;
		}, 0, 1, 0.2f).setOnUpdateParam(this).setDelay(0.35f);
		this.canvasGroup.blocksRaycasts = true;
		tutorial.Activate();
		this.blockLayer.SetActive(true);

		this.currentTutorial = tutorial;
		this.OnShowTutorial();
	}

	private void DeactivateTutorial(TutorialScript tutorial) {
		this.canvasGroup.alpha = 0;
		this.canvasGroup.blocksRaycasts = false;
		// The hand goes back under this transform so it is not left parented to the tutorial's
		// objects.
		this.handInstance.transform.SetParent(this.transform);
		this.handInstance.SetActive(false);

		tutorial.Deactivate();
		this.blockLayer.SetActive(false);

		this.gameObject.SetActive(false);
	}


	//--
	// Métodos de utilidad
	//--
	public bool IsTutorialActive() {
		return this.currentTutorial != null;
	}
}
