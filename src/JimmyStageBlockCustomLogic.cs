/*
 * Dresses a stage block of a given height. The wall sprite is stretched to the block size, and the
 * wall sprite and the top and bottom decorations are picked by cycling through their arrays with
 * the block number. A randomly chosen neon prefab is stacked up the block from the pool,
 * alternating between two x columns. The window sprite comes from a stored skin index. Neons
 * spawned here are kept in a list so DestroyStage can return them to the pool. CreateNeons clears
 * that list first, so neons from an earlier CreateStage are only returned if DestroyStage ran in
 * between.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class JimmyStageBlockCustomLogic : StageBlockCustomLogic
{
    public SpriteRenderer wall;
    public Sprite[] wallSprites;
    public Sprite[] windowSprites;
    public GameObject[] neonPrefabs;
    public GameObject neonsContainer;
    public GameObject[] topElements;
    public GameObject[] bottomElements;
    public SpriteRenderer windows;
    private float yNeonsSeparationMin = 2.2f;
    private float yNeonsSeparationMax = 2.8f;
    private float[] xNeonsPositions = new float[] { -1.3f, 1.3f };
    private List<GameObject> neons = new List<GameObject>();

    private float topElementsDistanceToTop = 1.15f;
    private float bottomElementsDistanceToBottom = 1.34f;

    public override void CreateStage(int blockNumber, float blockSize)
    {
        base.CreateStage(blockNumber, blockSize);

        //Wall
        Vector2 wallSize = wall.size;
        wallSize.y = blockSize;
        wall.size = wallSize;
        // With 3 wall sprites, block 4 uses sprite 1 and block 6 uses sprite 0.
        wall.sprite = wallSprites[blockNumber % wallSprites.Length];

        //Top and bottom elements
        Vector3 pos = new Vector3(transform.position.x, transform.position.y, 0f);
        // Only the element at blockNumber mod count stays active; it is placed
        // topElementsDistanceToTop below the block's top edge and keeps its own z, because pos has
        // z 0.
        int index = blockNumber % topElements.Length;
        for (int i = 0; i < topElements.Length; i++)
        {
            GameObject element = topElements[i];
            element.SetActive(i == index);
            if (element.activeSelf)
            {
                element.transform.position = pos + new Vector3(0f, blockSize - topElementsDistanceToTop, element.transform.position.z);
            }
        }
        index = blockNumber % bottomElements.Length;
        for (int i = 0; i < bottomElements.Length; i++)
        {
            GameObject element = bottomElements[i];
            element.SetActive(i == index);
            if (element.activeSelf) {
                // The one active bottom element sits bottomElementsDistanceToBottom above the
                // block's base.
                element.transform.position = pos + new Vector3(0f, bottomElementsDistanceToBottom, element.transform.position.z);
            }
        }

        //Neons
        CreateNeons(neonPrefabs[Random.Range(0, neonPrefabs.Length)]);

        //Windows
        int windowsSkin = Global.Instance.GetIntValue("Skin.Jimmy.Windows", 0);
        // The stored skin index, 0 when unset, wraps over the available window sprites, so any
        // non-negative index picks a valid sprite.
        windows.sprite = windowSprites[windowsSkin % windowSprites.Length];
    }

    public override void DestroyStage()
    {
        base.DestroyStage();
        // Runs after the base teardown; returns every neon spawned by the last CreateNeons to the
        // pool.
        DestroyNeons();
    }
    
    private void CreateNeons(GameObject prefab)
    {
        //Clear the list, just in case
        neons.Clear();

        //Setup the first position
        Vector3 p = transform.position;
        // The loop stops once currentY reaches this bound, which leaves room for one maximum step
        // and the top decoration. For example, base y 0 and blockSize 20 give maxY = 20 - 2.8 -
        // 1.15 = 16.05.
        float maxY = p.y + blockSize - yNeonsSeparationMax - topElementsDistanceToTop;
        float currentY = p.y;
        // The first neon goes in a random column, and later neons alternate columns from there.
        int xIndex = Random.Range(0, xNeonsPositions.Length);

        //Create and place while the position is valid
        while (currentY < maxY) {
            // The step is added after the bound check, so the first neon sits 2.2 to 2.8 above the
            // base. The last neon stays below maxY + 2.8, which is the top decoration's line.
            currentY += Random.Range(yNeonsSeparationMin, yNeonsSeparationMax);
            GameObject neonInstance = PoolManager2.Spawn(prefab);
            neonInstance.transform.SetParent(neonsContainer.transform);
            float currentX = xNeonsPositions[xIndex] + Random.Range(-0.1f, 0.1f);
            neonInstance.transform.position = new Vector3(currentX, currentY, neonsContainer.transform.position.z);

            Vector3 scale = neonInstance.transform.localScale;
            // Negates the x scale of neons at x >= 0, so the left and right columns are mirror
            // images.
            scale.x *= currentX < 0 ? 1 : -1;
            neonInstance.transform.localScale = scale;
            neons.Add(neonInstance);
            // Alternates columns: with two positions, index 0 goes to 1 and then back to 0.
            xIndex = (xIndex + 1) % xNeonsPositions.Length;
        }
    }

    private void DestroyNeons()
    {
        //Destroy
        for (int i = 0; i < neons.Count; i++)
        {
            GameObject instance = neons[i];
            // Each tracked neon is handed back to the pool or destroyed; the list is cleared only
            // after the loop, so indexing stays valid.
            PoolManager2.ReturnToPoolOrDestroy(instance);
        }

        //Clear the list at the end
        neons.Clear();
    }
}
