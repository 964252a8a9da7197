using UnityEngine;

// One score for the distance meter to beat: the player's best or a friend's.
public class DistanceTarget
{
	public int score;
	public string name;
	public Sprite icon;
}
