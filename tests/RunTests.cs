using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

// The run on the start track Start-S (host/Scenes.cs) and the tracks spawned after it.
public class RunTests
{
	const string Start = Host.Menu + "; ";
	// in the middle lane: jump the barrier (-220), slide under the next (-170); then about 14 before the parked car
	const string ToCar = Start + "tap; wait 8; key Up; wait 1.9; key Down; wait 1.8; ";
	// then charge the car and step round its wreck
	const string Charge = "key A; wait 0.45; key Left; wait 0.8; key Right; ";
	// right onto the ramp and the roof (the shadow on it), off the roof with a ground pound beside the cars at +175, +190,
	// back to the middle before the BigCar (+250)
	const string GroundPound = Charge + "wait 0.25; show; wait 2; show; wait 2.8; key Right; wait 2.6; get RhinboShadow.transform.position; "
		+ "key Up; wait 0.5; key Down; wait 0.3; show; "
		+ "wait 1.5; key Left; wait 2.5; show; ";

	static float Num(string output, string pattern)
	{
		return float.Parse(Regex.Match(output, pattern).Groups[1].Value, CultureInfo.InvariantCulture);
	}

	// Runs past the S-Spawn of Start-S until the track it spawns at +1000 is Track-LR (random), then the commands.
	static string OnTrackLR(string commands)
	{
		string output = "";
		for (int i = 0; i < 60 && !output.Contains("Track-LR (active)"); i++)
			output = new Host().Run(Start + "tap; wait 1; set Rhinbo.current.transform.position 0,0,195; wait 0.3; "
				+ "get GameManager.current.GetNextSpawnedTrack; " + commands);
		Assert.Contains("Track-LR (active)", output);
		return output;
	}

	// A tap on the menu starts the run, with the speed cap and acceleration of the ad configuration.
	[Fact]
	public void TapOnTheMenuStartsTheRunWithTheAdConfigurationsSpeed()
	{
		string o = new Host().Run(Start + "set MyAdRotator.current.RhinboSpeedCap 3; set MyAdRotator.current.RhinboAcceleration 2; "
			+ "show; tap; wait 2; show; get Rhinbo.current.SpeedCap; get Rhinbo.current.Acceleration");
		Assert.Contains("GameScreen: Menu", o);
		Assert.Contains("GameScreen: Game", o);
		Assert.Matches(@"Rhinbo: pos \(0\.0, 0\.0, -4[0-2]\d\.\d\) distance \S+ lane 0 speed 30\.[1-9] running", o);
		Assert.Contains("\n61\n0.12\n", o);
	}

	// Jump rises and lands, dodge, slide, charge, the Jump and Slide mission counts; a turn at a junction;
	// a slide cut short by a jump leaves the next slide standing up again.
	[Fact]
	public void KeysJumpDodgeSlideChargeAndTurnAtAJunction()
	{
		string o = new Host().Run(Start + "tap; wait 1; key Up; wait 0.3; show; wait 1.5; show; click MissionManager.current.GetTaskPercent 1; "
			+ "key Left; wait 0.5; show; key Right; wait 0.5; click MissionManager.current.LevelUpMissionSet; key Down; show; "
			+ "click MissionManager.current.GetTaskPercent 1; wait 0.8; key A; show; "
			+ "wait 0.5; key Down; wait 0.1; key Up; wait 0.1; key Down; wait 0.2; key Down; wait 1.5; get CharacterController.height");
		Assert.Matches(@"pos \(0\.0, [3-6]\.\d, -44\d\.\d\) .* running jumping", o);
		Assert.Matches(@"pos \(0\.0, 0\.0, -39\d\.\d\) .* running\n", o);
		Assert.Contains("=> 5\n", o); // 1 of 20 jumps
		Assert.Matches(@"pos \(-3\.0, 0\.0, \S+\) distance \S+ lane -1 ", o);
		Assert.Matches(@"lane 0 speed \S+ running sliding\n", o);
		Assert.Contains("=> 6.667\n", o); // 1 of 15 slides
		Assert.Contains("running charging", o);
		Assert.EndsWith("\n3\n", o); // slide, jump, drop and slide again within a slide: full height after

		o = OnTrackLR("set Rhinbo.current.transform.position 0,0,1485; wait 0.3; key Left; wait 0.3; get Rhinbo.current.transform.rotation.eulerAngles; show");
		Assert.Contains("(0.0, 270.0, 0.0)", o);
		Assert.Matches(@"Rhinbo: pos \(\S+, \S+, 1492\.5\) distance \S+ lane -1 ", o); // in a lane of the left road (maybe blocked)
	}

