/*
 * Each network wrapper reports which ad formats it enables, creates and hides banners, requests,
 * checks and shows interstitials and videos, and tears itself down.
 */
namespace Elreno.Adrotator
{
	//=================================================================================
	// What the rotator asks of each ad network's wrapper.
	public interface INetwork
	{
		bool IsBannerEnabled();
		bool IsInterstitialEnabled();
		bool IsVideoEnabled();

		void CreateBanner();
		void HideBanner(bool hide);

		void RequestInterstitial();
		bool IsInterstitialReady();
		void ShowInterstitial();

		void RequestVideo();
		bool IsVideoReady();
		void ShowVideo();

		void Destroy();
	}
}
