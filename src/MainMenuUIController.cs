/*
 * Main menu tied to game state changes: when its state starts playing it starts the menu music,
 * removes the player and shows itself, and it hides when that state stops. Its buttons switch the
 * game state to playing or to the skins menu.
 */
using UnityEngine;

public class MainMenuUIController : MenuUIController {

	public override void OnGameStateInit(GameStateType type)
	{
		base.OnGameStateInit(type);
	}

	public override void OnGameStatePlay (GameStateType type)
	{
		base.OnGameStatePlay(type);
		AudioController.Instance.PlayMainMenuMusic(false);
		// The player is destroyed before the menu appears, so returning to this state always
		// leaves no player in the scene.
		PlayerController.Instance.DestroyPlayer();
		Show(true);
	}

	public override void OnGameStateStop (GameStateType type)
	{
		base.OnGameStateStop (type);
		Hide(true);
	}

	public void OnStartButtonClick(){
		AudioController.Instance.PlayGameStartSound();
		GameStateManager.Instance.ChangeStateTo(GameStateType.PLAYING, false);
	}

	public void OnSkinsMenuButtonClick(){
		GameStateManager.Instance.ChangeStateTo(GameStateType.SKINS_MENU, false);
		AudioController.Instance.PlayMenuButtonPress();
	}

}