	// The score grows by the distance times the multiplier; the distance meter shows the best score to beat.
	[Fact]
	public void ScoreIsDistanceTimesMultiplierAndTheMeterCountsDownToTheBest()
	{
		string o = new Host().Run("set SessionManager.current.ScoreMultiplayerLevel 2; set SessionManager.current.BestScore 2000; "
			+ Start + "tap; wait 2.5; show; get SessionManager.current.GameScore; get Rhinbo.current.Distance");
		float score = Num(o, @"\n([\d.]+)\n[\d.]+\n"), distance = Num(o, @"\n[\d.]+\n([\d.]+)\n");
		Assert.InRange(distance, 70, 80);
		Assert.InRange(score, 2 * distance - 0.1f, 2 * distance + 0.1f);
		Assert.InRange(Num(o, @"HUD: score (\d+) x2"), score - 3, score);
		Assert.Contains("| target Best Score ", o);
		Assert.InRange(Num(o, @"target Best Score (\d+)") + score, 1999, 2001);
	}

	// Coins count 1, redcoins 2, bluecoins 3; with the coin multiplier each counts twice, the magnet pulls coins from the next lane.
	[Fact]
	public void CoinsCountByColourDoubleWithTheMultiplierAndTheMagnetPullsThem()
	{
		string o = new Host().Run(Start + "tap; wait 3.3; show; key Left; wait 3.9; show");
		Assert.Contains("HUD: score 98 x1 | coins 14 |", o);
		Assert.Contains("SessionCoins: 14 ", o);
		// in the left lane past the Magnet and Coin Multiplayer; the five coins at -290..-270 are in the middle
		Assert.Matches(@"coins 24 \|.* magnet [\d.]+s \| coins x2 [\d.]+s", o);
		Assert.Matches(@"pos \(-3\.0, 0\.0, -2[56]\d\.\d\) distance \S+ lane -1", o);
		Assert.Contains("SessionCoins: 24 ", o);
	}

	// Each pickup of the left lane does its job and counts for its missions (set 7: a Big Buck, a Keycard).
	[Fact]
	public void EachPickupTakesEffectAndCountsForItsMission()
	{
		string sets = "";
		for (int i = 0; i < 7; i++)
			sets += "click MissionManager.current.LevelUpMissionSet; ";
		string o = new Host().Run(Start + sets + "tap; wait 2.8; key Left; wait 3.3; show; get SessionManager.current.HeadStarts; get SessionManager.current.KeyCards; "
			+ "click MissionManager.current.GetTaskPercent 0; click MissionManager.current.GetTaskPercent 2");
		Assert.Matches(@"HUD: score \d+ x3 \| coins \d+ \| instarages 1 x \| rage bar \S+ \| magnet [\d.]+s \| coins x2 [\d.]+s \| score booster [\d.]+s", o);
		Assert.InRange(Num(o, @"SessionCoins: (\d+)"), 14 + 50, 400); // the Money Bag: 50 or 100, doubled
		Assert.Contains("Bucks: 1\n1\n1\n=> 100\n=> 100\n", o);
	}

	// The rage bar fills, a double tap when full starts rage, rage smashes the wall and ends; an insta-rage starts it at once.
	[Fact]
	public void RageFromAFullBarOrAnInstaRageSmashesTheWallThenEnds()
	{
		// the tutorial run: the bar starts at 0.7; the Rage lesson at +20, a wall in the middle at +80
		string o = new Host().Run("wait 16; tap; wait 3; key Up; wait 3.6; key Down; wait 3; key Left; wait 1; show; wait 1.4; key Right; "
			+ "wait 4.5; show; tap; tap; show; get Rhinbo.current.RageModeActiveTime; wait 4.5; show");
		Assert.Contains("rage bar 0.97", o);
		Assert.Matches(@"rage bar 1\.00 .*\nRhinbo: pos \(0\.0, 0\.0, 25\.\d\) .* running\n", o);
		Assert.Matches(@"Rhinbo: pos \(0\.0, 0\.0, 2\d\.\d\) .* running rage\n", o);
		Assert.Contains("\n9.983\n", o);
		Assert.Matches(@"rage bar 0\.0\d\nRhinbo: pos \(0\.0, 0\.0, 1[5-9]\d\.\d\) .* running\n", o);

		// with the Rage Jacket at level 5 the rage lasts 15 s: the bar's fill stays within 1
		o = new Host().Run("set SessionManager.current.InstaRages 1; click SessionManager.current.OnJacketUpgrade 1 5; "
			+ "set SessionManager.current.CurrentJacket 1; " + Start + "tap; wait 1; show; tap; tap; show");
		Assert.Contains("instarages 1 x | rage bar 0.03", o);
		Assert.Matches(@"instarages 0 x \| rage bar 1\.00\n.* running rage\n", o);
	}

