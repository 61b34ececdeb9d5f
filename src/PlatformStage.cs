/*
 * A Stage that hands its continue, start-position, can-continue, difficulty and block calls to a
 * StageScaloni component on the same object. It also pushes its own jump distance and jump time
 * onto each spawned player's ScaloniMovementController.
 */
using UnityEngine;

public class PlatformStage : Stage {

    private StageScaloni stageController;

    public float jumpDistance = 1f;
    public float jumpTime = 0.15f;

    protected override void Awake() {
        base.Awake();
        // Awake has to run before any forwarded call, or stageController is still null.
        stageController = GetComponent<StageScaloni>();
    }

    public override void OnPlayerSpawned(PlayerInstanceController playerInstance) {
        base.OnPlayerSpawned(playerInstance);

        var mov = playerInstance.GetComponent<ScaloniMovementController>();
        mov.jumpDistance = jumpDistance;
        mov.jumpTime = jumpTime;
    }

    public override void ContinueGame() {
        stageController.ContinueGame();
    }

    public override Vector3 GetPlayerStartPosition() {
        return stageController.GetPlayerStartPosition();
    }

    public override bool CanContinue() {
        return stageController.CanContinue();
    }

    public override void SetDifficulty(int difficulty) {
        stageController.SetDifficulty(difficulty);
    }
    public override void SetBlock(int block) {
        stageController.SetBlock(block);
    }
}
