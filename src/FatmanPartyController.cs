/*
 * Extends PartyController so that playing the party also plays the "TurnOn" state on each animator
 * in lightsAnimators. Awake only runs the base class setup.
 */
using UnityEngine;

public class FatmanPartyController : PartyController
{
	public GameObject lightContainer;
	public Animator[] lightsAnimators;

	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void PlayParty()
	{
		base.PlayParty();
		
		for(int i = 0; i < lightsAnimators.Length; i++)
		{
			Animator animator = lightsAnimators[i];
			animator.Play("TurnOn");
		}
	}
}
