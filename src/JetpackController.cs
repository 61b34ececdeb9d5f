/*
 * Runs the timed jetpack phase: Activate hides the current stage, skips its current item, clears
 * earlier coins and starts the phase. While active, the content follows the camera, spawns pooled
 * coins above the view at shrinking intervals and adds one score point every half second.
 * Deactivate reverses this, resumes the stage just below the player at x 0 and returns spawned
 * coins to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class JetpackController : MonoBehaviour
{
	private static JetpackController _instance = null;
	public Camera cam;

	public GameObject content;

	bool isEnabled = false;
	float currentCoinDelay = 0;
	float maxCoinsDelay = 1.5f;
	float minCoinsDelay = 0.1f;


	 float rocketDuration;
	 float currentTime;

	float scoreDelay = 0.5f;
	float currentScoreDelay = 0;
	GameStateInfo gameInfo;

	public static JetpackController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<JetpackController>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		content.SetActive (isEnabled);
		gameInfo = GameStateManager.Instance.GetGameInfo();
	}

	float Intensity {
		get {
			// Fraction of the phase elapsed: 0 at activation, reaching 1 at the given duration.
			return currentTime/rocketDuration;
		}
	}

	void LateUpdate () 
	{
		if (!isEnabled) return;
		UpdatePosition ();	
		currentScoreDelay -= TimeController.Instance.DeltaTime;
		if (currentScoreDelay <= 0) {
			gameInfo.AddScore (1);
			currentScoreDelay = scoreDelay;
		}

	}

	void UpdatePosition () {
		var p = cam.transform.position;
		p.z = transform.position.z;
		transform.position = p;
	}

	// Update is called once per frame
	void Update () 
	{
		if (!isEnabled) return;
		currentTime += TimeController.Instance.DeltaTime;
		currentCoinDelay -= TimeController.Instance.DeltaTime;
		if (currentCoinDelay <= 0) {
			SpawnCoin ();
			// The random delay is scaled by 1 minus Intensity, floored at 0.3. At the start it is
			// 0.1–1.5 s, and from Intensity 0.7 onward it is 0.03–0.45 s.
			currentCoinDelay = Mathf.Max (1 - Intensity, 0.3f) * UnityEngine.Random.Range (minCoinsDelay, maxCoinsDelay);
		}
	}

	void SpawnCoin () {
		GameObject instance = PoolManager2.Spawn (Global.Instance.coinPrefab);
		instance.transform.SetParent(transform);
		// Viewport y 1.1 is just above the top edge, and x spans the middle 80% of the width.
		Vector3 point = new Vector3 (UnityEngine.Random.Range (0.1f, 0.9f), 1.1f, 0);
		Vector3 worldPoint = cam.ViewportToWorldPoint (point);
		worldPoint.z = 19;
		StraightMov2 mover = instance.GetComponent<StraightMov2>();
		mover.enabled = true;
		mover.paused = false;
		mover.moving = true;
		instance.transform.position = worldPoint;

		itemInstances.Add (instance);

	}
	public void Activate (float duration)
	{
		rocketDuration = duration;
		currentTime = 0;
		isEnabled = true;
		CameraController.Instance.Flash (0.3f, 0.5f);
		SetEnabled (true);
		GameStateManager.Instance.AddScore (1, null);
		StageController.Instance.CurrentStage.SkipCurrent ();
		currentCoinDelay = maxCoinsDelay * 0.5f;
		DestroyItemInstances ();
		UpdatePosition();
	}

	private List<GameObject> itemInstances = new List<GameObject> ();

	void DestroyItemInstances()
	{
		for (int i = 0;i < itemInstances.Count;i++)
		{
			GameObject go = itemInstances [i];
			// Coins that are already inactive or destroyed are skipped, and the list is cleared
			// either way.
			if (go != null && go.activeInHierarchy) {
				PoolManager2.ReturnToPoolOrDestroy (go);
			}
		}
		itemInstances.Clear ();
	}

	public void Deactivate () 
	{
		// Repeat calls do nothing, so the stage resumes only once per activation.
		if (!isEnabled) return;
		isEnabled = false;
		CameraController.Instance.Flash (0.3f, 0.5f);
		SetEnabled (false);
		Vector3 playerPos = PlayerController.Instance.GetPlayerInstance ().transform.position;
		playerPos.y -= 0.5f;
		playerPos.x = 0;
		StageController.Instance.CurrentStage.Resume (playerPos);
		PlayerController.Instance.GetPlayerInstance ().DeactivateJetpack ();
		DestroyItemInstances();

	}

	 void SetEnabled (bool enabled)
	{
		content.SetActive (enabled);
		StageController.Instance.CurrentStage.SetVisible (!enabled);
	}

}
