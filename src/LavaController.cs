/*
 * Controls a rising lava surface that a StraightMov2 moves, deciding when it moves, pauses and
 * jumps. Each new block or reached separator parks the lava at the separator's y plus
 * defaultYOffset, either instantly or with a 1.5 s tween, and stops it. The next landing higher
 * than any earlier one starts it rising again. If the lava trails a landing or an animated target
 * by more than maxYDistance, it is snapped up to exactly that distance. It pauses while the game
 * is not PLAYING or while it is hidden, and it stops when the player instance disappears.
 */
using UnityEngine;

public class LavaController : MonoBehaviour
{
    public StraightMov2 straightMov;
    public float defaultYOffset;
    public float maxYDistance = 1000;
    private GameStateInfo gameInfo;

    /// <summary>
    /// Starts at float.MinValue so that any first landing counts as higher; OnPlayerDeath resets it
    /// to the same value.
    /// </summary>
    private float lastPlatformYPosition = float.MinValue;
    private bool isActive = true;

    private Vector3 lastBasePosition;
    private Vector3 lastVisiblePosition;

    private void Awake()
    {
        if (straightMov == null)
        {
            straightMov = GetComponent<StraightMov2>();
        }
        straightMov.moving = false;
        gameInfo = GameStateManager.Instance.GetGameInfo();
    }

    public void OnStartBlock(Vector3 basePosition, bool isFirst, float lavaSpeed)
    {
        // A negative lavaSpeed keeps the current speed.
        if (lavaSpeed >= 0f) {
            straightMov.speed = lavaSpeed;
        }
        // The first block snaps the lava into place, and later blocks animate it.
        SetOnPosition(basePosition, !isFirst);
    }

    private void SetMaxPosition(Vector3 currentPosition)
    {
        // Puts the lava exactly maxYDistance below the given height, keeping its x and z.
        float lavaPosition = currentPosition.y - maxYDistance;
        Vector3 position = transform.position;
        position.y = lavaPosition;
        transform.position = position;
    }

    public void OnPlatformJumpedOn(Vector3 platformPosition)
    {
        // Only strictly higher landings count; landings at or below the last recorded height do
        // nothing.
        if (platformPosition.y <= lastPlatformYPosition)
        {//For some reason tiles are calling this, specially first tile. 
            return;
        }
        straightMov.moving = true;
        // For example, a landing at y 1500 with the lava at 300 and maxYDistance 1000 lifts the
        // lava to 500 before it resumes rising.
        if (platformPosition.y - transform.position.y > maxYDistance)
        {
            SetMaxPosition(platformPosition);
        }
        lastPlatformYPosition = platformPosition.y;
    }

    private void Update()
    {
        if (straightMov == null || gameInfo == null)
        {
            return;
        }
        straightMov.paused = !isActive || !(gameInfo.CurrentState == GameStateType.PLAYING);

        // A missing player instance while the lava rises is treated as a death, which stops the
        // motion and resets the landing height.
        if (straightMov.moving && PlayerController.Instance.GetPlayerInstance() == null)
        {
            OnPlayerDeath();
        }
    }

    public void SetOnLastBasePosition(bool animate) {
        SetOnPosition(lastBasePosition, animate);
    }

    public void SetOnPosition(Vector3 separatorPosition, bool animate = true) {
        lastBasePosition = separatorPosition;
        // Cancels any running tween first, so a new target does not compete with an older moveY on
        // the same object.
        LeanTween.cancel(gameObject);
        straightMov.moving = false;
        float finalPosition = separatorPosition.y + defaultYOffset;

        if (!animate)
        {
            Vector3 p = transform.position;
            p.y = finalPosition;
            transform.position = p;
        }
        else
        {
            // Before tweening, the lava is lifted to within maxYDistance of the separator, so the
            // animation covers at most that distance plus the offset.
            if (separatorPosition.y - transform.position.y > maxYDistance)
            {
                SetMaxPosition(separatorPosition);
            }
            LeanTween.moveY(gameObject, finalPosition, 1.5f).setEase(LeanTweenType.easeInOutSine);
        }
    }

    public void OnSeparatorReached(Vector3 separatorPosition, bool animateLavaMovement = true)
    {
        if (separatorPosition.y <= lastPlatformYPosition)
        {//For some reason tiles are calling this, specially first tile. 
            return;
        }
        OnPlatformJumpedOn(separatorPosition);
        // OnPlatformJumpedOn has just recorded the height and started the lava; SetOnPosition
        // stops it again, so the lava stays parked until a higher landing.
        SetOnPosition(separatorPosition, animateLavaMovement);
        lastPlatformYPosition = separatorPosition.y;
    }

    public void OnPlayerDeath()
    {
        LeanTween.cancel(gameObject);
        straightMov.moving = false;
        // Clearing the landing height lets the next landing restart the lava.
        lastPlatformYPosition = float.MinValue;
    }

    public void SetVisible(bool visible)
    {
        if (!visible)
        {
            lastVisiblePosition = transform.position;
            // Hides the lava by moving it far below the scene; isActive false also pauses its
            // movement in Update.
            transform.position = Vector3.down * 1000;
        } else
        {
            // Restores the position saved when the lava was hidden.
            transform.position = lastVisiblePosition;
        }
        isActive = visible;
    }
}
