/*
 * Scatters items along one half of a tile's sprite at fixed spacing, filling each slot at random,
 * and tracks them so they can be returned together.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class ZoiItemSpawner : MonoBehaviour
{
    public GameObject[] itemsPrefabs;
    public SpriteRenderer tile;
    public float distanceBetweenItems = 20f;
    public float probabilty = 0.5f;

    private List<GameObject> items = new List<GameObject>();

    void Start()
    {
    }

    /// <summary>
    /// The sign of direction picks the half: positive walks from the tile's centre x to its +x
    /// edge, negative from the centre to its -x edge. Example: centre 0, extents 50, spacing 20,
    /// direction 1 gives slots at 0, 20 and 40, each filled with chance probabilty.
    /// </summary>
    public void SpawnItems(int direction)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        // Drops earlier entries from tracking without returning them; call DestroyItems first to
        // release them.
        items.Clear();
        int tileWidthOffset = 0;
        float tileMinX = tile.transform.position.x + tileWidthOffset;
        if (direction < 0)
        {
            tileMinX -= tile.bounds.extents.x;
        }
        float tileMaxX = tile.transform.position.x - tileWidthOffset;
        if (direction > 0)
        {
            tileMaxX += tile.bounds.extents.x;
        }
        float y = tile.transform.position.y;
        float z = tile.transform.position.z + 5f;
        float x = direction > 0 ? tileMinX : tileMaxX;
        while (direction > 0 ? x <= tileMaxX : x >= tileMinX)
        {
            if (Random.value < probabilty)
            {
                GameObject prefab = itemsPrefabs[Random.Range(0, itemsPrefabs.Length)];
                if (prefab != null)
                {
                    GameObject inst = PoolManager2.Spawn(prefab);
                    inst.transform.position = new Vector3(x, y, z);
                    // Parented after placing, keeping the world position just set.
                    inst.transform.SetParent(tile.transform);
                    items.Add(inst);
                }
            }
            x += distanceBetweenItems * direction;
        }
    }

    public void DestroyItems()
    {
        foreach (GameObject item in items)
        {
            // Skips items that were already destroyed or deactivated elsewhere.
            if (item != null && item.activeSelf)
            {
                PoolManager2.ReturnToPoolOrDestroy(item);
            }
        }
        items.Clear();
    }

}
