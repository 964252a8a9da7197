/*
 * Builds the ad setup from a configuration string of space-separated tokens. The string comes from
 * a POST to ConfigURL carrying device, social and session figures, or from the built-in default.
 * LoadConfig caches a successful response, then scans it by substring to set fields on
 * MyAdRotator, enable or disable each network and build the ordered banner, interstitial and video
 * network lists. The lookup and rotation helpers then answer MyAdRotator's questions about which
 * network is active and which one comes next in each list. Awake must set current, and
 * MyAdRotator.current must exist, before a load reaches the parsing step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	internal class AdRotatorConfig : MonoBehaviour
	{
		/// <summary>
		/// The first instance to wake becomes the shared instance; later instances leave it
		/// untouched and are not destroyed here.
		/// </summary>
		public static AdRotatorConfig current = null;
		public string ConfigURL = "";
		public bool ErrorReporting = false;

		/// <summary>
		/// Holds the raw text from the last load. Tokens are tested with Contains, so a match is by
		/// substring rather than by whole token.
		/// </summary>
		private string configuration = "";

		//AD NETWORKS
		public string[] bannerNetworks = new string[0];
		public string[] interstitialNetworks = new string[0];
		public string[] videoNetworks = new string[0];

		/// <summary>
		/// LoadConfig activates this object whenever the config lacks "nochartboost", so it must be
		/// assigned for that case.
		/// </summary>
		public GameObject ChartboostObj = null;

		/// <summary>
		/// This value is prefixed to the hash input sent with each config request.
		/// </summary>
		private string hashSecret = "YOUR_CONFIG_HASH_SECRET";

		/// <summary>
		/// Traced through parseNetworkList: "bcfg-" yields no banner networks. "fcfg-fa-ad-ch-am"
		/// yields facebook, admob, chartboost, amazon, keeping only those enabled for interstitials
		/// at parse time. "vcfg-ch-un" yields chartboost then unity, and interval1 sets a 40 s
		/// interstitial interval.
		/// </summary>
		private string defaultConfig = "bcfg- fcfg-fa-ad-ch-am vcfg-ch-un interval1";

		void Awake()
		{
			if (current == null)
			{
				current = this;
			}
		}

		/// <summary>
		/// Any load already in flight is stopped first, so two LoadConfig coroutines never both
		/// apply their results.
		/// </summary>
		public void LoadConfiguration()
		{
			StopAllCoroutines();
			StartCoroutine(LoadConfig());
		}

		IEnumerator LoadConfig()
		{

			// An empty URL skips the request and uses defaultConfig directly, not the PlayerPrefs
			// cache.
			if (ConfigURL == "")
			{
				configuration = defaultConfig;
			}
			else
			{
				WWWForm form = new WWWForm();
				form.AddField("platform", DataManager.GetPlatformTitle());
				form.AddField("rnd", DataManager.GetDeviceId());
				form.AddField("advertid", DataManager.GetAdvertisingId());
				form.AddField("version", DataManager.Version);
				form.AddField("os", DataManager.GetOperatingSystem());

				// Social fields are sent only when a SocialManager exists. SessionManager.current
				// and MissionManager.current are used without a check, so they must exist before
				// any URL load.
				if (SocialManager.current != null)
				{
					form.AddField("userid", SocialManager.current.GetFBUserId());
					form.AddField("first_name", SocialManager.current.FirstName);
					form.AddField("full_name", SocialManager.current.FullName);
					form.AddField("gender", SocialManager.current.MyGender);
					form.AddField("locale", SocialManager.current.MyLocale);
				}

				form.AddField("sessions", SessionManager.current.Sessions.ToString());
				form.AddField("sessiontime", SessionManager.current.SessionLength.ToString());
				form.AddField("totalsessiontime", SessionManager.current.TotalSessionLength.ToString());
				form.AddField("totalruntime", SessionManager.current.TotalRunTime.ToString());
				form.AddField("coins", SessionManager.current.Coins.ToString());
				form.AddField("coinspurchased", SessionManager.current.CoinsPurchased.ToString());
				form.AddField("bucks", SessionManager.current.Bucks.ToString());
				form.AddField("buckspurchased", SessionManager.current.BucksPurchased.ToString());
				form.AddField("lifetimecoins", SessionManager.current.LifeTimeCoins.ToString());
				form.AddField("saveme", SessionManager.current.SaveMeUsed.ToString());
				form.AddField("interstitialadviews", SessionManager.current.InterstitialAdViews.ToString());
				form.AddField("videoadviews", SessionManager.current.VideoAdViews.ToString());
				form.AddField("best_score", SessionManager.current.BestScore.ToString());
				form.AddField("average_score", SessionManager.current.AverageScore.ToString());
				form.AddField("gameplays", SessionManager.current.GamePlays.ToString());
				form.AddField("missionlevel", MissionManager.current.GetCurrentLevel().ToString());
				form.AddField("money_spent", SessionManager.current.TotalPurchases.ToString());
				form.AddField("width", Screen.width);
				form.AddField("height", Screen.height);
				form.AddField("memory", SystemInfo.systemMemorySize);
				form.AddField("gpu", SystemInfo.graphicsMemorySize);
				// The hash input is the secret followed by the total session length and the coin
				// count joined with ':', digested by DataManager.MD5.
				form.AddField("hash", DataManager.MD5(hashSecret + SessionManager.current.TotalSessionLength + ":" + SessionManager.current.Coins));


				WWW www = new WWW(ConfigURL, form);
				// This suspends until the request finishes. On success the response is cached
				// under the "adrotator" key; on error the last cached response is used, or
				// defaultConfig if nothing was cached.
				yield return www;

				if (string.IsNullOrEmpty(www.error))
				{
					configuration = www.text;
					PlayerPrefs.SetString("adrotator", configuration);
					PlayerPrefs.Save();
				}
				else
				{
					configuration = PlayerPrefs.GetString("adrotator", defaultConfig);
				}
			}

			//REFRESH TIMER ---------//----------//
			if (configuration.Contains("refresh1"))
			{
				// refreshN maps to 20 + 10*N seconds of banner refresh, e.g. refresh3 gives 50.
				// The first match in the chain wins, and with no refresh token RefreshInterval
				// keeps its previous value.
				MyAdRotator.current.RefreshInterval = 30;
			}
			else if (configuration.Contains("refresh2"))
			{
				MyAdRotator.current.RefreshInterval = 40;
			}
			else if (configuration.Contains("refresh3"))
			{
				MyAdRotator.current.RefreshInterval = 50;
			}
			else if (configuration.Contains("refresh4"))
			{
				MyAdRotator.current.RefreshInterval = 60;
			}

			//INTERSTITIAL TIMER ---------//----------//
			if (configuration.Contains("interval1"))
			{
				// intervalN maps to 20*(N+1) seconds, e.g. interval3 gives 80. Tokens are checked
				// from 1 upward so the lowest one present wins, and with none present the previous
				// interval stays.
				MyAdRotator.current.interstitialsInterval = 40;
			}
			else if (configuration.Contains("interval2"))
			{
				MyAdRotator.current.interstitialsInterval = 60;
			}
			else if (configuration.Contains("interval3"))
			{
				MyAdRotator.current.interstitialsInterval = 80;
			}
			else if (configuration.Contains("interval4"))
			{
				MyAdRotator.current.interstitialsInterval = 100;
			}
			else if (configuration.Contains("interval5"))
			{
				MyAdRotator.current.interstitialsInterval = 120;
			}
			else if (configuration.Contains("interval6"))
			{
				MyAdRotator.current.interstitialsInterval = 140;
			}
			else if (configuration.Contains("interval7"))
			{
				MyAdRotator.current.interstitialsInterval = 160;
			}
			else if (configuration.Contains("interval8"))
			{
				MyAdRotator.current.interstitialsInterval = 180;
			}
			else if (configuration.Contains("interval9"))
			{
				MyAdRotator.current.interstitialsInterval = 200;
			}

			// These flags are recomputed on every load from token presence alone, unlike the
			// numeric chains, which keep their old value when no token matches.
			MyAdRotator.current.AllowExitAds = !configuration.Contains("noexit");

			//AGGRESIVE MODE
			MyAdRotator.current.AggresiveMode = configuration.Contains("aggrmode");

			//IS UPDATE AVAILABLE?
			MyAdRotator.current.IsUpdateAvailable = configuration.Contains("newupdate");

			//NETWORK TOGGLE
			if (Admob.current != null)
				Admob.current.SetEnabled(!configuration.Contains("noadmob"));

			// Init is called on every load whose config contains "amazinit", not only the first.
			if (AmazonAds.current != null)
			{
				AmazonAds.current.SetEnabled(!configuration.Contains("noamazon"));
				if (configuration.Contains("amazinit"))
				{
					AmazonAds.current.Init();
				}
			}

			// Activation happens before the ChartboostAds.current check below. This code never
			// deactivates the object, because "nochartboost" only disables the network.
			if (!configuration.Contains("nochartboost"))
			{
				if (!ChartboostObj.activeInHierarchy)
					ChartboostObj.SetActive(true);
			}

			if (ChartboostAds.current != null)
				ChartboostAds.current.SetEnabled(!configuration.Contains("nochartboost"));
			if (FacebookAds.current != null)
				FacebookAds.current.SetEnabled(!configuration.Contains("nofacebook"));
			if (UnityAds.current != null)
			{
				UnityAds.current.SetEnabled(!configuration.Contains("nounityads"));
				if (configuration.Contains("unitinit"))
				{
					UnityAds.current.Init();
				}
			}

			//BANNER NETWORKS
			if (configuration.Contains("bcfg-"))
			{
				// Each list is replaced only when its prefix appears, so a config without "vcfg-"
				// keeps the previous video list.
				bannerNetworks = parseNetworkList(configuration, "bcfg-");
			}

			//INTERSTITIAL NETWORKS
			if (configuration.Contains("fcfg-"))
			{
				interstitialNetworks = parseNetworkList(configuration, "fcfg-");
			}

			//VIDEO NETWORKS
			if (configuration.Contains("vcfg-"))
			{
				videoNetworks = parseNetworkList(configuration, "vcfg-");
			}

			if (configuration.Contains("acceleration1"))
			{
				// The acceleration, speedcap and skipcost tokens each map N to the value N for N
				// from 1 to 5. The first match wins, and an absent token keeps the previous value.
				MyAdRotator.current.RhinboAcceleration = 1;
			}
			else if (configuration.Contains("acceleration2"))
			{
				MyAdRotator.current.RhinboAcceleration = 2;
			}
			else if (configuration.Contains("acceleration3"))
			{
				MyAdRotator.current.RhinboAcceleration = 3;
			}
			else if (configuration.Contains("acceleration4"))
			{
				MyAdRotator.current.RhinboAcceleration = 4;
			}
			else if (configuration.Contains("acceleration5"))
			{
				MyAdRotator.current.RhinboAcceleration = 5;
			}

			//SPEEDCAP
			if (configuration.Contains("speedcap1"))
			{
				MyAdRotator.current.RhinboSpeedCap = 1;
			}
			else if (configuration.Contains("speedcap2"))
			{
				MyAdRotator.current.RhinboSpeedCap = 2;
			}
			else if (configuration.Contains("speedcap3"))
			{
				MyAdRotator.current.RhinboSpeedCap = 3;
			}
			else if (configuration.Contains("speedcap4"))
			{
				MyAdRotator.current.RhinboSpeedCap = 4;
			}
			else if (configuration.Contains("speedcap5"))
			{
				MyAdRotator.current.RhinboSpeedCap = 5;
			}

			//MISSION SKIP COST
			if (configuration.Contains("skipcost1"))
			{
				MyAdRotator.current.MissionSkipCost = 1;
			}
			else if (configuration.Contains("skipcost2"))
			{
				MyAdRotator.current.MissionSkipCost = 2;
			}
			else if (configuration.Contains("skipcost3"))
			{
				MyAdRotator.current.MissionSkipCost = 3;
			}
			else if (configuration.Contains("skipcost4"))
			{
				MyAdRotator.current.MissionSkipCost = 4;
			}
			else if (configuration.Contains("skipcost5"))
			{
				MyAdRotator.current.MissionSkipCost = 5;
			}


			//ERROR LOGGING
			if (configuration.Contains("logerrors"))
			{
				ErrorReporting = true;
			}
			else
			{
				ErrorReporting = false;
			}

			//SAVE ME VIDEO
			if (configuration.Contains("nosavemevideo"))
			{
				MyAdRotator.current.AllowSaveMeVideo = false;
			}
			else
			{
				MyAdRotator.current.AllowSaveMeVideo = true;
			}

			//ANALYTICS
			if (configuration.Contains("noanalytics"))
			{
				MyAdRotator.current.AllowAnalytics = false;
			}
			else
			{
				MyAdRotator.current.AllowAnalytics = true;
			}
		
			//CHECK FOR CROSS PROMOTION
			ParseNewGame(configuration);

			// This runs last, after every setting and list above is applied, so MyAdRotator acts
			// on the new lists.
			MyAdRotator.current.OnConfigurationLoaded();
			yield return null;
		}


		/// <summary>
		/// Decodes the text after the 4-character prefix of each ngi-, ngl-, ngt- and ngc- token
		/// from Base64 as ASCII, and a later token with the same prefix overwrites an earlier one.
		/// Cross promotion is loaded only when icon, link and title are all non-empty, while the
		/// code may be empty. A token whose payload is not valid Base64 makes
		/// Convert.FromBase64String throw FormatException.
		/// </summary>
		private void ParseNewGame(string raw)
		{
			// Here " "[0] is the space character, so tokens are split on single spaces.
			string[] configs = raw.Split(" "[0]);
			string new_game_icon = "";
			string new_game_link = "";
			string new_game_title = "";
			string new_game_code = "";

			for (int i = 0; i < configs.Length; i++)
			{
				if (configs[i].StartsWith("ngi-"))
				{
					new_game_icon = System.Text.ASCIIEncoding.ASCII.GetString(System.Convert.FromBase64String(configs[i].Substring(4)));
				}
				if (configs[i].StartsWith("ngl-"))
				{
					new_game_link = System.Text.ASCIIEncoding.ASCII.GetString(System.Convert.FromBase64String(configs[i].Substring(4)));
				}
				if (configs[i].StartsWith("ngt-"))
				{
					new_game_title = System.Text.ASCIIEncoding.ASCII.GetString(System.Convert.FromBase64String(configs[i].Substring(4)));
				}
				if (configs[i].StartsWith("ngc-"))
				{
					new_game_code = System.Text.ASCIIEncoding.ASCII.GetString(System.Convert.FromBase64String(configs[i].Substring(4)));
				}
			}

			if (new_game_icon != "" && new_game_link != "" && new_game_title != "")
			{
				MyAdRotator.current.LoadNewGameData(new_game_icon, new_game_link, new_game_title, new_game_code);
			}
		}



		/// <summary>
		/// Maps list names to each network's shared instance. It returns null for an unknown name,
		/// and also whenever that network's current is null.
		/// </summary>
		public INetwork GetNetworkByName(string networkName)
		{
			if (networkName == "admob")
				return Admob.current;
			if (networkName == "amazon")
				return AmazonAds.current;
			if (networkName == "chartboost")
				return ChartboostAds.current;
			if (networkName == "facebook")
				return FacebookAds.current;
			if (networkName == "unity")
				return UnityAds.current;

			return null;
		}

		/// <summary>
		/// A network is active only if it is in the parsed list and its network currently reports
		/// that ad type enabled.
		/// </summary>
		public bool IsBannerNetworkActive(string networkName)
		{
			bool found = false;
			for (int i = 0; i < bannerNetworks.Length; i++)
			{
				if (bannerNetworks[i] == networkName)
				{
					found = true;
				}
			}

			if (!found)
				return false;

			return IsBannerNetworkEnabled(networkName);
		}

		/// <summary>
		/// This is kept separate from the list check because parseNetworkList calls it while the
		/// lists are still being built.
		/// </summary>
		public bool IsBannerNetworkEnabled(string networkName)
		{
			INetwork network = GetNetworkByName(networkName);
			if (network != null)
			{
				return network.IsBannerEnabled();
			}
			return false;
		}

		public bool IsInterstitialNetworkActive(string networkName)
		{
			bool found = false;
			for (int i = 0; i < interstitialNetworks.Length; i++)
			{
				if (interstitialNetworks[i] == networkName)
				{
					found = true;
				}
			}

			if (!found)
				return false;

			return IsInterstitialNetworkEnabled(networkName);
		}

		public bool IsInterstitialNetworkEnabled(string networkName)
		{
			INetwork network = GetNetworkByName(networkName);
			if (network != null)
			{
				return network.IsInterstitialEnabled();
			}
			return false;
		}

		public bool IsVideoNetworkActive(string networkName)
		{
			bool found = false;
			for (int i = 0; i < videoNetworks.Length; i++)
			{
				if (videoNetworks[i] == networkName)
				{
					found = true;
				}
			}

			if (!found)
				return false;

			return IsVideoNetworkEnabled(networkName);
		}

		public bool IsVideoNetworkEnabled(string networkName)
		{
			INetwork network = GetNetworkByName(networkName);
			if (network != null)
			{
				return network.IsVideoEnabled();
			}
			return false;
		}

		/// <summary>
		/// Returns the first active network after currentNetwork in list order, or the first active
		/// one when currentNetwork is empty, without wrapping. For example, with [facebook, admob,
		/// chartboost], admob inactive and current facebook, admob is skipped and chartboost is
		/// returned. A name not in the list gives an empty string.
		/// </summary>
		public string getNextInterstitialNetwork(string currentNetwork)
		{
			bool foundCurrentOne = false;
			if (currentNetwork == "")
				foundCurrentOne = true;

			for (int i = 0; i < interstitialNetworks.Length; i++)
			{
				if (foundCurrentOne && IsInterstitialNetworkActive(interstitialNetworks[i]))
				{
					return interstitialNetworks[i];
				}

				// The flag is set after the check, so the current network itself is never
				// returned.
				if (interstitialNetworks[i] == currentNetwork)
					foundCurrentOne = true;
			}

			return "";
		}

		/// <summary>
		/// This walks bannerNetworks in the same way getNextInterstitialNetwork walks its list.
		/// </summary>
		public string getNextBannerNetwork(string currentNetwork)
		{
			bool foundCurrentOne = false;
			if (currentNetwork == "")
				foundCurrentOne = true;

			for (int i = 0; i < bannerNetworks.Length; i++)
			{
				if (foundCurrentOne && IsBannerNetworkActive(bannerNetworks[i]))
				{
					return bannerNetworks[i];
				}

				if (bannerNetworks[i] == currentNetwork)
					foundCurrentOne = true;
			}
			return "";
		}

		/// <summary>
		/// This walks videoNetworks in the same way getNextInterstitialNetwork walks its list.
		/// </summary>
		public string getNextVideoNetwork(string currentNetwork)
		{
			bool foundCurrentOne = false;
			if (currentNetwork == "")
				foundCurrentOne = true;

			for (int i = 0; i < videoNetworks.Length; i++)
			{
				if (foundCurrentOne && IsVideoNetworkActive(videoNetworks[i]))
				{
					return videoNetworks[i];
				}

				if (videoNetworks[i] == currentNetwork)
					foundCurrentOne = true;
			}
			return "";
		}


		/// <summary>
		/// Collects, in order and without duplicates, the networks named by two-letter codes in
		/// each token starting with flag; the leading flag word maps to empty and is dropped.
		/// Interstitial and banner codes are also dropped when that network is not enabled for the
		/// type at parse time, while video codes are left for IsVideoNetworkActive to check.
		/// Example: "vcfg-ch-un" gives [chartboost, unity].
		/// </summary>
		private string[] parseNetworkList(string raw, string flag)
		{
			List<string> list = new List<string>();

			string[] configs = raw.Split(" "[0]);

			for (int i = 0; i < configs.Length; i++)
			{
				if (configs[i].StartsWith(flag))
				{
					string[] networks = configs[i].Split("-"[0]);
					for (int j = 0; j < networks.Length; j++)
					{
						string networkName = getNetworkByCode(networks[j]);

						if (flag == "fcfg-" && !IsInterstitialNetworkEnabled(networkName))
							networkName = "";

						if (flag == "bcfg-" && !IsBannerNetworkEnabled(networkName))
							networkName = "";

						if (networkName != "" && !list.Contains(networkName))
							list.Add(networkName);
					}
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// Builds a string of length characters, each drawn from allowedChars by
		/// UnityEngine.Random.Range, whose upper bound is exclusive. A length of 0 or less gives an
		/// empty string.
		/// </summary>
		string GenerateUniqueId(int length)
		{
			string allowedChars = "0123456789abcdefghijklmnopqrstuvwxABCDEFGHIJKLMNOPQRSTUVWXYZ";

			string result = "";
			for (int i = 0; i < length; i++)
			{
				result = result + allowedChars.Substring(Random.Range(0, allowedChars.Length), 1);
			}
			return result;
		}

		/// <summary>
		/// Unknown codes, including the flag word itself, map to an empty string, which
		/// parseNetworkList skips.
		/// </summary>
		private string getNetworkByCode(string code)
		{
			switch (code)
			{
				case "ad":
					return "admob";

				case "am":
					return "amazon";

				case "ch":
					return "chartboost";

				case "fa":
					return "facebook";

				case "un":
					return "unity";
			}

			return "";
		}
	}
}
