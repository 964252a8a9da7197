/*
 * Drives the startup sequence. It shows a splash screen, then a three-image intro that plays only
 * on the first launch and can be skipped one stage at a time by tapping. Next it shows a poster
 * and a random tip while social, leaderboard and ad services start. Finally it loads the Game
 * scene asynchronously. Update turns single touches that did not start over UI into the _skipIntro
 * flag, which the StartLoading coroutine reads and resets after each intro stage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Elreno.Adrotator;
using UnityEngine.EventSystems;

public class Loading : MonoBehaviour {

	public GameObject Splash;
	public GameObject Poster;
	public GameObject TapToSkip;
	public GameObject Intro;
	public Image IntroBackground;
	public RectTransform[] IntroImages;
	public GameObject LoadingObj;
	public RectTransform LoadingBar;

	public GameObject TipsWindow;
	public GameObject[] Tips;

	public GameObject SoundManagerPrefab;
	AsyncOperation asyncProgress;
	bool _CancelTap=false;
	bool _skipIntro=false;

	public int SplashDelay=3;


	private void Start(){
		// The integer Random.Range excludes its upper bound, so any tip index can be chosen.
		Tips[Random.Range(0,Tips.Length)].SetActive(true);
		StartCoroutine(StartLoading());

	}
	private void Update(){
		if(Input.touchCount==1){
			Touch touch = Input.GetTouch(0);
			// A touch that began over a UI element is cancelled, so releasing it does not count as
			// a skip tap.
			if(touch.phase==TouchPhase.Began){
				_CancelTap=false;
				if(EventSystem.current.IsPointerOverGameObject(touch.fingerId))
				{
					_CancelTap=true;
				}
			}
			if(touch.phase ==TouchPhase.Ended && !_CancelTap){
				OnScreenTap();
			}
		}
	}
	private void OnScreenTap(){
		_skipIntro=true;
	}
	private IEnumerator StartLoading(){
		Splash.SetActive(true);
		yield return new WaitForSeconds(SplashDelay);
		// The sound manager is created here, before SoundManager.current is first used in the
		// intro.
		Instantiate(SoundManagerPrefab);
		TapToSkip.SetActive(true);
		Intro.SetActive(true);
		bool _showIntro=false;
		// The intro runs once: the stored value defaults to "yes" and is set to "no" at the moment
		// it is read.
		if(PlayerPrefs.GetString("ShowIntro", "yes") == "yes"){
			PlayerPrefs.SetString("ShowIntro" , "no");
			_showIntro=true;
		}

		if(_showIntro){
			yield return new WaitForSeconds(0.5f);
			SoundManager.current.PlayDodge();
			// Moves 100 units per frame, not per second, and stops at x = 0; the position is
			// snapped to 0 after the loop, so a skip jumps straight to the final layout. A tap
			// during the splash has already set the flag and skips this first stage.
			while(IntroImages[0].anchoredPosition.x >0 && !_skipIntro){
					IntroImages[0].anchoredPosition =	IntroImages[0].anchoredPosition - new Vector2(100,0);
					if(IntroImages[0].anchoredPosition.x < 0){
						Vector3 _pos = IntroImages[0].anchoredPosition;
						_pos.x=0;
						IntroImages[0].anchoredPosition=_pos;
					}
					yield return null;
			}
			Vector3 finalpos = IntroImages[0].anchoredPosition;
			finalpos.x=0;
			IntroImages[0].anchoredPosition=finalpos;

			float _wait=Time.time;
			while(!_skipIntro && Time.time - _wait < 2){
				yield return null;
			}
			// The flag is reset after each stage, so one tap skips only one stage.
			_skipIntro=false;

		
		
			SoundManager.current.PlayDodge();
			while(IntroImages[1].anchoredPosition.x <0 && !_skipIntro){
				IntroImages[1].anchoredPosition =	IntroImages[1].anchoredPosition + new Vector2(100,0);
				if(IntroImages[1].anchoredPosition.x > 0){
					Vector3 _pos = IntroImages[1].anchoredPosition;
					_pos.x=0;
					IntroImages[1].anchoredPosition=_pos;
				}
				yield return null;
			}
			finalpos = IntroImages[1].anchoredPosition;
			finalpos.x=0;
			IntroImages[1].anchoredPosition=finalpos;


			_wait=Time.time;
			while(!_skipIntro && Time.time - _wait < 2){
				yield return null;
			}
			_skipIntro=false;




			SoundManager.current.PlayDodge();
			// The third image slides upward until it rests at y = -255 instead of 0.
			while(IntroImages[2].anchoredPosition.y <-255 && !_skipIntro){
				IntroImages[2].anchoredPosition =	IntroImages[2].anchoredPosition + new Vector2(0,100);
				if(IntroImages[2].anchoredPosition.y > -255){
					Vector3 _pos = IntroImages[2].anchoredPosition;
					_pos.y=-255;
					IntroImages[2].anchoredPosition=_pos;
				}
				yield return null;
			}
			finalpos = IntroImages[2].anchoredPosition;
			finalpos.y=-255;
			IntroImages[2].anchoredPosition=finalpos;



			TapToSkip.GetComponent<Text>().text="Tap To Continue";
			_wait=Time.time;
			while(!_skipIntro && Time.time - _wait < 5){
					yield return null;
			}
			_skipIntro=false;
		}
		TapToSkip.SetActive(false);
		Intro.SetActive(false);




		Splash.SetActive(false);
		Poster.SetActive(true);
		TipsWindow.SetActive(true);

		SocialManager.current.Init();
		yield return new WaitForSeconds(0.2f);
		LoadingObj.SetActive(true);
		float timeout = Time.time;
		// Waits for leaderboards and ads to report ready, but for no more than 6 seconds, so a
		// service that never becomes ready does not block loading.
		while((!Leaderboards.current.IsReady || !MyAdRotator.current.IsReady) && Time.time - timeout < 6){
			yield return null;
		}


		yield return new WaitForSeconds(1);
		asyncProgress = SceneManager.LoadSceneAsync("Game");
		while (asyncProgress.progress < 1)
		{
			yield return null;
		}

		yield return null;

	}




}
