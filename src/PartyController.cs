/*
 * Holds groups of decorative party items and regenerates them for a level. Each PartyItem starts
 * at a random position list, takes the first list whose ValidateLevel accepts the level, and
 * instantiates random prefabs at free positions; the skin can override those prefabs by key. The
 * controller copies its PartyType onto every item in Awake so character instances are configured
 * with it. GenerateParty clears everything immediately first, then toggles size-dependent elements
 * from blockSize and blockNumber, which are not serialized and have to be set by the caller
 * beforehand.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PartyController : MonoBehaviour
{

    public int level;
    public PartyType type;
    public PartyItem[] items;
	[System.NonSerialized]
	public float blockSize;
	[System.NonSerialized]
	public int blockNumber;
	public GameObject[] elementsBySize;
	public int minBlockNumberForElements;
	public bool hidePlatformFlags;


    protected virtual void Awake()
    {
        for (int i = 0; i < items.Length; i++)
        {
            PartyItem item = items[i];
            // The type is stored on each item so that CreateInstance can later hand it to
            // PartyCharacterScript.Configure.
            item.type = this.type;
        }
    }

    [ContextMenu("Clear Party Editor")]
    public void ClearPartyEditor()
    {
        for (int i = 0; i < items.Length; i++)
        {
            PartyItem item = items[i];
            item.Clear(true, true);
        }
    }

    /// <summary>
    /// Performs a full clear, so children placed under the positions by hand are destroyed as well
    /// as tracked instances; immediate chooses DestroyImmediate over Destroy.
    /// </summary>
    public virtual void ClearParty(bool immediate)
    {
        for (int i = 0; i < items.Length; i++)
        {
            PartyItem item = items[i];
            item.Clear(true, immediate);
        }
    }

    [ContextMenu("Generate Party")]
    public virtual void GenerateParty()
    {
        ClearParty(true);
        for (int i = 0; i < items.Length; i++)
        {
            PartyItem item = items[i];
            item.GenerateItems(level);
        }

		if (elementsBySize != null) {
			bool minBlockNumberReached = this.minBlockNumberForElements <= this.blockNumber;
			// A blockSize above 11 selects element 1; anything else selects element 0.
			int sizeIndex = this.blockSize > 11 ? 1 : 0;
			for (int k = 0; k < elementsBySize.Length; k++) {
				var element = elementsBySize [k];
				// Element k is shown only once blockNumber reaches the minimum, and either k
				// equals sizeIndex or k is the last element and below sizeIndex. With two elements
				// and blockSize 12, only element 1 is shown; with a single element and sizeIndex
				// 1, element 0 is shown as the last one.
				element.gameObject.SetActive (minBlockNumberReached && (k == sizeIndex || (k < sizeIndex && k == elementsBySize.Length -1)));
			}
		}
    }

    /// <summary>
    /// Empty here; subclasses may override it.
    /// </summary>
    public virtual void PlayParty()
    {
        
    }
}

/// <summary>
/// One category of decoration. The key also selects skin-specific prefab overrides, and the exact
/// key "Characters" makes spawned instances get configured as party characters.
/// </summary>
[System.Serializable]
public class PartyItem
{
    public string key;

    public GameObject[] prefabs;

    public List<PartyItemPositions> positionLists;

    [NonSerialized]
    private List<GameObject> instances = new List<GameObject>();

    public PartyType type;

    public void Clear(bool full = false, bool immediate = true)
    {
        for (int i = 0; i < instances.Count; i++)
        {
            GameObject instance = instances[i];
            // Detaching first takes the object out of its parent at once, even when the deferred
            // Destroy only removes it at the end of the frame.
            instance.transform.SetParent(null);
            if (immediate)
                GameObject.DestroyImmediate(instance);
            else
                GameObject.Destroy(instance);
        }
        instances.Clear();

        if (full)
        {
            for (int j = 0; j < positionLists.Count; j++)
            {
                PartyItemPositions positionList = positionLists[j];
                for (int i = 0; i < positionList.positions.Length; i++)
                {
                    Transform position = positionList.positions[i];
                    if (position != null)
                    {
                        // The loop walks backwards so that, with DestroyImmediate, removing a
                        // child does not shift the indices still to be visited.
                        for (int k = position.childCount - 1; k >= 0; k--)
                        {
                            if (immediate)
                                GameObject.DestroyImmediate(position.GetChild(k).gameObject);
                            else
                                GameObject.Destroy(position.GetChild(k).gameObject);
                        }
                    }
                }

            }
        }
    }


    /// <summary>
    /// Tries each position list at most once in round-robin order from a random start and builds
    /// only the first one accepted. With 3 lists and a start of 2, the order is 2, 0, 1. If none is
    /// accepted, nothing is created.
    /// </summary>
    public void GenerateItems(int level)
    {
        // This clear is not full, so children already under positions remain, and those positions
        // count as occupied later.
        this.Clear(false, true);
        int attempts = 0;
        int initialIndex = UnityEngine.Random.Range(0, this.positionLists.Count);
        while (attempts < this.positionLists.Count)
        {
            if (this.positionLists[initialIndex].ValidateLevel(level))
            {
                this.CreateItems(this.positionLists[initialIndex]);
                break;
            }

            initialIndex = (initialIndex + 1) % this.positionLists.Count;
            attempts++;
        }
    }

    private void CreateItems(PartyItemPositions positionList)
    {
        // A maxInstances of zero or less means every free position is considered; otherwise the
        // count is capped at the number of positions.
        if (positionList.maxInstances <= 0)
        {
            this.CreateItemsByDefault(positionList);
        }
        else
        {
            this.CreateItemsWithMaxCount(positionList, Math.Min(positionList.positions.Length, positionList.maxInstances));
        }
    }

    private void CreateInstance(Transform position)
    {
        GameObject prefab = this.GetRandomPrefab();
        if (prefab == null)
            return;

        GameObject instance = GameObject.Instantiate(prefab);
        instance.transform.SetParent(position);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        
        if (this.key == "Characters")
        {
            PartyCharacterScript characterScript = instance.GetComponent<PartyCharacterScript>();
            if (characterScript != null)
            {
                characterScript.Configure(this.type);
            }
        }
        
    }

    /// <summary>
    /// Each pass uses one of the maxInstances attempts. It picks a random start and walks forward
    /// past occupied positions for at most Length steps, stopping at the first empty or null slot.
    /// A failed probability roll or a full list still uses up the attempt. With 4 positions where 1
    /// and 2 are occupied, a start of 1 lands on 3.
    /// </summary>
    private void CreateItemsWithMaxCount(PartyItemPositions positionList, int maxInstances)
    {
        if (positionList == null || positionList.positions == null || positionList.positions.Length == 0)
        {
            return;
        }

        for (int i = 0; i < maxInstances; i++)
        {
            int initialIndex = UnityEngine.Random.Range(0, positionList.positions.Length);
            for (int k = 0; positionList.positions[initialIndex] != null && positionList.positions[initialIndex].childCount > 0 && k < positionList.positions.Length; initialIndex = (initialIndex + 1) % positionList.positions.Length, k++)
            {
                
            }
            Transform position = positionList.positions[initialIndex];
            if (position != null && position.childCount <= 0)
            {
                if (positionList.itemProbability >= 1f || UnityEngine.Random.value <= positionList.itemProbability)
                {
                    this.CreateInstance(position);
                    initialIndex = UnityEngine.Random.Range(0, positionList.positions.Length);
                }
            }
        }
    }

    /// <summary>
    /// When the skin returns a list for this key, it replaces the serialized prefabs entirely; an
    /// empty override gives null and nothing is spawned.
    /// </summary>
    private GameObject GetRandomPrefab()
    {
        GameObject[] prefabsList = this.prefabs;
        var skinConfiguration = SkinsManager.Instance.ConfigurationManager.GetSkinConfiguration();
        var newPrefabsList = skinConfiguration.GetItemPrefabs(this.key);
        if (newPrefabsList != null)
        {
            prefabsList = newPrefabsList;
        }

        if (prefabsList == null || prefabsList.Length <= 0)
            return null;

        int index = UnityEngine.Random.Range(0, prefabsList.Length);
        return prefabsList[index];
    }

    /// <summary>
    /// Each position with no children gets an instance with chance itemProbability, and values of 1
    /// or more always spawn. With 0.3, about 30% of free positions are filled.
    /// </summary>
    private void CreateItemsByDefault(PartyItemPositions positionList)
    {
        for (int i = 0; i < positionList.positions.Length; ++i)
        {
            Transform position =  positionList.positions[i];
            if (position.childCount > 0)
                continue;

            if (positionList.itemProbability < 1f && UnityEngine.Random.value > positionList.itemProbability)
                continue;
                

            this.CreateInstance(position);
        }
    }
}
