/*
 * Configures a super-jump block that has a rotating hazard and a ring of fires, driven by the game
 * balance data for the block's difficulty. The index inherited from the base class decides whether
 * the hazard is active. The balance data sets its speed and how many fires appear. The enabled
 * fires are spread at equal angles around the rotating object.
 */
using UnityEngine;

public class SuperJumpFiresBlockInstanceScript : BlockInstanceScript
{
	public RotationScript deathMov;
	public GameObject[] fires;
	public float radius = 1f;
	
	public bool randomizeDeathMov = true;
	
	public override void Init(int blockNumber)
	{
		base.Init(blockNumber);
		
		int difficulty = StageController.GetDifficultyByBlockNumber(blockNumber);
        
        GameBalanceConfiguration conf = Global.Instance.gameBalance.GetConfiguration(configurationKey);
        
        int mod = conf.GetBlocksWithoutDeath(difficulty, 0);
        
        bool enable = true;
        
        // A mod of 0 or 1 keeps the hazard on for every block. With mod 3, only blocks whose index
        // is 0, 3, 6, and so on keep it.
        if(mod > 1)
        {
            enable = (index % mod) == 0;
        }
        
        deathMov.gameObject.SetActive(enable);
        
        // The current speedMultiplier is passed as the second argument, so a repeated Init passes
        // in the value set by the previous call.
        deathMov.speedMultiplier = conf.GetSpeedMultiplier(difficulty, deathMov.speedMultiplier);
        
        // fires.Length is passed as the second argument to the count lookup.
        int count = conf.GetDeathCount(difficulty, fires.Length);
        
        int deathCount = count;
        
		for(int i = 0; i < fires.Length; i++)
		{
           GameObject fire = fires[i];

           // Counts down so that only the first count fires are shown. With a count of 0, no fire
           // is enabled, so the angle division below is never reached.
           bool fireEnabled = deathCount > 0;
            
           fire.gameObject.SetActive(fireEnabled);
         
           if(fireEnabled)
           {
               // The fire is first placed at radius on local X, then rotated around the hazard's
               // center. For example, with count 3, fires 0, 1 and 2 sit at 0, 120 and 240
               // degrees.
               fire.transform.localPosition = new Vector3(radius, 0, fire.transform.localPosition.z);
               fire.transform.RotateAround(deathMov.transform.position, deathMov.axis, (360f / count) * i);
           }
           
            deathCount--;
		}
	}
}
