/*
 * Runs the missions window. OnEnable fills the three task rows and the rank bar from
 * MissionManager.current, and Update animates the shown rank value toward RankBarPercent. Skip and
 * collect add a task's bonus to level progress and start CheckLevelUp, which waits for the bar,
 * locks the buttons, plays the level-up sequence at 100% and slides in the next mission set once
 * every bonus is collected. IsCollectingBonusInProgress blocks new clicks until that coroutine
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Missions : MonoBehaviour {
	
	/// <summary>
	/// These are the offsetMax.x limits for empty and full bars, so a bar's right edge moves
	/// between them as progress goes from 0 to 100.
	/// </summary>
	private float MinBarWidth = -380;
	private float MaxBarWidth = -14;
	private float MinRankBarWidth = -420;
	private float MaxRankBarWidth = -14;
	
	public Text WindowTitleText;
	
	//*****************
	//For Button interaction
	public Button[] MissionUIButtons;
	public GameObject BackButton;
	public GameObject ForwardButton;
	public GameObject ResumeButton;
	public GameObject HomeButton;
	
	//**********************
	//For Mission set
	public RectTransform[] MissionUIs;
	public Text[] MissionGoals;
	public Text[] MissionTasks;
	public RectTransform[] MissionProgressBars;
	public GameObject[] MissionCompleteds;
	public GameObject[] SkipButtons;
	public GameObject[] CollectButtons;
	
	//**************************
	//For bottom current mission bar
	public Text RankTitle;
	public RectTransform RankBar;
	public Text RankPercent;
	public Text PrizeText;
	private float RankBarPercent;
	private float _displayingRankBarAmount;
	private bool IsCollectingBonusInProgress;
	
	
	//**************************
	//For leveling up
	public RectTransform coinBarUI;
	public RectTransform ScoreUI;
	public Text ScoreMultiplierText;
	
	void OnEnable(){
		UpdateProgresses();
		
		// The title depends on whether the window was opened from the pause screen.
		if(UIManager.current.GameScreen == UIManager.GameScreens.Pause){
			WindowTitleText.text = "Paused";
		}else{
			WindowTitleText.text = "Missions";
		}
		MissionManager.current.SaveData();
	}
	
	void Update(){
		//******************
		//step up the bottom bar anim
		if(RankBarPercent != _displayingRankBarAmount){
			if(RankBarPercent > _displayingRankBarAmount){
				// Adding 1 after the Lerp makes the value rise at least one point per frame, so it
				// reaches the target instead of only closing in on it. The next check keeps it
				// from passing the target.
				_displayingRankBarAmount = Mathf.Lerp(_displayingRankBarAmount, RankBarPercent, Time.deltaTime * 5f) + 1;
				if(_displayingRankBarAmount > RankBarPercent){
					_displayingRankBarAmount = RankBarPercent;
				}
			}else{
				// A falling target is shown at once, so the bar tracks the 2-per-frame drain
				// during level-up.
				_displayingRankBarAmount = RankBarPercent;
			}
			// With the limits -420 and -14, 100% gives 0 and 0% gives -406.
			float _yoffset = ( (100 - _displayingRankBarAmount) * (MinRankBarWidth - MaxRankBarWidth))/100;
			
			RankBar.offsetMax = new Vector2(_yoffset, -12);
			RankPercent.text = Mathf.FloorToInt(_displayingRankBarAmount) +"%";
			
		}
	}
	
	void UpdateProgresses(){
		//*************************
		//Update mission states in UI
		for(int a = 0; a < 3; a ++){
			float _percentCompleted = MissionManager.current.GetTaskPercent(a);
			
			// A collected task always shows as full with the completed mark. An uncollected one at
			// exactly 100% gets the collect button, and anything else gets skip.
			if(MissionManager.current.IsTaskCollected(a)){
				SkipButtons[a].SetActive(false);
				CollectButtons[a].SetActive(false);
				MissionCompleteds[a].SetActive(true);
				_percentCompleted = 100;
			}else if(_percentCompleted == 100 ){
				SkipButtons[a].SetActive(false);
				CollectButtons[a].SetActive(true);
				MissionCompleteds[a].SetActive(false);
			}else{
				SkipButtons[a].SetActive(true);
				CollectButtons[a].SetActive(false);
				MissionCompleteds[a].SetActive(false);
			}
			
			MissionTasks[a].text = MissionManager.current.GetTaskCaption(a);
			MissionGoals[a].text = MissionManager.current.GetTaskDescription(a);
			
			// Adding MaxBarWidth maps 0% to -380, 50% to -197 and 100% to -14.
			float _yoffset = ((100 - _percentCompleted) * (MinBarWidth - MaxBarWidth))/100;
			MissionProgressBars[a].offsetMax = new Vector2(_yoffset + MaxBarWidth, -12);
		}
		
		//*************************
		//Update rank bar
		RankBarPercent  = _displayingRankBarAmount = MissionManager.current.GetCurrentLevelProgress();
		// Both values are set equal above, so Update does not animate when the window opens.
		float _barYOffset = ((100 - RankBarPercent) * (MinRankBarWidth - MaxRankBarWidth))/100;
		RankBar.offsetMax = new Vector2(_barYOffset, -12);
		RankPercent.text = Mathf.FloorToInt(_displayingRankBarAmount) +"%";
		
		
		//*************************
		//Update the score bar
		ScoreMultiplierText.text = "x" + UIManager.current.GetScoreMultiplayerLevel();
		
		
		//*************************
		//Update ranks title
		RankTitle.text = "Level " + MissionManager.current.GetCurrentLevel() + " : " +MissionManager.current.GetCurrentTitle();
		// The prize equals the next level, which is the score multiplier CheckLevelUp grants on
		// levelling up.
		PrizeText.text = "x" + (MissionManager.current.GetCurrentLevel() + 1);
	}
	
	//***************
	//skip mission button
	public void OnSkipMissionClicked(int taskIndex){
		// This stops coins being charged while a collect animation is running.
		if(IsCollectingBonusInProgress){
			return;
		}
		
		if(SessionManager.current.Coins < 3000){
			UIManager.current.OpenCoinsShop();
			return;
		}
		SoundManager.current.PlayCashRegister();
		SessionManager.current.Coins -= 3000;
		
		// A skipped task's bonus is awarded through the normal collect path whether or not the
		// task is complete, and the next line forces its bar to full.
		OnCollectMissionClicked(taskIndex);
		
		MissionProgressBars[taskIndex].offsetMax = new Vector2(MaxBarWidth, -12);
	}
	
	
	//*************
	//bonus collect
	public void OnCollectMissionClicked(int taskIndex){
		
		if(IsCollectingBonusInProgress){
			return;
		}
		
		if(!MissionManager.current.IsTaskCollected(taskIndex)){
			
			// The flag is set first so repeated clicks are ignored until CheckLevelUp clears it at
			// its end.
			IsCollectingBonusInProgress = true;
			SkipButtons[taskIndex].SetActive(false);
			CollectButtons[taskIndex].SetActive(false);
			MissionCompleteds[taskIndex].SetActive(true);
			float _bonus = MissionManager.current.GetMissionBonus(taskIndex);
			
			// The new progress is saved at once, because SetCurrentLevelPercent calls SaveData.
			// For example, 80 plus a bonus of 30 gives 110, which leads to a level-up.
			MissionManager.current.SetCurrentLevelPercent(MissionManager.current.GetCurrentLevelProgress() + _bonus);
			RankBarPercent = MissionManager.current.GetCurrentLevelProgress();
			
			MissionManager.current.CollectTaskBonus(taskIndex);
			StartCoroutine(CheckLevelUp());
			
			SoundManager.current.PlayItemPickup();
		}
	}
	
	private IEnumerator CheckLevelUp(){
		// The score panel's position is cached so it can be put back after sliding off screen.
		Vector3 _scorePosition = ScoreUI.anchoredPosition;
		// This waits until Update has animated the bar up to the new target.
		while(_displayingRankBarAmount < RankBarPercent){
			yield return null;
		}
		
		//****************
		//Disable all buttons. Enable after we are done with anim
		for(int i = 0; i < MissionUIButtons.Length; i ++){
			MissionUIButtons[i].enabled = false;
		}
		// Only the navigation buttons visible now are restored at the end.
		bool showBackButton = BackButton.activeSelf;
		bool showForwardButton = ForwardButton.activeSelf;
		bool showHomeButton = HomeButton.activeSelf;
		bool showResumeButton = ResumeButton.activeSelf;
		
		BackButton.SetActive(false);
		ForwardButton.SetActive(false);
		HomeButton.SetActive(false);
		ResumeButton.SetActive(false);
		
		//****************
		//Animate the score grow on Level up
		if(RankBarPercent >= 100){
			
			SoundManager.current.PlayDodge();
			// The coin bar slides 600 units right over 20 frames, and the last loop undoes this.
			for(int i = 0; i < 20; i ++){
				coinBarUI.anchoredPosition += new Vector2(1f, 0f) * 30f;
				yield return null;
			}
			
			// The score panel starts 200 units right and slides left 30 per frame.
			ScoreUI.anchoredPosition += new Vector2(200f, 0f);
			ScoreUI.gameObject.SetActive(true);
			SoundManager.current.PlayDodge();
			while(ScoreUI.anchoredPosition.x > _scorePosition.x){
				ScoreUI.anchoredPosition -=  new Vector2(1f, 0f) * 30f;
				yield return null;
			}
			
			for(int i = 0 ; i < 20; i ++){
				yield return null;
			}
			
			// The multiplier is set before OnLevelUp raises the level. At level 3 the multiplier
			// becomes x4, then the level becomes 4 and the prize shows x5.
			SessionManager.current.ScoreMultiplayerLevel = MissionManager.current.GetCurrentLevel() + 1;
			ScoreMultiplierText.text = "x" + UIManager.current.GetScoreMultiplayerLevel();
			StartCoroutine(PulseText(ScoreMultiplierText.GetComponent<RectTransform>()));
			
			// OnLevelUp sets progress to 0 and saves, so any amount over 100 is not kept.
			MissionManager.current.OnLevelUp();
			SoundManager.current.PlayLevelUp();
			
			//increment prize text
			PrizeText.text = "x" + (MissionManager.current.GetCurrentLevel() + 1);
			StartCoroutine(PulseText(PrizeText.GetComponent<RectTransform>()));
			
			//increment rank bar
			RankTitle.text = "Level " + MissionManager.current.GetCurrentLevel() + " : " +MissionManager.current.GetCurrentTitle();
			StartCoroutine(PulseText(RankTitle.GetComponent<RectTransform>()));
			
			while(RankBarPercent > 0){
				// The value drains 2 points per frame, and Update lowers the shown value with it
				// each frame.
				RankBarPercent = Mathf.Clamp(Mathf.FloorToInt(RankBarPercent - 2), 0, 100);
				yield return null;
			}
			
			for(int i = 0 ; i < 20 ; i ++){
				yield return null;
			}
			RankBarPercent = 0;
			
			SoundManager.current.PlayDodge();
			// The panel leaves until x reaches 300, then is hidden and moved back to its cached
			// spot.
			while(ScoreUI.anchoredPosition.x < 300f){
				ScoreUI.anchoredPosition +=  new Vector2(1f, 0f) * 30f;
				yield return null;
			}
			
			ScoreUI.gameObject.SetActive(false);
			ScoreUI.anchoredPosition = _scorePosition;
			
			SoundManager.current.PlayDodge();
			for(int i = 0; i < 20; i ++){
				coinBarUI.anchoredPosition -= new Vector2(1f, 0f) * 30f;
				yield return null;
			}
		}
		
		//****************
		//check to see if all missions in the super mission set is completed
		if(MissionManager.current.GetMissionSet().IsMissionSetBonusCollected()
			&& MissionManager.current.GetMissionSet().MissionSetNumber < MissionFactory.MaxLevelSets - 1){
			//Yes
			for(int i = 0; i < 20; i ++){
				yield return null;
			}
			
			//****************
			//* We complete the current mission and is about to introduce a new mission set
			//* in this case, we slide the current mission set out and new mission set in the same time
			//* we cache the old locations of those missions at the momment, so that after almost every thing
			//* is done and restored, we can retract to the same places
			List<Vector3> missionLocations = new List<Vector3>();
			for(int i = 0; i < MissionUIs.Length; i ++){
				missionLocations.Add(MissionUIs[i].anchoredPosition);
			}
			
			//****************
			//animate out the current mission
			for(int i = 0; i < 25; i++){
				// The rows leave in a stagger: row 0 at once, row 1 after frame 7 and row 2 after
				// frame 14, each 70 units per frame, with a sound as each one starts.
				MissionUIs[0].anchoredPosition -= new Vector2(1, 0) * 70;
				if(i == 0 || i == 7 || i == 14){
					SoundManager.current.PlayDodge();
				}

				if(i > 7){
					MissionUIs[1].anchoredPosition -= new Vector2(1, 0) * 70;	
				}
				if(i > 14){
					MissionUIs[2].anchoredPosition -= new Vector2(1, 0) * 70;
				}
				yield return null;
			}
			
			//****************
			//restore the mission and animate the new mission in
			MissionManager.current.LevelUpMissionSet();
			// LevelUpMissionSet builds and saves the next set. This refresh then writes its tasks
			// into the rows while they are off screen.
			UpdateProgresses();

			for(int i = 0; i < MissionUIs.Length; i ++){
				// The rows are parked at x 1000, 1200 and 1400 so they arrive one after another.
				MissionUIs[i].anchoredPosition = new Vector2(1000 + i * 200, MissionUIs[i].anchoredPosition.y);
			}
			
			//****************
			//animate back to start location
			for(int i = 0 ; i < 25 ; i ++){
				if(i == 0 || i == 7 || i == 14){
					SoundManager.current.PlayDodge();
				}
				for(int j = 0; j < 3; j ++){
					if(MissionUIs[j].anchoredPosition.x > missionLocations[j].x){
						Vector2 _pos = MissionUIs[j].anchoredPosition - new Vector2(70, 0);
						// The clamp stops each row exactly at its cached position rather than
						// overshooting it.
						if(_pos.x < missionLocations[j].x){
							_pos.x = missionLocations[j].x;
						}
						MissionUIs[j].anchoredPosition = _pos;
					}
				}
				yield return null;
			}
		}
		
		
		//*******************
		//return all button interations
		for(int i = 0; i < MissionUIButtons.Length; i ++){
			MissionUIButtons[i].enabled = true;
		}
		
		//*******************
		//return navigational interation
		if(showBackButton)
			BackButton.SetActive(true);
		if(showForwardButton)
			ForwardButton.SetActive(true);
		if(showHomeButton)
			HomeButton.SetActive(true);
		if(showResumeButton)
			ResumeButton.SetActive(true);
		
		// The flag is cleared last, so clicks only count again after the whole sequence has
		// finished.
		IsCollectingBonusInProgress = false;
		yield return null;
	}
	
	private IEnumerator PulseText(RectTransform _t){
		for(int j = 0; j < 4; j ++){
			// Each pulse grows over 10 frames and shrinks twice as fast over 5, so scale returns
			// to where it started. The sizes are 0.5, 0.4, 0.3 and 0.2.
			float _addition = (5-j)/100f;
			for(int i = 0 ; i < 10; i ++){
				_t.localScale += new Vector3(1f, 1f, 1f) * _addition;
				yield return null;
			}
			
			for(int i = 0 ; i < 5; i ++){
				_t.localScale -= new Vector3(1f, 1f, 1f) * _addition * 2;
				yield return null;
			}
		}
		yield return null;
	}
}
