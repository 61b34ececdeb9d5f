/*
 * Plays the gift-opening animation and awards coins when the animator fires OnOpenAnimationEvent.
 * GiveGift stores a callback that runs when the coins popup finishes, and it is cleared afterwards
 * so it fires at most once per gift. Other animation events play the gift sounds, with the
 * explosion fading out the happy sound.
 */
using UnityEngine;

public class GiftAnimationUIController : MenuUIController {
    

    public CoinsPopupController coinsPopup;

	// Use this for initialization
	void Awake () {
        Init();
	}

    private System.Action giveCoinsCallback;
    public void GiveGift(System.Action callback){
        giveCoinsCallback = callback;
        ShowMenu(null);
    }

    public void OnOpenAnimationEvent()
    {
        
        GiveCoins();
    }

    private void GiveCoins(){
		int gifts = GameStatePrefs.TotalGifts;
        // With int arguments Random.Range excludes the maximum.
        int coins = Random.Range(Constants.GIFT_MIN_COINS, Constants.GIFT_MAX_COINS);
		if(gifts <= 0){
			///trigger unlock skin
			coins = Constants.UNLOCK_SKIN_RANDOM_COST - Constants.INITIAL_COINS + Random.Range(1,15);
		}
		// The skin flag passed to the popup is false only for the first gift, when TotalGifts is
		// still zero or below.
		bool giftSkin = gifts > 0 ;

        coinsPopup.GiveCoins(coins, GameResourceItemId.Gift, OnGiveCoinsAnimationCompleted, giftSkin, true, false);
        Hide(true); 
		// Counting the gift after handing it out means the first-gift branch applies just once.
		GameStatePrefs.TotalGifts = gifts+1; 
    }

    private void OnGiveCoinsAnimationCompleted()
    {
        if(giveCoinsCallback != null)
        {
            giveCoinsCallback();
        }
        giveCoinsCallback = null;
    }


    public void OnDuplicateButtonClick(){
        AudioController.Instance.PlayMenuButtonPress();


        
    }

    public void OnQuitButtonClick(){
        GameStateManager.Instance.ChangeStateTo(GameStateType.SKINS_MENU, false);
        AudioController.Instance.PlayMenuButtonPress();
    }

    private DarkTonic.MasterAudio.PlaySoundResult happySoundResult;
	public void OnSoundStartEvent()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("gift_start_sound");
    }
	
    public void OnSoundHappyEvent()
    {
        happySoundResult = DarkTonic.MasterAudio.MasterAudio.PlaySound("gift_happy_sound");
    }

    public void OnSoundExplosionEvent()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("gift_explosion_sound");
        if(happySoundResult != null){
            happySoundResult.ActingVariation.FadeOutNow(0.2f);
        }
        happySoundResult = null;
    }
}
