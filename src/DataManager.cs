/*
 * Keeps static caches in front of PlayerPrefs, builds and restores a hashed save string, and
 * answers platform and device questions. GetSaveData reads SessionManager and MissionManager into
 * "Key=value!" pairs and appends an MD5 of everything before the hash. RestoreGameData hashes the
 * text before "Hash=" again and compares it with the stored value before it writes anything back.
 * The setters update the cache and PlayerPrefs, but only Save flushes PlayerPrefs.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class DataManager
{
	public static int Version = 1009;
	private static string advertisingId = string.Empty;

	/// <summary>
	/// The first Get for a key fills these from PlayerPrefs. Later reads come only from the cache,
	/// so values written to PlayerPrefs directly are not seen until restart.
	/// </summary>
	private static Dictionary<string,int> ints = new Dictionary<string, int>();
	private static Dictionary<string,float> floats = new Dictionary<string, float>();
	private static Dictionary<string,string> strings = new Dictionary<string, string>();

	// ================================================
	public static void SetInt (string _key, int _value)
	{
		ints[_key]  = _value;
		PlayerPrefs.SetInt(_key,_value);
	}
	public static int GetInt (string _key, int _defaultValue)
	{
		if ( !ints.ContainsKey(_key) )
		{
			// The default is cached when the key is absent: GetInt("x",3) followed by
			// GetInt("x",5) returns 3 for both calls while "x" was never set.
			ints[_key] = PlayerPrefs.GetInt(_key,_defaultValue);
		}
		return ints[_key];
	}
	
	// ================================================
	public static void SetFloat (string _key, float _value)
	{
		floats[_key]  = _value;
		PlayerPrefs.SetFloat(_key,_value);
	}
	public static float GetFloat (string _key, float _defaultValue)
	{
		if ( !floats.ContainsKey(_key) )
		{
			floats[_key] = PlayerPrefs.GetFloat(_key,_defaultValue);
		}
		return floats[_key];
	}
	
	// ================================================
	public static void SetString (string _key, string _value)
	{
		strings[_key]  = _value;
		PlayerPrefs.SetString(_key,_value);
	}
	public static string GetString (string _key, string _defaultValue)
	{
		if ( !strings.ContainsKey(_key) )
		{
			strings[_key] = PlayerPrefs.GetString(_key,_defaultValue);
		}
		return strings[_key];
	}

	public static void Save ()
	{
		PlayerPrefs.Save();
	}


	// =========================================================
	public static string GetSaveData ()
	{
		// Every pair ends with '!', so the string looks like "BestScore=120!Coins=40!...Hash=<32
		// hex>!".
		string serializedData = string.Empty;

		serializedData += "BestScore="+SessionManager.current.BestScore+"!";
		serializedData += "Coins="+SessionManager.current.Coins+"!";
		serializedData += "Bucks="+SessionManager.current.Bucks+"!";
		// props:
		serializedData += "HeadStarts="+SessionManager.current.HeadStarts+"!";
		serializedData += "InstaRages="+SessionManager.current.InstaRages+"!";
		serializedData += "ScoreBoosters="+SessionManager.current.ScoreBoosters+"!";
		serializedData += "KeyCards="+SessionManager.current.KeyCards+"!";
		// levels:
		serializedData += "MagnetLevel="+SessionManager.current.MagnetLevel+"!";
		serializedData += "RageModeLevel="+SessionManager.current.RageModeLevel+"!";
		serializedData += "CoinMultiplayerLevel="+SessionManager.current.CoinMultiplayerLevel+"!";
		serializedData += "HeadStartLevel="+SessionManager.current.HeadStartLevel+"!";
		serializedData += "ScoreBoosterLevel="+SessionManager.current.ScoreBoosterLevel+"!";
		serializedData += "ScoreMultiplayerLevel="+SessionManager.current.ScoreMultiplayerLevel+"!";
		// level-index:
		serializedData += "CurrentLevel="+MissionManager.current.GetCurrentLevel()+"!";
		serializedData += "MissionSetIndex="+MissionManager.current.GetCurrentMissionIndex()+"!";

		// current jacket:
		serializedData += "CurrentJacket="+SessionManager.current.CurrentJacket+"!";

		// include jackets:
		for ( int i=0;i<10;i++)
		{
			// Jacket indexes 0 to 9 are fixed here and must match the loop in RestoreGameData.
			serializedData += "Jacket_level_"+i+"="+SessionManager.current.GetJacketLevel(i)+"!";
		}

		// The hash covers every character before it, including the last '!', which is why
		// RestoreGameData hashes exactly the substring before "Hash=".
		serializedData += "Hash="+MD5(serializedData)+"!";

		return serializedData;
	}

	// =========================================================
	public static bool RestoreGameData (string data)
	{
		string compHash = string.Empty;
		string datHash = string.Empty;

		int posStartHash = data.IndexOf("Hash=");

		// If "Hash=" is missing or at index 0, compHash stays empty and the data is rejected, even
		// when a hash item is present.
		if ( posStartHash > 0 )
		{
			compHash = MD5(data.Substring(0,posStartHash));
		}

		// Splitting on '!' leaves an empty last item, which the length check below skips along
		// with any other item of four characters or fewer.
		string[] _items = data.Split("!"[0]);

		// HASH:
		for ( int i=0;i<_items.Length;i++)
		{
			if ( _items[i].Length > 4 )
			{
				string[] keyvalue = _items[i].Split("="[0]);

				// A value that contains '=' splits into more than two parts and is ignored, as are
				// empty keys and empty values.
				if ( keyvalue.Length == 2 && keyvalue[0].Length > 0 && keyvalue[1].Length > 0 )
				{
					if ( keyvalue[0] == "Hash" )
					{
						datHash = keyvalue[1];
					}
				}
			}
		}

		// hash failed:
		if ( compHash != datHash || compHash == string.Empty ) return false;

		// restore values:
		int loadedLevel = 0;
		// Level and mission index are held here and applied after the loop only if they raise
		// progress.
		int loadedMissionSetIndex = 0;
		for ( int i=0;i<_items.Length;i++)
		{
			if ( _items[i].Length > 4 )
			{
				string[] keyvalue = _items[i].Split("="[0]);
				
				if ( keyvalue.Length == 2 && keyvalue[0].Length > 0 && keyvalue[1].Length > 0 )
				{
					// Keys not listed, including "Hash", fall through and only reach the jacket
					// check below.
					switch ( keyvalue[0] )
					{
					case "BestScore":
					{
						SessionManager.current.BestScore = StringToInt(keyvalue[1],0);
						break;
					}

					case "Coins":
					{
						SessionManager.current.Coins = StringToInt(keyvalue[1],0);
						break;
					}

					case "Bucks":
					{
						SessionManager.current.Bucks = StringToInt(keyvalue[1],0);
						break;
					}

					case "HeadStarts":
					{
						SessionManager.current.HeadStarts = StringToInt(keyvalue[1],0);
						break;
					}

					case "InstaRages":
					{
						SessionManager.current.InstaRages = StringToInt(keyvalue[1],0);
						break;
					}

					case "ScoreBoosters":
					{
						SessionManager.current.ScoreBoosters = StringToInt(keyvalue[1],0);
						break;
					}

					case "KeyCards":
					{
						SessionManager.current.KeyCards = StringToInt(keyvalue[1],0);
						break;
					}

					case "MagnetLevel":
					{
						SessionManager.current.MagnetLevel = StringToInt(keyvalue[1],0);
						break;
					}

					case "RageModeLevel":
					{
						SessionManager.current.RageModeLevel = StringToInt(keyvalue[1],0);
						break;
					}
					case "CoinMultiplayerLevel":
					{
						SessionManager.current.CoinMultiplayerLevel = StringToInt(keyvalue[1],0);
						break;
					}

					case "HeadStartLevel":
					{
						SessionManager.current.HeadStartLevel = StringToInt(keyvalue[1],0);
						break;
					}

					case "ScoreBoosterLevel":
					{
						SessionManager.current.ScoreBoosterLevel = StringToInt(keyvalue[1],0);
						break;
					}

					case "ScoreMultiplayerLevel":
					{
						SessionManager.current.ScoreMultiplayerLevel = StringToInt(keyvalue[1],0);
						break;
					}

					case "CurrentLevel":
					{
						loadedLevel = StringToInt(keyvalue[1],0);
						break;
					}
						
					case "MissionSetIndex":
					{
						loadedMissionSetIndex = StringToInt(keyvalue[1],0);
						break;
					}

					case "CurrentJacket":
					{
						SessionManager.current.CurrentJacket = StringToInt(keyvalue[1],0);
						break;
					}

					}

					// -- jackets:
					for ( int ii=0;ii<10;ii++)
					{
						if ( keyvalue[0] == ("Jacket_level_"+ii) )
						{
							// Jacket values go through OnJacketUpgrade instead of being assigned
							// as a field, with the parsed level as argument.
							SessionManager.current.OnJacketUpgrade(ii,StringToInt(keyvalue[1],0));
						}
					}
				}
			}
		}

		//-- validate level, if loaded from server is higher, than the one from local store,
		// --- apply set.
		if ( loadedLevel> MissionManager.current.CurrentLevel )
		{
			// Both values go through SetInt, so the cache and PlayerPrefs agree before Reload
			// runs. A loaded level equal to or below the current one leaves the local level and
			// mission set unchanged.
			SetInt ("CurrentLevel",loadedLevel);
			SetInt ("MissionSetIndex",loadedMissionSetIndex);
			MissionManager.current.Reload();
		}

		// --- apply insta-rage counter:-
		UIManager.current.UpdateInstarageCounterText();

		// Returning true means the hash matched. Fields absent from the data keep their previous
		// values.
		SessionManager.current.SaveData();

		return true;
	}

	// ================================================================================
	// HELPER
	// ================================================================================
	public static string Base64Encode(string input)
	{
		byte[] encData_byte = System.Text.Encoding.UTF8.GetBytes(input);
		
		return System.Convert.ToBase64String(encData_byte);
	}
	
	public static string Base64Decode(string encoded)
	{
		// Convert.FromBase64String throws FormatException on text that is not valid Base64.
		byte[] decData_byte = System.Convert.FromBase64String(encoded);

		System.Text.Encoding encoding = System.Text.Encoding.UTF8;
		return encoding.GetString(decData_byte);
	}

	// =========================================================
	public static string MD5 (string strToEncrypt)
	{
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		string hashString = string.Empty;
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two lowercase hex digits, for example 0x0a gives "0a". The 16 MD5
			// bytes give 32 characters, so the final PadLeft has nothing to add.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		return hashString.PadLeft(32, '0');
	}

	// =================================================
	public static int StringToInt (string _input, int _defaultValue)
	{
		int output = _defaultValue;
		
		// TryParse sets output to 0 on failure, so the default has to be restored afterward: "12x"
		// with default 5 returns 5, not 0.
		bool parsed = int.TryParse(_input,out output);
		
		if ( !parsed )
		{
			output = _defaultValue;
		}
		
		return output;
	}

	// =================================================
	public static float StringToFloat (string _input, float _defaultValue)
	{
		float output = _defaultValue;

		bool parsed = float.TryParse(_input,out output);

		if ( !parsed )
		{
			output = _defaultValue;
		}

		return output;
	}

	// ------------------------------------------------
	public static string GetRateURL ()
	{
		// Platforms without a branch, the editor among them, get an empty string.
		string url = string.Empty;

		if ( Application.platform == RuntimePlatform.Android )
		{
			url = "market://details?id=com.elreno.rhinbo";
		}

		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			// check for IOS7, because it handles 301 redirect:
			if ( GetiOSVersion() >= 7f )
			{
				url = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";
			}
			else
			{
				url =  "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_STORE_ID&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8";
			}
		}
		
		if ( Application.platform == RuntimePlatform.WP8Player )
		{
			url = string.Empty;
		}

		return url;
	}

	// ------------------------------------------------
	// helper, get ios version
	public static float GetiOSVersion ()
	{
		float versionOut = -1f;
		
		// log current os version:
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			string version = SystemInfo.operatingSystem.Replace("iPhone OS ",string.Empty);
			// For an operatingSystem of "iPhone OS 7.0.4" this parses "7" and gives 7. A failed
			// parse leaves 0, which selects the older URL in GetRateURL.
			float.TryParse(version.Split('.')[0], out versionOut);
		}
		return versionOut;
	}

	// ================================================
	public static string GetAdvertisingId ()
	{
		// A found id is cached for the process. An empty result queries the Android Java bridge
		// again on the next call.
		if ( advertisingId == string.Empty )
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			
			if ( up != null )
			{
				AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass  client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
				
				if ( currentActivity != null && client != null )
				{
					AndroidJavaObject advertisingInfo = client.CallStatic<AndroidJavaObject>
						("getAdvertisingIdInfo",currentActivity);
					
					if ( advertisingInfo != null )
					{
						string id = advertisingInfo.Call<string>("getId");
						
						if ( id != null )
						{
							advertisingId = id;
						}
					}
				}
			}
		}


		if ( advertisingId == null )
		{
			advertisingId = string.Empty;
		}

		return advertisingId;
	}


	// ================================================
	public static string GetOperatingSystem ()
	{
		return SystemInfo.operatingSystem;
	}
	
	// ================================================
	public static string GetDeviceId ()
	{
		string deviceId 	= string.Empty;


		if ( deviceId == string.Empty )
		{
			// The id is created once and then always read back from the "RhinboId" preference.
			deviceId = PlayerPrefs.GetString("RhinboId",string.Empty);
		}
		
		if ( deviceId == string.Empty )
		{
			// generate:
			deviceId = GenerateUniqueId (64) + MD5(System.DateTime.Now.ToString());
			// A new id is 64 random characters plus 32 hex characters from the time hash, 96 in
			// all, and is saved right away.
			PlayerPrefs.SetString("RhinboId",deviceId);
			PlayerPrefs.Save();
		}
		
		return deviceId;
	}
	
	// ================================================
	public static string GenerateUniqueId (int length)
	{
		
		// There are 35 characters, with no '0'. The integer Random.Range excludes its upper bound,
		// so indexes 0 to 34 are drawn.
		string allowedChars = "123456789abcdefghijklmnopqrstuvwxyz";
		string generateId = string.Empty;
		
		for ( int i=0;i<length;i++)
		{
			generateId += allowedChars.Substring(Random.Range(0,allowedChars.Length),1);
		}
		
		return generateId;
	}

	// ================================================
	public static string GetPlatformTitle ()
	{
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			return "iOS";
		}

		if ( Application.platform == RuntimePlatform.WP8Player )
		{
			return "WP8";
		}
		
		if ( Application.platform == RuntimePlatform.Android )
		{
			return "Android";
		}
		
		// Any platform other than the three checked, including desktop builds, reports "Editor".
		return "Editor";
	}

	// ================================================
	public static string GetRateKey ()
	{
		string key = "GameRated";

		if ( GetPlatformTitle() == "iOS" )
		{
			// On iOS the key carries the version, for example "GameRated1009", so raising Version
			// makes the rated flag start over there. Other platforms use "GameRated".
			key += Version;
		}

		return key;
	}
}
