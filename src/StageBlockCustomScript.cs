/*
 * A stage block that adds nothing to StageBlock.
 */
using UnityEngine;

public class StageBlockCustomScript : StageBlock
{
    
}
