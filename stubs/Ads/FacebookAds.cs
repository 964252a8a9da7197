// Stand-in for the Facebook Audience Network ad SDK wrapper: it does no network traffic. Its ads are filled at once
// and shown as one printed line (see AdNetwork).
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	public class FacebookAds : AdNetwork
	{
		public static FacebookAds current = null;

		// set by the rotator from this network's interstitial events
		public bool InterstitialLoaded
		{
			set { interstitialReady = value; }
		}

		protected override string NetworkName
		{
			get { return "facebook"; }
		}

		void Awake()
		{
			current = this;
		}
	}
}
