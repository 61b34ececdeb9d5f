/*
 * Component on each spawned player that wires the movement, jetpack, health and collision
 * components together and manages the visible skin model. Awake must fetch movementController
 * before ChangeSkin runs, because skin setup configures it, and movement Init runs only after the
 * skin is attached. It listens to SkinsManager's skin-change event for its whole lifetime and
 * unsubscribes on destroy. Jetpack activation swaps control between the movement and jetpack
 * scripts and toggles god mode on both movement and collisions.
 */
using UnityEngine;

public class PlayerInstanceController : MonoBehaviour {

    /// <summary>
    /// Set by PlayerController right after instantiation; NonSerialized keeps it out of serialized
    /// prefab data.
    /// </summary>
    [System.NonSerialized]
    public PlayerController playerController;

    private HealthScript health;    
    private ScaloniMovementController movementController;
    private ScaloniJetpackMovementScript jetpackController;
    public PlayerCollisionsHandler playerCollisionsHandler;

    public Transform modelContainer;
    public Shader defaultShader;
    public Shader hueShader;
    private GameObject skinInstance;

	void Awake()
	{
		health = gameObject.GetComponent<HealthScript>();
		movementController = gameObject.GetComponent<ScaloniMovementController>();
		jetpackController = gameObject.GetComponent<ScaloniJetpackMovementScript>();
		// A handler assigned in the inspector takes precedence; otherwise the one on this object
		// is used.
		if(playerCollisionsHandler == null) playerCollisionsHandler = gameObject.GetComponent<PlayerCollisionsHandler>();

        ChangeSkin(SkinsManager.Instance.GetSelectedSkin());
        SkinsManager.Instance.EventChangeSkin += ChangeSkin;

		Stage currentStage = StageController.Instance.CurrentStage;
		// The current stage is notified only if one exists.
		if(currentStage != null) currentStage.OnPlayerSpawned(this);

        movementController.Init();
	}

	public void DisableMovement()
	{
		movementController.Disable();
	}

	public void EnableMovement()
	{
		movementController.Enable();
	}

    public void ActivateJetpack()
    {
        playerCollisionsHandler.godMode = true;
        movementController.godMode = true;
        movementController.Disable();
        jetpackController.enabled = true;
        jetpackController.Activate();
    }

	public void DeactivateJetpack()
	{
		playerCollisionsHandler.godMode = false;
        movementController.godMode = false;
        movementController.Enable();
        jetpackController.enabled = false;
		jetpackController.Deactivate();
        // After normal movement is restored, the player jumps and the game info's BonusBoxes
        // counter is zeroed.
        movementController.Jump();
        GameStateManager.Instance.GetGameInfo().BonusBoxes = 0;
	}

    public void UpdateStageData()
    {
    }

	void OnDestroy () 
	{
		// Resets the global time scale whenever a player instance is destroyed.
		Time.timeScale = 1;

	    if (SkinsManager.Instance != null) SkinsManager.Instance.EventChangeSkin -= ChangeSkin;
	}

	public void DestroyPlayer()
	{
		DestroyPlayer(true, true);
	}

	public void DestroyPlayer(bool explode, bool playVoice)
	{
		// HealthScript handles removal when present; otherwise the GameObject is destroyed
		// directly, and Unity's overloaded null check skips a component that is already destroyed.
		if(health != null) health.Destroy(explode);
		else if(this != null) Destroy(gameObject);

		// The explosion sound plays only when explode is true, whichever branch removed the
		// object.
		if(explode) AudioController.Instance.PlayExplosionSound(Enums.ExplosionType.PLAYER, playVoice);
	}

	public void DisablePlayer()
	{
		if(health != null) health.active = false;
	}

	public void EnablePlayer()
	{
		if(health != null) health.active = true;
	}

    public void StageClear()
    {
    }

    private void OnCompleteStageClearCo()
    {
    }

    public void ChangeSkin(Skin skin)
    {

        // The previous model returns to the pool before a new one is spawned, so this method
        // leaves at most one skin model under modelContainer.
        if (skinInstance != null)
        {
            PoolManager2.ReturnToPoolOrDestroy(skinInstance);
            skinInstance = null;
        }

        // A skin with no prefab leaves the container empty, but its material is still reset below.
        GameObject skinPrefab = skin.GetPrefab();

        if (skinPrefab != null)
        {
            skinInstance = PoolManager2.Spawn(skinPrefab);

            skinInstance.transform.SetParent(modelContainer);
            skinInstance.transform.localPosition = Vector3.zero;

            movementController.ConfigureSkinInstance(skin, skinInstance);
			jetpackController.ConfigureSkinInstance(skinInstance);
                        
            var slider = skinInstance.GetComponent<PrefabScaloniSliderInstance>();

            // The slider component starts disabled, receives the shaders and skin material, and is
            // then handed to movement.
            if (slider != null)
            {
                slider.enabled = false;

                slider.defaultShader = defaultShader;
                slider.hueShader = hueShader;
                slider.skinMaterial = skin.skinMaterial;
                movementController.sliderItem = slider;
            }
        }

        // Disable the custom color multiplier on the skin - Just in case
        skin.skinMaterial.SetColor("_CustomColorMultiplier", Color.white);
    }

    public void PillPowerup(bool enable)
    {
        movementController.flappyBirdMode = enable;
    }

    public void ResetPowers()
    {
        movementController.flappyBirdMode = false;
    }
        
    public void DelayToAllowMovement(float delay)
    {
        movementController.delayToAllowMovement = delay;
    }

    public void Jump()
    {
        movementController.Jump();
    }

}
