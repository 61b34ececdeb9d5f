/*
 * Updates the tournament button's local and friends position badges from data supplied by the
 * tournament view.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentButtonController : MonoBehaviour
{
   public TournamentUIController tournamentView;
   public Image localPositionIcon;
   public Image friendsPositionIcon;
   public Text localPositionText;
   public Text friendsPositionText;

   /// <summary>
   /// Does nothing without a tournament view. For each ranking, a position of zero or less hides
   /// the icon's parent and shows "-". Otherwise it sets the icon, sizes it natively when a sprite
   /// exists, and shows the number.
   /// </summary>
   public void UpdateState()
   {
       if(tournamentView == null)
       {
           return;
       }

       TournamentButtonData buttonData = tournamentView.GetTournamentButtonData();

       //local
       if(buttonData.localPosition <= 0)
       {
           localPositionIcon.transform.parent.gameObject.SetActive(false);
           localPositionText.text = "-";
       }
       else
       {
           localPositionIcon.transform.parent.gameObject.SetActive(true);
           localPositionIcon.sprite = buttonData.localPositionIcon;
           if(localPositionIcon.sprite != null)
           {
               localPositionIcon.SetNativeSize();
           }

           localPositionText.text = buttonData.localPosition.ToString();
       }

       //friends
       if(buttonData.friendsPosition <= 0)
       {
           friendsPositionIcon.transform.parent.gameObject.SetActive(false);
           friendsPositionText.text = "-";
       }
       else
       {
           friendsPositionIcon.transform.parent.gameObject.SetActive(true);
           friendsPositionIcon.sprite = buttonData.friendsPositionIcon;

           if(friendsPositionIcon.sprite != null)
           {
               friendsPositionIcon.SetNativeSize();
           }

           friendsPositionText.text = buttonData.friendsPosition.ToString();
       }
   }
}
