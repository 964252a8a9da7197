/*
 * Keeps the player's values on one lazily made instance. Stored values are properties that read or
 * write DataManager under a fixed string key on every access. The run's and the app session's
 * values are plain fields. Getters for power-up times add the worn jacket's bonus to the duration
 * GameSettings gives for the upgrade level. OnGameOver folds the run's GameScore and SessionCoins
 * into the stored counters and a running average, then calls SaveData, the one place here that
 * calls DataManager.Save.
 */
using UnityEngine;

// The player's values. Stored ones are kept through DataManager under their own names;
// the run's and this app session's values are plain fields.
public class SessionManager
{
	private static SessionManager _current;

	public static SessionManager current
	{
		get
		{
			if ( _current == null )
			{
				_current = new SessionManager();
				// The first access in a process creates the instance and adds one to the stored
				// Sessions count; _current is already set at this point, so reading Sessions does
				// not recurse.
				_current.Sessions++;
			}
			return _current;
		}
	}

	// seconds that a worn jacket adds at its levels 1-5 (magnet, rage mode, head start)
	private static float[] _jacketSeconds = { 0f, 1f, 3f, 5f, 7f, 10f };

	// this run (reset by GameManager at each start of the Game scene):
	public float GameScore = 0f;
	/// <summary>
	/// Added to the stored LifeTimeCoins by OnGameOver.
	/// </summary>
	public int SessionCoins = 0;
	public int SessionBoosterUse = 0;

	// this app session:
	public float SessionLength = 0f;
	/// <summary>
	/// Raised by OnGameOver but never stored, so it starts at 0 in each process.
	/// </summary>
	public float SessionBestScore = 0f;
	public bool RateDisplayed = false;

	// ================================================
	// stored values
	// ================================================
	public int BestScore
	{
		// Each read goes to DataManager anew, with 0 passed as the default for a key not yet
		// stored; nothing is cached in this object.
		get { return DataManager.GetInt("BestScore",0); }
		set { DataManager.SetInt("BestScore",value); }
	}

	public int Coins
	{
		get { return DataManager.GetInt("Coins",0); }
		set { DataManager.SetInt("Coins",value); }
	}

	public int Bucks
	{
		get { return DataManager.GetInt("Bucks",0); }
		set { DataManager.SetInt("Bucks",value); }
	}

	public int HeadStarts
	{
		get { return DataManager.GetInt("HeadStarts",0); }
		set { DataManager.SetInt("HeadStarts",value); }
	}

	public int InstaRages
	{
		get { return DataManager.GetInt("InstaRages",0); }
		set { DataManager.SetInt("InstaRages",value); }
	}

	public int ScoreBoosters
	{
		get { return DataManager.GetInt("ScoreBoosters",0); }
		set { DataManager.SetInt("ScoreBoosters",value); }
	}

	public int KeyCards
	{
		get { return DataManager.GetInt("KeyCards",0); }
		set { DataManager.SetInt("KeyCards",value); }
	}

	// upgrade levels:
	public int MagnetLevel
	{
		get { return DataManager.GetInt("MagnetLevel",0); }
		set { DataManager.SetInt("MagnetLevel",value); }
	}

	public int RageModeLevel
	{
		get { return DataManager.GetInt("RageModeLevel",0); }
		set { DataManager.SetInt("RageModeLevel",value); }
	}

	public int CoinMultiplayerLevel
	{
		get { return DataManager.GetInt("CoinMultiplayerLevel",0); }
		set { DataManager.SetInt("CoinMultiplayerLevel",value); }
	}

	public int HeadStartLevel
	{
		get { return DataManager.GetInt("HeadStartLevel",0); }
		set { DataManager.SetInt("HeadStartLevel",value); }
	}

	public int ScoreBoosterLevel
	{
		get { return DataManager.GetInt("ScoreBoosterLevel",0); }
		set { DataManager.SetInt("ScoreBoosterLevel",value); }
	}

	public int ScoreMultiplayerLevel
	{
		// The only upgrade level here whose default is 1 rather than 0.
		get { return DataManager.GetInt("ScoreMultiplayerLevel",1); }
		set { DataManager.SetInt("ScoreMultiplayerLevel",value); }
	}

	public int CurrentJacket
	{
		get { return DataManager.GetInt("CurrentJacket",0); }
		set { DataManager.SetInt("CurrentJacket",value); }
	}

	// top three scores:
	public int Score1
	{
		get { return DataManager.GetInt("Score1",0); }
		set { DataManager.SetInt("Score1",value); }
	}

	public int Score2
	{
		get { return DataManager.GetInt("Score2",0); }
		set { DataManager.SetInt("Score2",value); }
	}

	public int Score3
	{
		get { return DataManager.GetInt("Score3",0); }
		set { DataManager.SetInt("Score3",value); }
	}

	public bool IsTutorialCompleted
	{
		// Stored as 1 or 0; any stored value other than 1 reads as false.
		get { return DataManager.GetInt("IsTutorialCompleted",0) == 1; }
		set { DataManager.SetInt("IsTutorialCompleted",value ? 1 : 0); }
	}

	// counters that the ad configuration request reports:
	public int Sessions
	{
		get { return DataManager.GetInt("Sessions",0); }
		set { DataManager.SetInt("Sessions",value); }
	}

