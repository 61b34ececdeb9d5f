/*
 * Keeps track of which skins the player owns and which one is selected, and unlocks skins by coin
 * purchase, gift, score or Facebook login. Init gathers the Skin components under skinsContainer
 * and restores unlock state from GameStatePrefs. It then splits the skins into unlocked, locked
 * and gift lists and announces the selection through EventChangeSkin. Unlocks go through
 * UnlockSkinInternal, which moves the skin between lists, updates the selection, raises the change
 * event and persists the unlocked list. When the selected skin is the random entry, a concrete
 * unlocked skin is drawn and cached in randomSelectedSkin until OnGameOver or ChangeSkin clears
 * it.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SkinsManager : MonoBehaviour
{
    private static SkinsManager _instance = null;

    public static SkinsManager Instance
    {
        get
        {
            // Looked up lazily in the scene on first access; while no SkinsManager exists this
            // keeps searching and yields null.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SkinsManager>();
            }

            return _instance;
        }
    }

    public Transform skinsContainer;

    public delegate void OnChangeSkinHandler(Skin skin);
    public event OnChangeSkinHandler EventChangeSkin;

    public event Action<Skin> EventBuySkin;

    private Skin selectedSkin;
    /// <summary>
    /// Concrete skin shown while selectedSkin is the random entry. Clearing it to null makes the
    /// next GetSelectedSkin or OnSkinChanged draw again.
    /// </summary>
    private Skin randomSelectedSkin;

    private List<Skin> skins = new List<Skin>();
    private List<Skin> unlockedSkins = new List<Skin>();
    private List<Skin> lockedSkins = new List<Skin>();
    /// <summary>
    /// Subset of lockedSkins flagged isGift; this is the pool UnlockRandomSkin draws from.
    /// </summary>
    private List<Skin> giftSkins = new List<Skin>();

    /// <summary>
    /// giftCount and skinsGivenAsGift are both incremented by gift unlocks but saved under separate
    /// prefs. giftCount is what SkinsGivenAsGift() returns, while skinsGivenAsGift drives
    /// UnlockSkinRandomProbability.
    /// </summary>
    private int giftCount;
    private bool skinBought;
    private int skinsGivenAsGift;
    /// <summary>
    /// Makes Init idempotent, since both Awake and GetSkins call it.
    /// </summary>
    private bool initialized;

    private SkinConfigurationManager configurationManager;

    private Skin lastUnlockedSkin;

    public SkinConfigurationManager ConfigurationManager
    {
        get
        {
            if (configurationManager == null)
                configurationManager = GetComponent<SkinConfigurationManager>();
            return configurationManager;
        }
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Only marks Facebook skins as new; they stay in lockedSkins so GetNewUnlockedSkin can hand
    /// them out for the unlock animation. Skins already new keep their existing unlockedBy.
    /// </summary>
    void HandleFacebookLogin()
    {
        for (int i = 0; i < lockedSkins.Count; i++)
        {
            Skin skin = lockedSkins[i];

            if(skin.isFacebook && !skin.isNew)
            {
                skin.unlockedBy = SkinUnlockedBy.FACEBOOK;
                skin.isNew = true;
            }
        }
    }

    public void Init()
    {
        if (initialized)
            return;

        // Subscribed once only, because the initialized guard stops Init from running again.
        FacebookManager.Instance.EventLogin += HandleFacebookLogin;

        skins.Clear();

        // The order of this list matters: GetSkinByID falls back to index 1 and
        // GetSelectedSkinIndex returns positions in it.
        skinsContainer.gameObject.GetComponentsInChildren(skins);

        // LoadGame has to run after the list is filled, because it looks skins up by ID. It also
        // has to run before the list rebuilds, so the skins it unlocks land in unlockedSkins.
        LoadGame();

        int skinID = GameStatePrefs.GetSelectedSkin();
        selectedSkin = GetSkinByID(skinID);

        UpdateUnlockedSkins();
        UpdateLockedSkins();

        // A saved selection that is no longer unlocked falls back to ID 1, or to skins[1] if no
        // skin has that ID.
        if (selectedSkin.IsLocked())
            selectedSkin = GetSkinByID(1);

        // Raises the event only if something subscribed before Init ran.
        OnSkinChanged();

        initialized = true;
    }

    /// <summary>
    /// Linear search by ID. An unknown ID returns skins[1] rather than null, so this needs at least
    /// two skins.
    /// </summary>
    Skin GetSkinByID(int skinID)
    {
        for (int i = 0; i < skins.Count; i++)
        {
            Skin skin = skins[i];

            if (skin.ID == skinID)
            {
                return skin;
            }
        }

        return skins[1];
    }

    void UpdateUnlockedSkins()
    {
        unlockedSkins.Clear();

        for (int i = 0; i < skins.Count; i++)
        {
            Skin skin = skins[i];

            // The random entry is kept out of both lists, so it can never be drawn as a random
            // skin or unlocked as a gift.
            if (skin.isRandom)
                continue;

            if (!skin.IsLocked())
            {
                unlockedSkins.Add(skin);
            }
        }
    }

    void UpdateLockedSkins()
    {
        lockedSkins.Clear();
        giftSkins.Clear();

        for (int i = 0; i < skins.Count; i++)
        {
            Skin skin = skins[i];

            if (skin.isRandom)
                continue;

            if (skin.IsLocked())
            {
                lockedSkins.Add(skin);

                if (skin.isGift)
                {
                    giftSkins.Add(skin);
                }
            }
        }
    }

    public List<Skin> GetSkins()
    {
        Init();
        return skins;
    }

    /// <summary>
    /// For a random selection the first call draws a skin and later calls reuse it until
    /// randomSelectedSkin is cleared.
    /// </summary>
    public Skin GetSelectedSkin()
    {
        Skin skin = selectedSkin;

        if (skin.isRandom)
        {
            if (randomSelectedSkin != null)
            {
                skin = randomSelectedSkin;
            }
            else
            {
                skin = GetRandomSkin();
                randomSelectedSkin = skin;
            }
        }

        return skin;
    }

    public void OnGameOver()
    {
        randomSelectedSkin = null;
    }

    public Skin GetNextSkin()
    {
        // Unlike GetSelectedSkin, this forces a fresh draw on every call when the selection is
        // random.
        if (selectedSkin.isRandom)
        {
            randomSelectedSkin = GetRandomSkin();
            return randomSelectedSkin;
        }
        else
        {
            return GetSelectedSkin();
        }
    }

    public Skin GetRandomUnlockedSkinWithQuote()
    {
        // The integer overload of Random.Range excludes the upper bound, so the index falls in
        // 0..Count-1.
        var index = UnityEngine.Random.Range(0, this.unlockedSkins.Count);
        return this.unlockedSkins[index];
    }

    public int GetSelectedSkinIndex()
    {
        for (int i = 0; i < skins.Count; i++)
        {
            Skin skin = skins[i];

            if (skin == selectedSkin)
            {
                return i;
            }
        }

        // Returns 1 when the selected skin is not in the list.
        return 1;
    }

    Skin GetRandomSkin()
    {
        return unlockedSkins[Random.Range(0, unlockedSkins.Count)];
    }

    public void ChangeSkin(Skin skin)
    {
        if (selectedSkin != null)
        {
            selectedSkin.Deselect();
        }

        selectedSkin = skin;
        selectedSkin.Select();

        GameStatePrefs.SaveSelectedSkin(selectedSkin.ID);
        GameStatePrefs.Save();

        randomSelectedSkin = null;
        OnSkinChanged();
    }

    void OnSkinChanged()
    {
        // A choice of the random skin is picked here only when someone is listening; a skin just
        // unlocked stays the pick.
        if (EventChangeSkin != null)
        {
            if (selectedSkin.isRandom)
            {
                if (randomSelectedSkin == null) randomSelectedSkin = GetRandomSkin();
                EventChangeSkin(randomSelectedSkin);
            }
            else
            {
                EventChangeSkin(selectedSkin);
            }
        }
    }

    public bool CanBuySkin()
    {
        // Needs at least one gift skin, the ones a random unlock draws from, and coins of at least
        // the unlock cost.
        return giftSkins.Count > 0 && !(GameStateManager.Instance.GetGameInfo().TotalCoins < Constants.UNLOCK_SKIN_RANDOM_COST);
    }

    public bool CanUnlockSkinRandom()
    {
        return giftSkins.Count > 0;
    }

    public float UnlockSkinRandomProbability()
    {
        if (!CanUnlockSkinRandom())
            return 0;

        // Until the first gifted skin the chance is 0.2; after any gift it drops to 0.05.
        return skinsGivenAsGift <= 0 ? 0.2f : 0.05f;
    }

    /// <summary>
    /// isGift false means a paid unlock. Before the first purchase, a paid draw walks forward
    /// cyclically from a random index to the first skin flagged isFirstRandom. For example, with 4
    /// gift skins, a start of 2 and only index 0 flagged, it checks 2, 3, 0 and picks 0. If none is
    /// flagged, the random index stands.
    /// </summary>
    public Skin UnlockRandomSkin(bool isGift)
    {
        Skin unlockedSkin = null;

        if (!CanUnlockSkinRandom())
            return null;

        var index = Random.Range(0, giftSkins.Count);

        if (!skinBought && !isGift)
        {
            int currentIndex = index;

            for (int i = 0; i < giftSkins.Count; i++)
            {
                Skin skin = giftSkins[currentIndex];

                if (skin.isFirstRandom)
                {
                    index = currentIndex;
                    break;
                }

                currentIndex = (currentIndex + 1) % giftSkins.Count;
            }

            unlockedSkin = giftSkins[index];
        }
        else
        {
            unlockedSkin = giftSkins[index];
        }

        // A paid unlock charges the cost and fires EventBuySkin before UnlockSkinInternal runs, so
        // buy listeners see the skin while it is still in the locked lists.
        if (!isGift)
        {
            AnalyticsManager.CoinsSpent(Constants.UNLOCK_SKIN_RANDOM_COST, GameResourceItemType.Skin, GameResourceItemId.RandomSkin);

            GameStateManager.Instance.AddCoins(-Constants.UNLOCK_SKIN_RANDOM_COST, true, false);

            OnSkinBought(unlockedSkin);
        }
        else
        {
            skinsGivenAsGift++;
            GameStatePrefs.SaveSkinsGivenAsGiftCount(skinsGivenAsGift);
        }

        if (isGift)
        {
            giftCount++;
        }

        UnlockSkinInternal(unlockedSkin);

        return unlockedSkin;
    }

    public void UnlockSkin(Skin unlockedSkin)
    {
        UnlockSkinInternal(unlockedSkin);
    }

    private void OnSkinBought(Skin unlockedSkin)
    {
        if(!skinBought)
        {
            skinBought = true;
            GameStatePrefs.SaveSkinBought(skinBought);
        }

        if (EventBuySkin != null)
            EventBuySkin(unlockedSkin);
    }

    /// <summary>
    /// Each list move is guarded, so unlocking the same skin twice adds no duplicate to
    /// unlockedSkins.
    /// </summary>
    private void UnlockSkinInternal(Skin unlockedSkin)
    {
        if (lockedSkins.Contains(unlockedSkin))
        {
            lockedSkins.Remove(unlockedSkin);
        }

        if (giftSkins.Contains(unlockedSkin))
        {
            giftSkins.Remove(unlockedSkin);
        }

        if (!unlockedSkins.Contains(unlockedSkin))
        {
            unlockedSkins.Add(unlockedSkin);
        }

        unlockedSkin.Unlock();

        // A concrete selection is replaced by the new skin in memory only: no Select/Deselect call
        // and no SaveSelectedSkin. With the random entry selected, or nothing selected, the skin
        // becomes the random pick instead, so OnSkinChanged shows it.
        if (selectedSkin != null && !selectedSkin.isRandom)
        {
            selectedSkin = unlockedSkin;
        }
        else
        {
            randomSelectedSkin = unlockedSkin;
        }

        OnSkinChanged();
        GameStateManager.Instance.GetGameInfo().NewSkinUnlocked = true;
        AnalyticsManager.SkinUnlocked(unlockedSkin.nameKey);
        SaveGame();

        lastUnlockedSkin = unlockedSkin;
    }

    /// <summary>
    /// Writes each unlocked skin as "ID-unlockedBy-shown,", for example "3-2-True,". The bool
    /// appends as True or False, and the enum is written as its integer.
    /// </summary>
    void SaveGame()
    {
        StringBuilder skinsInfo = new StringBuilder();

        for (int i = 0; i < unlockedSkins.Count; i++)
        {
            Skin skin = unlockedSkins[i];
            skinsInfo.Append(skin.ID.ToString());
            skinsInfo.Append("-").Append((int)skin.unlockedBy);
            skinsInfo.Append("-").Append(skin.unlockedAnimationShown);
            skinsInfo.Append(",");
        }

        GameStatePrefs.SaveSkinsUnlocked(skinsInfo.ToString());
        GameStatePrefs.SaveSkinsGivenAsGift(giftCount);
        GameStatePrefs.Save();
    }

    /// <summary>
    /// Writes each locked skin flagged new as "ID-shown,"; skins not flagged new are skipped.
    /// </summary>
    void SaveNewSkins()
    {
        StringBuilder skinsInfo = new StringBuilder();

        for (int i = 0; i < lockedSkins.Count; i++)
        {
            Skin skin = lockedSkins[i];

            if(!skin.isNew)
                continue;

            skinsInfo.Append(skin.ID.ToString());
            skinsInfo.Append("-").Append(skin.unlockedAnimationShown);
            skinsInfo.Append(",");
        }

        GameStatePrefs.SaveSkinsNew(skinsInfo.ToString());
        GameStatePrefs.Save();
    }

    void LoadGame()
    {
        string skinsUnlocked = GameStatePrefs.GetSkinsUnlocked();

        if (!string.IsNullOrEmpty(skinsUnlocked))
        {
            // RemoveEmptyEntries drops the empty piece left by the trailing comma.
            string[] skinsInfo = skinsUnlocked.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < skinsInfo.Length; i++)
            {
                string skinInfo = skinsInfo[i];
                int unlockedBy = 0;

                // An entry without a dash is read as a bare ID with unlockedBy 0. Only the first
                // two fields are read; the shown flag is not.
                if(skinInfo.Contains("-"))
                {
                    string[] data = skinInfo.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                    if(data.Length > 0)
                    {
                        skinInfo = data[0];
                    }

                    // On a failed parse TryParse sets unlockedBy to 0, which is then used as the
                    // enum value.
                    if (data.Length > 1 && int.TryParse(data[1], out unlockedBy))
                    {

                    }
                }

                int skinID;
                if (int.TryParse(skinInfo, out skinID))
                {
                    Skin skin = GetSkinByID(skinID);
                    skin.unlockedBy = (SkinUnlockedBy)unlockedBy;

                    // Skins restored from the string are unlocked here. Init's list rebuild
                    // afterwards places them in unlockedSkins.
                    if (skin != null && skin.IsLocked())
                        skin.Unlock();

                }
            }
        }

        skinsUnlocked = GameStatePrefs.GetSkinsNew();

        if (!string.IsNullOrEmpty(skinsUnlocked))
        {
            string[] skinsInfo = skinsUnlocked.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < skinsInfo.Length; i++)
            {
                string skinInfo = skinsInfo[i];
                bool shown = false;

                if (skinInfo.Contains("-"))
                {
                    string[] data = skinInfo.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                    if (data.Length > 0)
                    {
                        skinInfo = data[0];
                    }

                    // bool.TryParse accepts the True/False text written by SaveNewSkins; a failed
                    // parse leaves shown false.
                    if (data.Length > 1 && bool.TryParse(data[1], out shown))
                    {

                    }
                }

                int skinID;
                if (int.TryParse(skinInfo, out skinID))
                {
                    Skin skin = GetSkinByID(skinID);
                    skin.unlockedAnimationShown = shown;
                }
            }
        }

        // Restores the counters and purchase flag that UnlockRandomSkin and OnSkinBought save.
        giftCount = GameStatePrefs.GetSkinsGivenAsGift();
        skinBought = GameStatePrefs.GetSkinBought();
        skinsGivenAsGift = GameStatePrefs.GetSkinsGivenAsGiftCount();
    }

    public bool SkinBought
    {
        get
        {
            return skinBought;
        }
    }

    public Skin GetLastUnlockedSkin()
    {
        return lastUnlockedSkin;
    }

    public int SkinsGivenAsGift()
    {
        // Returns giftCount, not the skinsGivenAsGift field used for the probability.
        return giftCount;
    }

    private List<Skin> tempUnlockedSkins = new List<Skin>();

    /// <summary>
    /// Does not unlock anything: it marks qualifying locked skins as new and records why. The
    /// checks run in order score, total score, Facebook, and the first match wins. A threshold of 0
    /// disables that check. For example, scoreToUnlock 50 against a highscore of 60 gives SCORE.
    /// The returned list is reused on every call.
    /// </summary>
    public List<Skin> CheckUnlockedSkins(GameStateInfo gameInfo)
    {
        tempUnlockedSkins.Clear();

        for (int i = 0; i < lockedSkins.Count; i++)
        {
            Skin skin = lockedSkins[i];

            bool unlocked = false;

            if (skin.scoreToUnlock > 0 && skin.scoreToUnlock <= gameInfo.Highscore)
            {
                skin.unlockedBy = SkinUnlockedBy.SCORE;
                unlocked = true;
            }
            else if (skin.totalScoreToUnlock > 0 && skin.totalScoreToUnlock <= gameInfo.TotalScore)
            {
                skin.unlockedBy = SkinUnlockedBy.TOTAL_SCORE;
                unlocked = true;
            }
            else if (skin.isFacebook && GameStatePrefs.FacebookLogin)
            {
                skin.unlockedBy = SkinUnlockedBy.FACEBOOK;
                unlocked = true;
            }

            if (unlocked)
            {
                skin.isNew = true;
                tempUnlockedSkins.Add(skin);
            }
        }

        return tempUnlockedSkins;
    }

    public Skin GetNewUnlockedSkin()
    {
        // Returns the first new locked skin, in lockedSkins order, whose unlock animation has not
        // been shown.
        for (int i = 0; i < lockedSkins.Count; i++)
        {
            Skin skin = lockedSkins[i];

            if (skin.isNew && !skin.unlockedAnimationShown)
                return skin;
        }

        return null;
    }

    private List<Sprite> whiteSprites = new List<Sprite>();

    /// <summary>
    /// Reuses one list across calls and collects the white sprite of every skin that has one,
    /// including locked skins and the random entry.
    /// </summary>
    public List<Sprite> GetRandomsWhiteSprites()
    {
        whiteSprites.Clear();

        for (int i = 0; i < skins.Count; i++)
        {
            Skin skin = skins[i];

            if(skin.whiteSprite != null)
            {
                whiteSprites.Add(skin.whiteSprite);
            }
        }

        return whiteSprites;
    }

    public void MarkSkinUnlockAnimationAsShown(Skin skin)
    {
        skin.unlockedAnimationShown = true;
        // Persists the new-skin list so the shown flag survives a restart.
        SaveNewSkins();
    }
}
