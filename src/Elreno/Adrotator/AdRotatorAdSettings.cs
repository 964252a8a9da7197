/*
 * Holds per-platform ad unit IDs, app keys and zone names for each ad network, plus a per-video
 * reward count and an Amazon test flag. They are plain internal static fields with no logic. Any
 * code in the assembly can read them, and because none are readonly, any code can also overwrite
 * them at runtime.
 */
using UnityEngine;

namespace Elreno.Adrotator
{
	//=================================================================================
	internal class AdRotatorAdSettings
	{
		//Default Config
		internal static int RewardPerVideo = 3;
		internal static bool Amazon_Test_Mode = false;

		//Admob Ad Unit IDs 
		internal static string Admob_Android_Banner_Id = "";
		internal static string Admob_Android_Interstitial_Id = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
		internal static string Admob_Android_Video_Id = "YOUR_ADMOB_ANDROID_VIDEO_ID";
		internal static string Admob_iOS_Banner_Id = "";
		internal static string Admob_iOS_Interstitial_Id = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
		internal static string Admob_iOS_Video_Id = "YOUR_ADMOB_IOS_VIDEO_ID";
		
		//Amazon Ad Unit IDs
		internal static string Amazon_Android_App_Key = "YOUR_AMAZON_ANDROID_APP_KEY";
		internal static string Amazon_iOS_App_Key = "";
		
		//Facebook Ad Unit IDs
		internal static string Facebook_Android_Banner_Id = "";
		internal static string Facebook_Android_Interstitial_Id = "YOUR_FACEBOOK_ANDROID_INTERSTITIAL_ID";
		internal static string Facebook_iOS_Banner_Id = "";
		internal static string Facebook_iOS_Interstitial_Id = "YOUR_FACEBOOK_IOS_INTERSTITIAL_ID";
		internal static string Facebook_Android_Native_LevelMap = "";
		internal static string Facebook_iOS_Native_LevelMap = "";
		
		//UnityAds
		internal static string UnityAds_Android_Game_ID = "YOUR_UNITYADS_ANDROID_GAME_ID";
		internal static string UnityAds_iOS_Game_ID = "YOUR_UNITYADS_IOS_GAME_ID";
		/// <summary>
		/// Unity Ads zone names are kept separately for Android and iOS even where they match, so
		/// one platform's zone can change without touching the other.
		/// </summary>
		internal static string UnityAds_Android_Picture_Zone_Id = "video";
		internal static string UnityAds_iOS_Picture_Zone_Id = "video";
		internal static string UnityAds_Android_Video_Zone_Id = "rewardedVideo";
		internal static string UnityAds_iOS_Video_Zone_Id = "rewardedVideo";
	}
}
