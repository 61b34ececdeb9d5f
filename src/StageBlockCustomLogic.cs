/*
 * Base for per-block custom logic: CreateStage records the block number and size, and subclasses
 * override CreateStage and DestroyStage.
 */
using UnityEngine;

public class StageBlockCustomLogic : MonoBehaviour
{
    protected float blockSize;
    protected int blockNumber;
    public int BlockNumber
    {
        get
        {
            return blockNumber;
        }
    }
	public virtual void CreateStage(int blockNumber, float blockSize)
    {
        this.blockSize = blockSize;
        this.blockNumber = blockNumber;
    }

    public virtual void DestroyStage() { }
}
