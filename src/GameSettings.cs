using UnityEngine;

// Durations in seconds of the boosters and of rage mode: a base and a step per upgrade level.
public class GameSettings
{
	private static GameSettings _current;

	public static GameSettings current
	{
		get
		{
			if ( _current == null )
			{
				_current = new GameSettings();
			}
			return _current;
		}
	}

	// ================================================
	public float GetRageModeDuration (int level)
	{
		return 10f + 1f * level;
	}

	// the head start jacket (2) adds its bonus here, since the run asks GameSettings for it
	public float GetHeadStartDuration (int level)
	{
		return 5f + 2f * level + SessionManager.current.GetJacketBonusSeconds(2);
	}

	public float GetScoreBoosterDuration (int level)
	{
		return 20f + 5f * level;
	}

	public float GetMagnetDuration (int level)
	{
		return 10f + 2f * level;
	}

	public float GetCoinMultiplierDuration (int level)
	{
		return 10f + 2f * level;
	}
}