	public int GamePlays
	{
		get { return DataManager.GetInt("GamePlays",0); }
		set { DataManager.SetInt("GamePlays",value); }
	}

	public int SaveMeUsed
	{
		get { return DataManager.GetInt("SaveMeUsed",0); }
		set { DataManager.SetInt("SaveMeUsed",value); }
	}

	public int InterstitialAdViews
	{
		get { return DataManager.GetInt("InterstitialAdViews",0); }
		set { DataManager.SetInt("InterstitialAdViews",value); }
	}

	public int VideoAdViews
	{
		get { return DataManager.GetInt("VideoAdViews",0); }
		set { DataManager.SetInt("VideoAdViews",value); }
	}

	public int CoinsPurchased
	{
		get { return DataManager.GetInt("CoinsPurchased",0); }
		set { DataManager.SetInt("CoinsPurchased",value); }
	}

	public int BucksPurchased
	{
		get { return DataManager.GetInt("BucksPurchased",0); }
		set { DataManager.SetInt("BucksPurchased",value); }
	}

	public int LifeTimeCoins
	{
		get { return DataManager.GetInt("LifeTimeCoins",0); }
		set { DataManager.SetInt("LifeTimeCoins",value); }
	}

	public float TotalPurchases
	{
		get { return DataManager.GetFloat("TotalPurchases",0f); }
		set { DataManager.SetFloat("TotalPurchases",value); }
	}

	public float AverageScore
	{
		get { return DataManager.GetFloat("AverageScore",0f); }
		set { DataManager.SetFloat("AverageScore",value); }
	}

	public float TotalSessionLength
	{
		get { return DataManager.GetFloat("TotalSessionLength",0f); }
		set { DataManager.SetFloat("TotalSessionLength",value); }
	}

	public float TotalRunTime
	{
		get { return DataManager.GetFloat("TotalRunTime",0f); }
		set { DataManager.SetFloat("TotalRunTime",value); }
	}

	// ================================================
	// jackets 0-9: level 0 = not owned; jacket 0 is owned from the start
	// ================================================
	public int GetJacketLevel (int jacket)
	{
		// The key joins the prefix and the number, for example Jacket_level_3; the default makes
		// jacket 0 read as level 1 (owned) with nothing stored, and every other jacket as 0.
		return DataManager.GetInt("Jacket_level_"+jacket, jacket == 0 ? 1 : 0);
	}

	public void OnJacketUnlock (int jacket)
	{
		// Writes level 1 whatever was stored, so calling it on an upgraded jacket lowers it back
		// to 1.
		DataManager.SetInt("Jacket_level_"+jacket,1);
	}

	public void OnJacketUpgrade (int jacket, int level)
	{
		DataManager.SetInt("Jacket_level_"+jacket,level);
	}

	// seconds the jacket adds while it is worn (jackets 0-2), 0 when another one is worn
	public float GetJacketBonusSeconds (int jacket)
	{
		if ( CurrentJacket != jacket )
		{
			return 0f;
		}
		// The clamp keeps the index inside the six-entry table: worn jacket 1 at level 3 gives 5
		// seconds, and a stored level of 8 is read as 5, giving 10.
		return _jacketSeconds[Mathf.Clamp(GetJacketLevel(jacket),0,5)];
	}

	// ================================================
	public float GetMagnetActivateTime ()
	{
		// Jacket 0's bonus is 0 unless it is the worn jacket.
		return GameSettings.current.GetMagnetDuration(MagnetLevel) + GetJacketBonusSeconds(0);
	}

	public float GetCoinMultiplierActivateTime ()
	{
		return GameSettings.current.GetCoinMultiplierDuration(CoinMultiplayerLevel);
	}

	public float GetRageModeDuration ()
	{
		return GameSettings.current.GetRageModeDuration(RageModeLevel) + GetJacketBonusSeconds(1);
	}

	// seconds for the rage bar to fill; jacket 3 makes it 10-50 % faster
	public float GetRageModeRegenSpeed ()
	{
		float _faster = 0f;
		if ( CurrentJacket == 3 )
		{
			// Levels 0-5 give 0 to 0.5, so a worn jacket 3 at level 0 adds nothing.
			_faster = Mathf.Clamp(GetJacketLevel(3),0,5) * 0.1f;
		}
		// Level 5 gives 40 / 1.5, about 26.7 seconds; without jacket 3 worn it is 40.
		return 40f / (1f + _faster);
	}

	// ================================================
	// counts the run; the best score is set by GameOver
	public void OnGameOver ()
	{
		// GamePlays goes up first, so a first run divides by 1 and AverageScore becomes that run's
		// score.
		GamePlays++;
		LifeTimeCoins += SessionCoins;
		// Running mean without a stored total: an average of 100 over 3 runs and a score of 200
		// gives 100 + (200 - 100) / 4 = 125.
		AverageScore += (GameScore - AverageScore) / GamePlays;

		// Only the in-memory session best changes; the stored BestScore is not touched here.
		if ( GameScore > SessionBestScore )
		{
			SessionBestScore = GameScore;
		}

		SaveData();
	}

	public void SaveData ()
	{
		DataManager.Save();
	}
}