	// Head start (auto-pilot, invincible, at the speed cap) and score booster (multiplier +2) used at the start.
	[Fact]
	public void BoostersAtTheStartGiveHeadStartAndScoreMultiplierPlusTwo()
	{
		string o = new Host().Run("set SessionManager.current.HeadStarts 1; set SessionManager.current.ScoreBoosters 1; " + Start
			+ "tap; wait 0.5; show; click UIManager.OnBoosterUse 0; click UIManager.OnBoosterUse 1; wait 0.5; show; "
			+ "get RhinboAutoPilot.current.IsActive; get Rhinbo.current.IsInvisible; get SessionManager.current.HeadStarts; "
			+ "get SessionManager.current.ScoreBoosters; wait 6; show");
		Assert.Contains("| booster panel x 1", o);
		Assert.Matches(@"score \d+ x3 .* \| score booster 19\.5s \| head start 4\.5s\n.* speed 47\.0 running head start\n", o);
		Assert.Contains("\nTrue\nTrue\n0\n0\n", o);
		Assert.Matches(@"score booster 13\.5s\n.* speed 30\.\d running\n", o);
	}

	// A wall kills, a car kills; a charge smashes it, the CarTrigger starts cars, a ground pound smashes those near; bonus points.
	[Fact]
	public void WallAndCarKillButChargeAndGroundPoundSmashCarsForBonus()
	{
		string o = new Host().Run(Start + "tap; wait 2.5; key Right; wait 1.5; show; get Rhinbo.current.KilledByCollider");
		Assert.Contains("GameScreen: SaveMe", o);
		Assert.Contains("dead\n", o);
		Assert.Contains("Wall:Start-S", o);

		o = new Host().Run(ToCar + "wait 1.5; show; get Rhinbo.current.KilledByCollider");
		Assert.Contains("dead\n", o);
		Assert.Contains("\nCar\n", o);

		o = new Host().Run(ToCar + GroundPound);
		// the wreck flies up 5 from one knock; Rhinbo, charging on, meets it again and knocks it higher, for no second bonus
		Assert.Matches(@"Cars: Car \(0\.0, [6-9]\.\d, -10\d\.\d\) smashed \| Car \(-3\.0, 0\.1, 40\.0\) \| Van \(3\.0, 0\.1, 60\.0\)", o);
		Assert.Contains("smash bonus +100", o);
		Assert.Matches(@"\n\(3\.0, 6\.1, 1[2-5]\d\.\d\)\n", o); // the shadow on the roof
		Assert.Matches(@"Car \(-3\.0, 0\.1, [12]\d\.\d\) \| Van \(3\.0, 0\.1, [34]\d\.\d\)", o); // started at the trigger
		Assert.Matches(@"pos \(3\.0, 0\.0, 17\d\.\d\) .* running\n.*\nCars: .*Car \(-3\.0, \S+, 17\d\.\d\) smashed \| Van \(-3\.0, \S+, 19\d\.\d\) smashed", o);
		Assert.Matches(@"pos \(0\.0, 0\.0, 2[5-9]\d\.\d\) distance [\d.]+ lane 0 speed \S+ running\n.*\n(Cars: .*\n)?Score: \d+ [^\n]*\n$", o);
		float distance = Num(o, @"distance ([\d.]+) lane 0 speed \S+ running\n.*\n(Cars: .*\n)?Score: \d+ [^\n]*\n$");
		Assert.InRange(Num(o, @"Score: (\d+)[^\n]*\n$") - distance, 399, 401); // 100 for the charge, 100 + 200 for the pound
	}

