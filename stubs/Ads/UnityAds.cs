// Stand-in for the Unity Ads ad SDK wrapper: it does no network traffic. Its ads are filled at once
// and shown as one printed line (see AdNetwork).
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	public class UnityAds : AdNetwork
	{
		public static UnityAds current = null;

		protected override string NetworkName
		{
			get { return "unity"; }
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
