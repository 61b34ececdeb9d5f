/*
 * A tile the player can land on. The first landing after Init scores one point and plays a
 * rising-pitch sound. Every landing raises EventOnPlayerJumpOn and bounces the container down and
 * back. DestroyPlatform raises EventOnDestroyed and returns the tile to the pool.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

public class ZoiTileScript : MonoBehaviour
{
	public Action<ZoiTileScript> EventOnPlayerJumpOn;
	public Action<ZoiTileScript> EventOnDestroyed;
	public bool giveScoreOnJump = true;
	public bool animateYOnJump = true;

	[NonSerialized]
	public bool playerJumpedOn = false;
	public SpriteRenderer mainSprite;
	public SpriteRenderer whiteSprite;
	public SpriteRenderer flashSprite;
	public GameObject death;
	public bool isSeparator;
    public GameObject container;
	/// <summary>
	/// Resting local y of the container, restored before a new bounce starts.
	/// </summary>
	private float lastYPosition;
    /// <summary>
    /// Id of the running bounce tween, or -1 when no bounce is running.
    /// </summary>
    private int yMovementTweenId = -1;

    public virtual float GetHeight()
    {
	    return mainSprite.bounds.size.y;
    }

    public virtual float GetWidth()
    {
	    return mainSprite.bounds.size.x;
    }

    protected virtual void Awake()
    {
        // Without an assigned container, the tile's own object bounces.
        if (container == null)
        {
            container = gameObject;
        }
        lastYPosition = container.transform.localPosition.y;
    }

    public virtual void Init(int direction)
	{
		playerJumpedOn = false;
	}

	public virtual void OnPlayerJumpOn(GameObject player)
	{
		if (!playerJumpedOn && giveScoreOnJump)
        {
            GameStateManager.Instance.AddScore(1, new CollectableInfo(CollectableType.DEFAULT, transform.position));
            PlayFlash();
        }
        playerJumpedOn = true;
        if (EventOnPlayerJumpOn != null)
        {
            EventOnPlayerJumpOn(this);
        }
        
        if (animateYOnJump)
        {
            // A landing during a bounce cancels it and snaps back to the rest height first, so
            // repeated landings do not sink the tile 0.1 lower each time.
            if(yMovementTweenId >= 0)
            {
                LeanTween.cancel(container, yMovementTweenId);
                Vector3 pos = container.transform.localPosition;
                pos.y = lastYPosition;
                container.transform.localPosition = pos;
            }
            lastYPosition = container.transform.localPosition.y;
            // Dips 0.1 units in 0.075 s, then returns to the stored height in 0.075 s. Each
            // callback receives the tile through its complete parameter and records the next tween
            // id.
            yMovementTweenId = LeanTween.moveLocalY(container, container.transform.localPosition.y - 0.1f, 0.075f)
                .setEase(LeanTweenType.easeOutQuad)
                .setOnComplete((obj) =>
                {
                    ZoiTileScript tile = obj as ZoiTileScript;
                    tile.yMovementTweenId = LeanTween.moveLocalY(tile.container, tile.lastYPosition, 0.075f)
                        .setEase(LeanTweenType.easeInOutQuad)
                        .setOnComplete((obj2) =>
                        {
                            ZoiTileScript tile2 = obj2 as ZoiTileScript;
                            tile2.yMovementTweenId = -1;
                        })
                        .setOnCompleteParam(tile).id;
                })
                .setOnCompleteParam(this).id;
        }
    }

    public virtual void PlayFlash()
    {
	    // The pitch is shared and climbs 0.1 per scored landing, wrapping to 1 once it passes 3:
	    // 2.95 becomes 3.05, which then resets to 1.
	    MasterAudio.PlaySound("scalon", 1f, Register.instance.jumpPitch);
        Register.instance.jumpPitch += 0.1f;
        if (Register.instance.jumpPitch > 3f)
        {
            Register.instance.jumpPitch = 1f;
        }
    }

    public void DestroyPlatform()
    {
        if (EventOnDestroyed != null)
        {
            EventOnDestroyed(this);
        }
        PoolManager2.ReturnToPoolOrDestroy(gameObject);
    }

}
