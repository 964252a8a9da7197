using UnityEngine;
using System;

public class MissionManager{
	private static MissionManager _current;

	public float _currentLevelProgress;
	private int _missionSetIndex;
	private MissionSet _missionSet;
	private int _offset = 192847;
	private int _currentlevel = 1;
	
	public static MissionManager current{
		get{
			if(_current == null){
				_current = new MissionManager();
				_current.init();
			}

			return _current;
		}
	}
	
	public int CurrentLevel{
		get{
			return (_currentlevel - _offset);
		}
		set{
			_currentlevel = (value + _offset);
		}
	}
	
	
	
	//***************************************************//
	//   Common Missions Functionalitiessss
	//***************************************************//
	private MissionSet CurrentMissionSet ;
	
	
	
	private void init(){
		CurrentLevel = DataManager.GetInt("CurrentLevel", 1);
		_missionSetIndex = DataManager.GetInt("MissionSetIndex", 0);
		_currentLevelProgress = DataManager.GetFloat("CurrentLevelPercent", 0);
		_missionSet = new MissionSet(_missionSetIndex);
	}
	
	public void Reload(){
		init ();
	}
	
	public void LevelUpMissionSet(){
		_missionSetIndex ++;
		_missionSet = new MissionSet(_missionSetIndex);
		SaveData();
	}
	
	public void SetCurrentLevelPercent(float _newAmount){
		_currentLevelProgress = _newAmount;
		SaveData();
	}
	
	public float GetCurrentLevelProgress(){
		return _currentLevelProgress;
	}
	
	public int GetCurrentLevel(){
		return CurrentLevel;
	}
	
	public int GetCurrentMissionIndex(){
		return _missionSetIndex;
	}
	
	public string GetCurrentTitle(){
		switch(CurrentLevel){
		case 1: return "Rookie";
		case 2: return "Novice";
		case 3: return "Fast Learner";
		case 4: return "Amateur";
		case 5: return "Skilled";
		case 6: return "Expert";
		case 7: return "Pro";
		case 8: return "Hotshot";
		case 9: return "Tough Guy";
		case 10: return "Renowned";
		case 11: return "Notorious";
		case 12: return "Infamous";
		case 13: return "Legend";
		case 14: return "Rhinbo";
		default: return "Rookie";
		}
	}
	
	//********
	//GetTaskBonus
	public float GetMissionBonus(int task){
		return _missionSet.GetTask(task).GetBonus();
	}
	
	//********
	//GetTaskDescription
	public string GetTaskDescription(int task){
		return _missionSet.GetTask(task).Description;
	}
	
	//********
	//GetCompletedPercent
	public float GetTaskPercent(int task){
		return _missionSet.GetTask(task).GetPercentCompleted();
	}
	
	//********
	//GetTaskCaption
	public string GetTaskCaption(int task){
		if(_missionSet.GetTask(task).IsCompleted()){
			return "Completed";
		}
		
		return _missionSet.GetTask(task).GetRemaining() + " Remaining";
	}
	
	//****************
	//gets whether the mission has been collected
	public bool IsTaskCollected(int task){
		return _missionSet.GetTask(task).IsBonusCollected();
	}
	
	//****************
	//gets whether the mission has been completed
	public bool IsTaskCompleted(int task){
		return _missionSet.GetTask(task).IsCompleted();
	}
	
	//************
	//sets the mission bonus to be collected
	public void CollectTaskBonus(int task){
		_missionSet.GetTask(task).OnBonusCollect();
	}
	
	
	//******
	//GetCurrentSetMissionSet
	public MissionSet GetMissionSet(){
		return _missionSet;
	}
	
	//*****
	//On level up
	public void OnLevelUp(){
		for (int a = 0; a < CurrentLevel - 1; a ++){
			Leaderboards.current.OnAchievementCompleted(a, 100);
		}
		CurrentLevel ++;
		
		_currentLevelProgress = 0;
		SaveData();
	}
	
	
	//***************
	//Save the progress of current missions to device once a level up is achieved
	public void SaveData(){
		_missionSet.Save();
		DataManager.SetFloat("CurrentLevelPercent", _currentLevelProgress);
		DataManager.SetInt("MissionSetIndex", _missionSetIndex);
		DataManager.SetInt("CurrentLevel", CurrentLevel);
	}
	
	
	//************
	//mission evets
	public void OnSlide(bool _slideBarier){
		_missionSet.OnEvent(MissionTask.MissionEvents.Slide, 1);
		if(_slideBarier){
			_missionSet.OnEvent(MissionTask.MissionEvents.SlideBarierSlide,1);
		}
	}
	public void OnJump(bool _jumpBarier){
		_missionSet.OnEvent(MissionTask.MissionEvents.Jump, 1);
		if(_jumpBarier){
			_missionSet.OnEvent(MissionTask.MissionEvents.JumpOverBarier,1);
		}
	}
	
