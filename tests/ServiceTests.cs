using System;
using System.Linq;
using Xunit;

// Jackets, shops, settings, leaderboards and the tutorial.
public class ServiceTests
{
	const string Start = Host.Menu;
	const string Skips = "click Missions.OnSkipMissionClicked 0; wait 1; click Missions.OnSkipMissionClicked 1; wait 1; "
		+ "click Missions.OnSkipMissionClicked 2; wait 8";

	// The screens that `show` printed, in order (each from its "GameScreen:" line on).
	static string[] Screens(string output)
	{
		return output.Split("GameScreen: ").Skip(1).ToArray();
	}

	// Buy and upgrade the head start jacket: no bonus until it is equipped; then its level 2 adds 3 s to the head start.
	[Fact]
	public void AJacketIsBoughtUpgradedAndEquippedAndLengthensTheHeadStart()
	{
		string boost = "click UIManager.OnBackButtonPressed; tap; wait 0.5; click UIManager.OnBoosterUse 0; show";
		string[] s = Screens(new Host().Run(Start + "; set SessionManager.current.Coins 20000; set SessionManager.current.HeadStarts 2; "
			+ "click UIManager.ShowMeWindow; wait 0.1; click MEWindow.OnJacketClick 2; show; click MEWindow.OnBuyClick; "
			+ "click MEWindow.OnUpgradeClick; " + boost + "; click UIManager.OnPauseClick; click UIManager.LoadMainMenu; wait 1; "
			+ "click UIManager.ShowMeWindow; wait 0.1; click MEWindow.OnJacketClick 2; click MEWindow.EquipJacket; show; " + boost));
		Assert.Contains("JacketName=Head Start Jacket", s[0]);
		Assert.Contains("[BuyButton] | BuyCost=4000", s[0]);
		Assert.Contains("head start 5.0s", s[1]);
		Assert.Contains("Bar2:on | Bar3:off", s[2]);
		Assert.Contains("UpgradeCost=16000 | Selected=Equipped", s[2]);
		Assert.Contains("Coins: 8000", s[2]);
		Assert.Contains("head start 8.0s", s[3]);
	}

	// The magnet jacket's upgrades cost FREE, 4000, 8000, 16000 up to Max level; too few coins open the
	// coin shop, and Back returns to the ME window.
	[Fact]
	public void JacketUpgradesEndAtMaxLevelAndTooFewCoinsOpenTheCoinShop()
	{
		string[] s = Screens(new Host().Run(Start + "; set SessionManager.current.Coins 28000; click UIManager.ShowMeWindow; wait 0.1; show; "
			+ "click MEWindow.OnUpgradeClick; show; click MEWindow.OnUpgradeClick; click MEWindow.OnUpgradeClick; "
			+ "click MEWindow.OnUpgradeClick; show; click MEWindow.OnJacketClick 3; click MEWindow.OnBuyClick; show; "
			+ "click UIManager.OnBackButtonPressed; show"));
		Assert.Contains("UpgradeCost=FREE", s[0]);
		Assert.Contains("UpgradeCost=4000", s[1]);
		Assert.Contains("Coins: 28000", s[1]);
		Assert.Contains("Bar5:on | Selected=Equipped | MaxLevel=Max level", s[2]);
		Assert.DoesNotContain("[UpgradeButton]", s[2]);
		Assert.Contains("Coins: 0 ", s[2]);
		Assert.Contains("Window CoinShopWindow", s[3]);
		Assert.DoesNotContain("MeUIWindow", s[3]);
		Assert.StartsWith("ME", s[4]);
		Assert.Contains("JacketName=Regen Jacket", s[4]);
		Assert.Contains("[BuyButton] | BuyCost=8000", s[4]);
	}

	// The booster shop, its coin and bucks shops, Back, Escape, and Forward out of the mystery boxes.
	[Fact]
	public void ShopWindowsOpenAndBackEscapeAndForwardReturnToTheRightScreen()
	{
		string[] s = Screens(new Host().Run(Start + "; click UIManager.OpenShop; show; click UIManager.OpenCoinsShop; show; "
			+ "click UIManager.OnBackButtonPressed; show; click UIManager.OpenBucksShop; show; key Escape; show; key Escape; show; "
			+ "click UIManager.OnKeycardButtonClick; click UIManager.OpenBucksShop; show; key Escape; show; key Escape; show; key Escape; show"));
		Assert.Contains("Window ShopWindow: Title=Boosters | [CoinShopButton] | [BucksShopButton]\nButtons: BackButton", s[0]);
		Assert.Contains("Window CoinShopWindow: Title=Coins\nButtons: BackButton", s[1]);
		Assert.Contains("Window ShopWindow", s[2]);
		Assert.Contains("Window BucksShopWindow: Title=Big Bucks\nButtons: BackButton", s[3]);
		Assert.Contains("Window ShopWindow", s[4]);
		Assert.StartsWith("Menu\nButtons: TapToPlayText RhinboLogo SettingsButton", s[5]);
		Assert.DoesNotContain("NewGameIcon", s[5]); // no cross promotion in the default configuration
		Assert.Contains("Window BucksShopWindow", s[6]);
		Assert.Contains("Keycards=x 0 | TapToUnlock=Tap a box to unlock it", s[7]);
		Assert.Contains("Buttons: ForwardButton", s[7]);
		Assert.StartsWith("Menu\nButtons: TapToPlayText", s[8]);
		Assert.EndsWith("\nQuit\n", s[8]); // Escape on the menu quits the game
	}

