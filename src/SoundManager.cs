/*
 * Plays sound effects as one-shots on a shared source, loops a score tick on a second source and
 * loops music on a third, swapping between the normal and rage-mode clips. Awake adds the three
 * AudioSources and reads both volumes from PlayerPrefs. Each Set...Volume call stores and saves
 * its volume at once. The sound volume scales the effects and the score loop; the music volume
 * scales only the music.
 */
using UnityEngine;

// Sound effects, the score tick and the music. Lives on the prefab that Loading instantiates
// and stays across scenes. Volumes are 0-100 and kept in PlayerPrefs.
public class SoundManager : MonoBehaviour
{
	public static SoundManager current;

	// one clip per Play... method:
	public AudioClip CarHit;
	public AudioClip CashRegister;
	public AudioClip Charge;
	public AudioClip CoinCollect;
	public AudioClip DeathGroundImpact;
	public AudioClip Dodge;
	public AudioClip EquipJacket;
	public AudioClip HighJumpLand;
	public AudioClip HighJumpLandSuccess;
	public AudioClip ItemPickup;
	public AudioClip Jump;
	public AudioClip JumpLandOnRoad;
	public AudioClip JumpLandOnVehicles;
	public AudioClip LevelUp;
	public AudioClip MysteryBoxOpenSound;
	public AudioClip ObstacleHit;
	public AudioClip RageModeActivation;
	public AudioClip RageModeHitObstacle;
	public AudioClip RageModeReady;
	public AudioClip Slide;
	public AudioClip SmashCar;
	public AudioClip StartHighJump;
	public AudioClip TapSound;
	// looped by PlayScore:
	public AudioClip Score;
	// music, switched by OnRageModeActivation:
	public AudioClip Music;
	public AudioClip RageModeMusic;

	public int SoundVolume { get; private set; }
	public int MusicVolume { get; private set; }

	private AudioSource _effectsSource;
	private AudioSource _scoreSource;
	private AudioSource _musicSource;

	private void Awake ()
	{
		current = this;
		// The object, its three sources and the playing music survive scene loads.
		DontDestroyOnLoad(gameObject);

		// 100 is used when no volume has been saved yet.
		SoundVolume = PlayerPrefs.GetInt("SoundVolume",100);
		MusicVolume = PlayerPrefs.GetInt("MusicVolume",100);

		// Holds no clip: PlayEffect names the clip on each call, and one-shots on one source can
		// overlap.
		_effectsSource = gameObject.AddComponent<AudioSource>();

		_scoreSource = gameObject.AddComponent<AudioSource>();
		_scoreSource.clip = Score;
		_scoreSource.loop = true;
		// Dividing by 100f turns 0-100 into the 0-1 range, for example 40 into 0.4; an int divisor
		// would give 0 for every volume below 100.
		_scoreSource.volume = SoundVolume / 100f;

		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.clip = Music;
		_musicSource.loop = true;
		_musicSource.volume = MusicVolume / 100f;
		_musicSource.Play();
	}

	// ================================================
	public void SetSoundVolume (int volume)
	{
		SoundVolume = volume;
		PlayerPrefs.SetInt("SoundVolume",SoundVolume);
		PlayerPrefs.Save();
		// Effects need no update here because PlayEffect reads SoundVolume on each call; the value
		// is not clamped.
		_scoreSource.volume = SoundVolume / 100f;
	}

	public void SetMusicVolume (int volume)
	{
		MusicVolume = volume;
		PlayerPrefs.SetInt("MusicVolume",MusicVolume);
		PlayerPrefs.Save();
		_musicSource.volume = MusicVolume / 100f;
	}

	// ================================================
	public void PlayScore (bool on)
	{
		if ( on )
		{
			// Keeps repeated PlayScore(true) calls from restarting the loop from its start.
			if ( !_scoreSource.isPlaying )
			{
				_scoreSource.Play();
			}
		}
		else
		{
			_scoreSource.Stop();
		}
	}

	public void OnRageModeActivation (bool on)
	{
		AudioClip _clip = Music;
		if ( on )
		{
			_clip = RageModeMusic;
		}

		// A call that asks for the clip already set leaves the music running; a real switch starts
		// the other clip from its beginning.
		if ( _musicSource.clip != _clip )
		{
			_musicSource.clip = _clip;
			_musicSource.Play();
		}
	}

	// ================================================
	public void PlayCarHit () { PlayEffect(CarHit); }
	public void PlayCashRegister () { PlayEffect(CashRegister); }
	public void PlayCharge () { PlayEffect(Charge); }
	public void PlayCoinCollect () { PlayEffect(CoinCollect); }
	public void PlayDeathGroundImpact () { PlayEffect(DeathGroundImpact); }
	public void PlayDodge () { PlayEffect(Dodge); }
	public void PlayEquipJacket () { PlayEffect(EquipJacket); }
	public void PlayHighJumpLand () { PlayEffect(HighJumpLand); }
	public void PlayHighJumpLandSuccess () { PlayEffect(HighJumpLandSuccess); }
	public void PlayItemPickup () { PlayEffect(ItemPickup); }
	public void PlayJump () { PlayEffect(Jump); }
	public void PlayJumpLandOnRoad () { PlayEffect(JumpLandOnRoad); }
	public void PlayJumpLandOnVehicles () { PlayEffect(JumpLandOnVehicles); }
	public void PlayLevelUp () { PlayEffect(LevelUp); }
	public void PlayMysteryBoxOpenSound () { PlayEffect(MysteryBoxOpenSound); }
	public void PlayObstacleHit () { PlayEffect(ObstacleHit); }
	public void PlayRageModeActivation () { PlayEffect(RageModeActivation); }
	public void PlayRageModeHitObstacle () { PlayEffect(RageModeHitObstacle); }
	public void PlayRageModeReady () { PlayEffect(RageModeReady); }
	public void PlaySlide () { PlayEffect(Slide); }
	public void PlaySmashCar () { PlayEffect(SmashCar); }
	public void PlayStartHighJump () { PlayEffect(StartHighJump); }
	public void PlayTapSound () { PlayEffect(TapSound); }

	private void PlayEffect (AudioClip clip)
	{
		_effectsSource.PlayOneShot(clip,SoundVolume / 100f);
	}
}
