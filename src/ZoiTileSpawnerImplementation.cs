/*
 * Base for components that spawn one kind of tile for a block; subclasses supply the spawn delay
 * and the tile itself. Difficulty picks the prefab, either through a balance configuration looked
 * up by configurationKey or through a per-difficulty list.
 */
using UnityEngine;

/// <summary>
/// Implementa la logica para spawnear los tiles de Scaloni
/// </summary>
public abstract class ZoiTileSpawnerImplementation : MonoBehaviour
{
    public GameObject prefabToSpawn;
    public GameObject[] prefabToSpawnByDifficulty;
    public int tilesPerImplementation;
    public string configurationKey;
    
    protected GameBalanceConfiguration configurationProvider;
    protected int difficulty = 1;

    public abstract float GetDelayToSpawn();
    
    public virtual void Reset()
    {
        
    }

    /// <summary>
    /// Spawnea un tile
    /// </summary>
    public virtual float SpawnTile(Transform basePosition, float startDelay, ref Vector3 positionOffset, out ZoiTileScript tile)
    {
        // Only fills the out parameter and returns 0; subclasses call it first.
        tile = null;
        return default(float);
    }

    public virtual void SetDifficulty(int level)
    {
        difficulty = level;
        if(configurationProvider == null)
        {
            // Looked up once and then reused. The configuration may replace prefabToSpawn, and the
            // current prefab is passed to GetPrefab.
            configurationProvider = Global.Instance.gameBalance.GetConfiguration(configurationKey);
        }
        if(configurationProvider != null)
        {
            prefabToSpawn = configurationProvider.GetPrefab(difficulty, prefabToSpawn);
        }
    }

    protected GameObject GetPrefabByDifficulty()
    {
        // Difficulty indexes the list, and out-of-range values use the last entry: with three
        // prefabs, difficulty 5 or -1 both give the third.
        if (prefabToSpawnByDifficulty == null || prefabToSpawnByDifficulty.Length == 0)
        {
            return prefabToSpawn;
        }
        int diff = difficulty;
        if(diff < 0 || diff >= prefabToSpawnByDifficulty.Length)
        {
            return prefabToSpawnByDifficulty[prefabToSpawnByDifficulty.Length - 1];
        }
        return prefabToSpawnByDifficulty[diff];
        
    }
}
