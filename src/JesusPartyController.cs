/*
 * Fills the party block with pooled angel objects stacked upward and alternating between left and
 * right positions. GenerateParty spawns them and records them in angels. ClearParty returns each
 * recorded angel to the pool. blockSize comes from the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class JesusPartyController : PartyController
{
    public GameObject angelPrefab;
    public GameObject angelsContainer;

    private float yAngelsSeparationMin = 2.85f;
    private float yAngelsSeparationMax = 3.6f;

    private float[] xAngelsPositions = new float[] { -1.3f, 1.3f };

    private List<GameObject> angels = new List<GameObject>();

    public override void GenerateParty()
    {
        base.GenerateParty();

        angels.Clear();

        Vector3 position = transform.position;

        // The loop stops once y reaches blockSize minus the largest gap, so the last angel stays
        // below the block's top. For example, with y 0 and blockSize 10, maxY is 6.4, and each
        // step adds 2.85 to 3.6.
        float maxY = position.y + blockSize - yAngelsSeparationMax;
        float y = position.y;

        // A random starting side means the first angel can be on the left or the right.
        int xIndex = Random.Range(0, xAngelsPositions.Length);

        while (y < maxY)
        {
            y += Random.Range(yAngelsSeparationMin, yAngelsSeparationMax);

            GameObject instance = PoolManager2.Spawn(angelPrefab);
            instance.transform.SetParent(angelsContainer.transform);

            // A jitter of up to 0.2 either way keeps the columns from looking perfectly aligned.
            float x = xAngelsPositions[xIndex] + Random.Range(-0.2f, 0.2f);

            instance.transform.position = new Vector3(x, y, angelsContainer.transform.position.z);
            Vector3 scale = instance.transform.localScale;
            // Angels on the right side, with x at 0 or above, are mirrored horizontally so that
            // both columns face inward.
            scale.x *= x < 0 ? 1 : -1;
            instance.transform.localScale = scale;

            angels.Add(instance);

            // Modulo over the two positions alternates sides on each angel.
            xIndex = (xIndex + 1) % xAngelsPositions.Length;
        }

    }

    public override void ClearParty(bool immediate)
    {
        base.ClearParty(immediate);

        for (int i = 0; i < angels.Count; i++)
        {
            GameObject angel = angels[i];
            // Every angel spawned by GenerateParty is handed back to the pool, then the list is
            // emptied so a later clear does not return them twice.
            PoolManager2.ReturnToPoolOrDestroy(angel);
        }

        angels.Clear();
    }
}
