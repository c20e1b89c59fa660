/*
 * Builds and drives a scrollable list of pets taken from KItemManager, with one PetItem per pet
 * under the grid, and sends each entry's buttons to the details, skill, select and buy handlers.
 * Init, run from Start, creates the entries and names every button after its pet's index, so the
 * handlers can parse that index back and look up pets and _items, which must stay the same length.
 * Open resizes the backdrop, loads the entry models, refreshes ownership state and scales the
 * widget in. A purchase started in ClickBuy is finished in BuyResponse, which
 * KItemManager.OnBuyProductResponse reaches only while this component is enabled.
 */
using UnityEngine;

public class PetListWidget : NGUIBuyWidget
{
	public static PetListWidget Instance;

	/// <summary>
	/// The pet and payment tier of the purchase in progress; ClickBuy sets both and BuyResponse
	/// clears both, whatever the outcome.
	/// </summary>
	KItemProduct _buyingPet = null;
	KItemProduct.paymentInfo _payinfo = null;

	public GameObject itemPrefab;
	public GameObject buyOTTFXPrefab;
	public UIScrollView scrollView;
	public GameObject upSkillPlayerFX;
	public Transform grid;

	public KItemPet[] pets;
	public PetItem[] _items;
	public UISprite bg;
	public UISprite bbg;
	
	/// <summary>
	/// The widget's scale as laid out, captured in Start; each open and close animation resets to
	/// it first, so an interrupted tween cannot leave the widget at a shrunken size.
	/// </summary>
	private Vector3 _standardScale;

	private GameObject fx;

