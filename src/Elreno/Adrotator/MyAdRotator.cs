/*
 * Keeps a persistent singleton that schedules config reloads and rotates banners, interstitials
 * and videos across networks, asking AdRotatorConfig for the next network in list order. Awake
 * repeats LoadConfiguration; AdRotatorConfig's load then calls OnConfigurationLoaded, which starts
 * periodic interstitial requests. Network results arrive as strings through OnAdEvent, and each
 * failure moves on to the next network in the list. lastInterstitialShown gates interstitials and
 * videos together, and adsRemoved blocks banners and interstitials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elreno.Adrotator
{
	//=================================================================================
	public class MyAdRotator : MonoBehaviour
	{
		/// <summary>
		/// The first Awake sets this; any later instance destroys its own GameObject.
		/// </summary>
		public static MyAdRotator current = null;

		public enum VerticalAligns
		{
			Top,
			Bottom
		};

		private bool IsInit = false;
		private float lastConfigLoadedTime = 0;
		/// <summary>
		/// Seconds used both as the InvokeRepeating period in Awake and as the gate in
		/// LoadConfiguration.
		/// </summary>
		private int reloadConfigSeconds = 120;
		public int delayToFirstInterstitial;
		/// <summary>
		/// Minimum seconds between interstitials, shared with videos; config interval tokens
		/// overwrite it.
		/// </summary>
		public int interstitialsInterval = 120;
		public int cacheInterstitialsInterval = 30;
		private float lastInterstitialShown = 0;

		/// <summary>
		/// Seconds before AllowBannerReload permits another banner; config refresh tokens overwrite
		/// it.
		/// </summary>
		public int RefreshInterval = 40;
		private float lastBannerTime = 0;

		public bool AggresiveMode = false;

		public bool AllowExitAds = true;
		public bool DebugMode = true;
		public VerticalAligns BannerAlign = VerticalAligns.Bottom;
		/// <summary>
		/// This fixed order is used for hiding, shutdown and readiness scans, independent of the
		/// configured lists.
		/// </summary>
		string[] networkList = new string[5] { "admob", "amazon", "chartboost", "facebook", "unity" };

		public bool IsReady = false;
		public bool adsRemoved = false;
		public bool IsUpdateAvailable = false;

		/// <summary>
		/// Names the network whose banner last reported loaded; it is cleared when a banner is
		/// requested or fails.
		/// </summary>
		public string CurrentNetwork = "";

		//GAME SETTINGS
		public int RhinboAcceleration = 1;
		public int RhinboSpeedCap = 1;
		public int MissionSkipCost = 1;
		public bool AllowSaveMeVideo = true;
		public bool AllowAnalytics = true;

		void Awake()
		{
			if (current == null)
			{
				current = this;
				if (IsInit == false)
				{
					transform.name = "ElrenoAdRotator";
					DontDestroyOnLoad(this);
					// The first load runs 0.1 s after Awake, then one runs every
					// reloadConfigSeconds.
					InvokeRepeating("LoadConfiguration", 0.1f, reloadConfigSeconds);
					// Backdates the last show so the gate first opens at delayToFirstInterstitial.
					// With delay 60 and interval 120 this holds -60, and Time.time + 60 > 120 once
					// Time.time passes 60. If delay equals interval the result is 0, which the
					// gate treats as never shown.
					lastInterstitialShown = delayToFirstInterstitial - interstitialsInterval;
					IsInit = true;
				}
			}
			else
			{
				Destroy(this.gameObject);
			}
		}

		void OnApplicationQuit()
		{
			ShutDown();
		}

		private bool isDestroyed = false;
		public void ShutDown()
		{
			// The guard makes repeated calls do nothing, so each network's Destroy runs at most
			// once from here.
			if (isDestroyed)
				return;

			isDestroyed = true;

			for (int i = 0; i < networkList.Length; i++)
			{
				INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
				if (network != null)
				{
					network.Destroy();
				}
			}
		}

		//CROSS PROMOTION
		public Sprite NewGameIcon;
		public string NewGameURL;
		public string NewGameTitle;
		public string NewGameCode = "";

		public void LoadNewGameData(string icon, string link, string title, string code)
		{
			StartCoroutine(_LoadNewGameData(icon, link, title, code));
		}

		/// <summary>
		/// Fetches the icon URL and, only when it succeeds with a texture, sets icon, title, link
		/// and code together. On failure the previous cross-promotion values stay.
		/// </summary>
		IEnumerator _LoadNewGameData(string icon, string link, string title, string code)
		{
			WWW www = new WWW(icon);
			yield return www;

			if (string.IsNullOrEmpty(www.error) && www.texture != null)
			{
				NewGameIcon = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
				NewGameTitle = title;
				NewGameURL = link;
				NewGameCode = code;
			}
			yield return null;
		}

		private void ShowFirstBanner()
		{
			if (AllowBannerReload())
			{
				// The time is stamped before showing, so the refresh gate counts from this call
				// even if the banner then fails.
				lastBannerTime = Time.time;
				ShowBanner(AdRotatorConfig.current.getNextBannerNetwork(""));
			}
		}

		/// <summary>
		/// Returns true before any banner has been timed (time 0) or once RefreshInterval has
		/// passed; with the last banner at 100 and an interval of 40, it opens after 140.
		/// </summary>
		public bool AllowBannerReload()
		{
			if (lastBannerTime == 0 || Time.time > lastBannerTime + RefreshInterval)
				return true;
			return false;
		}

		public void LoadConfiguration()
		{
			// Proceeds on the first call or when more than reloadConfigSeconds have passed since
			// the last accepted call.
			if (lastConfigLoadedTime == 0 || Time.time > lastConfigLoadedTime + reloadConfigSeconds)
			{
				lastConfigLoadedTime = Time.time;
				AdRotatorConfig.current.LoadConfiguration();
			}

		}
		/// <summary>
		/// This runs after every load, but interstitial caching starts only on the first one.
		/// </summary>
		public void OnConfigurationLoaded()
		{
			if (IsReady == false)
			{
				//Request for Interstitials
				InvokeRepeating("RequestInterstitials", 0, cacheInterstitialsInterval);
			}

			IsReady = true;
		}

		/// <summary>
		/// Setting adsRemoved stops later banners and interstitials, but the video paths do not
		/// check it.
		/// </summary>
		public void RemoveAds()
		{
			adsRemoved = true;
			HideBanners("");
		}

		/// <summary>
		/// exception names one network to leave visible; an empty string hides all banners.
		/// </summary>
		private void HideBanners(string exception)
		{
			for (int i = 0; i < networkList.Length; i++)
			{
				if (exception != networkList[i])
				{
					INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
					if (network != null)
					{
						network.HideBanner(true);
					}
				}
			}
		}
		/// <summary>
		/// Other banners are hidden first, and CurrentNetwork is set later by the "yes" event. An
		/// empty or unknown name hides every banner and creates none.
		/// </summary>
		public void ShowBanner(string networkName)
		{
			if (adsRemoved)
				return;

			HideBanners(networkName);
			CurrentNetwork = "";

			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			if (network != null)
			{
				network.CreateBanner();
			}
		}


		public void RequestInterstitials()
		{
			if (adsRemoved)
				return;

			// Only the first active network is asked here; a failure then chains through
			// OnInterstitialsFailed down the list.
			string network = AdRotatorConfig.current.getNextInterstitialNetwork("");
			if (network != "")
			{
				RequestInterstitialByNetwork(network);
			}
		}

		public void RequestVideo()
		{
			string network = AdRotatorConfig.current.getNextVideoNetwork("");
			if (network != "")
			{
				RequestVideoByNetwork(network);
			}
		}

		/// <summary>
		/// A disabled network is treated as a failure, so the chain moves to the next network at
		/// once.
		/// </summary>
		private void RequestInterstitialByNetwork(string networkName)
		{
			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			if (network != null)
			{
				if (network.IsInterstitialEnabled())
				{
					network.RequestInterstitial();
				}
				else
				{
					OnInterstitialsFailed(networkName);
				}
			}
		}

		public bool ShowInterstitials(bool noDelay)
		{
			if (AggresiveMode)
				noDelay = true;

			if (adsRemoved)
				return false;

			// The gate opens when the interval has passed, when nothing has been shown yet (0), or
			// when noDelay or AggresiveMode is set. On a successful show the time is stamped and a
			// new request is made after 5 s.
			if ((Time.time - lastInterstitialShown) > interstitialsInterval || lastInterstitialShown == 0 || noDelay)
			{
				if (ShowInterstitialByName(AdRotatorConfig.current.getNextInterstitialNetwork("")))
				{
					lastInterstitialShown = Time.time;
					Invoke("RequestInterstitials", 5f);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Recurses down the list past networks with nothing ready and stops when
		/// getNextInterstitialNetwork returns empty. Because it never wraps, each call tries each
		/// entry at most once.
		/// </summary>
		private bool ShowInterstitialByName(string networkName)
		{
			if (networkName == "")
				return false;

			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			if (network != null && network.IsInterstitialReady() && network.IsInterstitialEnabled())
			{
				SessionManager.current.InterstitialAdViews++;
				network.ShowInterstitial();
				return true;
			}
			else
				return ShowInterstitialByName(AdRotatorConfig.current.getNextInterstitialNetwork(networkName));
		}

		private void RequestVideoByNetwork(string networkName)
		{
			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			if (network != null)
			{
				if (network.IsVideoEnabled())
				{
					network.RequestVideo();
				}
				else
				{
					OnVideoFailed(networkName);
				}
			}
		}

		/// <summary>
		/// This shares lastInterstitialShown with interstitials, so a video also resets the
		/// interstitial gate. The view count rises here only after a successful show.
		/// </summary>
		public void ShowVideo(bool noDelay)
		{
			if ((Time.time - lastInterstitialShown) > interstitialsInterval || lastInterstitialShown == 0 || noDelay)
			{
				if (ShowVideoByName(AdRotatorConfig.current.getNextVideoNetwork("")))
				{
					SessionManager.current.VideoAdViews++;
					lastInterstitialShown = Time.time;
					Invoke("RequestVideo", 5f);
				}
			}
		}
		/// <summary>
		/// Scans the fixed networkList rather than the configured order, and needs both an active
		/// network and a ready video.
		/// </summary>
		public bool IsVideoLoaded()
		{
			for (int i = 0; i < networkList.Length; i++)
			{
				INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
				if (network != null && AdRotatorConfig.current.IsVideoNetworkActive(networkList[i]) && network.IsVideoReady())
				{
					return true;
				}
			}
			return false;
		}

		private bool ShowVideoByName(string networkName)
		{
			if (networkName == "")
				return false;

			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			// Only readiness is checked here, because getNextVideoNetwork already returned only
			// active, enabled networks.
			if (network != null && network.IsVideoReady())
			{
				network.ShowVideo();
				return true;
			}
			else
				return ShowVideoByName(AdRotatorConfig.current.getNextVideoNetwork(networkName));
		}

		public bool IsInterstitialsLoaded()
		{
			if (adsRemoved)
				return false;

			for (int i = 0; i < networkList.Length; i++)
			{
				INetwork network = AdRotatorConfig.current.GetNetworkByName(networkList[i]);
				if (network != null && AdRotatorConfig.current.IsInterstitialNetworkActive(networkList[i]) && network.IsInterstitialReady())
				{
					return true;
				}
			}
			return false;
		}

		
		private bool IsInterstitialsNetworkLoaded(string networkName)
		{
			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			if (network != null)
			{
				return network.IsInterstitialReady();
			}
			return false;
		}

		private bool IsVideoNetworkLoaded(string networkName, bool reward)
		{
			INetwork network = AdRotatorConfig.current.GetNetworkByName(networkName);
			if (network != null)
			{
				return network.IsVideoReady();
			}
			return false;
		}

		//Ad Events
		private void OnBannerLoaded(string network)
		{
			CurrentNetwork = network;
		}
		/// <summary>
		/// Waits one second, then tries the banner network after the failed one. At the end of the
		/// list the next name is empty, so ShowBanner only hides all banners.
		/// </summary>
		private void OnBannerFailed(string network)
		{
			CurrentNetwork = "";
			StartCoroutine(ShowNextBanner(network));
		}

		IEnumerator ShowNextBanner(string network)
		{
			yield return new WaitForSeconds(1f);
			ShowBanner(AdRotatorConfig.current.getNextBannerNetwork(network));
			yield return null;
		}

		/// <summary>
		/// Only Amazon and Facebook have a loaded flag set here; for other networks this event
		/// changes nothing.
		/// </summary>
		private void OnInterstitialsLoaded(string network)
		{
			if (network == "amazon")
			{
				AmazonAds.current.InterstitialLoaded = true;
			}
			if (network == "facebook")
			{
				FacebookAds.current.InterstitialLoaded = true;
			}
		}

		/// <summary>
		/// After the flag is cleared, the network after this one is requested, so one failure walks
		/// the list until its end.
		/// </summary>
		private void OnInterstitialsFailed(string network)
		{
			if (network == "amazon")
			{
				AmazonAds.current.InterstitialLoaded = false;
			}
			if (network == "facebook")
			{
				FacebookAds.current.InterstitialLoaded = false;
			}

			//GET NEXT NETWORK
			string nextNetwork = AdRotatorConfig.current.getNextInterstitialNetwork(network);
			if (nextNetwork != "")
			{
				RequestInterstitialByNetwork(nextNetwork);
			}
		}

		private void OnVideoFailed(string network)
		{
			string nextNetwork = AdRotatorConfig.current.getNextVideoNetwork(network);
			if (nextNetwork != "")
			{
				RequestVideoByNetwork(nextNetwork);
			}
		}

		/// <summary>
		/// The reward amount is not used; completion is forwarded only while SaveMe's GameObject is
		/// active.
		/// </summary>
		public void OnVideoReward(int reward)
		{
			if(SaveMe.current.gameObject && SaveMe.current.gameObject.activeSelf)
			{
				SaveMe.current.OnVideoAdCompleted();
			}
		}

		/// <summary>
		/// Handles messages of the form network-yes or network-no for banners,
		/// network-interstitial-yes or network-interstitial-no, and network-video-no. Each one is
		/// logged when DebugMode is on, then routed by independent checks. Any other message is
		/// only logged.
		/// </summary>
		public void OnAdEvent(string strMessage)
		{
			if (DebugMode) Debug.Log("AdRotator Event:" + strMessage);

			//ADMOB EVENTS=================
			if (strMessage == "admob-yes")
			{
				OnBannerLoaded("admob");
			}
			if (strMessage == "admob-no")
			{
				OnBannerFailed("admob");
			}

			if (strMessage == "admob-interstitial-yes")
			{
				OnInterstitialsLoaded("admob");
			}
			if (strMessage == "admob-interstitial-no")
			{
				OnInterstitialsFailed("admob");
			}

			//AMAZON EVENTS
			if (strMessage == "amazon-yes")
			{
				OnBannerLoaded("amazon");
			}
			if (strMessage == "amazon-no")
			{
				OnBannerFailed("amazon");
			}
			if (strMessage == "amazon-interstitial-yes")
			{
				OnInterstitialsLoaded("amazon");
			}
			if (strMessage == "amazon-interstitial-no")
			{
				OnInterstitialsFailed("amazon");
			}

			//FACEBOOK EVENTS
			if (strMessage == "facebook-no")
			{
				OnBannerFailed("facebook");
			}
			if (strMessage == "facebook-yes")
			{
				OnBannerLoaded("facebook");
			}
			if (strMessage == "facebook-interstitial-yes")
			{
				OnInterstitialsLoaded("facebook");
			}
			if (strMessage == "facebook-interstitial-no")
			{
				OnInterstitialsFailed("facebook");
			}

			//CHARTBOOST EVENTS
			if (strMessage == "chartboost-interstitial-no")
			{
				OnInterstitialsFailed("chartboost");
			}
			if (strMessage == "chartboost-interstitial-yes")
			{
				OnInterstitialsLoaded("chartboost");
			}
			if (strMessage == "chartboost-video-no")
			{
				OnVideoFailed("chartboost");
			}

			//UNITY ADS EVENTS
			if (strMessage == "unity-interstitial-no")
			{
				OnInterstitialsFailed("unity");
			}
			if (strMessage == "unity-video-no")
			{
				OnVideoFailed("unity");
			}
		}
	}
}
