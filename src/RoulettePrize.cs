/*
 * One roulette prize: a type and an amount, kept serializable.
 */
using System;

[Serializable]
public class RoulettePrize
{
	public RoulettePrizeType type;
	public int amount;
}
