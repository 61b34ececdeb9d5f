/*
 * Shows up to three bonus box images according to the game state's BonusBoxes count, and redraws
 * only when that count changes. Init must run before UpdateBoxes, because it fetches the game
 * info.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDBonusBoxesScript : MonoBehaviour 
{
	public Image[] boxes;
	
	private GameStateInfo gameInfo;
	private int currentCount;
	
	public void Init()
	{
		gameInfo = GameStateManager.Instance.GetGameInfo();
		// -1 never matches a real count, so the first UpdateBoxes always redraws.
		currentCount = -1;
	}
	
	public void UpdateBoxes()
	{
		if(currentCount == gameInfo.BonusBoxes)
			return;
			
		// boxes needs at least three entries. For example, a count of 2 shows the first two boxes
		// and hides the third.
		boxes[0].enabled = gameInfo.BonusBoxes > 0;
		boxes[1].enabled = gameInfo.BonusBoxes > 1;
		boxes[2].enabled = gameInfo.BonusBoxes > 2;
		
		currentCount = gameInfo.BonusBoxes;
	}
}
