/*
 * A menu offering to double the coin multiplier; it shows itself when the game enters the play
 * state and hides when the game stops. While shown, it loops a hue shift on a material through a
 * LeanTween whose id is kept so that Show, Hide and re-triggers can cancel it. Either button
 * closes the menu, handing off to a pending hide callback if one is set, or otherwise switching
 * the game to PLAYING.
 */
using UnityEngine;

public class CoinsMultiplierMenuUIController : MenuUIController 
{
    public Material hueMaterial;
    public float hueAnimationTime = 1.5f;

    private int hueTweenId = -1;

    public override void OnGameStateInit(GameStateType type)
    {
        base.OnGameStateInit(type);
    }

    public override void OnGameStatePlay(GameStateType type)
    {
        base.OnGameStatePlay(type);
        
        Show(true);
    }

    /// <summary>
    /// Destroys the player first, then restarts the hue loop, all before the base show runs.
    /// </summary>
    public override void Show(bool animate = true)
    {
        PlayerController.Instance.DestroyPlayer();

        AnimateMaterialHue();
     
        base.Show(animate);
    }

    public override void Hide(bool animate = true)
    {
        base.Hide(animate);

        if (hueTweenId >= 0)
            LeanTween.cancel(hueTweenId);
    }

    [ContextMenu("AnimateHue")]
    public void AnimateMaterialHue()
    {
        // Cancelling first keeps a second loop from stacking on the same material.
        if (hueTweenId >= 0)
            LeanTween.cancel(hueTweenId);
        
        // Resets these shader properties to fixed starting values before each new loop.
        hueMaterial.SetFloat("_Hue", 0f);
        hueMaterial.SetFloat("_Brightness", 0.5f);
        hueMaterial.SetFloat("_Contrast", 0.5f);
        hueMaterial.SetFloat("_Saturation", 0.5f);

        // setLoopClamp restarts the hue at 0 after it reaches 1, repeating every hueAnimationTime
        // seconds.
        hueTweenId = LeanTween.value(gameObject, (val, mat) =>
            {
                Material material = (Material) mat;
                material.SetFloat("_Hue",val);
            },
            0f, 1f, hueAnimationTime)
                .setOnUpdateParam(hueMaterial).setLoopClamp().id;
    }

    public override void OnGameStateStop(GameStateType type)
    {
        base.OnGameStateStop(type);

        Hide(true);
    }

    public void OnAcceptButtonClick()
    {
        AudioController.Instance.PlayMenuButtonPress();

        GameStateManager.Instance.SetCoinsMultiplier(2);
        CloseMenu();
    }

    public void OnSkipButtonClick()
    {
        AudioController.Instance.PlayMenuButtonPress();

        CloseMenu();
    }

    private void CloseMenu()
    {
        // The callback is cleared after its single call, so a second button press cannot fire it
        // again.
        if (onHideCallback != null)
        {
            onHideCallback(this);
            onHideCallback = null;

            Hide();
        }
        else
        {
            // With no callback, switches the game to PLAYING instead of hiding directly.
            GameStateManager.Instance.ChangeStateTo(GameStateType.PLAYING, false);
        }
    }
}
