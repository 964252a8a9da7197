// Stand-in for the Chartboost ad SDK wrapper: it does no network traffic. Its ads are filled at once
// and shown as one printed line (see AdNetwork).
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	public class ChartboostAds : AdNetwork
	{
		public static ChartboostAds current = null;

		protected override string NetworkName
		{
			get { return "chartboost"; }
		}

		void Awake()
		{
			current = this;
		}
	}
}
