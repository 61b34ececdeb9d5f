/*
 * Moves the transform back and forth along direction each LateUpdate, from its start point out to
 * +maxMovement, then to -maxMovement, and back again. The step each frame is speed times delta
 * time times speedMultiplier. Start can convert speed and maxMovement from viewport to world units
 * and can randomly flip the direction, then calls Init, which holds the motion for delay seconds.
 * The object halts while TimeController is paused unless useRealtime is set, in which case it uses
 * real delta time.
 */
using UnityEngine;

public class FloatingMov : MonoBehaviour
{

    public bool stopped;
    public float delay;
    private float currentDelay;

    private float currentMovement;

    public bool relativeToViewport;

    public Camera cam;

    public bool useRealtime = false;
    public bool randomDirection = false;

    public Vector3 direction = new Vector3(0, 1, 0);

    public float maxMovement = 0.2f;
    public float speed = 1;

    private bool up = true;

    [System.NonSerialized]
    public float speedMultiplier = 1.1f;

    public void Resume()
    {
        stopped = false;
        // The cycle restarts from the current position, which becomes the new centre of the
        // oscillation.
        currentMovement = 0;
        up = true;
    }

    public void Stop()
    {
        stopped = true;
    }

    public void Init()
    {
        currentDelay = delay;

        if (delay > 0)
        {
            stopped = true;
        }
    }

    // Use this for initialization
    void Start()
    {

        if (relativeToViewport)
        {
            if (cam == null)
            {
                cam = Camera.main;
            }

            Vector3 center = cam.ViewportToWorldPoint(Vector3.zero);

            // Each value becomes the world-space length of the viewport vector direction times the
            // value, measured from the viewport origin. Example: direction (0,1,0) with speed 1
            // gives the world height of the whole view per second.
            speed = (cam.ViewportToWorldPoint(direction * speed) - center).magnitude;
            maxMovement = (cam.ViewportToWorldPoint(direction * maxMovement) - center).magnitude;
        }

        if (randomDirection)
        {
            // Half the time the direction is reversed.
            direction = direction * (Random.value > 0.5f ? -1 : 1);
        }
        Init();
    }

    // Update is called once per frame
    void LateUpdate()
    {

        if (TimeController.Instance.Paused && !useRealtime)
            return;

        float deltaTime = TimeController.Instance.DeltaTime;

        if (useRealtime)
        {
            deltaTime = TimeController.Instance.RealDeltaTime;
        }

        // The countdown runs only while stopped with delay left, so after Stop() with no delay
        // remaining the object stays stopped until Resume is called.
        if (stopped && currentDelay > 0)
        {
            currentDelay -= deltaTime;

            if (currentDelay <= 0)
            {

                currentDelay = 0;
                stopped = false;
            }
        }

        if (stopped)
            return;

        float update = speed * deltaTime * speedMultiplier;

        if (up)
        {
            // The step is clamped so the object lands exactly on +maxMovement and then turns.
            // Example: max 0.2, current 0.15 and step 0.1 give a step of 0.05, so current becomes
            // 0.2.
            if (update + currentMovement >= Mathf.Abs(maxMovement))
            {
                update = Mathf.Abs(maxMovement) - currentMovement;
                up = false;
            }

            currentMovement += update;
            transform.position += direction * update;
        }
        else
        {

            // Example: with current -0.15 and max 0.2, the step is clamped to 0.05, so current
            // ends at exactly -0.2 and the object turns back up.
            if ((currentMovement - update) <= (-1f * Mathf.Abs(maxMovement)))
            {
                update = Mathf.Abs(maxMovement) + currentMovement;
                up = true;
            }

            currentMovement -= update;
            transform.position += direction * update * -1;

        }
    }
}