	//on player gets a certain score(will happen eventually)
	public void OnScore(float _amount){
		_missionSet.OnEvent(MissionTask.MissionEvents.Score, _amount);
		if(Rhinbo.current.IsRageMode()){
			_missionSet.OnEvent(MissionTask.MissionEvents.ScoreRageMode, _amount);
		}
		
		if(SessionManager.current.SessionCoins == 0){
			_missionSet.OnEvent(MissionTask.MissionEvents.ScoreNoCoin, _amount);
		}else{
			_missionSet.ResetTask(MissionTask.MissionEvents.ScoreNoCoin);
		}
	}
	
	public void OnCoinCollect(float _amount){
		_missionSet.OnEvent(MissionTask.MissionEvents.Coin, _amount);
		
		if(Rhinbo.current.IsMagnetActive()){
			_missionSet.OnEvent(MissionTask.MissionEvents.CollectCoinWithMagnet, _amount);
		}
	}
	
	public void OnBoosterCollect(string _booster){
		//*************************
		//Unused Mission for not, but continuation on the current level, hasn't been used when game over
		if(_booster == "Money Bag"){
		
		}
		//mission where user has to be able to collect a coin magnet
		if(_booster == "Magnet"){
			_missionSet.OnEvent(MissionTask.MissionEvents.CollectMagnet, 1);
		}
		//on collect booster that gives the player double coins
		if(_booster == "Coin Multiplayer"){
			_missionSet.OnEvent(MissionTask.MissionEvents.CollectCoinMultiplier, 1);
		}
		//---> UNused collecting of score multiplayer. We already have the score mission of getting certain amount of score
		if(_booster == "Score Multiplayer"){
		}
		//on collecting the super jump, rate of use kinda overlapping
		if(_booster == "Instarage"){
			_missionSet.OnEvent(MissionTask.MissionEvents.CollectInstaRage, 1);
		}
		//on collecting of bigbucks. A level up bonus of half percentage level
		if(_booster == "Big Bucks"){
			_missionSet.OnEvent(MissionTask.MissionEvents.CollectBigBuck, 1);
		}
		//This should never trigger in this game play. This awards head start to the next begining of the game
		if(_booster == "Head Start"){
		}
		//The Keycard which opens the treasure chest near the customs area
		if(_booster == "Key Card"){
			_missionSet.OnEvent(MissionTask.MissionEvents.CollectKeyCard, 1);
		}
		
		_missionSet.OnEvent(MissionTask.MissionEvents.CollectBooster, 1);
	}
	
	//on booster use
	public void OnBoosterUse(string _booster){
		if(_booster == "Score"){
			_missionSet.OnEvent(MissionTask.MissionEvents.UseScoreBooster,1);
		}
		if(_booster == "Instarage"){
			_missionSet.OnEvent(MissionTask.MissionEvents.UseInstaRage,1);
		}
		//has to be used on start. So this event only calls when player paused game then headstarts
		if(_booster == "Headstart"){
			_missionSet.OnEvent(MissionTask.MissionEvents.UseHeadStart,1);
		}
		if(_booster == "Coin Multiplayer"){
			_missionSet.OnEvent(MissionTask.MissionEvents.UseCoinMultiplier,1);
		}
	}
	
	//mission when player uses rage mode.
	public void OnRageModeUse(){
		_missionSet.OnEvent(MissionTask.MissionEvents.UseRageMode,1);
	}
	
	//mission for player to hit a police sui/car
	public void OnSmashPoliceCar(string _tag){
		_missionSet.OnEvent(MissionTask.MissionEvents.SmashPoliceVehicle,1);
		if(_tag == "Van"){
			_missionSet.OnEvent(MissionTask.MissionEvents.SmashSwatVan,1);
		}
	}
	
	public void OnUpgradeBooster(string _booster){
		_missionSet.OnEvent(MissionTask.MissionEvents.UpgradeBooster,1);
	}
	
	public void OnBuyBooster(string _booster){
		if(_booster == "Score"){
			_missionSet.OnEvent(MissionTask.MissionEvents.BuyScoreBooster,1);
		}
		
		if(_booster == "Headstart"){
			_missionSet.OnEvent(MissionTask.MissionEvents.BuyHeadStart,1);
		}
	}
	
