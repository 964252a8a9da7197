/*
 * Runs the jacket shop screen. The player selects one of the jackets by index, buys or upgrades it
 * with coins, and equips it on the character model. Each action changes state in SessionManager
 * and then calls ArrangeDetails, which rebuilds the name, upgrade bars, buttons, prices and
 * description from the selected index and its stored level. A level of 0 means the jacket is
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MEWindow : MonoBehaviour {

	public Text SelectedJacketName;

	public Text UpgradeDescriptionText;
	public RectTransform SelectedTick;
	public Image[] Jackets;
	public Material[] JacketMaterials;
	public SkinnedMeshRenderer RhinboShirt;
	private int SelectedJacket=0;


	public GameObject BuyButton;
	public Text BuyCost;

	public GameObject UpgradeButton;
	public Text UpgradeCost;

	public GameObject EquipButton;
	public GameObject SelectedButton;

	public GameObject MaxLevel;

	public Image[] UpgradeBars;
	public Sprite UpgradeOnSprite;
	public Sprite UpgradeOffSprite;

	public GameObject BuyEffect;
	



	private void Start(){
		SelectedJacket= SessionManager.current.CurrentJacket;
		SetSelectedItem(SelectedJacket);
		// The tick sits 30 units right and 30 units down from the equipped jacket's icon.
		SelectedTick.anchoredPosition = Jackets[SelectedJacket].GetComponent<RectTransform>().anchoredPosition + new Vector2(30,-30);
		SelectedTick.gameObject.SetActive(true);
		ArrangeDetails();
		RhinboShirt.material = JacketMaterials[SelectedJacket];

	}
	/// <summary>
	/// A click only selects a jacket for viewing; EquipJacket is what changes the equipped jacket
	/// and the model's material.
	/// </summary>
	public void OnJacketClick(int index){

		SetSelectedItem(index);

	}

	public void OnUpgradeClick(){
		int _currentLevel = SessionManager.current.GetJacketLevel(SelectedJacket);
		int _upgradePrice = GetUpgradePrice();

		// When coins fall short, the coins shop opens and nothing is deducted or upgraded.
		if(SessionManager.current.Coins < _upgradePrice){
			UIManager.current.OpenCoinsShop();
			return;
		}
	
		SessionManager.current.Coins -= _upgradePrice;
		// The level is raised by exactly one from the value read before payment.
		SessionManager.current.OnJacketUpgrade(SelectedJacket , _currentLevel+1);
		SoundManager.current.PlayCashRegister();
		ArrangeDetails();
	}

	public void OnBuyClick(){
		if(SessionManager.current.Coins < GetBuyPrice()){
			UIManager.current.OpenCoinsShop();
			return;
		}
		SessionManager.current.Coins -= GetBuyPrice();
		SessionManager.current.OnJacketUnlock(SelectedJacket);
		SoundManager.current.PlayCashRegister();
		ArrangeDetails();
	}

	public void EquipJacket(){
		SessionManager.current.CurrentJacket=SelectedJacket;
		SetSelectedItem(SelectedJacket);
		SelectedTick.anchoredPosition = Jackets[SelectedJacket].GetComponent<RectTransform>().anchoredPosition + new Vector2(30,-30);
		SelectedTick.gameObject.SetActive(true);
		ArrangeDetails();
		BuyEffect.SetActive(true);
		RhinboShirt.material = JacketMaterials[SelectedJacket];
		SoundManager.current.PlayEquipJacket();
	}





	private void SetSelectedItem(int index){
		SelectedJacket=index;
		// The selected icon is drawn fully opaque and every other icon at half alpha.
		for (int i = 0 ; i < Jackets.Length;i++){
			Color _color = Jackets[i].color;
			if(index ==i){
				_color.a=1;
			}
			else{
				_color.a=0.5f;
			}
			Jackets[i].color = _color;
		}
		ArrangeDetails();
	}

	private void ArrangeDetails(){
		SelectedJacketName.text = Jackets[SelectedJacket].name;
		int _level  = SessionManager.current.GetJacketLevel(SelectedJacket);
		for(int i = 0 ; i <UpgradeBars.Length;i++){
			// Bars below the current level use the "on" sprite, so level 3 lights the first three
			// bars.
			if(i>=_level){
				UpgradeBars[i].sprite=UpgradeOffSprite;
			}
			else{
				UpgradeBars[i].sprite=UpgradeOnSprite;
			}
		}

		// Level 0 (locked) hides both the upgrade button and the max-level badge; level 5 or more
		// shows only the badge.
		if(_level==0){
			UpgradeButton.SetActive(false);
			MaxLevel.SetActive(false);
		}
		else if(_level >=5){
			UpgradeButton.SetActive(false);
			MaxLevel.SetActive(true);
		}
		else{
			UpgradeButton.SetActive(true);
			MaxLevel.SetActive(false);
		}


		// A locked jacket offers Buy. An owned jacket shows Selected when it is the one equipped
		// and Equip otherwise.
		if(_level==0){
			BuyButton.SetActive(true);
			EquipButton.SetActive(false);
			SelectedButton.SetActive(false);
		}
		else if(SelectedJacket == SessionManager.current.CurrentJacket){
			BuyButton.SetActive(false);
			EquipButton.SetActive(false);
			SelectedButton.SetActive(true);
		}
		else{
			BuyButton.SetActive(false);
			EquipButton.SetActive(true);
			SelectedButton.SetActive(false);
		}


		BuyCost.text = GetBuyPrice().ToString();
		if(GetUpgradePrice()==0){
			UpgradeCost.text="FREE";
		}
		else{
			UpgradeCost.text = GetUpgradePrice().ToString();
		}
		UpgradeDescriptionText.text = GetUpgradeDescription();

	}

	/// <summary>
	/// Indices 1, 2 and 3 cost 2000, 4000 and 8000. Any other index, including jacket 0, is free.
	/// </summary>
	private int GetBuyPrice(){
		if(SelectedJacket==1){

			return 2000;
		}
		else if (SelectedJacket==2){
			return 4000;
		}
		else if (SelectedJacket==3){
			return 8000;
		}
		else{
			return 0;
		}

	}

	public int GetUpgradePrice(){
		int _currentLevel = SessionManager.current.GetJacketLevel(SelectedJacket);
		// Jacket 0 costs 2000 × 2^(level-1), free at level 1. Level 2 costs 4000 and level 4 costs
		// 16000. At level 0, Pow gives 0.5, which floors to 0, so the label reads "FREE".
		if(SelectedJacket==0){
			if(_currentLevel==1)return 0;
			return 2000 * Mathf.FloorToInt(Mathf.Pow(2 ,_currentLevel-1));
		}

		// Other jackets cost their buy price doubled once per level, so jacket 2 at level 3 costs
		// 4000 × 8 = 32000.
		return GetBuyPrice() * Mathf.FloorToInt(Mathf.Pow(2 ,_currentLevel));


	}

	public string GetUpgradeDescription(){

		// The level is clamped to 0..4 to index the five-entry tables, so level 2 shows the third
		// line and level 5 shows the last.
		int _currentLevel = Mathf.Clamp( SessionManager.current.GetJacketLevel(SelectedJacket) , 0 , 4);

		string[] _magnetText = {
			"Magnet lasts 1 second longer",
			"Magnet lasts 3 seconds longer",
			"Magnet lasts 5 seconds longer",
			"Magnet lasts 7 seconds longer",
			"Magnet lasts 10 seconds longer"};


		string[] _rageText = {
			"Rage Mode lasts 1 second longer",
			"Rage Mode lasts 3 seconds longer",
			"Rage Mode lasts 5 seconds longer",
			"Rage Mode lasts 7 seconds longer",
			"Rage Mode lasts 10 seconds longer"};

		string[] _headStartText= {
			"Headstart lasts 1 second longer",
			"Headstart lasts 3 seconds longer",
			"Headstart lasts 5 seconds longer",
			"Headstart lasts 7 seconds longer",
			"Headstart lasts 10 seconds longer"};

		string[] _instaRageText= {
			"Rage mode regens 10% faster",
			"Rage mode regens 20% faster",
			"Rage mode regens 30% faster",
			"Rage mode regens 40% faster",
			"Rage mode regens 50% faster"};
		// Indices 1, 2 and 3 map to rage, headstart and insta-rage texts; every other index falls
		// back to the magnet text.
		if(SelectedJacket == 1){
			return _rageText[_currentLevel];
		}
		else if (SelectedJacket == 2){
			return _headStartText[_currentLevel];
		}
		else if(SelectedJacket==3){
			return _instaRageText[_currentLevel];
		}
		else{
			return _magnetText[_currentLevel];
		}
	

	}
}
