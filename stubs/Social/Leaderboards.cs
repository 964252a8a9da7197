// Stand-in for the platform's leaderboards and achievements (a vendor's game-services SDK
// wrapper): it does no network traffic. It keeps what it is given and prints it on request.
using System.Collections.Generic;
using UnityEngine;

public class Leaderboards : MonoBehaviour
{
	public static Leaderboards current;

	public delegate void ConnectionHandler(bool result);

	public bool IsReady = false;

	private int _bestScore = 0;
	private List<string> _achievements = new List<string>();

	private void Awake ()
	{
		current = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Start ()
	{
		IsReady = true;
	}

	public void Connect (ConnectionHandler handler)
	{
		handler(true);
	}

	public void SubmitLeaderBoardScore (int score)
	{
		if ( score > _bestScore )
		{
			_bestScore = score;
		}
		Debug.Log("Leaderboards: score " + score + " submitted");
	}

	public void OnAchievementCompleted (int achievement, int percent)
	{
		string _entry = achievement + " (" + percent + "%)";
		// MissionManager reports every earlier achievement again at each level-up: keep each once
		if ( !_achievements.Contains(_entry) )
		{
			_achievements.Add(_entry);
		}
		Debug.Log("Leaderboards: achievement " + _entry);
	}

	public void ShowLeaderboards ()
	{
		string _list = "none";
		if ( _achievements.Count > 0 )
		{
			_list = string.Join(", ",_achievements.ToArray());
		}
		Debug.Log("Leaderboards: best score " + _bestScore + ", achievements " + _list);
	}
}
