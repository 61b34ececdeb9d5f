using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
	/// <summary>
	/// A stand-in stage until the stage blocks come: one ground platform under the start point.
	/// </summary>
	static GameObject StagePrefab()
	{
		GameObject stage = Prefab("Stage");
		stage.AddComponent<Stage>();
		BoxCollider2D floor = Add<BoxCollider2D>(stage, "Floor");
		floor.isTrigger = true;
		floor.size = new Vector2(6f, 1f);
		floor.gameObject.layer = LayerMask.NameToLayer("Ground");
		floor.transform.localPosition = new Vector3(0f, -1.5f, 0f);
		return stage;
	}

	static GameObject PlayerPrefab()
	{
		GameObject player = Prefab("Player");
		player.layer = LayerMask.NameToLayer("Player");
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		player.AddComponent<BoxCollider2D>();
		ExplosionController explosion = player.AddComponent<ExplosionController>();
		explosion.explosionPrefab = Prefab("Explosion").transform;
		explosion.newDeathClipPrefab = Prefab("DeathClip");
		explosion.newDeathClipPrefab.AddComponent<Destroyer>();
		player.AddComponent<HealthScript>().explosion = explosion;
		player.AddComponent<ScaloniMovementController>();
		player.AddComponent<ScaloniJetpackMovementScript>().enabled = false;
		player.AddComponent<PlayerCollisionsHandler>();
		player.AddComponent<PlayerInstanceController>();
		return player;
	}

	static void Hud(GameObject canvas)
	{
		HudUIController hud = Menu<HudUIController>(canvas, "HUD", GameStateType.PLAYING);
		GameObject go = hud.gameObject;
		hud.scoreText = Label(go, "Score", "0");
		hud.stageText = Label(go, "Stage", "");
		hud.multiplierText = Label(go, "Multiplier", "");
		hud.bonusBoxes = Add<HUDBonusBoxesScript>(go, "BonusBoxes");
		hud.bonusBoxes.boxes = new[] { Add<Image>(hud.bonusBoxes.gameObject, "Box1"), Add<Image>(hud.bonusBoxes.gameObject, "Box2"), Add<Image>(hud.bonusBoxes.gameObject, "Box3") };
		hud.livesScores = Add<LivesScoresUIController>(go, "LivesScores");
		GameObject item = Prefab("LivesScoresItem");
		item.AddComponent<Animator>().Clip("Hide", 0.3f, ("OnHideCompleted", 0.3f, null));
		LivesScoresItemUIScript rival = item.AddComponent<LivesScoresItemUIScript>();
		rival.nameText = Label(item, "RivalName", "");
		rival.scoreText = Label(item, "RivalScore", "");
		hud.livesScores.scoreItemPrefab = item;
		PauseUIController pause = Add<PauseUIController>(canvas, "Pause");
		pause.gameObject.AddComponent<CanvasGroup>();
		pause.animator = pause.gameObject.AddComponent<Animator>();
		pause.pauseText = FloatingText(pause.gameObject, "PauseText", "PAUSE");
		pause.countdownText = Label(pause.gameObject, "Countdown", "");
		pause.gameObject.SetActive(false);
		hud.pauseUI = pause;
		hud.pauseButton = Button(go, "Pause", hud.OnPauseButtonClick).gameObject;
	}
}

/// <summary>
/// Stands in for a clip's curves on its children's active state: the clip's events name the child
/// to show or hide.
/// </summary>
class AnimatedChildren : MonoBehaviour
{
	void ShowChild(string child)
	{
		Child(child).SetActive(true);
	}

	void HideChild(string child)
	{
		Child(child).SetActive(false);
	}

	GameObject Child(string name)
	{
		foreach (Transform t in transform)
			if (t.name == name)
				return t.gameObject;
		return null;
	}
}
