/*
 * Picks which single action button (select, Facebook, buy or get) fits a skin and slides the
 * button container in or out to match. UpdateState records the button shown before, switches each
 * button from the skin's lock, new and Facebook flags, then finds the button shown now.
 * ShowSkinButtons and HideSkinButtons share tweenId so that a new slide cancels one still running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinButtonsScript : MonoBehaviour
{
	public Text skinNameText;
	public ButtonUI selectSkinButton;
	public ButtonUI buySkinButton;
	public ButtonUI facebookSkinButton;
	public ButtonUI getSkinButton;
	public Text buyPriceText;
	public Button shareSkinButton;

	/// <summary>
	/// A value of -1 means no slide is running. HandleTweenCompleted sets it back to -1.
	/// </summary>
	private int tweenId = -1;

	private ButtonUI lastActiveButton;
	private ButtonUI newActiveButton;
	private List<ButtonUI> skinButtons;

	public RectTransform container;

	/// <summary>
	/// Takes the first active button in list order: select, Facebook, buy, get. It runs before the
	/// flags change, and UpdateNewActiveSkinButton repeats the same search after they change.
	/// </summary>
	private void UpdateLastActiveSkinButton()
	{
		this.lastActiveButton = null;
		for (int i = 0; i < this.skinButtons.Count; i++)
		{
			ButtonUI skinButton = this.skinButtons[i];
			if(skinButton.gameObject.activeSelf)
			{
				this.lastActiveButton = skinButton;
				break;
			}
		}
	}

	private void UpdateNewActiveSkinButton()
	{
		this.newActiveButton = null;
		for (int i = 0; i < this.skinButtons.Count; i++)
		{
			ButtonUI skinButton = this.skinButtons[i];
			if(skinButton.gameObject.activeSelf)
			{
				this.newActiveButton = skinButton;
				break;
			}
		}
	}

	private void UpdateInteractableSkinButton()
	{
		for (int i = 0; i < this.skinButtons.Count; i++)
		{
			ButtonUI skinButton = this.skinButtons[i];	
			// Only buttons that are active at this point become clickable.
			skinButton.button.interactable = skinButton.gameObject.activeSelf;
		}
	}

	private void ShowSkinButtons()
	{   
		if (this.tweenId >= 0)
		{
			LeanTween.cancel(this.container.gameObject, this.tweenId);            
		}
            
		this.tweenId = LeanTween.moveLocalY(this.container.gameObject, 15f, 0.1f).setOnComplete(HandleTweenCompleted).setOnCompleteParam(this).setEase(LeanTweenType.easeOutQuart).uniqueId;     
	}

	private void HideSkinButtons()
	{ 
		if (this.tweenId >= 0)
		{
			LeanTween.cancel(this.container.gameObject, this.tweenId);
		}            

		this.tweenId = LeanTween.moveLocalY(this.container.gameObject, -200f, 0.1f).setOnComplete(HandleTweenCompleted).setOnCompleteParam(this).setEase(LeanTweenType.easeOutQuad).uniqueId;
	}

	/// <summary>
	/// The script instance arrives here through setOnCompleteParam.
	/// </summary>
	private void HandleTweenCompleted(object obj)
	{
		(obj as SkinButtonsScript).tweenId = -1;
	}

	public void UpdateState(Skin skin)
	{        
		if(this.skinButtons == null)
		{
			// The list is built lazily on the first call.
			this.skinButtons = new List<ButtonUI>(){this.selectSkinButton, this.facebookSkinButton, this.buySkinButton, this.getSkinButton};
		}

		this.UpdateLastActiveSkinButton();

		this.selectSkinButton.gameObject.SetActive(!skin.IsLocked() && !skin.IsNew());
		this.facebookSkinButton.gameObject.SetActive(skin.IsLocked() && skin.isFacebook && !skin.IsNew());
		this.buySkinButton.gameObject.SetActive(Constants.SKINS_ALLOW_BUY && skin.IsLocked() && !skin.isFacebook && !skin.IsNew());
		this.getSkinButton.gameObject.SetActive(skin.IsNew());

		this.UpdateNewActiveSkinButton();
		this.UpdateInteractableSkinButton();


		// Some skins activate no button, for example a locked non-Facebook skin while
		// Constants.SKINS_ALLOW_BUY is false. In that case the previous button is shown again so
		// the panel keeps content. It stays non-interactable because interactability was set
		// before this step, so the check below hides the container.
		if(this.newActiveButton == null && this.lastActiveButton != null)
		{
			this.lastActiveButton.gameObject.SetActive(true); 
			this.newActiveButton = this.lastActiveButton;
		}

		if(!this.newActiveButton.button.interactable)
		{
			this.HideSkinButtons();
		}
		else
		{
			this.ShowSkinButtons();
		}     
            
		// The format puts a literal dollar sign before up to two decimals, so 1.5 shows as $1.5
		// and 2 shows as $2.
		buyPriceText.text = skin.GetPrice().ToString("$0.##");                         
		skinNameText.text = skin.GetName();
		shareSkinButton.gameObject.SetActive(!skin.isRandom);
		shareSkinButton.gameObject.SetActive(false);
	}
}
