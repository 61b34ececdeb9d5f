/*
 * A composite tile built from several PlatformScript children: its width is the sum of their
 * widths and its height is the first child's. Init initializes every child with the same direction
 * and, with a 50% chance, spawns a random pooled prefab at one random child's local position.
 * Awake, OnPlayerJumpOn and PlayFlash are overridden with empty bodies, so the base versions do
 * not run for the composite.
 */
using UnityEngine;

public class PlatformX2Script : ZoiTileScript
{
    public PlatformScript[] platforms;

    public GameObject[] randomPrefabs;

    protected override void Awake()
    {
        
    }

    public override float GetWidth()
    {
        float width = 0;
        for(int i = 0; i < platforms.Length; i++)
        {
            PlatformScript platform = platforms[i];
            width += platform.GetWidth();
        }
        return width;
    }

    public override float GetHeight()
    {
        return platforms[0].GetHeight();
    }

    public override void Init(int direction)
    {
        for(int i = 0; i < platforms.Length; i++)
        {
            PlatformScript platform = platforms[i];
            platform.Init(direction);
        }

        if(UnityEngine.Random.value < 0.5)
        {
            PlatformScript platform = platforms[UnityEngine.Random.Range(0, platforms.Length)];
            GameObject prefab = randomPrefabs[UnityEngine.Random.Range(0, randomPrefabs.Length)];
            GameObject instance = PoolManager2.Spawn(prefab);
            instance.transform.SetParent(this.transform);
            instance.transform.localPosition = platform.transform.localPosition;
        }
    }

    public override void OnPlayerJumpOn(GameObject player)
    {
        
    }

    public override void PlayFlash()
    {

    }
}