	//mission on hitting a policeman
	public void OnGroundPound(string _tag){
		_missionSet.OnEvent(MissionTask.MissionEvents.GroundPound,1);
		if(_tag == "Van"){
			_missionSet.OnEvent(MissionTask.MissionEvents.SmashSwatVan,1);
		}
	}
	
	//mission to break down Tram
	public void OnSmashObstacle(string _obstacleName){
		if(_obstacleName.Contains("Tram")){
			_missionSet.OnEvent(MissionTask.MissionEvents.SmashTram,1);
		}
		if(_obstacleName.Contains("lorry")){
			_missionSet.OnEvent(MissionTask.MissionEvents.SmashLorry,1);
		}
	}
	
	//mission on the player runs a certain distance/km
	public void OnRunDistance(float distance){
		if(SessionManager.current.SessionBoosterUse == 0){
			_missionSet.OnEvent(MissionTask.MissionEvents.RunNoBooster, distance);
		}else{
			_missionSet.ResetTask(MissionTask.MissionEvents.RunNoBooster);
		}
	}
	
	//mission will be reset on gameover, will unlock on level up
	public void OnGameOver(){
		_missionSet.OnGameOver();
	}
	
	//open mystery box
	public void OnMysteryBoxOpen(){
		_missionSet.OnEvent(MissionTask.MissionEvents.OpenMysteryBox, 1f);
	}
	
	public void OnSaveMeUsed(){
		_missionSet.OnEvent(MissionTask.MissionEvents.UseSaveMe, 1f);
	}
}


//MissionSet holds all the information about a single set of missions.
public class MissionSet{
	public int MissionSetNumber;
	public MissionTask[] Tasks =  new MissionTask[3] ;
	public MissionSet(int _setNumber){
		Tasks[0] = MissionFactory.GetTask(_setNumber, 0);
		Tasks[1] = MissionFactory.GetTask(_setNumber, 1);
		Tasks[2] = MissionFactory.GetTask(_setNumber, 2);
		MissionSetNumber = _setNumber;
	}
	
	public MissionTask GetTask(int index){
		return Tasks[index];
	}
	
	public bool IsMissionSetCompleted(){
		for(int a = 0 ; a < Tasks.Length; a++){
			if(!Tasks[a].IsCompleted()){
				return false;
			}
		}
		
		return true;
	}
	
	public bool IsMissionSetBonusCollected(){
		for(int a = 0 ; a < Tasks.Length; a++){
			if(!Tasks[a].IsBonusCollected()){
				return false;
			}
		}
		return true;
	}
	
	public bool HasCollectableBonus(){
		for(int a = 0 ; a < Tasks.Length ; a ++){
			if(!Tasks[a].IsBonusCollected() && Tasks[a].IsCompleted()){
				return true;
			}
		}
		return false;
	}
	
	
	//sends completed event to user
	public void OnEvent(MissionTask.MissionEvents _event, float _amount){
		for(int a = 0 ; a < Tasks.Length; a ++){
			Tasks[a].OnEvent(_event, _amount);
		}
	}
	
	//resets the task on game over happens, or only for tasks which are not totallly clumulative( eg: travel 5km in a single run)
	public void ResetTask(MissionTask.MissionEvents _event){
		for(int a = 0 ; a < Tasks.Length; a++){
			Tasks[a].ResetTask(_event);
		}
	}
	
	//refreshes session tasks on game over. Also triggers any reset events
	public void OnGameOver(){
		for(int a = 0 ; a < Tasks.Length; a ++){
			Tasks[a].OnGameOver();
		}
	}
	
	//saves the missionset progress
	public void Save(){
		for(int a = 0 ; a < Tasks.Length; a ++){
			Tasks[a].Save();
		}
	}
	
}
//one misison task.
//Each mission set has tree tasks. eg: Use 3 speedboost in the current run.
public class MissionTask{
	public string Description = string.Empty;
	public MissionEvents TaskEvent;
	
	public int TotalJumps;
	public int RunJumps;
	public int TotalSlides;
	public int RunSlides;
	public int TotalCoins;
	public int RunCoins;
	
	private float GoalAmount;
	private float Counter;
	private float Bonus;
	private bool IsTotal;
	private bool BonusCollected;
	private int _taskIndex; //unique index to each mission task
	private int _missionSetIndex; //unique index to eacm mission set
	
