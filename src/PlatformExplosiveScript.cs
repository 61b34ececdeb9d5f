/*
 * A platform carrying a reaper figure that turns to face its direction of travel. Landing on it
 * flashes the platform, restarts the Dash animation, plays a sound and freezes the player. After
 * 0.25 seconds it detaches and destroys the player and reports the death to the game state. Once
 * triggered, completed blocks further facing changes until Init resets it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class PlatformExplosiveScript : PlatformScript
{
    public GameObject reaperContainer;
    public Animator reaperAnimator;
    int currentDir = 1;
    bool completed;

    public override void Init()
    {
        base.Init();
        reaperAnimator.Play("Idle");
        completed = false;
    }

    public void SetFlipRelativeToScreenCenter()
    {
        int sign = transform.lossyScale.x > 0 ? 1 : -1;
        float x = transform.position.x;
        // For an unmirrored platform, being right of x = 0 gives flip +1 and being left gives -1;
        // a mirrored transform inverts both.
        SetFlip(x > 0 ? sign : sign * -1);
    }

    public override void OnMovingLeft()
    {
        base.OnMovingLeft();
        OnChangeMovingDirection(-1);
    }

    public override void OnMovingRight()
    {
        base.OnMovingRight();
        OnChangeMovingDirection(1);
    }

    public override void OnStop()
    {
        base.OnStop();
    }

    void OnChangeMovingDirection(int sign)
    {
        // Repeated directions and any change after the kill are ignored.
        if (currentDir == sign || completed)
            return;

        currentDir = sign;
        SetFlip(sign);
    }

    void SetFlip(int sign)
    {
        Vector3 pos = reaperContainer.transform.localPosition;
        // Taking the absolute value first means flips do not compound: a local x of 2 with sign -1
        // becomes -2 whatever the previous sign was.
        pos.x = Mathf.Abs(pos.x) * sign;
        reaperContainer.transform.localPosition = pos;

        Vector3 scale = reaperContainer.transform.localScale;
        scale.x = Mathf.Abs(scale.x) * sign;
        reaperContainer.transform.localScale = scale;

    }

    public override void OnPlayerJumpOn(GameObject player)
    {
        base.OnPlayerJumpOn(player);
        PlayFlash();
        // Layer -1 and normalized time 0 restart Dash from its first frame even if it is already
        // playing.
        reaperAnimator.Play("Dash", -1, 0);
        MasterAudio.PlaySound("death_knife");
        completed = true;

        PlayerInstanceController playerInstance = PlayerController.Instance.GetPlayerInstance();
        if (playerInstance != null)
        {
            playerInstance.DisableMovement();
        }

        LeanTween.delayedCall(this.gameObject, 0.25f, (object o) => {

            // The player is fetched again and checked for null, because the instance may be gone
            // once the delay ends.
            PlayerInstanceController instance = PlayerController.Instance.GetPlayerInstance();
            if (instance != null)
            {
                instance.transform.SetParent(null);
                instance.GetComponent<HealthScript>().Destroy(true);
                GameStateManager.Instance.PlayerDeath();
            }
        }).setOnCompleteParam(this);
    }
}
