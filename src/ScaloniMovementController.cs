/*
 * Makes the player hop upward in fixed jumps and fall back onto ground platforms. Jump moves the
 * object up by jumpDistance with a LeanTween tween, and the tween's completion calls StartToFall.
 * After delayToFall, StartToFall turns on an added StraightMov2 that moves the object down at
 * fallSpeed. Landing on a Ground-layer trigger while falling snaps the player onto the collider's
 * top, resets the jump state, notifies the platform's tile and may chain a buffered or automatic
 * jump. The movie clip sequences, trail particles and jump particles follow these states.
 */
using UnityEngine;

public class ScaloniMovementController : MonoBehaviour {

	public GAF.Core.GAFMovieClip movieClip;

	Vector3 direction = Vector3.up;

	public float jumpDistance = 15f;
	public float jumpTime = .3f;
	public LeanTweenType jumpEaseType = LeanTweenType.easeInQuad;
	public LeanTweenType fallEaseType = LeanTweenType.easeInQuart;

	public float fallSpeed = 5f;
	public float delayToFall = .05f;

	StraightMov2 straightMov;
	BoxCollider2D myCollider;
	public bool isOnFloor = true;
	bool falling;
	[System.NonSerialized]
	public bool godMode = false;
	[System.NonSerialized]
	public bool flappyBirdMode = false;
	[System.NonSerialized]
	public bool destroyCurrentPlatformOnJump;
	[System.NonSerialized]
	public PlatformScript currentPlatform;

	public float jumpMultiplier = 1f;

	public GameObject jumpParticlePrefab;
	public Vector3 jumpParticleOffset;
	public ParticleSystem jumpParticleSystem;

	[System.NonSerialized]
	public float delayToAllowMovement;

	float maxTouchYPosition;
	bool isDisabled;
	bool init;

	/// <summary>
	/// Reset to 0 on landing; in the air, doubleJump allows a jump while this is at most 1, which
	/// gives one ground jump plus one air jump.
	/// </summary>
	private int jumpCount = 0;
    public bool doubleJump = false;

    public bool autoJumpOnFloor = false;

    private float lastJumpRequestTime; // used for jump buffering
    
    [System.NonSerialized]
	public Animator skinAnimator;

	public ParticleSystem trail;
	public Material trailMaterial;
	ParticleSystem[] trailParticles;

	[System.NonSerialized]
	public PrefabScaloniSliderInstance sliderItem;

    void Awake() {
		Init();
	}

	public void Init() {
		if (init)
			return;
		
		init = true;

		// Clicks in the top 17.5% of the screen are not read as jumps, for example anything above
		// y 891 on a screen 1080 pixels high.
		maxTouchYPosition = Screen.height * .825f;
		myCollider = GetComponent<BoxCollider2D>();
		if (movieClip != null) {
			movieClip.on_stop_play += AnimationEnded;
		}

		straightMov = gameObject.AddComponent<StraightMov2>();
		straightMov.speed = fallSpeed;
		straightMov.direction = direction * -1f;
		straightMov.updateMode = UpdateMode.FIXED_UPDATE;
		straightMov.moving = false;

		straightMov.moving = true;
		isOnFloor = false;
		falling = true;

		trailParticles = trail.GetComponentsInChildren<ParticleSystem>();
		DisableTrail();
	}

	public void ConfigureSkinInstance(Skin skin, GameObject skinInstance) {
		if (movieClip != null) {
			movieClip.on_stop_play -= AnimationEnded;
		}

		movieClip = skinInstance.GetComponentInChildren<GAF.Core.GAFMovieClip>();

		if (movieClip != null) {
			movieClip.on_stop_play += AnimationEnded;
		}

		skinAnimator = skinInstance.GetComponentInChildren<Animator>();

		trailMaterial.SetTexture("_MainTex", skin.whiteSprite.texture);
	}

