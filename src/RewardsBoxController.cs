/*
 * A hittable box that pays out one reward per hit and explodes after a hit count set by its level
 * number. A player collision or the 1 key calls Hit, which allows at most one hit per 0.1 seconds
 * and plays the Hit animation. An animation event then checks the counter and fires EventOnExplode
 * once.
 */
using UnityEngine;

public class RewardsBoxController : MonoBehaviour {

    private Animator animator;
    int playerLayer;
    public ParticleSystem hitParticles;
    float delay;

    public TextMesh[] texts;

    int minHits = 5;
    int hitsPerLevel = 3;
    int remainingHits = 10;

    public System.Action EventOnExplode;

    void Awake() {
        animator = GetComponent<Animator>();
        playerLayer = LayerMask.NameToLayer("Player");
    }

    public void Init(int number) {
        for (int i = 0; i < texts.Length; i++) {
            var text = texts[i];
            text.text = number.ToString();
        }

        // Example: level 3 needs 5 + 3 * 2 = 11 hits.
        remainingHits = minHits + hitsPerLevel * (number - 1);
    }

    void Hit() {
        if (delay > 0f)
            return;

        delay = .1f;

        animator.Play("Hit", -1, 0f);
        hitParticles.time = 0f;
        hitParticles.Emit(7);

        RewardAnimationScript.GiveReward(1, transform.position, false);
        remainingHits--;
    }

    void Update () {
        if (delay > 0f)
            delay -= TimeController.Instance.DeltaTime;

        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            Hit();
        }

    }

    void OnTriggerEnter2D(Collider2D collisionInfo) {
        HandleCollision(collisionInfo);
    }

    void HandleCollision(Collider2D collisionInfo) {
        if (collisionInfo.transform.gameObject.layer == playerLayer) {
            Hit();
        }
    }

    public void OnHitAnimationEvent() {
        if (remainingHits == 0) {
            Explode();
            // Setting the counter to -1 keeps later animation events from exploding the box again.
            remainingHits = -1;
        }
    }

    void Explode() {
        CameraController.Instance.Flash(.75f, .5f);

        if (EventOnExplode != null) {
            EventOnExplode();
        }
    }
}
