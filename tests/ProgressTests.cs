using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ProgressTests
{
	const string Menu = MenuTests.Menu;

	// Jumps and the score move the missions on (300 points in one run: open at 170, done past the car at 366);
	// a done mission's bonus is collected, two are skipped for 3000 coins each; the full bar levels up (score multiplier x2)
	// to the next mission set, kept after a restart.
	[Fact]
	public void MissionsProgressCollectSkipAndLevelUp()
	{
		Host host = new Host();
		string output = host.Run("set SessionManager.current.Coins 6500; " + Menu + "; tap; wait 0.6; key Up; wait 1.5; key Up; wait 3.5; "
			+ "get SessionManager.current.GameScore; click MissionManager.current.GetTaskCaption 0; wait 2.4; key Up; wait 1.9; key Down; wait 3.3; "
			+ "click SaveMe.OnSkipClick; show; click Missions.OnCollectMissionClicked 0; wait 3; show; click Missions.OnSkipMissionClicked 1; wait 3; "
			+ "click Missions.OnSkipMissionClicked 2; wait 10; show; get SessionManager.current.ScoreMultiplayerLevel");
		string[] shows = output.Split("GameScreen: ");
		float score = float.Parse(Regex.Match(shows[0], @"\n([\d.]+)\n=> ").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(score, 100, 250);
		Assert.Contains("\n=> " + (int)(300 - score) + " Remaining\n", shows[0]);
		Assert.Contains("Goal1=Score 300 Points in one run | Task1=Completed | [Collect1] | Goal2=Jump 20 times in total | Task2=17 Remaining | [Skip2]", shows[1]);
		Assert.Contains("Task1=Completed | Done1=Done |", shows[2]);
		Assert.Contains("RankPercent=33%", shows[2]);
		Assert.Contains("Window MissionsWindow: Title=Missions | Goal1=Collect 500 Coins in total | Task1=500 Remaining | [Skip1]", shows[3]);
		Assert.Contains("Rank=Level 2 : Novice | RankPercent=0% | Prize=x3", shows[3]);
		Assert.Contains("Coins: 500 ", shows[3]);
		Assert.EndsWith("\n2\n", output);

		string again = host.Run("wait 16; click UIManager.ShowMissionsWindow; show");
		Assert.Contains("Goal1=Collect 500 Coins in total", again);
		Assert.Contains("Rank=Level 2 : Novice", again);
	}

	// Skipping a mission with fewer than 3000 coins opens the coin shop and skips nothing.
	[Fact]
	public void SkippingAMissionWithoutEnoughCoinsOpensTheCoinShop()
	{
		string output = new Host().Run("set SessionManager.current.Coins 2999; " + Menu + "; click UIManager.ShowMissionsWindow; "
			+ "click Missions.OnSkipMissionClicked 1; wait 1; show; key Escape; show");
		string[] shows = output.Split("GameScreen: ");
		Assert.Contains("Window CoinShopWindow", shows[1]);
		Assert.DoesNotContain("MissionsWindow", shows[1]);
		Assert.Contains("Coins: 2999 ", shows[1]);
		Assert.Contains("Goal1=Score 300 Points in one run | Task1=300 Remaining | [Skip1] | Goal2=Jump 20 times in total | Task2=20 Remaining | [Skip2]", shows[2]);
	}

	// The save data carries a hash; a changed string is refused, the exported one restores.
	[Fact]
	public void SaveDataRestoresOnlyAnUnchangedString()
	{
		string export = new Host().Run("set SessionManager.current.Coins 1234; set SessionManager.current.Bucks 7; "
			+ "set SessionManager.current.CurrentJacket 1; wait 1; click DataManager.GetSaveData");
		string data = Regex.Match(export, @"=> (BestScore=0!Coins=1234!Bucks=7!.*!Hash=[0-9a-f]{32}!)").Groups[1].Value;
		Assert.Contains("!CurrentJacket=1!", data);

		Host host = new Host();
		string output = host.Run("wait 16; click DataManager.RestoreGameData " + data.Replace("Coins=1234", "Coins=9999")
			+ "; get SessionManager.current.Coins; click DataManager.RestoreGameData " + data
			+ "; get SessionManager.current.Coins; get SessionManager.current.Bucks; get SessionManager.current.CurrentJacket");
		Assert.EndsWith("=> False\n0\n=> True\n1234\n7\n1\n", output);
		Assert.Equal("1234\n", host.Run("get SessionManager.current.Coins"));
	}

	// The first run's score becomes the best with "new best"; a higher later run shows
	// "new best" and raises it; a lower one leaves it; it is kept after a restart.
	[Fact]
	public void BestScoreIsKeptFromTheFirstRunAndRaisedByAHigherOne()
	{
		Host host = new Host();
		string runs = MenuTests.GameOver + "; show; click UIManager.OnRetryClick";
		string output = host.Run(Menu + "; tap; wait 10; " + runs + "; wait 7.9; key Up; wait 4; " + runs + "; wait 3; key Right; wait 4; " + runs);
		string[] overs = output.Split("Leaderboards: score ").Skip(1).ToArray();
		int[] scores = overs.Select(over => int.Parse(over.Substring(0, over.IndexOf(' ')))).ToArray();
		Assert.Equal(3, scores.Length);
		Assert.True(scores[1] > scores[0] && scores[2] < scores[1], output);
		Assert.Contains("GameOverWindow: Score=" + scores[0] + " | Best=Best: " + scores[0] + " | NewBest=New best! | Coins=", overs[0]);
		Assert.Contains("GameOverWindow: Score=" + scores[1] + " | Best=Best: " + scores[1] + " | NewBest=New best! |", overs[1]);
		Assert.Contains("GameOverWindow: Score=" + scores[2] + " | Best=Best: " + scores[1] + " | Coins=", overs[2]);
		Assert.Equal(scores[1] + "\n", host.Run("get SessionManager.current.BestScore"));
	}
}
