// Stand-in for the AdMob ad SDK wrapper: it does no network traffic. Its ads are filled at once
// and shown as one printed line (see AdNetwork).
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	public class Admob : AdNetwork
	{
		public static Admob current = null;

		protected override string NetworkName
		{
			get { return "admob"; }
		}

		void Awake()
		{
			current = this;
		}
	}
}
