using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

// The endless track: the first track, the tracks spawned at each exit, the score of the run.
// A track's pivot is its middle; it runs from local z -500 to +500, and a junction's centre
// is at local z +495.5.
public class GameManager : MonoBehaviour
{
	public static GameManager current;

	public GameObject StartTrack;
	public GameObject TutorialTrack;
	public GameObject[] Tracks;

	// the live tracks, with the track each was spawned from (null for the first) and at which exit:
	private List<GameObject> _tracks = new List<GameObject>();
	private List<GameObject> _spawnedFrom = new List<GameObject>();
	private List<string> _spawnTags = new List<string>();

	private GameObject _currentTrack;
	private int _currentLevel = 0;
	private float _lastDistance = 0f;

	private void Awake ()
	{
		current = this;

		SessionManager.current.GameScore = 0f;
		SessionManager.current.SessionCoins = 0;
		SessionManager.current.SessionBoosterUse = 0;
		SaveMe.Attempts = 0;
	}

	private void Start ()
	{
		GameObject _prefab = StartTrack;
		if ( !SessionManager.current.IsTutorialCompleted )
		{
			_prefab = TutorialTrack;
		}

		GameObject _track = Instantiate(_prefab,Vector3.zero,Quaternion.identity);
		_track.name = _prefab.name;
		AddTrack(_track,null,string.Empty);
		_currentTrack = _track;

		_lastDistance = Rhinbo.current.Distance;
	}

	private void Update ()
	{
		SessionManager.current.SessionLength += Time.deltaTime;
		SessionManager.current.TotalSessionLength += Time.deltaTime;

		float _distance = Rhinbo.current.Distance;
		float _delta = _distance - _lastDistance;
		_lastDistance = _distance;

		if ( UIManager.current.GameScreen != UIManager.GameScreens.Game )
		{
			return;
		}

		if ( !Rhinbo.current.IsRunning() || Rhinbo.current.IsDead() )
		{
			return;
		}

		SessionManager.current.TotalRunTime += Time.deltaTime;

		if ( _delta > 0f )
		{
			float _gain = _delta * UIManager.current.GetScoreMultiplayerLevel();
			SessionManager.current.GameScore += _gain;
			MissionManager.current.OnScore(_gain);
			MissionManager.current.OnRunDistance(_delta);
		}
	}

	// ================================================
	public GameObject GetCurrentTrack ()
	{
		return _currentTrack;
	}

	public int GetCurrentLevel ()
	{
		return _currentLevel;
	}

	// the first track spawned from the current one, null before one is
	public GameObject GetNextSpawnedTrack ()
	{
		for ( int i=0;i<_tracks.Count;i++)
		{
			if ( _spawnedFrom[i] == _currentTrack && _currentTrack != null )
			{
				return _tracks[i];
			}
		}
		return null;
	}

	// the player has entered this track: it becomes current, and every other track goes
	// except those spawned from it
	public void OnTrackEnter (GameObject track)
	{
		if ( track == _currentTrack )
		{
			return;
		}

		_currentTrack = track;
		_currentLevel++;

		for ( int i=_tracks.Count-1;i>=0;i--)
		{
			if ( _tracks[i] != track && _spawnedFrom[i] != track )
			{
				Destroy(_tracks[i]);
				_tracks.RemoveAt(i);
				_spawnedFrom.RemoveAt(i);
				_spawnTags.RemoveAt(i);
			}
		}

		// the new current track stays, but nothing it came from does:
		int _index = _tracks.IndexOf(track);
		if ( _index >= 0 )
		{
			_spawnedFrom[_index] = null;
		}
	}

	// a random track at the exit that spawnTag names (S-Spawn, L-Spawn, R-Spawn), once per exit
	public void SpawnTrack (GameObject track, string spawnTag)
	{
		for ( int i=0;i<_tracks.Count;i++)
		{
			if ( _spawnedFrom[i] == track && _spawnTags[i] == spawnTag )
			{
				return;
			}
		}

		Transform _from = track.transform;
		Vector3 _position;
		Quaternion _rotation;

		if ( spawnTag == "L-Spawn" || spawnTag == "R-Spawn" )
		{
			float _turn = 90f;
			if ( spawnTag == "L-Spawn" )
			{
				_turn = -90f;
			}
			_rotation = _from.rotation * Quaternion.Euler(new Vector3(0f,_turn,0f));

			Vector3 _junction = _from.position + _from.forward * 495.5f;
			_position = _junction + (_rotation * Vector3.forward) * 504.5f;
		}
		else if ( spawnTag == "S-Spawn" )
		{
			_rotation = _from.rotation;
			_position = _from.position + _from.forward * 1000f;
		}
		else
		{
			return;
		}

		GameObject _prefab = Tracks[Random.Range(0,Tracks.Length)];
		GameObject _track = Instantiate(_prefab,_position,_rotation);
		_track.name = _prefab.name;
		AddTrack(_track,track,spawnTag);
	}

	private void AddTrack (GameObject track, GameObject from, string spawnTag)
	{
		_tracks.Add(track);
		_spawnedFrom.Add(from);
		_spawnTags.Add(spawnTag);
	}

	// ================================================
	public void OnDeath ()
	{
		UIManager.current.ShowSaveMeWindow();
	}

	public void LoadMenu ()
	{
		Time.timeScale = 1f;
		SceneManager.LoadScene("Game");
	}

	public void OnRetry ()
	{
		Time.timeScale = 1f;
		SceneManager.LoadScene("Game");
	}
}
