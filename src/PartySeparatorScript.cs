using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;

/// <summary>
/// Runs the celebration on a stage separator. Init sets the party level from the block's difficulty
/// and, one frame later, builds the base party plus one extra party for each prefab in the current
/// skin. It also spawns a reward box when a prefab is set. The party plays when the box explodes,
/// or when the player lands on the platform if there is no box, and either way
/// EventOnSeparatorCompleted fires. Disabling the object clears every party, destroys the extra
/// ones and lets the party play again.
/// </summary>
public class PartySeparatorScript : MonoBehaviour
{
    public ParticleSystem confetti;
    public PartyController partyController;
    public PlatformScript platformScript;
    /// <summary>
    /// Set by PlayParty so that later landings on the same separator do nothing until OnDisable
    /// resets it.
    /// </summary>
    private bool partyPlayed = false;

    public GameObject rewardBoxPrefab;
    public GameObject rewardBoxContainer;
    private RewardsBoxController rewardBox;
    public System.Action<PartySeparatorScript> EventOnSeparatorCompleted;

    public GameObject content;
    public GameObject[] jumpMultipliedElements;
    public GameObject[] jumpMultipliedHiddenElements;
    public GameObject flags;
    private List<PartyController> extraPartyControllers = new List<PartyController>();

    private void Awake()
    {
        if (platformScript != null) {
            platformScript.EventOnPlayerJumpOn += HandlePlayerReachSeparator;
        }
    }

    private void OnDisable()
    {
        partyPlayed = false;
        partyController.ClearParty(false);
        for (int i = 0; i < extraPartyControllers.Count; i++) {
            PartyController controller = extraPartyControllers[i];
            controller.ClearParty(false);
            // Extra party controllers are instantiated rather than pooled, so they are destroyed
            // here.
            Destroy(controller.gameObject);
        }
        extraPartyControllers.Clear();
    }

    private void DestroyRewardBox()
    {
        if (rewardBox != null)
        {
            // The reward box is a pooled instance, so it goes back to the pool and the reference
            // is cleared, which re-enables landing-triggered parties.
            PoolManager2.ReturnToPoolOrDestroy(rewardBox.gameObject);
            rewardBox = null;
        }
    }

    private void GenerateParty(int level, int blockNumber, float blockSize)
    {
        //Base party
        partyController.GenerateParty();

        //Skin
        extraPartyControllers.Clear();
        SkinConfigurationData data = SkinsManager.Instance.ConfigurationManager.GetSkinConfiguration();
        GameObject[] prefabs = data.GetPartyPrefabs();
        // Flags are shown by default; any skin party with hidePlatformFlags hides them, and one
        // such party is enough.
        flags.gameObject.SetActive(true);
        if (prefabs != null)
        {
            for (int i = 0, l = prefabs.Length; i < l; i++)
            {
                GameObject prefab = prefabs[i];
                PartyController controller =
                Instantiate(prefab, content.transform).GetComponent<PartyController>();
                controller.gameObject.transform.SetParent(content.transform);
                controller.gameObject.transform.localPosition = Vector3.zero;
                // Each extra party gets the same level, block number and size as the base party
                // before it is generated.
                controller.level = level;
                controller.blockNumber = blockNumber;
                controller.blockSize = blockSize;
                controller.GenerateParty();
                extraPartyControllers.Add(controller);

                if (controller.hidePlatformFlags) {
                    flags.gameObject.SetActive(false);
                }
            }
        }
    }

    public void Init(int block, float blockSize)
    {
        // Difficulty 0 gives party level 1.
        partyController.level = StageController.GetDifficultyByBlockNumber(block) + 1;
        // Party generation is deferred by one frame through GeneratePartyCo; the reward box below
        // is set up immediately.
        StartCoroutine(GeneratePartyCo(partyController.level, block, blockSize));
        if (rewardBoxPrefab != null)
        {
            // Any previous box goes back to the pool before a new one is spawned.
            DestroyRewardBox();
            GameObject goRewardBox = PoolManager2.Spawn(rewardBoxPrefab);
            goRewardBox.transform.SetParent(rewardBoxContainer.transform);
            goRewardBox.transform.localPosition = Vector3.zero;
            // Places the box at the container's origin with unit scale.
            goRewardBox.transform.localScale = Vector3.one;

            rewardBox = goRewardBox.GetComponent<RewardsBoxController>();
            rewardBox.EventOnExplode += OnRewardBoxExplosion;
            rewardBox.Init(block);
        }
    }

    void OnRewardBoxExplosion()
    {
        // The box is removed first, so rewardBox is null once the party and event run.
        DestroyRewardBox();
        PlayParty();
        if (EventOnSeparatorCompleted != null) {
            EventOnSeparatorCompleted(this);
        }

        PlayerInstanceController playerInstance = PlayerController.Instance.GetPlayerInstance();
        if (playerInstance != null) {
            // Holds player movement for 0.35 s after the explosion, when a player instance exists.
            playerInstance.DelayToAllowMovement(0.35f);
        }
    }

    private IEnumerator GeneratePartyCo(int level, int blockNumber, float blockSize) {
        yield return null;
        GenerateParty(level, blockNumber, blockSize);
    }

    public void PlayParty()
    {
        confetti.Play();
        partyController.PlayParty();
        for (int i = 0; i < extraPartyControllers.Count; i++) {
            PartyController controller = extraPartyControllers[i];
            // Skips controllers that Unity already destroyed, since they compare equal to null.
            if (controller != null) {
                controller.PlayParty();
            }
        }
        MasterAudio.PlaySound("party");
        MasterAudio.PlaySound("party_success");
        partyPlayed = true;
    }

    private void HandlePlayerReachSeparator(ZoiTileScript obj)
    {
        if (partyPlayed)
        {
            return;
        }
        // While a box exists, landing does nothing; the box explosion plays the party instead.
        if (rewardBox != null) {
            return;
        }

        PlayParty();
        if (EventOnSeparatorCompleted != null) {
            EventOnSeparatorCompleted(this);
        }
        // The HUD is notified only on this landing path, not when the party comes from a box
        // explosion.
        HudUIController.Instance.OnPartySeparatorReached();
    }

    public void SetJumpMultipliedEnabled(bool enabled) {
        if (jumpMultipliedElements == null)
        {
            return;
        }
        for (int i = 0, l = jumpMultipliedElements.Length; i < l; i++)
        {
            GameObject go = jumpMultipliedElements[i];
            go.SetActive(enabled);
        }

        // Hidden elements take the opposite state, so the two groups swap when the multiplier
        // toggles.
        for (int i = 0, l = jumpMultipliedHiddenElements.Length; i < l; i++)
        {
            GameObject go = jumpMultipliedHiddenElements[i];
            go.SetActive(!enabled);
        }
    }
}