	// Running on, the S-Spawn puts the next track ahead; entering it raises the level and removes Start-S.
	[Fact]
	public void RunningOnSpawnsTheNextTrackAndEnteringItRemovesTheOld()
	{
		string o = new Host().Run(ToCar + GroundPound + "key Left; wait 2; show; wait 6.5; show; "
			+ "set Rhinbo.current.transform.position -3,0,400; wait 1; get Rhinbo.current.transform.position");
		Assert.Matches(@"Rhinbo: pos \(-3\.0, 0\.0, 3\d\d\.\d\) .* running\nTrack: Start-S level 0 next Track-\w+\n", o);
		Assert.Matches(@"Rhinbo: pos \(-3\.0, 0\.0, 5\d\d\.\d\) .* running\nTrack: Track-\w+ level 1 next none\n", o);
		Assert.Matches(@"\(\S+, -\d+\.\d, 4\d\d\.\d\)\n$", o); // Start-S is gone: nothing to stand on
	}

	// The auto-pilot of a long head start jumps, dodges and charges by itself past the obstacles, and turns at a junction.
	[Fact]
	public void AutoPilotPassesObstaclesAndTurnsAtAJunction()
	{
		string o = new Host().Run("set SessionManager.current.HeadStarts 1; set SessionManager.current.HeadStartLevel 5; " + Start
			+ "tap; wait 0.5; click UIManager.OnBoosterUse 0; wait 10; show; click MissionManager.current.GetTaskPercent 1");
		Assert.Matches(@"pos \(-3\.0, 0\.0, 5\.\d\) .* running charging head start\n", o);
		Assert.Contains("Cars: Car (0.0, 0.1, -110.0) | Car (-3.0, 0.1, 13.0) |", o); // it went round the parked car, charges the next
		Assert.Contains("=> 5\n", o); // it jumped the barrier: no key was pressed

		o = OnTrackLR("click UIManager.OnBoosterUse 0; set Rhinbo.current.transform.position 0,0,1485; wait 0.4; get Rhinbo.current.transform.rotation.eulerAngles");
		Assert.Matches(@"\n\(0\.0, (90|270)\.0, 0\.0\)\n", o);
	}

	// The camera follows 10 behind and 7.5 above; the shadow follows on the ground and hides in a jump; coins spin.
	[Fact]
	public void CameraAndShadowFollowRhinboAndCoinsSpin()
	{
		string o = new Host().Run(Start + "get ItemRotator.transform.rotation.eulerAngles; wait 0.5; get ItemRotator.transform.rotation.eulerAngles; "
			+ "tap; wait 2; key Left; wait 1; get Rhinbo.current.transform.position; get RhinboCamera.current.transform.position; "
			+ "get RhinboShadow.transform.position; key Up; wait 0.3; get RhinboShadow.transform.position");
		float angle = Num(o, @"\(0\.0, ([\d.]+), 0\.0\)\n");
		Assert.Contains("(0.0, " + (angle + 50).ToString("0.0", CultureInfo.InvariantCulture) + ", 0.0)", o);
		float z = Num(o, @"\(-3\.0, 0\.0, (-[\d.]+)\)\n");
		Assert.Contains("(-3.0, 7.5, " + (z - 10).ToString("0.0", CultureInfo.InvariantCulture) + ")", o);
		Assert.Matches(@"\(-3\.0, 0\.1, -3\d\d\.\d\)\n\(-3\.0, 10000\.0, -3\d\d\.\d\)", o);
	}

	// Rule: a car smashed while it drives (the one from the trigger, in rage) stops; the van beside it drives on.
	[Fact]
	public void SmashedCarIsNoLongerDriven()
	{
		string o = new Host().Run("set SessionManager.current.InstaRages 1; " + ToCar + Charge + "wait 1.25; tap; tap; key Left; wait 2; key Right; "
			+ "wait 1; show; wait 1; show");
		MatchCollection car = Regex.Matches(o, @"Car \(-3\.0, (\S+, [-\d.]+)\) smashed");
		MatchCollection van = Regex.Matches(o, @"Van \(3\.0, 0\.1, ([-\d.]+)\)");
		Assert.Equal(2, car.Count);
		Assert.Equal(car[0].Groups[1].Value, car[1].Groups[1].Value);
		Assert.NotEqual(van[van.Count - 2].Groups[1].Value, van[van.Count - 1].Groups[1].Value);
	}
}
