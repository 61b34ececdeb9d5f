/*
 * A leaderboard panel that hides its top image and turns off its canvas sorting override when
 * showing or hiding starts. It turns both on only once the show completes. Each override calls the
 * base method first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampionshipFinishedLeaderboardPanelView : LeaderboardPanelView 
{
    public Canvas topCanvas;
    public Image topImage;

    public GameObject particles;

    public override void OnShowStart()
    {
        base.OnShowStart();

        topImage.enabled = false;
        topCanvas.overrideSorting = false;
    }

    public override void OnHideStart()
    {
        base.OnHideStart();
        
        topImage.enabled = false;
        topCanvas.overrideSorting = false;
    }

    public override void OnShowCompleted()
    {
        base.OnShowCompleted();

        topImage.enabled = true;
        topCanvas.overrideSorting = true;
    }
}
