/*
 * Shows what a skin needs to unlock (a score target, a Facebook step or both) and whether that
 * need is met. The whole panel is hidden when the skin has no requirement.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinMenuRequirementsScript : MonoBehaviour
{
	public GameObject[] scoreRequirementObjects;
	public GameObject[] facebookRequirementObjects;
	public Text requiredScore;
	public Text requiredScoreAnim;
	public CanvasGroup requiredTickCanvas;
	public CanvasGroup requiredLockCanvas;

	public void UpdateState(Skin skin)
	{		
		this.SetObjectsActive(facebookRequirementObjects, skin.isFacebook);
		this.SetObjectsActive(scoreRequirementObjects, skin.totalScoreToUnlock > 0 || skin.scoreToUnlock > 0);
		// A positive scoreToUnlock takes precedence. For example, 0 and 500 shows 500, while 300
		// and 500 shows 300.
		int score = skin.scoreToUnlock > 0 ? skin.scoreToUnlock : skin.totalScoreToUnlock;
		requiredScore.text = score.ToString();
		requiredScoreAnim.text = score.ToString();
		this.gameObject.SetActive(skin.totalScoreToUnlock > 0 || skin.scoreToUnlock > 0 || skin.isFacebook);

		bool shouldDisplayAsUnlocked = skin.unlockedBy == SkinUnlockedBy.SCORE || skin.unlockedBy == SkinUnlockedBy.FACEBOOK;
		this.requiredTickCanvas.alpha = shouldDisplayAsUnlocked ? 1 : 0;
		// The lock icon shows only for a locked skin that was not unlocked by score or Facebook.
		// The tick shows for those two unlock paths even if locked is still set.
		this.requiredLockCanvas.alpha = skin.locked && !shouldDisplayAsUnlocked ? 1 : 0;
	}	

	private void SetObjectsActive(GameObject[] objects, bool active)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(active);
		}
	}
}
