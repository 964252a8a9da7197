// Stand-in for the vendors' ad SDK wrappers: the part the five networks share. It does no
// network traffic: a request is filled at once, a show prints one line.
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	public abstract class AdNetwork : MonoBehaviour, INetwork
	{
		private bool isEnabled = true;
		private bool bannerShown = false;
		protected bool interstitialReady = false;
		private bool videoReady = false;

		// the name the rotator knows the network by (admob, amazon, ...)
		protected abstract string NetworkName { get; }

		public void SetEnabled(bool enable)
		{
			isEnabled = enable;
		}

		public bool IsBannerEnabled()
		{
			return isEnabled;
		}

		public bool IsInterstitialEnabled()
		{
			return isEnabled;
		}

		public bool IsVideoEnabled()
		{
			return isEnabled;
		}

		// BANNER
		public void CreateBanner()
		{
			bannerShown = true;
			Debug.Log(NetworkName + ": banner shown (stand-in, no ad)");
			MyAdRotator.current.OnAdEvent(NetworkName + "-yes");
		}

		public void HideBanner(bool hide)
		{
			if (hide && bannerShown)
			{
				bannerShown = false;
				Debug.Log(NetworkName + ": banner hidden");
			}
		}

		// INTERSTITIAL
		public void RequestInterstitial()
		{
			interstitialReady = true;
			MyAdRotator.current.OnAdEvent(NetworkName + "-interstitial-yes");
		}

		public bool IsInterstitialReady()
		{
			return interstitialReady;
		}

		public void ShowInterstitial()
		{
			interstitialReady = false;
			Debug.Log(NetworkName + ": interstitial shown (stand-in, no ad)");
		}

		// VIDEO
		public void RequestVideo()
		{
			videoReady = true;
		}

		public bool IsVideoReady()
		{
			return videoReady;
		}

		public void ShowVideo()
		{
			videoReady = false;
			Debug.Log(NetworkName + ": rewarded video shown (stand-in, no ad)");
			MyAdRotator.current.OnVideoReward(AdRotatorAdSettings.RewardPerVideo);
		}

		public void Destroy()
		{
			bannerShown = false;
			interstitialReady = false;
			videoReady = false;
		}
	}
}
