/*
 * Gift offer screen: entering its playing state removes the player and shows the menu. Accept
 * plays the "Open" animation, skip switches to the skins menu state, and GoToGiftScreen switches
 * to the gift screen state.
 */
using UnityEngine;

public class GiftMenuUIController : MenuUIController {

    public override void OnGameStateInit(GameStateType type)
    {
        base.OnGameStateInit(type);
    }

    public override void OnGameStatePlay(GameStateType type)
    {
        base.OnGameStatePlay(type);
        PlayerController.Instance.DestroyPlayer();
        Show(true);
    }

    public override void OnGameStateStop(GameStateType type)
    {
        base.OnGameStateStop(type);
        Hide(true);
    }

    public void OnAcceptButtonClick(){
        AudioController.Instance.PlayMenuButtonPress();
        animator.Play("Open");
    }

    public void OnSkipButtonClick(){
        GameStateManager.Instance.ChangeStateTo(GameStateType.SKINS_MENU, false);
        AudioController.Instance.PlayMenuButtonPress();
    }

    public void GoToGiftScreen(){
        GameStateManager.Instance.ChangeStateTo(GameStateType.GIFT_SCREEN, false);
    }
}
