// Stand-in for the Amazon ad SDK wrapper: it does no network traffic. Its ads are filled at once
// and shown as one printed line (see AdNetwork).
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	public class AmazonAds : AdNetwork
	{
		public static AmazonAds current = null;

		// set by the rotator from this network's interstitial events
		public bool InterstitialLoaded
		{
			set { interstitialReady = value; }
		}

		protected override string NetworkName
		{
			get { return "amazon"; }
		}

		void Awake()
		{
			current = this;
		}

		public void Init()
		{
			Debug.Log(NetworkName + ": initialised (stand-in, no network traffic)");
		}
	}
}