	//constructor
	//_taskEvent is the type of mission it is.
	//_description an extra saying, just for fluff.
	//_amount is the amount player has to complete to get bonus.
	//_istotal is, it does doesn't reset only when player level up
	public MissionTask(MissionEvents _taskEvent, string _description, float _amount, float _bonus, bool _isTotal, int _index, int _setNumber){
		_taskIndex =_index;
		_missionSetIndex = _setNumber;
		Counter = 0;
		if(_isTotal){
			Counter = DataManager.GetFloat("Task_"+ _index + "_" + _missionSetIndex, 0);
		}
		TaskEvent = _taskEvent;
		Description = _description;
		GoalAmount = _amount;
		Bonus = _bonus;
		IsTotal = _isTotal;
		
		if(DataManager.GetInt("Task_" + _taskIndex + "_" + _missionSetIndex + "_collected", 0) == 1){
			BonusCollected = true;
		}
	}
	
	//on eveent callback
	//mission has a custom task event assigned.
	//When an event happens the task increments its counter, and does smart things as well
	//eg, collect 5 coins will increment the counter by 1 for each event passed.
	public void OnEvent(MissionEvents _taskEvent, float amount){
		if(TaskEvent == _taskEvent){
			Counter += amount;
			if(Counter > GoalAmount){
				Counter = GoalAmount;
			}
		}
	}
	
	//reset task
	public void ResetTask(MissionEvents _taskEvent){
		if(TaskEvent == _taskEvent){
			Counter = 0f;		
		}
	}
	
	//game over
	public void OnGameOver(){
		if(!IsTotal){
			Counter = 0f;
		}
	}
	
	//returns percent completed
	public float GetPercentCompleted(){
		return Mathf.Clamp(Counter * 100f/GoalAmount, 0f, 100f);
	}
	
	//returns bonus
	public float GetBonus(){
		return Bonus;
	}
	
	//returns whether a mission has been completed
	public bool IsCompleted(){
		if(Counter >= GoalAmount){
			return true;
		}else if(IsBonusCollected()){
			return true;
		}
		
		return false;
	}
	
	//returns how many pending to accoomplish the mission
	public int GetRemaining(){
		return Mathf.FloorToInt(GoalAmount - Counter);
	}
	
	//when a user collect the bonus
	public void OnBonusCollect(){
		BonusCollected = true;
		DataManager.SetInt("Task_" + _taskIndex + "_" + _missionSetIndex + "_collected", 1);
	}
	
	//returns whether a mission has been collected
	public bool IsBonusCollected(){
		return BonusCollected;
	}
	
	//saves the mission task
	public void Save(){
		DataManager.SetFloat("Task_" + _taskIndex + "_" + _missionSetIndex, Counter);
	}
	
	//different mission types
	//recepticiant methods are found above
	public enum MissionEvents{
		None,
		Jump, //on user jumps, bonus is incremental
		JumpOverBarier, //on user jumps a barier
		Slide, //sliding, incremental
		SlideBarierSlide, //sliding a barier, incremental
		Coin, //collecting 10 coins
		CollectCoinWithMagnet, //collecting 10 coins using magnet
		Score, //reach a score of 1000
		ScoreNoCoin, //reach a score of say 1000 without any coin
		ScoreRageMode, //reach a score of 1000 in rage mode
		CollectBooster, //collect 3 boosters(each collection increments the counter)
		CollectInstaRage, //collect 3 bar (each collection incremental)
		UseInstaRage, //use 3 instarage in a run. Need to use 3 in a single run to complete mission
		CollectKeyCard, //collect treasure key
		CollectBigBuck, //collect bigbucks
		CollectCoinMultiplier, //collect double coinss, 3 times each, in a single run
		UseCoinMultiplier, //use 3 double coins in a single run. use 3 times in a run for mission complete
		UseRageMode, //use rage mode	1 time
		SmashPoliceVehicle, //smash a police vehicle
		BuyScoreBooster, //buy score multiplayer 2 times
		UseScoreBooster, //use a score multiplayer
		BuyHeadStart, //buy headstart 2 times
		UpgradeBooster, //upgrade booster
		CollectMagnet, //collect magnet
		GroundPound, //ground pound
		SmashTram, //smash tram
		SmashLorry, //smash lory
		SmashSwatVan, //smash swat van
		SkipMission, //unused. skip mission
		RunNoBooster, //run 5km without a booster
		OpenMysteryBox, //open a mystery box
		UseSaveMe, //use saveme
		UseHeadStart, //use headstart
	}
}
