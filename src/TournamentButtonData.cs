using UnityEngine;

/// <summary>
/// The player's positions in both tournaments with their badges, shown on the tournament button.
/// A position of 0 or less means no position.
/// </summary>
public class TournamentButtonData
{
	public int localPosition;
	public Sprite localPositionIcon;
	public int friendsPosition;
	public Sprite friendsPositionIcon;
}
