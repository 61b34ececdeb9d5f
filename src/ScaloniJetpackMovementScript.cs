/*
 * Drives a jetpack flight on top of StraightMov2. Each movement step adds thrust to a running
 * speed, clamps the result, eases it toward zero over maxFlyingTime and hands it to the base
 * movement. Arrow keys or touches on either side of the screen shift the player sideways, kept
 * within the middle 80% of the viewport. Activate resets the flight and notifies
 * JetpackController, and Deactivate pauses movement once flight time passes rocketDuration.
 */
using UnityEngine;

public class ScaloniJetpackMovementScript : StraightMov2 {
	public float jetpackSpeed = 5f;
	public float maxSpeed = 7f;
	public float minSpeed = -7f;
    public float sideSpeed = 1f;
	/// <summary>
	/// Private and fixed at 10 seconds; it ends a flight in ApplyMovement and is passed to
	/// JetpackController on Activate.
	/// </summary>
	private float rocketDuration = 10f;
    public LeanTweenType stopEaseType = LeanTweenType.easeInBack;

    private float currentSpeed;

	public float maxFlyingTime;
	float currentFlyingTime;
    protected override void Awake() {
        base.Awake();

        cam = CameraController.Instance.cam;
    }

    public GAF.Core.GAFMovieClip movieClip;

    public void ConfigureSkinInstance(GameObject skinInstance) {
        if (movieClip != null) {
            // The old clip is unsubscribed first so that AnimationEnded stays attached only to the
            // current skin's clip.
            movieClip.on_stop_play -= AnimationEnded;
        }

        movieClip = skinInstance.GetComponentInChildren<GAF.Core.GAFMovieClip>();

        if (movieClip != null) {
            movieClip.on_stop_play += AnimationEnded;
        }
    }

    public void AnimationEnded(GAFInternal.Core.IGAFMovieClip obj) {
        if (paused) {
            return;
        }

        movieClip.gotoAndStop(movieClip.currentSequence.endFrame);
    }

    void RestrictToBounds() {
        var screenPos = cam.WorldToViewportPoint(transform.position);

        if (screenPos.x < 0.1f) {
            screenPos.x = 0.1f;
            var worldPos = cam.ViewportToWorldPoint(screenPos);
            worldPos.z = transform.position.z;
            transform.position = worldPos;
        }
        else if (screenPos.x > 0.9f) {
            screenPos.x = 0.9f;
            var worldPos = cam.ViewportToWorldPoint(screenPos);
            worldPos.z = transform.position.z;
            transform.position = worldPos;
        }
    }

    Vector3 GetSideInput() {
        var touchPos = cam.ScreenToViewportPoint(Input.mousePosition);
        bool touch = Input.GetMouseButton(0);

        Vector3 sideMovement = Vector3.zero;
        // Touches in the central band between 0.45 and 0.55 of the viewport width give no sideways
        // movement.
        if (Input.GetKey(KeyCode.LeftArrow) || (touch && touchPos.x < .45f)) {
            sideMovement = Vector3.left;
        }
        else if (Input.GetKey(KeyCode.RightArrow) || (touch && touchPos.x > .55f)) {
            sideMovement = Vector3.right;
        }

        return sideMovement;
    }

    protected virtual void ApplySideMovement(float deltaTime) {
        var sideInput = GetSideInput();
        
        transform.position += sideInput * sideSpeed * deltaTime;

        RestrictToBounds();
    }

    protected override void ApplyMovement(float pSpeed, float deltaTime) {
		// jetpackSpeed is added on every step, so currentSpeed keeps growing; only the combined
		// speed below is clamped.
		currentSpeed += jetpackSpeed;
		currentFlyingTime += deltaTime;
		if (maxFlyingTime <= 0f || currentFlyingTime < maxFlyingTime) {
			var speed = currentSpeed + pSpeed;

			if (speed > maxSpeed)
				speed = maxSpeed;
			else if (speed < minSpeed)
				speed = minSpeed;

			if (maxFlyingTime > 0f) {
				// Example: with maxFlyingTime 2 and 1 second flown, the ease runs at t = 0.5 from
				// the clamped speed toward 0.
				speed = Utils.EaseValue(speed, 0f, currentFlyingTime / maxFlyingTime, stopEaseType);
			}

			
			base.ApplyMovement(speed, deltaTime);
		}

        ApplySideMovement(deltaTime);

        if (rocketDuration > 0f) {
            if (currentFlyingTime > rocketDuration) {
                Deactivate();
            }
        }
	}

    public void Deactivate() {
        paused = true;
        JetpackController.Instance.Deactivate();
    }

    public void Activate() {
        paused = false;
        currentFlyingTime = 0f;
        currentSpeed = 0f;
        
        if (movieClip != null) {
            movieClip.setSequence("Up", true);
        }

        JetpackController.Instance.Activate(rocketDuration);
    }
}
