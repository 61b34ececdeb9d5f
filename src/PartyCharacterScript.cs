/*
 * Decorates a party character with accessories picked at random from the current skin
 * configuration when Configure is called. They are spawned from a pool under the accessories
 * container and given the same animation delay as the model. When this component is disabled, the
 * container's children are returned to the pool. Configure relies on Awake having fetched the
 * model's delay component; if it is missing, accessory delays are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartyCharacterScript: MonoBehaviour
{
    public GameObject model;
    public GameObject accesories;

    static int accessoriesZOffset = -7;

    DelayToPlayAnimationScript delayAnimation;

    void Awake()
    {
        delayAnimation = this.model.GetComponent<DelayToPlayAnimationScript>();
        if (accesories != null)
            accesories.transform.localPosition = new Vector3(accesories.transform.localPosition.x, accesories.transform.localPosition.y, accessoriesZOffset);
    }

    PartyType type;
    public void Configure(PartyType type)
    {
        this.type = type;
        CreateAccessories();
    }

    /// <summary>
    /// Passed by ref to GetAccessoryPrefabs; each entry is a set of alternative prefabs for one
    /// slot. It is cleared at the end of CreateAccessories so entries do not build up across calls.
    /// </summary>
    List<GameObject[]> accessoryGroups = new List<GameObject[]>();

    void CreateAccessories()
    {
        if(accesories == null)
        {
            return;
        }
        var configuration = SkinsManager.Instance.ConfigurationManager.GetSkinConfiguration();
        if(configuration == null)
        {
            return;
        }

        configuration.GetAccessoryPrefabs(type, ref accessoryGroups);

        for(int i = 0; i < accessoryGroups.Count; ++i)
        {
            GameObject[] prefabs = accessoryGroups[i];


            // One element per group is chosen, and the int upper bound of Random.Range is
            // exclusive, so a group of 3 gives index 0, 1 or 2.
            var prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];

            if(prefab != null)
            {
                GameObject go = PoolManager2.Spawn(prefab);
                go.transform.SetParent(accesories.transform);
                // x and y snap to the container origin while the prefab's own z is kept, so depth
                // inside the container stays the same.
                go.transform.localPosition = new Vector3(0, 0, prefab.transform.localPosition.z);

                if(delayAnimation != null)
                {
                    var accessoryDelay = go.GetComponent<DelayToPlayAnimationScript>();
                    if(accessoryDelay != null)
                    {
                        // The model's delay is initialized before CurrentDelay is read, so the
                        // accessory gets the same delay value as the model.
                        delayAnimation.Init();
                        accessoryDelay.SetDelay(delayAnimation.CurrentDelay);
                    }
                }
            }
        }

        accessoryGroups.Clear();
    }

    void OnDisable()
    {
        for (int i = 0; i < accesories.transform.childCount; i++)
        {
            PoolManager2.ReturnToPoolOrDestroy(accesories.transform.GetChild(i).gameObject);
        }
    }
}
