/*
 * Runs the mystery box screen. A tap on a box, raycast through a dedicated camera, spends a
 * keycard and plays that box's unlock animation. The coroutine then rolls a random prize, spawns
 * its model above the box, grows it over a few frames, and credits the reward to SessionManager.
 * The isBoxOpening flag allows one opening at a time, and each box's collider is turned off so it
 * opens once per showing of the screen. OnEnable restores all boxes and removes the previous
 * prizes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Mysterybox : MonoBehaviour {

	public Camera MysteryBoxCamera;
	public GameObject[] MysteryBoxes;
	public Animator[] _animators;
	public GameObject[] Sparkles;
	public GameObject[] RevealEffects;
	private bool _CancelTap=false;
	public Text KeycardCount;
	bool isBoxOpening=false;
	public GameObject[] PrizesPrefabs;
	public Text TapToUnlock;
	public GameObject KeycardIcon;
	public Text PrizeText;
	public GameObject RateWindow;
	/// <summary>
	/// Holds one spawned prize per box so OnEnable can destroy it; the three slots are indexed by
	/// the same number as the boxes.
	/// </summary>
	private GameObject[] _prizes = new GameObject[3];

	private void OnEnable(){
		KeycardCount.text = "x " + SessionManager.current.KeyCards.ToString();
		TapToUnlock.gameObject.SetActive(true);
		KeycardCount.gameObject.SetActive(true);
		KeycardIcon.SetActive(true);
		PrizeText.gameObject.SetActive(true);
		PrizeText.text=string.Empty;
		// Sparkles.Length drives the loop, so RevealEffects, MysteryBoxes and _prizes must be at
		// least that long.
		for(int i = 0 ; i <Sparkles.Length;i++){
			Sparkles[i].SetActive(true);
			RevealEffects[i].SetActive(false);
			MysteryBoxes[i].GetComponent<Collider>().enabled=true;
			if(_prizes[i]!=null){
				Destroy(_prizes[i]);
			}
		}

	}

	// a box closed while it opens gives its keycard back, no prize was won
	private void OnDisable(){
		if(isBoxOpening){
			isBoxOpening=false;
			SessionManager.current.KeyCards++;
		}
	}

	private void Update(){
		if(Input.touchCount==1){
			Touch touch = Input.GetTouch(0);
			if(touch.phase==TouchPhase.Began){
				_CancelTap=false;
				if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
				{
					_CancelTap=true;
				}
			}
			if(touch.phase ==TouchPhase.Ended && !_CancelTap){
				OnScreenTap(touch.position);
			}
		}
	}

	private void OnScreenTap(Vector2 _pos){
		// Taps are ignored while the keycard icon is hidden.
		if(!KeycardIcon.activeSelf){
			return;
		}
		RaycastHit _hit;
		Ray _ray = MysteryBoxCamera.ScreenPointToRay(_pos);
		if(Physics.Raycast(_ray , out _hit)){
			// Only colliders whose name contains "MysteryBox" count as boxes.
			if(_hit.collider.name.Contains("MysteryBox")){
				OpenMysteryBox(_hit.collider);
			}
		}
	}

	private void OpenMysteryBox(Collider box){
		// Rejects a tap while another box is animating or when this box was already opened.
		if(isBoxOpening){
			return;
		}
		if(!box.enabled){
			return;
		}

		PrizeText.text=string.Empty;
		if(SessionManager.current.KeyCards <=0){
			
			TapToUnlock.text="Need more Keycards!";
			TapToUnlock.gameObject.SetActive(true);
			return;
		}

		TapToUnlock.gameObject.SetActive(false);



		isBoxOpening=true;
		// The collider is disabled and the keycard is taken before the coroutine starts, so a
		// second tap on the same box cannot spend another card.
		box.enabled=false;
		SessionManager.current.KeyCards--;
		KeycardCount.text = "x " + SessionManager.current.KeyCards.ToString();
		StartCoroutine(_OpenMysteryBox(box));
	}

	private IEnumerator _OpenMysteryBox(Collider box){
		box.enabled=false;
		int _boxNumber = GetBoxByName(box.name);
		SoundManager.current.PlayMysteryBoxOpenSound();
		_animators[_boxNumber].SetTrigger("Unlock");
		// The integer Random.Range excludes its upper bound, so the roll is 0..100, giving 101
		// equally likely values. The thresholds below turn it into shares; for example, 0–17 gives
		// 100 coins (18 of 101), 60 falls into the ≤ 64 band for 5 Head Starts, and only 100 gives
		// 10000 coins.
		int _rndPrize = Random.Range(0,101);
		int _prizeAmount=0;

		string _prize = string.Empty;

		if(_rndPrize <=17){
			_prize="Money Bag";
			_prizeAmount=100;
		}
		else if(_rndPrize <= 34){
			_prize="Money Bag";
			_prizeAmount=250;
		}
		else if (_rndPrize <=50){
			_prize="Money Bag";
			_prizeAmount=500;
		}
		else if(_rndPrize <= 54){
			_prize="Head Start";
			_prizeAmount=1;
		}
		else if(_rndPrize <= 58){
			_prize="Head Start";
			_prizeAmount=3;
		}
		else if(_rndPrize <= 64){
			_prize="Head Start";
			_prizeAmount=5;
		}
		else if(_rndPrize <= 68){
			_prize="Instarage";
			_prizeAmount=1;
		}
		else if(_rndPrize <= 72){
			_prize="Instarage";
			_prizeAmount=3;
		}
		else if(_rndPrize <= 76){
			_prize="Instarage";
			_prizeAmount=5;
		}
		else if(_rndPrize <= 80){
			_prize="Money Bag";
			_prizeAmount=1000;
		}
		else if(_rndPrize <= 84){
			_prize="Money Bag";
			_prizeAmount=1750;
		}
		else if(_rndPrize <= 86){
			_prize="Money Bag";
			_prizeAmount=2500;
		}
		else if(_rndPrize <= 88){
			_prize="Big Bucks";
			_prizeAmount=1;
		}
		else if(_rndPrize <= 90){
			_prize="Big Bucks";
			_prizeAmount=3;
		}
		else if(_rndPrize <= 91){
			_prize="Big Bucks";
			_prizeAmount=5;
		}
		else if(_rndPrize <= 93){
			_prize="Score Booster";
			_prizeAmount=1;
		}
		else if(_rndPrize <= 95){
			_prize="Score Booster";
			_prizeAmount=3;
		}
		else if(_rndPrize <= 97){
			_prize="Score Booster";
			_prizeAmount=5;
		}
		else if(_rndPrize <= 99){
			_prize="Money Bag";
			_prizeAmount=5000;
		}
		else if(_rndPrize == 100){
			_prize="Money Bag";
			_prizeAmount=10000;
		}
		else{
			_prize="Money Bag";
			_prizeAmount=100;
		}


		yield return new WaitForSeconds(1.2f);
		GameObject _prizePrefab = GetPrefabByName(_prize);
			// The prize appears 2.5 units above the box and 2 units toward negative Z.
			GameObject prize = Instantiate(_prizePrefab , box.transform.position + Vector3.up * 2.5f + Vector3.forward * -2 , Quaternion.identity);
		// Renaming the instance to the prefab's name removes Unity's "(Clone)" suffix, so
		// OnPrizeWin's string comparisons match.
		prize.name=_prizePrefab.name;
		prize.transform.parent = box.transform;
		prize.transform.localScale = Vector3.one * 0.1f;
		_prizes[_boxNumber]=prize;
		// Starting from 0.1, eleven frames of +0.1 grow the prize to a scale of 1.2 under the box.
		for(int i = 0 ; i <11;i++){
			prize.transform.localScale +=Vector3.one * 0.1f;
			yield return null;
		
		}

		Sparkles[_boxNumber].SetActive(false);
		RevealEffects[_boxNumber].SetActive(true);

		OnPrizeWin(prize.name , _prizeAmount);



		// The flag is cleared only after the reward is credited; OnDisable uses it to refund a
		// card when the screen closes mid-opening.
		isBoxOpening=false;
		yield return null;
	}

	private void OnPrizeWin(string prize , int amount){

		// The prize name selects which SessionManager counter grows, and an amount above 1 picks
		// the plural text.
		if(prize=="Money Bag"){
			SessionManager.current.Coins += amount;
			PrizeText.text="You got " +  amount + " coins!";
		}
		if(prize=="Score Booster"){
			SessionManager.current.ScoreBoosters+=amount;
			if(amount>1){
				PrizeText.text="You got " +  amount + " Score Boosters!";
			}
			else{
				PrizeText.text="You got " +  amount + " Score Booster!";
			}
		}
		if(prize=="Big Bucks"){
			SessionManager.current.Bucks+=amount;
			if(amount>1){
				PrizeText.text="You got " +  amount + " Big Bucks!";
			}
			else{
				PrizeText.text="You got " +  amount + " Big Buck!";
			}
		}
		if(prize=="Instarage"){
			SessionManager.current.InstaRages+=amount;
			if(amount>1){
				PrizeText.text="You got " +  amount + " Insta-Rages!";
			}
			else{
				PrizeText.text="You got " +  amount + " Insta-Rage!";
			}
		}
		if(prize=="Head Start"){
			SessionManager.current.HeadStarts+=amount;
			if(amount>1){
				PrizeText.text="You got " +  amount + " Headstarts!";
			}
			else{
				PrizeText.text="You got " +  amount + " Headstart!";
			}
		}

		// Every opened box is reported to the mission system, whatever prize it gave.
		MissionManager.current.OnMysteryBoxOpen();
	}

	private GameObject GetPrefabByName(string _name){
		for(int i = 0 ; i <PrizesPrefabs.Length ;i++){
			if(PrizesPrefabs[i].name==_name){
				return PrizesPrefabs[i];
			}
		}
		return null;
	}

	private int GetBoxByName(string name){
		// Digits are checked in order, so a name containing "1" always maps to box 0, and any name
		// with neither "1" nor "2" maps to box 2.
		if(name.Contains("1")){
			return 0;
		}
		else if(name.Contains("2")){
			return 1;
		}
		else{
			return 2;
		}
	}
}