	// Sound and music off, their icons and volumes, kept across a restart; music on again; Back closes them on game over.
	[Fact]
	public void SoundAndMusicTurnOffAndStayOffAfterARestart()
	{
		Host host = new Host();
		string first = host.Run(Start + "; click UIManager.ShowSettingsWindow; show; click UIManager.OnSoundButtonClick; "
			+ "click UIManager.OnMusicButtonClick; show; get SoundManager.current.SoundVolume; get SoundManager.current.MusicVolume");
		Assert.Contains("[SoundButton:SoundOn] | [MusicButton:MusicOn]", first);
		Assert.Contains("[SoundButton:SoundOff] | [MusicButton:MusicOff]", first);
		Assert.EndsWith("\n0\n0\n", first);

		string second = host.Run("wait 16; click UIManager.ShowSettingsWindow; show; click UIManager.OnMusicButtonClick; show; "
			+ "get SoundManager.current.SoundVolume; get SoundManager.current.MusicVolume");
		Assert.Contains("[SoundButton:SoundOff] | [MusicButton:MusicOff]", second);
		Assert.Contains("[SoundButton:SoundOff] | [MusicButton:MusicOn]", second);
		Assert.EndsWith("\n0\n100\n", second);

		// settings opened on game over close with Back
		string over = host.Run(MenuTests.Death + "; " + MenuTests.GameOver + "; click UIManager.ShowSettingsWindow; click UIManager.OnBackButtonPressed; show");
		Assert.DoesNotContain("SettingsWindow", over);
		Assert.Contains("Buttons: ShopButton RetryButton HomeButton", over);
	}

	// Two level-ups (the first reports no achievement, the second achievement 0), connect on game over, and
	// the leaderboards list the best score and the achievement.
	[Fact]
	public void LevelUpsReportAchievementsConnectSwapsTheButtonsAndLeaderboardsShowThem()
	{
		Host host = new Host();
		string first = host.Run(Start + "; set SessionManager.current.Coins 18000; click UIManager.ShowMissionsWindow; wait 0.1; " + Skips);
		Assert.DoesNotContain("achievement", first);

		string second = host.Run("wait 16; click UIManager.ShowMissionsWindow; wait 0.1; " + Skips + "; show; "
			+ "click UIManager.OnBackButtonPressed; tap; wait 9; click SaveMe.OnSkipClick; wait 1; "
			+ "click UIManager.OnForwardButtonPressed; wait 2; show; click GameOver.Connect; show; click UIManager.ShowLeaderboards");
		Assert.Contains("Leaderboards: achievement 0 (100%)", second);
		Assert.DoesNotContain("achievement 1", second);
		Assert.Contains("Rank=Level 3 : Fast Learner", second);
		int signIn = second.IndexOf("SocialManager: signed in");
		Assert.True(signIn > 0);
		string before = second.Substring(0, signIn), after = second.Substring(signIn);
		Assert.Contains("Coins=x 19 | [ConnectButton]", before);
		Assert.DoesNotContain("[LeaderboardsButton]", before);
		Assert.Contains("Coins=x 19 | [LeaderboardsButton]", after);
		Assert.DoesNotContain("[ConnectButton]", after);
		Assert.Matches(@"Leaderboards: best score [1-9]\d*, achievements 0 \(100%\)", after);
	}

	// The first run shows the Jump, Slide, Left and Right arrows; the Rage lesson's double tap completes it.
	[Fact]
	public void TheTutorialShowsItsArrowsAndRageCompletesIt()
	{
		string output = new Host().Run("wait 16; tap; wait 3; show; key Up; wait 3.6; show; key Down; wait 3; show; key Left; wait 3.5; show; "
			+ "key Right; wait 4; show; get SessionManager.current.IsTutorialCompleted; tap; tap; wait 3.5; show; "
			+ "get SessionManager.current.IsTutorialCompleted");
		string[] s = Screens(output);
		Assert.Contains("Track: Tutorial-S", s[0]);
		Assert.Contains("| arrow up", s[0]);
		Assert.Contains("| arrow down", s[1]);
		Assert.Contains("| arrow left", s[2]);
		Assert.Contains("| arrow right", s[3]);
		Assert.Contains("| tutorial \"Double tap to go rage!\"", s[4]);
		Assert.Contains("\nFalse\n", s[4]);
		Assert.Contains("running", s[5]);
		Assert.EndsWith("\nTrue\n", s[5]);
		Assert.DoesNotContain(" dead", output);
	}

	// A death in the tutorial skips the save-me window, and the next start is the tutorial again.
	[Fact]
	public void ADeathInTheTutorialGoesToGameOverAndTheTutorialComesBack()
	{
		Host host = new Host();
		string run = host.Run("wait 16; tap; wait 6; show");
		Assert.Contains("killedby=Jump barrier:Tutorial-S", run);
		Assert.DoesNotContain("SaveMeWindow", run);
		Assert.Contains("GameScreen: GameOver", run);
		string next = host.Run("wait 16; show; get SessionManager.current.IsTutorialCompleted");
		Assert.Contains("Track: Tutorial-S", next);
		Assert.EndsWith("\nFalse\n", next);
	}
}
