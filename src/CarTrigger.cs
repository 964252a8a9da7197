/*
 * Randomly blocks some exits of a road piece each time it is enabled, renames the object after the
 * exits left open, and starts the listed cars when the player leaves the trigger. OnEnable picks
 * the layout, and EnableBlockage finds blockages by their "X-Block" names.
 */
using UnityEngine;

public class CarTrigger : MonoBehaviour {
	
	public CarMove[] Cars;
	public GameObject[] Blockages;
	
	private string OriginalName = string.Empty;
	
	void Awake(){
		// The name is cached so the two-blockage branch can restore it first. Without that,
		// letters removed on earlier enables would stay removed.
		OriginalName = this.name;
	}
	
	void OnEnable(){
		//********************
		//0 = L, 1 = R
		if(Blockages.Length == 2){
			//Reset name
			this.name = OriginalName;
							
			for(int i = 0 ; i < Blockages.Length; i ++){
				if(Blockages[i]){
					Blockages[i].SetActive(false);
				}
			}
			
			// Range(0,3) yields 0, 1 or 2, and 2 matches no case, so one time in three nothing is
			// blocked. Replace drops every copy of the letter: a name like "Turn-LR" with L-Block
			// active becomes "Turn-R".
			int random = UnityEngine.Random.Range(0,3);
			switch(random){
			case 0: 
				Blockages[0].SetActive(true); 
				if(Blockages[0].name == "L-Block"){
					this.name = this.name.Replace("L", string.Empty);
				}else if(Blockages[0].name == "R-Block"){
					this.name = this.name.Replace("R", string.Empty);
				}else if(Blockages[0].name == "S-Block"){
					this.name = this.name.Replace("S", string.Empty);
				}
				break;
				
			case 1: 
				Blockages[1].SetActive(true); 
				if(Blockages[1].name == "L-Block"){
					this.name = this.name.Replace("L", string.Empty);
				}else if(Blockages[1].name == "R-Block"){
					this.name = this.name.Replace("R", string.Empty);
				}else if(Blockages[1].name == "S-Block"){
					this.name = this.name.Replace("S", string.Empty);
				}
				break;
			}
		}
		
		//*******************
		//0 = L, 1 = S, 2 = R
		if(Blockages.Length == 3){
			for(int i = 0; i < Blockages.Length; i++){
				Blockages[i].SetActive(false);
			}
			
			// Seven equally likely layouts: cases 0-5 block one or two exits and name the object
			// after the open ones, and case 6 blocks none.
			int random = UnityEngine.Random.Range(0,7);
			switch(random){
			case 0: EnableBlockage("S"); this.name = "Turn-LR"; break;
			case 1: EnableBlockage("L"); this.name = "Turn-SR"; break;
			case 2: EnableBlockage("R"); this.name = "Turn-SL"; break;
			case 3: EnableBlockage("L"); EnableBlockage("R"); this.name = "Turn-S"; break;
			case 4: EnableBlockage("S"); EnableBlockage("R"); this.name = "Turn-L"; break;
			case 5: EnableBlockage("S"); EnableBlockage("L"); this.name = "Turn-R"; break;
			case 6: this.name = "Turn-SLR"; break;
			}
		}
	}
	
	void OnTriggerExit(Collider collider){
		if(collider.tag == "Player"){
			for(int i = 0; i < Cars.Length; i++){
				if(Cars[i] && Cars[i].gameObject){
					// An inactive car is activated before StartDrive is called on it.
					if(!Cars[i].gameObject.activeSelf){
						Cars[i].gameObject.SetActive(false);
						Cars[i].gameObject.SetActive(true);
					}
					Cars[i].StartDrive();
				}
			}
		}
	}
	
	void EnableBlockage(string name){
		// Unknown names are ignored, because GetBlockageByName returns the first match or null.
		GameObject blockage = GetBlockageByName(name + "-Block");
		if(blockage){
			blockage.SetActive(true);
		}
	}
	
	GameObject GetBlockageByName(string name){
		for(int i = 0; i < Blockages.Length; i++){
			if(Blockages[i].name == name){
				return Blockages[i];
			}
		}
		return null;
	}
}
