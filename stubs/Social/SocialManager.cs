// Stand-in for the social sign-in (a vendor's login SDK wrapper): it does no network traffic.
// Login always succeeds with a local profile; there are no friends, so no friends' scores.
using System.Collections.Generic;
using UnityEngine;

public class SocialManager : MonoBehaviour
{
	public static SocialManager current;

	// the signed-in player's profile (empty until Login):
	public string FirstName = string.Empty;
	public string FullName = string.Empty;
	public string MyGender = string.Empty;
	public string MyLocale = string.Empty;

	// no profile picture here (a property, so nothing fills it in)
	public Sprite MyPicture
	{
		get { return null; }
	}

	// friends' scores for the distance meter: none
	public List<DistanceTarget> targets = new List<DistanceTarget>();

	private bool _isLoggedIn = false;
	private string _userId = string.Empty;

	private void Awake ()
	{
		current = this;
		DontDestroyOnLoad(gameObject);
	}

	// nothing to set up: there is no SDK
	public void Init ()
	{
	}

	public void Login (System.Action<bool> callback)
	{
		_isLoggedIn = true;
		_userId = "local-player";
		FirstName = "Player";
		FullName = "Local Player";
		MyGender = string.Empty;
		MyLocale = "en_US";
		Debug.Log("SocialManager: signed in as " + FullName + " (local profile)");

		callback(true);
	}

	public bool IsLoggedIn ()
	{
		return _isLoggedIn;
	}

	public string GetFBUserId ()
	{
		return _userId;
	}

	// the real one would post the run to friends; there are none here
	public void OnGameOver ()
	{
	}
}
