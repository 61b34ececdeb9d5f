/*
 * Places pooled angels up a stage block in alternating left and right columns when the stage is
 * created, and returns them to the pool when it is destroyed. It follows the same layout as the
 * party variant, with wider columns, gaps of 3.7 to 3.8, and a smaller jitter. The angels list
 * links CreateStage to DestroyStage.
 */
using UnityEngine;
using System.Collections.Generic;

public class JesusStageBlockCustomLogic : StageBlockCustomLogic
{
    public GameObject angelPrefab;
    public GameObject angelsContainer;
    
    private float yAngelsSeparationMin = 3.7f;
    private float yAngelsSeparationMax = 3.8f;
    
    private float[] xAngelsPositions = new float[]{-1.4f, 1.4f};
    
    private List<GameObject> angels = new List<GameObject>();
    
    public override void CreateStage(int blockNumber, float blockSize)
    {
        base.CreateStage(blockNumber, blockSize);
        
        angels.Clear();
        
        Vector3 position = transform.position;
        
        // For example, with y 0 and blockSize 12, maxY is 8.2. Steps of about 3.75 give angels
        // near 3.75, 7.5 and 11.25, then the loop ends, and each angel stays below the block's
        // top.
        float maxY = position.y + blockSize - yAngelsSeparationMax;
        float y = position.y;

        // The first angel lands on a random side.
        int xIndex = Random.Range(0, xAngelsPositions.Length);
        
        while(y < maxY)
        {
            y += Random.Range(yAngelsSeparationMin, yAngelsSeparationMax);
            
            GameObject instance = PoolManager2.Spawn(angelPrefab);
            instance.transform.SetParent(angelsContainer.transform);
            
            // The jitter of up to 0.1 keeps each column close to its base X.
            float x = xAngelsPositions[xIndex] + Random.Range(-0.1f, 0.1f);
            
            instance.transform.position = new Vector3(x, y, angelsContainer.transform.position.z);
            Vector3 scale = instance.transform.localScale;
            // Right-hand angels are mirrored on X so that both columns face inward.
            scale.x *= x < 0 ? 1 : -1;
            instance.transform.localScale = scale;
            
            angels.Add(instance);
            
            // Alternates between the two X positions on each step.
            xIndex = (xIndex + 1) % xAngelsPositions.Length;
        }
        
    }
    
    public override void DestroyStage()
    {
        base.DestroyStage();
        
        for(int i = 0; i < angels.Count; i++)
        {
            GameObject angel = angels[i];
            // Returns each spawned angel to the pool. The list is then cleared so a repeated
            // destroy does not return them again.
            PoolManager2.ReturnToPoolOrDestroy(angel);
        }
        
        angels.Clear();
    }
}
