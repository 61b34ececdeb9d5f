/*
 * Fills one leaderboard row from a PlayerData: rank, avatar, name, score, flag, a prize icon and a
 * top-three position mark. Configure stores the data and fills the row, while UpdateScore and
 * UpdatePosition refresh parts of it after the data changes. The show and hide methods slide the
 * position mark in and out with LeanTween. hasPrize switches between the prize view and the flag
 * view, and Configure reads it, so it must be set first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItemViewUI : MonoBehaviour
{
    PlayerData playerData;

    public Text position;
    public Image avatar;
    public Text userName;
    public Text score;
    public Mask avatarMask;
    public Image playerBackground;
    public Image background;
    public Sprite defaultBackground;
    public Sprite fbBackground;
    public Image fbAvatarBorder;
    public Sprite[] playerBackgroundsSprite;
    public GameObject content;

    /// <summary>
    /// SetDisabled(true) gives these images disabledMaterial and SetDisabled(false) clears it;
    /// disabledMaterial is not serialized, so it has to be assigned from code.
    /// </summary>
    public List<Image> disabledSprites;
    [NonSerialized]
    public Material disabledMaterial;

    public Sprite[] prizeIconsByPosition;
    public Image prizeIcon;
    public Sprite[] positionMarksByPosition;
    public Image positionMarkIcon;
    public Image flag;

    private Canvas myCanvas;

    public PlayerData PlayerData{
        get{ 
            return playerData;
        }
    }

    #region variables

    private const float showPositionMarkAnimationTime = 0.1f;

    /// <summary>
    /// When this is false, the row shows the flag instead of the prize icon and falls back to the
    /// default backgrounds.
    /// </summary>
    [NonSerialized]
    public bool hasPrize = true;

    #endregion

    private void Awake() {
        
    }

    public void Configure(PlayerData playerData) {
        this.playerData = playerData;
        UpdatePosition();
        avatar.sprite = playerData.avatar;
        userName.text = playerData.userName + "";
        score.text = playerData.score.ToString();
        avatarMask.enabled = playerData.isFacebook;
        playerBackground.gameObject.SetActive(playerData.isMe);
        background.sprite = playerData.isFacebook ? fbBackground : defaultBackground;
        // With a prize, the player highlight uses sprite 0 and the Facebook background can apply;
        // without one, both use defaults.
        playerBackground.sprite = hasPrize ? playerBackgroundsSprite[0] : playerBackgroundsSprite[1];
        if (!hasPrize) {
            playerBackground.sprite = playerBackgroundsSprite[0];
            background.sprite = defaultBackground;
        }
        fbAvatarBorder.enabled = playerData.isFacebook;
        flag.sprite = playerData.flag;
        SetAsPlayer(playerData.isMe);
    }

    public void SetDisabled(bool completed) {
        for(int i = 0; i < disabledSprites.Count; i++){
            Image sprite = disabledSprites[i];
            sprite.material = completed ? disabledMaterial : null;
        }
    }

    public void UpdateScore() {
        score.text = playerData.score.ToString();
    }

    public void UpdatePosition() {
        position.text = playerData.position.ToString();
        prizeIcon.enabled = hasPrize;
        // Positions are 1-based and index position minus one; any position past the array reuses
        // the last icon. For example, with 5 icons, position 8 shows index 4.
        prizeIcon.sprite = playerData.position <= prizeIconsByPosition.Length ? 
                           prizeIconsByPosition[playerData.position - 1]
                           : prizeIconsByPosition[prizeIconsByPosition.Length - 1];
        // Only ranks 1 to 3 get a mark, indexed the same 1-based way.
        positionMarkIcon.enabled = playerData.position <=3;
        if(positionMarkIcon.enabled){
            positionMarkIcon.sprite = positionMarksByPosition[playerData.position - 1];
        }
        // The flag and the prize icon are exclusive: without a prize the flag shows and the icon
        // is hidden.
        flag.enabled = !hasPrize;
        if (!hasPrize) {
            prizeIcon.enabled = false;
        }
    }

    private void SetAsPlayer(bool isPlayer) {
       
    }

    public bool HasPositionMark(){
        return positionMarkIcon.enabled;
    }

    /// <summary>
    /// Cancels any running tween on the mark, then either slides it from x 120 to 0 over 0.1
    /// seconds after the delay, or places it at 0 at once.
    /// </summary>
    public void ShowPositionMark(bool animate, float delay){
        LeanTween.cancel(positionMarkIcon.gameObject);
        if(animate){
            SetPositionMarkLocalPosition(120);
            LeanTween.moveLocalX(positionMarkIcon.gameObject, 0f, showPositionMarkAnimationTime).setEase(LeanTweenType.easeOutQuart).setDelay(delay);
        } else {
            SetPositionMarkLocalPosition(0);    
        }
    }

    /// <summary>
    /// Works in reverse: the mark slides from 0 out to 120 with an ease-in, or goes straight to
    /// 120.
    /// </summary>
    public void HidePositionMark(bool animate, float delay = 0f){
        LeanTween.cancel(positionMarkIcon.gameObject);
        if(animate){
            SetPositionMarkLocalPosition(0);
            LeanTween.moveLocalX(positionMarkIcon.gameObject, 120f, showPositionMarkAnimationTime).setEase(LeanTweenType.easeInQuart).setDelay(delay);
        } else {
            SetPositionMarkLocalPosition(120);    
        }
    }

    /// <summary>
    /// Only the local x changes; y and z are kept.
    /// </summary>
    private void SetPositionMarkLocalPosition(int x) {
        Vector3 pos = positionMarkIcon.transform.localPosition;
        pos.x = x;
        positionMarkIcon.transform.localPosition = pos;
    }
}
