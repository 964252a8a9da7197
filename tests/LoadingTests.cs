using Xunit;

public class LoadingTests
{
	// Splash, the intro slides on the first launch only, then the Game scene's menu.
	[Fact]
	public void IntroSlidesInOnlyOnTheFirstLaunchThenTheMenuLoads()
	{
		Host host = new Host();
		string first = host.Run("wait 4; show; wait 12; show");
		Assert.Contains("IntroImage1 |", first);
		Assert.Contains("GameScreen: Menu", first);

		string second = host.Run("wait 4; show");
		Assert.Contains("Screen: Poster | LoadingObj", second);
		Assert.DoesNotContain("Intro", second);
	}
}
