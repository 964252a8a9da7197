using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// The ad rotator and the rules of its configuration, through AdRotatorConfig and MyAdRotator.
public class AdRotatorTests
{
	const string Start = Host.Menu;
	// Dies at the Start-S jump barrier, skips the save-me, and goes on (past the missions window if it comes) to game over.
	const string ToGameOver = "tap; wait 9; click SaveMe.OnSkipClick; wait 1; click UIManager.OnForwardButtonPressed; wait 2";
	const string Lists = "get AdRotatorConfig.current.bannerNetworks; get AdRotatorConfig.current.interstitialNetworks; "
		+ "get AdRotatorConfig.current.videoNetworks; get MyAdRotator.current.interstitialsInterval";
	// A 1 x 1 PNG, the cross-promotion icon.
	static readonly byte[] Png = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

	// A local configuration server on a free port: the configuration (made from its own URL) at every path,
	// icon.png the icon, and an HTTP 500 at /fail.
	static HttpListener Serve(Func<string, string> config, out string url)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		byte[] text = Encoding.ASCII.GetBytes(config(url));
		Task.Run(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext c;
				try { c = server.GetContext(); } catch (Exception) { return; }
				string path = c.Request.Url.AbsolutePath;
				byte[] body = path == "/icon.png" ? Png : text;
				c.Response.StatusCode = path == "/fail" ? 500 : 200;
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
		return server;
	}

	// A configuration from a URL is applied and cached; game over shows the first network that is on
	// (facebook is off), and the save-me video comes from the first video network that is on (chartboost is off).
	[Fact]
	public void AConfigurationFromAUrlPicksTheInterstitialAndTheSaveMeVideo()
	{
		using (HttpListener server = Serve(u => "bcfg- fcfg-fa-ad nofacebook vcfg-ch-un nochartboost interval2", out string url))
		{
			string output = new Host().Run("set AdRotatorConfig.current.ConfigURL " + url + "; " + Start + "; " + Lists
				+ "; click PlayerPrefs.GetString adrotator none; " + ToGameOver + "; click UIManager.OnRetryClick; wait 10; show; "
				+ "click SaveMe.OnVideoClick; wait 1; show");
			Assert.Contains("\n[]\n[admob]\n[chartboost, unity]\n60\n=> bcfg- fcfg-fa-ad nofacebook vcfg-ch-un nochartboost interval2\n", output);
			Assert.Contains("admob: interstitial shown", output);
			Assert.DoesNotContain("facebook: interstitial shown", output);
			Assert.Contains("Price=1 | Countdown=5 | [VideoButton]", output);
			Assert.Contains("unity: rewarded video shown", output);
			Assert.Contains("GameScreen: Game\n", output.Substring(output.IndexOf("unity: rewarded video shown")));
			Assert.EndsWith(" running\n", output.Substring(0, output.LastIndexOf("Track:")));
		}
	}

	// Rule: without a URL the default configuration applies (and is not cached); the speed cap and acceleration
	// come from its tiers; an interstitial that failed to load falls down the list to the next ready network.
	[Fact]
	public void TheDefaultConfigurationAppliesAndANotReadyNetworkFallsDownTheList()
	{
		string output = new Host().Run(Start + "; " + Lists + "; click PlayerPrefs.GetString adrotator none; "
			+ "tap; wait 0.5; get Rhinbo.current.SpeedCap; get Rhinbo.current.Acceleration; wait 8.5; show; "
			+ "click MyAdRotator.OnAdEvent facebook-interstitial-no; click SaveMe.OnSkipClick; wait 1; "
			+ "click UIManager.OnForwardButtonPressed; wait 2");
		Assert.Contains("\n[]\n[facebook, admob, chartboost, amazon]\n[chartboost, unity]\n40\n=> none\n47\n0.06\n", output);
		Assert.Contains("Countdown=5 | [VideoButton]", output);
		Assert.Contains("Analytics: gameOver", output);
		Assert.Contains("admob: interstitial shown", output);
		Assert.DoesNotContain("facebook: interstitial shown", output);
	}