	/// <summary>
	/// Index of the entry last sent to BuyPet, kept after the response so that success can place
	/// the effect and select that entry; -1 means no purchase has been started.
	/// </summary>
	private int _currentIndex = -1;
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		Init();
		_standardScale = widget.transform.localScale;
	}
	
	public override void Open()
	{
		base.Open();
		// The base open has already run, but while the prepare screen is showing, the list is
		// neither laid out nor shown.
		if(NewPrepareWidget.instance.widget.activeSelf)return;

		if(scrollView!=null){
			float w = 0;
			float ratio = Camera.main.pixelWidth / Camera.main.pixelHeight;
			// The clip width follows the screen's pixel width; at 1000 pixels w is about 1384, so
			// both backgrounds become Max(1330, 1384) + 10 = 1394 wide, and never narrower than
			// 1340.
			w = 1.3843813f * Camera.main.pixelWidth;
			
			bbg.width = Mathf.Max(1330,(int)w) + 10;
			bg.width = Mathf.Max(1330,(int)w) + 10;
			
			UIPanel panel = scrollView.transform.GetComponent<UIPanel>();
			if(panel != null) {
				Vector4 baseClip = panel.baseClipRegion;
				// In an NGUI base clip region, z is the width, so the visible scroll area matches
				// w.
				baseClip.z = w;
				panel.baseClipRegion = baseClip;
			}
		}
		
		widget.SetActive(true);

		if (KPetManager.currentPet != null) {
			KSoundManager.PlayAudio(Resources.Load("Sounds/UI/"+KPetManager.currentPet) as AudioClip);
		}

		// Indexes _items with the pets indexes, so this relies on Init having built one entry per
		// pet.
		for(int i = 0;i < _items.Length;i ++){
			_items[i].SetModel(pets[i].itemName);
		}

		RefreshPets();

		// Resets to the full scale before ScaleFrom animates from 1% up to it; OnOpen runs when
		// the tween ends.
		widget.transform.localScale = _standardScale;
		iTween.ScaleFrom(widget, iTween.Hash(
			"x", 0.01f,
			"y", 0.01f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutBack,
			"oncomplete", "OnOpen",
			"oncompletetarget", gameObject));
	}

	public void OnOpen(){

		// Puts a buy effect on the buy button of every pet whose level is 0 or below, with render
		// queue 2009 so it is drawn with the panel.
		if(_items != null && _items.Length > 0){
			for(int i=0;i<_items.Length;i++){
				if(pets[i].currentItemLevel <= 0){
					GameObject obj = TransformUtils.Instantiate(buyOTTFXPrefab,_items[i].buyButton.transform) as GameObject;
					obj.transform.parent = _items[i].buyButton.transform;
					NGUIUtils.SetRenderQ(obj,2009);
				}
			}
		}
	}
	
	public override void Close()
	{
		base.Close();
		
		widget.transform.localScale = _standardScale;
		iTween.ScaleTo(widget, iTween.Hash(
			"x", 0.01f,
			"y", 0.01f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "OnClose",
			"oncompletetarget", gameObject));
	}
	
	public void OnClose()
	{
		widget.SetActive(false);
	}
	
	PetItem CreateItem(GameObject prefab)
	{
		Transform obj = (Object.Instantiate(prefab) as GameObject).transform;
		PetItem button = obj.GetComponent<PetItem>();
		
		return button;
	}
	
	private void RefreshPets()
	{
		for (int i = 0; i < pets.Length; i++) {
			_items [i].SetState (pets[i].currentItemLevel<=0);
		}
	}
	
	public override void Init()
	{
		base.Init();
		pets = KItemManager.Instance.GetPets();

		// Removes entries from any earlier build; DestroyImmediate makes childCount drop at once,
		// and walking backward keeps GetChild(j) valid while children disappear.
		if (grid.childCount > 0) {
			for (int j=grid.childCount - 1; j>=0; j--){
				NGUITools.DestroyImmediate(grid.GetChild(j).gameObject);
			}
		}

		if (pets != null && pets.Length > 0){
			_items = new PetItem[pets.Length];

			for (int i = 0; i < pets.Length; i++) {
				PetItem button = CreateItem (itemPrefab);
				button.transform.parent = grid;
				button.SetState(pets[i].currentItemLevel<=0);
				button.petName.text = pets[i].displayName;

				// Every button carries its entry's index as its name, for example "2" for the
				// third pet; the click handlers turn it back into an index with KConfig.MyParse.
				button.buyButton.name = i.ToString();
				button.allButton.name = i.ToString();
				button.upgradeButton.name = i.ToString();
				button.skillButton.name = i.ToString();

				UIEventListener.Get(button.skillButton).onClick += ClickSkill;
				// UIDragScrollView lets a drag that starts on a button still move the scroll view.
				button.skillButton.AddComponent<UIDragScrollView>();

				UIEventListener.Get(button.allButton).onClick += ClickSelect;
				button.allButton.AddComponent<UIDragScrollView>();

				UIEventListener.Get(button.buyButton).onClick += ClickBuy;
				button.buyButton.AddComponent<UIDragScrollView>();
				
				UIEventListener.Get(button.upgradeButton).onClick += ClickPet;
				button.upgradeButton.AddComponent<UIDragScrollView>();
				
				button.transform.localScale = new Vector3(1,1,1);
				button.name = pets[i].itemName;
				button.SetSelect(pets[i].itemName.Equals(KPetManager.currentPet));

				
				NGUIUtils.SetTexture(button.pet, "Pet", pets[i].iconName, true);
				
				_items[i] = button;

				UISprite icon = button.buyButton.transform.Find("CurrencySprite").GetComponent<UISprite>();
				UILabel label = button.buyButton.transform.Find("PriceLabel").GetComponent<UILabel>();
				
				// Only pets not yet owned show a price: the currency icon and cost for level
				// currentItemLevel + 1, which is level 1 when the current level is 0.
				if (pets[i].currentItemLevel <= 0) {
					switch (pets[i].GetPaymentInfoByLevel(pets[i].currentItemLevel + 1).currency)
					{
					case KItemProduct.Currency.Coin:
						icon.spriteName = "coin";
						break;
					case KItemProduct.Currency.Gem:
						icon.spriteName = "gem";
						break;
					case KItemProduct.Currency.Rmb:
						icon.spriteName = "rmb";
						break;
					}
					
					label.text = pets[i].GetPaymentInfoByLevel(pets[i].currentItemLevel + 1).cost.ToString();
				} 
			}
		}    
	}
	
	void ClickPet(GameObject button)
	{
		int index = KConfig.MyParse(button.name);
		
		// If no pet has the parsed index, currenPet keeps its earlier value and the details widget
		// still opens.
		for (int i=0; i<pets.Length; i++) {
			if (i == index){ 
				PetDetailsWidget.currenPet = pets[i];
				break;
			}
		}
		PetDetailsWidget.Instance.Open();
	}


	void ClickSkill(GameObject button)
	{
		int index = KConfig.MyParse(button.name);
		
		for (int i=0; i<_items.Length; i++) {
			if (index == i){ 
				PetSkillWidget.currentPet   = pets[i];

				PetSkillWidget.instance.Open();
				break;
			}
		}
	}

	void ClickSelect(GameObject button)
	{
		int index = KConfig.MyParse(button.name);
		
		for (int i=0; i<_items.Length; i++) {
			// An entry is skipped, keeping its selection, whenever SetState returns true for the
			// flag that the pet's level is 0 or below.
			if(_items[i].SetState(pets[i].currentItemLevel<=0))continue;
			if (index==i) {
				// Clicking an unselected entry selects it and, if it is a different pet, makes it
				// the current pet and plays its sound; clicking the selected entry again clears it
				// and empties the current pet.
				if(!_items[i].selectT.activeSelf){
					_items[i].SetSelect(true);
					if(!KPetManager.currentPet.Equals(pets[i].itemName)){
					KPetManager.currentPet = pets[i].itemName;
					KSoundManager.PlayAudio(Resources.Load("Sounds/UI/"+KPetManager.currentPet) as AudioClip);
					}
				}else{
					_items[i].SetSelect(false);
					KPetManager.currentPet = string.Empty;
				}
			}
			else{
				_items[i].SetSelect(false);
			}
		}
	}

	void ClickBuy(GameObject button)
	{
		int index = KConfig.MyParse(button.name);
		// Ignores button names that parse outside the pet array.
		if(index < 0 || index >= pets.Length)return;

		for (int i=0; i<pets.Length; i++) {
			if (index==i) {
				_currentIndex = i;
				_buyingPet = pets[i];
				int level = _buyingPet.currentItemLevel;
				// A purchase always pays for the tier one above the current level, bought as an
				// unlock.
				_payinfo = _buyingPet.GetPaymentInfoByLevel (level + 1);

				BuyPet(_buyingPet, _payinfo, KItemPet.BuyPetType.Unlock);
				break;
			}
		}
	}

	public void Refresh(int index)
	{
		for (int i=0; i<_items.Length; i++) {
			// Works like ClickSelect without the toggle: the entry at index becomes selected and
			// the current pet, and every other eligible entry is deselected.
			if(_items[i].SetState(pets[i].currentItemLevel<=0))continue;
			if (index==i) {
				_items[i].SetSelect(true);
				KPetManager.currentPet = pets[i].itemName;
				KSoundManager.PlayAudio(Resources.Load("Sounds/UI/"+KPetManager.currentPet) as AudioClip);
			}
			else{
				_items[i].SetSelect(false);
			}
		}
	}

	public override void BuyResponse(KItemProduct ip, bool flag, string info)
	{
		base.BuyResponse(ip, flag, info);

		_buyingPet = null;
		_payinfo = null;

		if (flag)
		{
			// The effect and reselection run only on success, while the list is visible and after
			// ClickBuy has set an index.
			if (_currentIndex != -1 && widget.activeSelf) {
				// Keeps at most one upgrade effect alive by destroying the previous one.
				if(fx != null){
					Destroy(fx);
				}
				
				fx = TransformUtils.Instantiate(upSkillPlayerFX,_items[_currentIndex].petAnchor) as GameObject;
				fx.transform.rotation = Quaternion.identity;
				// Created under the entry's pet anchor for its position, then unparented so it no
				// longer follows the entry's transform.
				fx.transform.parent = null;
				
				Refresh(_currentIndex);
			}
		}
	}

	void OnEnable()
	{
		// Subscribed only while enabled, so purchase responses that arrive while the object is
		// disabled never reach this widget.
		KItemManager.OnBuyProductResponse += BuyResponse;
	}
	
	void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}
}
