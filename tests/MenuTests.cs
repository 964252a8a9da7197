using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
	// The start track's menu; then a run that dodges into the right lane's wall at z -380 and lies
	// dead with the save-me window up (it opens about 3 s after the hit and counts down 5 s).
	internal const string Menu = Host.Menu;
	internal const string Death = Menu + "; tap; wait 0.6; key Right; wait 4";
	// decline the save-me, leave the missions window if a mission is done, and let the count-up end
	internal const string GameOver = "click SaveMe.OnSkipClick; click UIManager.OnForwardButtonPressed; wait 3";

	// A death opens the save-me window; paying a buck revives Rhinbo running on the next track.
	[Fact]
	public void PayingBucksAtTheSaveMeWindowRevivesOnTheNextTrack()
	{
		string output = new Host().Run("set SessionManager.current.Bucks 5; " + Death + "; show; click SaveMe.OnPayClick; wait 1; show");
		Assert.Contains("GameScreen: SaveMe", output);
		Assert.Contains("Price=1 |", output);
		string after = output.Substring(output.LastIndexOf("GameScreen:"));
		Assert.Contains("GameScreen: Game", after);
		Assert.Matches(@"Rhinbo: .* running", after);
		Assert.Matches(@"Track: Track-\w+ level 1", after);
		Assert.Contains("Bucks: 4", after);
	}

	// A video revives; the next save-me costs twice as much; too few bucks open the bucks shop,
	// and back returns to the save-me window with no bucks spent.
	[Fact]
	public void VideoRevivesThenThePriceDoublesAndTooFewBucksOpenTheShop()
	{
		// the second death comes 7 to 14 s after the revival, whichever track was spawned: pay once it is up
		string pay = string.Concat(Enumerable.Repeat("; wait 1; click SaveMe.OnPayClick", 12));
		string output = new Host().Run(Death + "; click SaveMe.OnVideoClick; wait 1; show; wait 4" + pay + "; show; key Escape; show; "
			+ "click SaveMe.OnSkipClick; click UIManager.OnForwardButtonPressed; wait 3; click UIManager.OpenShop; click UIManager.OnBackButtonPressed; show");
		Assert.Contains("rewarded video shown", output);
		string[] shows = output.Split("GameScreen: ");
		Assert.StartsWith("Game\n", shows[1]);
		Assert.Matches(@"Track: Track-\w+ level 1", shows[1]);
		Assert.Contains("Window BucksShopWindow", shows[2]);
		Assert.DoesNotContain("SaveMeWindow", shows[2]);
		Assert.StartsWith("SaveMe\nWindow SaveMeWindow: Title=Save me? | [PayButton] | [SkipButton] | Price=2 |", shows[3]);
		Assert.Contains("Bucks: 0", shows[3]);
		// a shop opened from game over goes back there
		Assert.StartsWith("GameOver\nWindow GameOverWindow", shows[4]);
		Assert.Contains("Buttons: ShopButton RetryButton HomeButton", shows[4]);
	}

	// The save-me countdown runs down and ends the run, no bucks taken.
	[Fact]
	public void SaveMeCountdownEndsTheRun()
	{
		string output = new Host().Run("set SessionManager.current.Bucks 5; " + Death + "; show; wait 2; show; wait 4; show");
		int[] counts = Regex.Matches(output, @"Countdown=(\d)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.Equal(2, counts.Length);
		Assert.True(counts[1] <= counts[0] - 2, output);
		string last = output.Substring(output.LastIndexOf("GameScreen:"));
		Assert.Contains("GameScreen: GameOver\n", last);
		Assert.DoesNotContain("SaveMeWindow", last);
		Assert.Contains("dead", last);
		Assert.Contains("Bucks: 5", last);
	}

	// Falling off the track ends the run at once, with no save-me window.
	[Fact]
	public void FallingOffTheTrackEndsTheRunWithoutSaveMe()
	{
		string output = new Host().Run(Menu + "; tap; wait 0.6; set Rhinbo.current.transform.position 20,0,-400; wait 3; show");
		Assert.DoesNotContain("SaveMe", output);
		Assert.Contains("GameScreen: GameOver\n", output);
		Assert.Matches(@"Rhinbo: pos \(.*, -\d{2,}\.\d, .* dead", output);
	}

	// Game over counts the score up, keeps the best, sorts the top three, banks the coins,
	// submits the score, sends the analytics event and shows an interstitial.
	[Fact]
	public void GameOverCountsUpSubmitsAndBanksTheRun()
	{
		string output = new Host().Run("set SessionManager.current.Score1 1000; set SessionManager.current.Score2 100; "
			+ "set SessionManager.current.Score3 50; set SessionManager.current.BestScore 1000; set SessionManager.current.Coins 5; "
			+ Menu + "; tap; wait 10; click SaveMe.OnSkipClick; click UIManager.OnForwardButtonPressed; wait 0.2; show; wait 3; show; "
			+ "get SessionManager.current.Score1; get SessionManager.current.Score2; get SessionManager.current.Score3; get SessionManager.current.Coins");
		string score = Regex.Match(output, @"Leaderboards: score (\d+) submitted").Groups[1].Value;
		string coins = Regex.Match(output, @"SessionCoins: (\d+)").Groups[1].Value;
		Assert.True(int.Parse(score) > 100, output);
		Assert.Contains("Analytics: gameOver score=" + score + " coins=" + coins + " killedby=Jump barrier:Start-S", output);
		Assert.Contains("interstitial shown", output);
		Assert.Matches(@"Window GameOverWindow: Score=(\d+) \|", output);
		Assert.True(int.Parse(Regex.Match(output, @"GameOverWindow: Score=(\d+)").Groups[1].Value) < int.Parse(score), output);
		Assert.Contains("Window GameOverWindow: Score=" + score + " | Best=Best: 1000 | Coins=x " + coins + " |", output);
		Assert.DoesNotContain("NewBest", output);
		Assert.EndsWith("\n1000\n" + score + "\n100\n" + (5 + int.Parse(coins)) + "\n", output);
	}

	// Retry loads a new Game scene that starts running by itself; home loads the menu.
	[Fact]
	public void RetryRunsAgainAndHomeShowsTheMenu()
	{
		string output = new Host().Run(Death + "; " + GameOver + "; click UIManager.OnRetryClick; wait 2; show; "
			+ "click UIManager.OnPauseClick; click UIManager.LoadMainMenu; wait 1; show");
		string[] shows = output.Split("GameScreen: ");
		Assert.StartsWith("Game\n", shows[1]);
		Assert.Matches(@"Rhinbo: pos \(0\.0, 0\.0, -4[0-4]\d\.\d\) .* running", shows[1]);
		Assert.Contains("Track: Start-S level 0", shows[1]);
		Assert.StartsWith("Menu\n", shows[2]);
		Assert.Contains("Buttons: TapToPlayText", shows[2]);
		Assert.Contains("Rhinbo: pos (0.0, 0.0, -480.0) distance 0.0 lane 0 speed 30.0 standing", shows[2]);
	}

	// Pause stops time and shows the missions window titled Paused; Escape resumes.
	[Fact]
	public void PauseStopsTimeAndEscapeResumes()
	{
		string output = new Host().Run(Menu + "; tap; wait 1; click UIManager.OnPauseClick; get Time.timeScale; show; wait 2; show; "
			+ "key Escape; get Time.timeScale; wait 0.5; show");
		string[] shows = output.Split("GameScreen: ");
		string[] positions = Regex.Matches(output, @"Rhinbo: pos (\S+ \S+ \S+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.EndsWith("\n0\n", shows[0]);
		Assert.StartsWith("Pause\nWindow MissionsWindow: Title=Paused |", shows[1]);
		Assert.Contains("Buttons: ResumeButton PauseHomeButton", shows[1]);
		Assert.Equal(positions[0], positions[1]);
		Assert.EndsWith("\n1\n", shows[2]);
		Assert.StartsWith("Game\n", shows[3]);
		Assert.NotEqual(positions[1], positions[2]);
	}

	// A run that ends with a keycard opens the mystery box; a tapped box gives the prize its text
	// names and spends the keycard.
	[Fact]
	public void KeycardOpensTheMysteryBoxAfterTheRunAndABoxGivesAPrize()
	{
		string output = new Host().Run("set SessionManager.current.KeyCards 1; " + Death + "; click SaveMe.OnSkipClick; show; "
			+ "tap 640 360; wait 2; show; get SessionManager.current.KeyCards; get SessionManager.current.Coins; get SessionManager.current.HeadStarts; "
			+ "get SessionManager.current.InstaRages; get SessionManager.current.Bucks; get SessionManager.current.ScoreBoosters");
		string[] shows = output.Split("GameScreen: ");
		Assert.StartsWith("MysteryBox\nWindow MysteryBoxes: Keycards=x 1 | TapToUnlock=Tap a box to unlock it", shows[1]);
		Assert.Contains("Keycards=x 0 | Prize=You got ", shows[2]);
		int[] values = shows[2].Split('\n').Reverse().Skip(1).Take(6).Select(int.Parse).Reverse().ToArray();
		Match prize = Regex.Match(shows[2], @"Prize=You got (\d+) (coin|Headstart|Insta-Rage|Big Buck|Score Booster)");
		int named = 1 + Array.IndexOf(new[] { "coin", "Headstart", "Insta-Rage", "Big Buck", "Score Booster" }, prize.Groups[2].Value);
		Assert.True(named > 0, output);
		for (int i = 0; i < 6; i++)
			Assert.Equal(i == named ? int.Parse(prize.Groups[1].Value) : 0, values[i]);
	}

	// From the menu, one keycard opens one box; an open box stays open; with no keycard
	// left a box asks for more; forward returns to the menu.
	[Fact]
	public void MysteryBoxFromTheMenuSpendsOneKeycardPerBox()
	{
		string output = new Host().Run("set SessionManager.current.KeyCards 2; " + Menu + "; click UIManager.OnKeycardButtonClick; "
			+ "tap 320 360; wait 2; tap 320 360; wait 2; show; tap 960 360; wait 2; tap 640 360; wait 1; show; click UIManager.OnForwardButtonPressed; show");
		string[] shows = output.Split("GameScreen: ");
		Assert.StartsWith("FrontEndMysteryBox\nWindow MysteryBoxes: Keycards=x 1 | Prize=You got ", shows[1]);
		Assert.Contains("Keycards=x 0 | TapToUnlock=Need more Keycards! |", shows[2]);
		Assert.StartsWith("Menu\nButtons: TapToPlayText", shows[3]);
	}

	// A box shown again is closed and can be opened again; a box closed while it opens gives the
	// keycard back, and the next box opens.
	[Fact]
	public void BoxesShownAgainOpenAgainAndAClosedOpeningGivesTheKeycardBack()
	{
		string output = new Host().Run("set SessionManager.current.KeyCards 2; " + Menu + "; click UIManager.OnKeycardButtonClick; tap 320 360; wait 2; "
			+ "click UIManager.OnForwardButtonPressed; click UIManager.OnKeycardButtonClick; get Mysterybox.RevealEffects; tap 320 360; wait 0.5; "
			+ "get SessionManager.current.KeyCards; click UIManager.OnForwardButtonPressed; get SessionManager.current.KeyCards; "
			+ "click UIManager.OnKeycardButtonClick; tap 640 360; wait 2; show");
		Assert.Contains("[RevealEffect (inactive), RevealEffect (inactive), RevealEffect (inactive)]\n0\n1\n", output);
		Assert.Contains("Window MysteryBoxes: Keycards=x 0 | Prize=You got ", output);
	}

	// With a keycard left, forward from the game-over missions window shows the mystery box again.
	[Fact]
	public void ForwardFromTheGameOverMissionsShowsTheMysteryBoxWhileKeycardsRemain()
	{
		// a run that completes "Score 300 Points in one run", with the keycard left unused
		string output = new Host().Run("set SessionManager.current.KeyCards 1; " + Menu + "; tap; wait 0.6; key Up; wait 1.5; key Up; wait 5.9; "
			+ "key Up; wait 1.9; key Down; wait 3.3; click SaveMe.OnSkipClick; click UIManager.OnForwardButtonPressed; show; "
			+ "click UIManager.OnForwardButtonPressed; show");
		string[] shows = output.Split("GameScreen: ");
		Assert.StartsWith("GameOverMissions\n", shows[1]);
		Assert.StartsWith("MysteryBox\nWindow MysteryBoxes: Keycards=x 1 |", shows[2]);
	}

	// After long play with a new best the rate window comes, once a session when declined;
	// rate opens the store page, and after that the window never comes again.
	[Fact]
	public void RateWindowOpensTheStorePageOnce()
	{
		Host host = new Host();
		string over = "; click SaveMe.OnSkipClick; show";
		string declined = host.Run("set SessionManager.current.TotalSessionLength 600; set SessionManager.current.BestScore 10; " + Death + over
			+ "; click UIManager.OnForwardButtonPressed; wait 3; set SessionManager.current.BestScore 10; click UIManager.OnRetryClick; wait 1; key Right; wait 4" + over);
		Assert.Single(Regex.Matches(declined, "Window RateWindow: Title=Enjoying the game\\? Rate it! \\| \\[RateButton\\]"));
		Assert.Contains("Window GameOverWindow", declined.Substring(declined.LastIndexOf("GameScreen:")));

		string rated = host.Run("set SessionManager.current.BestScore 10; " + Death + over + "; click UIManager.OnRateButtonClicked");
		Assert.Contains("Window RateWindow", rated);
		Assert.Single(Regex.Matches(rated + declined, "OpenURL: market://details\\?id="));

		string after = host.Run("set SessionManager.current.BestScore 10; " + Death + over);
		Assert.DoesNotContain("RateWindow", after);
		Assert.DoesNotContain("OpenURL", after);
	}
}