	// Rule: a configuration string drops disabled networks from the banner and interstitial lists (not the video list)
	// and sets the tiers and the flags: no save-me video, no analytics, and aggrmode shows an interstitial at every
	// game over, inside the interval.
	[Fact]
	public void AConfigurationStringSetsListsTiersAndFlags()
	{
		string config = "bcfg-ad-fa fcfg-fa-ad-ch nofacebook vcfg-ch-un interval3 speedcap4 acceleration2 nosavemevideo noanalytics aggrmode";
		using (HttpListener server = Serve(u => config, out string url))
		{
			string output = new Host().Run("set AdRotatorConfig.current.ConfigURL " + url + "; " + Start + "; " + Lists
				+ "; tap; wait 0.5; get Rhinbo.current.SpeedCap; get Rhinbo.current.Acceleration; wait 8.5; show; "
				+ "click SaveMe.OnSkipClick; wait 1; click UIManager.OnForwardButtonPressed; wait 2; click UIManager.OnRetryClick; "
				+ "wait 10; click SaveMe.OnSkipClick; wait 1; click UIManager.OnForwardButtonPressed; wait 2");
			Assert.Contains("\n[admob]\n[admob, chartboost]\n[chartboost, unity]\n80\n68\n0.12\n", output);
			Assert.Contains("Price=1 | Countdown=5\n", output);
			Assert.DoesNotContain("[VideoButton]", output);
			Assert.DoesNotContain("Analytics:", output);
			int first = output.IndexOf("admob: interstitial shown");
			Assert.True(first > 0 && output.IndexOf("admob: interstitial shown", first + 1) > first);
		}
	}

	// Rule: a reload without a URL gives the default again; flags are recomputed, a tier the new configuration
	// does not name keeps its value.
	[Fact]
	public void AReloadRecomputesFlagsAndKeepsTiersItDoesNotName()
	{
		using (HttpListener server = Serve(u => "fcfg-ad interval3 speedcap4 aggrmode nosavemevideo", out string url))
		{
			string output = new Host().Run("set AdRotatorConfig.current.ConfigURL " + url + "; " + Start
				+ "; get MyAdRotator.current.AggresiveMode; get MyAdRotator.current.AllowSaveMeVideo; "
				+ "set AdRotatorConfig.current.ConfigURL ; click AdRotatorConfig.current.LoadConfiguration; wait 0.1; " + Lists
				+ "; get MyAdRotator.current.AggresiveMode; get MyAdRotator.current.AllowSaveMeVideo; get MyAdRotator.current.RhinboSpeedCap");
			Assert.Contains("\nTrue\nFalse\n", output);
			Assert.Contains("\n[]\n[facebook, admob, chartboost, amazon]\n[chartboost, unity]\n40\nFalse\nTrue\n4\n", output);
		}
	}

	// Rule: when the URL fails, the configuration cached by the last successful load applies, else the default;
	// without a URL the cache is not read.
	[Fact]
	public void AFailingUrlFallsBackToTheCachedConfiguration()
	{
		using (HttpListener server = Serve(u => "fcfg-am interval4", out string url))
		{
			string get = "; get AdRotatorConfig.current.interstitialNetworks; get MyAdRotator.current.interstitialsInterval";
			string fresh = new Host().Run("set AdRotatorConfig.current.ConfigURL " + url + "fail; wait 16" + get);
			Assert.Contains("\n[facebook, admob, chartboost, amazon]\n40\n", fresh);

			Host host = new Host();
			Assert.Contains("\n[amazon]\n100\n", host.Run("set AdRotatorConfig.current.ConfigURL " + url + "; wait 16" + get));
			Assert.Contains("\n[amazon]\n100\n", host.Run("set AdRotatorConfig.current.ConfigURL " + url + "fail; wait 16" + get));
			Assert.Contains("\n[facebook, admob, chartboost, amazon]\n40\n", host.Run("wait 16" + get));
		}
	}

	// Rule (cross promotion): ngi-, ngl- and ngt- carry the icon URL, the link and the title; once the icon has
	// loaded every menu shows it (not the run) and a click opens the link.
	[Fact]
	public void ACrossPromotionLoadsItsIconAndOpensItsLink()
	{
		static string B64(string s) => Convert.ToBase64String(Encoding.ASCII.GetBytes(s));
		using (HttpListener server = Serve(u => "fcfg-fa ngi-" + B64(u + "icon.png") + " ngl-" + B64("https://example.org/promo")
			+ " ngt-" + B64("Promo"), out string url))
		{
			string output = new Host().Run("set AdRotatorConfig.current.ConfigURL " + url + "; " + Start
				+ "; get NewGame.current.IsLoaded; get MyAdRotator.current.NewGameTitle; show; click NewGame.OnClick; tap; wait 1; show; "
				+ "click UIManager.OnPauseClick; show; click UIManager.LoadMainMenu; wait 1; show");
			string[] shows = output.Split("GameScreen: ");
			Assert.Contains("\nTrue\nPromo\n", shows[0]);
			Assert.Contains("MissionsButton NewGameIcon CoinsBar", shows[1]);
			Assert.Contains("OpenURL: https://example.org/promo", shows[1]);
			Assert.DoesNotContain("NewGameIcon", shows[2] + shows[3]);
			Assert.Contains("MissionsButton NewGameIcon CoinsBar", shows[4]);
		}
	}
}