	public void AnimationEnded(GAFInternal.Core.IGAFMovieClip obj) {
		if (isDisabled) {
			return;
		}

		if (movieClip != null) {
			// Idle and Up loop by restarting, Bounce goes back to Idle, and Air and Down pause
			// where they stop.
			if (movieClip.currentSequence.name == "Idle") {
				movieClip.setSequence("Idle", true);
			}
			else if (movieClip.currentSequence.name == "Bounce") {
				movieClip.setSequence("Idle", true);
			}
			else if (movieClip.currentSequence.name == "Up") {
				movieClip.setSequence("Up", true);
			}
			else if (movieClip.currentSequence.name == "Air") {
				movieClip.pause();
			}
			else if (movieClip.currentSequence.name == "Down") {
				movieClip.pause();
			}
		}
	}

	void Update() {
		if (TimeController.Instance.Paused || isDisabled) {
			return;
		}

		if (delayToAllowMovement > 0f) {
			delayToAllowMovement -= TimeController.Instance.DeltaTime;
			return;
		}
		
		DoMovement();

		if (jumpParticleSystem != null)
			jumpParticleSystem.enableEmission = !isOnFloor && !falling;
	}

	void DoMovement() {
		// && binds tighter than ||, so the height limit applies only to the mouse click and not to
		// the Z or up arrow keys.
		if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < maxTouchYPosition || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.UpArrow)) {
			Jump();
		}
	}

	public void Fly() {
    }

	public void Jump() {
        if (delayToAllowMovement > 0f) {
            return;
        }

        lastJumpRequestTime = Time.time; // Store the time of the last jump request

		if (!isOnFloor && !flappyBirdMode) {
            if (!doubleJump || jumpCount > 1) {
                return;
            }
		}

		jumpCount++;
		isOnFloor = false;
		falling = false;

		DarkTonic.MasterAudio.MasterAudio.PlaySound("jump");

		if (movieClip != null) {
			movieClip.setSequence("Up", true);
		}

		if (skinAnimator != null) {
			skinAnimator.Play("Default");
		}

		transform.SetParent(null);
		straightMov.moving = false;

		// Cancels every tween on this object, such as a running jump, a pending fall delay or a
		// center move, so only the new jump drives it.
		LeanTween.cancel(gameObject);
		// Example: jumpDistance 15, jumpTime 0.3 and jumpMultiplier 2 move the player 30 units up
		// over 0.6 seconds.
		LeanTween.move(gameObject, gameObject.transform.position + direction * jumpDistance * jumpMultiplier, jumpTime * jumpMultiplier).setOnComplete((object obj) => {
			var mov = (ScaloniMovementController)obj;

			mov.StartToFall();
		}).setOnCompleteParam(this).setEase(jumpEaseType);

		if (currentPlatform != null) {
			currentPlatform.OnPlayerLeavesPlatform(gameObject);
		}

		if (destroyCurrentPlatformOnJump && currentPlatform != null) {
			PoolManager2.ReturnToPoolOrDestroy(currentPlatform.gameObject);
			currentPlatform = null;
			destroyCurrentPlatformOnJump = false;
		}

		if (jumpParticlePrefab != null) {
			var p = PoolManager2.Spawn(jumpParticlePrefab);
            var pos = transform.position;
            pos += jumpParticleOffset;
            p.transform.position = pos;
		}

        // invalidate the jump requests
        lastJumpRequestTime = float.MinValue;
    }

    public void StartToFall() {
		falling = true;
		if (delayToFall > 0f) {
			if (movieClip != null) {
				movieClip.setSequence("Down", true);
			}

			// The Down sequence is already set above, so the pose changes at the top of the jump
			// while the fall itself waits for delayToFall.
			LeanTween.delayedCall(gameObject, delayToFall, (object obj) => {
				var mov = (ScaloniMovementController)obj;

				mov.Fall();
			}).setOnCompleteParam(this);
		}
		else {
			Fall();
		}
	}

	void Fall() {
		if (movieClip != null) {
			movieClip.setSequence("Down", true);
		}

		straightMov.moving = true;
		falling = true;
	}

	private void OnTriggerEnter2D(Collider2D collisionInfo) {
		if (godMode) {
			return;
		}

		// Obstacles cut a jump short by cancelling the tween and starting the fall; a grounded
		// player ignores them.
		if (collisionInfo.gameObject.layer == LayerMask.NameToLayer("Obstacles")) {
			if (isOnFloor == false) {
				LeanTween.cancel(gameObject);
				StartToFall();
			}

			return;
		}

		// Ground only counts while falling, so a rising jump passes up through platforms.
		if (isOnFloor || falling == false) {
			return;
		}

		if (collisionInfo.gameObject.layer != LayerMask.NameToLayer("Ground")) {
			return;
		}

		// Puts the collider's bottom on the platform top: a top at 4 with offset.y 0.2 and size.y
		// 1 gives y = 4 - 0.2 + 0.5 = 4.3.
		float floorY = collisionInfo.bounds.max.y - myCollider.offset.y + myCollider.size.y / 2f;

		SetOnFloor();

		Vector3 newPos = transform.position;
		newPos.y = floorY;
		gameObject.transform.position = newPos;

		ZoiTileScript reference = null;
		// The tile comes from a PlatformReference on the collider when there is one, otherwise
		// from the collider's parent.
		var tileRef = collisionInfo.gameObject.GetComponent<PlatformReference>();

		if (tileRef != null) {
			reference = tileRef.reference;
		}
		else {
			reference = collisionInfo.gameObject.transform.parent.GetComponent<ZoiTileScript>();
		}

        

        if (reference != null) {
			reference.OnPlayerJumpOn(gameObject);
		}
        // Jump buffering: a jump pressed less than 0.25 seconds before landing is carried out now,
        // and Jump resets the request time so it fires once.
        if (!isDisabled && (Time.time - lastJumpRequestTime) < 0.25f) {
            Jump();
        }
    }

	void SetOnFloor() {

		// Bounce plays only when this is reached while falling, not when Disable calls it in
		// another state.
		if (falling && skinAnimator != null) {
			skinAnimator.Play("Bounce", -1, 0f);
		}

		isOnFloor = true;
		falling = false;
		jumpCount = 0;

		
		LeanTween.cancel(gameObject);
		straightMov.moving = false;

		if (movieClip != null) {
			movieClip.setSequence("Idle", true);
		}

        if (autoJumpOnFloor && !isDisabled) {
            Jump();
        }
	}

	public void Disable() {
		isDisabled = true;
		// Forces a grounded state; autoJumpOnFloor cannot fire here because isDisabled is already
		// set.
		SetOnFloor();
	}

	public void Enable() {
		isDisabled = false;
	}

	/// <summary>
	/// Ends the move started by MoveToPlatformCenter: movement is re-enabled, the trail stops and,
	/// if requested, the white fade is reverted.
	/// </summary>
	void HandleMoveToCenterCompleted(object obj) {
		var mov = (ScaloniMovementController)obj;
		mov.isDisabled = false;

		DisableTrail();

		if (fadeFromWhite) {
			sliderItem.RevertWhiteFade(0.9f, 0.25f);
		}
	}

	bool fadeFromWhite;

	public void MoveToPlatformCenter(bool fadeFromWhite) {
		this.fadeFromWhite = fadeFromWhite;
		isDisabled = true;

		EnableTrail();

		float dist = Mathf.Abs(transform.localPosition.x);
		// The duration grows with distance, so a player 2 units off center takes 0.6 seconds to
		// reach it.
		float time = dist * .3f;

		LeanTween.moveLocalX(gameObject, 0f, time).setOnComplete(HandleMoveToCenterCompleted).setOnCompleteParam(this).setEase(LeanTweenType.easeInOutQuad);
        lastJumpRequestTime = 0;
		if (fadeFromWhite) {
			sliderItem.FadeSkin(.5f, .9f, 0f);
		}
	}

	void EnableTrail() {
		foreach (var p in trailParticles) {
			SetEmission(p, true);
		}
	}

	void SetEmission(ParticleSystem particles, bool emission) {
		var emissionModule = particles.emission;
		emissionModule.enabled = emission;
	}

	void DisableTrail() {
		foreach (var p in trailParticles) {
			SetEmission(p, false);
		}
	}
}
