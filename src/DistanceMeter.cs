/*
 * Shows a slide-in panel during a run that names the next score to beat and counts down the points
 * still needed to reach it. A coroutine checks once per second, picks the nearest eligible target
 * from the best score and the social targets, and passes it to SetTarget, which starts the
 * slide-in, countdown and slide-out. The shared _isCountingDown flag allows only one target on
 * screen at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DistanceMeter : MonoBehaviour {

	public static DistanceMeter current;
	private RectTransform myRect;

	public Sprite DefaultIcon;
	public Text Score;
	public Text Name;
	public Image Icon;

	private int _targetScore;
	private float yPosition;
	private bool _isCountingDown=false;
	private float visibleXPosition=-26;
	private float hiddenXPosition=107;

	private int ScoreMargin=100; //target has to be at least 100 pieces higher than game  




	/// <summary>
	/// Keeps the laid-out anchored Y and parks the panel at the hidden X, so every later slide
	/// moves along X only.
	/// </summary>
	void Awake(){
		current=this;
		myRect=GetComponent<RectTransform>();
		yPosition = myRect.anchoredPosition.y;
		myRect.anchoredPosition = new Vector2(hiddenXPosition , yPosition);


	}
	void Start () {
		StartCoroutine(CheckNextTarget());
	}

	/// <summary>
	/// With the base margin of 100 and multiplier level 3, a target must be at least 300 points
	/// ahead.
	/// </summary>
	private int GetScoreMargin(){
	return ScoreMargin * SessionManager.current.ScoreMultiplayerLevel;
	}


	private IEnumerator CheckNextTarget(){

		while(true){
			
			// Nothing new is picked while a target is showing or before the run passes 50 points;
			// a returned score of 0 means there is no target.
			if(!_isCountingDown && SessionManager.current.GameScore > 50){
				DistanceTarget _nextTarget = GetNextTarget();
				if(_nextTarget.score>0){
					SetTarget(_nextTarget.name , _nextTarget.score , _nextTarget.icon);
				}
			}


			yield return new WaitForSeconds(1);
		}





	}

	public void SetTarget(string _name , int _score , Sprite _icon){
		// The call is ignored unless nothing is showing, the game screen is active and the target
		// plus the margin is still above the current score.
		if(!_isCountingDown && UIManager.current.GameScreen==UIManager.GameScreens.Game && _score + GetScoreMargin() > SessionManager.current.GameScore){

			_isCountingDown=true;
			Name.text = _name;
			_targetScore = _score;
			Icon.sprite = _icon;

			if(_name == "Best Score" && SocialManager.current.MyPicture != null){
				Icon.sprite = SocialManager.current.MyPicture;
			}


			// The gap is clamped to at least 0 before flooring, so a target of 900 at a score of
			// 812.6 shows "87".
			Score.text = Mathf.FloorToInt(Mathf.Clamp(_targetScore - SessionManager.current.GameScore , 0 , 1e10f)).ToString();
			StartCoroutine(_CountDown ());
		}

	
	
	}

	private IEnumerator _CountDown(){
	
		SoundManager.current.PlayDodge();
		// Moves 500 units per second and clamps on the last frame so the panel stops exactly at
		// the visible X; the 133 units from 107 to -26 take about a quarter second.
		while(myRect.anchoredPosition.x > visibleXPosition){
			Vector2 _pos = myRect.anchoredPosition - new Vector2(Time.deltaTime * 500 , 0);
			if(_pos.x < visibleXPosition){
				_pos.x=visibleXPosition;
			}
			myRect.anchoredPosition = _pos;
			yield return null;
		}
	

		while(_targetScore > SessionManager.current.GameScore){

			if(UIManager.current.GameScreen != UIManager.GameScreens.Game && UIManager.current.GameScreen != UIManager.GameScreens.Pause){
				break;
			}
			
			Score.text = Mathf.FloorToInt(Mathf.Clamp(_targetScore - SessionManager.current.GameScore , 0 , 1e10f)).ToString();

	
			yield return null;
		}


		// The level-up sound and one-second pause play only when the remaining gap has floored to
		// 0, not when the loop ended because the screen changed.
		if(Mathf.FloorToInt(Mathf.Clamp(_targetScore - SessionManager.current.GameScore , 0 , 1e10f)) == 0){
			SoundManager.current.PlayLevelUp();
			yield return new WaitForSeconds(1);
		}
	
		SoundManager.current.PlayDodge();
		while(myRect.anchoredPosition.x < hiddenXPosition){
			Vector2 _pos = myRect.anchoredPosition + new Vector2(Time.deltaTime * 500 , 0);
			if(_pos.x > hiddenXPosition){
				_pos.x=hiddenXPosition;
			}
			myRect.anchoredPosition = _pos;
			yield return null;
		}
		// Cleared only after the panel is fully hidden, which lets the polling coroutine show the
		// next target.
		_isCountingDown=false;

		yield return null;

	}





	/// <summary>
	/// Returns the lowest qualifying score, or score 0 when there is nothing to chase. For example,
	/// with a margin of 100, a game score of 300 and a best score of 1500, the best score qualifies
	/// first; social targets of 900 and 1200 both pass, 900 replaces 1500 because it is lower, and
	/// 1200 does not replace it.
	/// </summary>
	private DistanceTarget GetNextTarget(){

		DistanceTarget _target = new DistanceTarget();
		_target.score = 0;
		_target.name = string.Empty;
		_target.icon = DefaultIcon;

		if(!SessionManager.current.IsTutorialCompleted){
			return _target;
		}

		if(SessionManager.current.BestScore <=280){
			return _target;
		}


		if(SessionManager.current.BestScore > SessionManager.current.GameScore + GetScoreMargin()){
			_target.score = SessionManager.current.BestScore;
			_target.name = "Best Score";
			if(SocialManager.current.MyPicture != null){
				_target.icon=SocialManager.current.MyPicture;
			}
		}

		for(int i=0 ; i<SocialManager.current.targets.Count; i++){
			if( SocialManager.current.targets[i].score >=SessionManager.current.SessionBestScore + GetScoreMargin()){
				if(SocialManager.current.targets[i].score >= SessionManager.current.GameScore + GetScoreMargin()){
						if(_target.score==0){
							_target=SocialManager.current.targets[i];
						}
						else if(_target.score > SocialManager.current.targets[i].score){
							_target=SocialManager.current.targets[i];
						}
				}
			}
		}
		return _target;
	}




}
