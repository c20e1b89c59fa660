/*
 * Drives a popup that, before a level starts, shows one character's model and skill level data,
 * sells that skill's next level or its full level, and then starts the level. Open prepares the
 * skill products from the base class, picks a character (possibly a random one still at level 0)
 * and passes it to SetPlayer, which rebuilds the model and calls GetCharaterSkills to fill the
 * labels, prices and button effects. The buy buttons go through Buy or BuyFull. A successful
 * purchase comes back through KItemManager.OnBuyProductResponse into BuyResponse, which redraws
 * the panel, queues an upgrade animation for Update and may grant a costume reward. The fields
 * product, payInfo, skillClass and tempClothesProduct are written by GetCharaterSkills and read by
 * the buy and response methods, so the panel must be filled before any buy button is used.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SkillsUpgradWidget : NGUIBuyWidget
{	
	/// <summary>
	/// Set to the last instance that ran Awake.
	/// </summary>
	public static SkillsUpgradWidget instance ;
	public string clothesGroup = "clothes";
	/// <summary>
	/// Each product in this group is one character's skill, matched to a character by itemName
	/// equal to the character key.
	/// </summary>
	public string skillGroup = "characterSkill";
	/// <summary>
	/// Key of the character on display; SetPlayer compares the incoming key against it and skips
	/// all work when the same key is passed again.
	/// </summary>
	public string selectedPlayer;

	public Transform itemAnchor;
	public Transform upgradeAnchor;
	public GameObject selectFX;
	public GameObject upSkillPlayerFX ;
	public GameObject upSkillPictureFX ;//图划过
	public GameObject buyObj ;
	public Transform Grid ;
	public GameObject tapSprite ;
	private GameObject tap;
	
	public Transform playBtn;
	public Vector3 playerChirldScale;
	public Vector3 playerFatherScale;
	
	//技能图标到上方的offset
	public float SkillObjOffSet = 15.0f;

	//技能产品框修正高度
	public int fixBgHeight = 375;

	//技能产品框当前高度
	private int height ;
	
	public UILabel nameLabel;
	public UILabel[] skillLabel;

	public UILabel[] nextSkillLabel;

	public UILabel[] maxSkillLabel;
	
	public UILabel skillClassLabel;

	//激发潜能
	public UILabel skillNameLabel;
	public UILabel skillNextClassLabel;

	public UISprite activeSkillCostSprite;
	public UILabel activiveSkillPriceLabel;

	public UISprite upgradeSkillSprite;
	public UILabel upgradeSkillPriceLabel;

	public UILabel buyFullPriceLabel;

	public UISprite maxSkillClassSprite;
	public UILabel maxSkillClassLabel;
	
	public UISprite skillBgSprite;

	public UISprite PlayerClothesIcon;
	public UISprite buyFullSprite;

	public GameObject skillObj;

	public GameObject lockSkillSprite;

	public UISprite[] skillClassSprite ;

	public UISprite skillPromptSprite;
	public UILabel skillTitleLabel;
	public UISprite skillSprite;
	public UILabel endlessBlood;
	public UILabel skillAboutLabel1 ;
	public UILabel skillAboutLabel2 ;

	public Transform activeButton ;
	public Transform nextClassButton ;
	public Transform maxClassButton ;
	public GameObject rectButtonFX ;

	private Animator animator;
	float animInterval;
	float animTS;

	/// <summary>
	/// Current level of the shown skill: 0 means not yet activated, and a value equal to
	/// levelSkill.Length means maxed.
	/// </summary>
	int skillClass ;

	int lastSkillClass ;

	GameObject itemModel;

	private Vector3 _standardScale;
	private Vector3 skillBgSpritePosition ;
	private Vector3 skillObjPosition ;
	private Vector3 gridPosition ;
	private Vector3 tempPosition ;


	/// <summary>
	/// Keys of characters whose skill is still at level 0, rebuilt by Open for the random pick.
	/// </summary>
	ArrayList fullClassList = new ArrayList();
	
	private KLevel level;
	private string selectedLevel;

	private KItemProduct[] _gem;

	private KItemProduct[] _clothes ;

	/// <summary>
	/// Refilled by JudgeMotivate on each call so it can look up the partner character's skill.
	/// </summary>
	private KItem[] IIArr;
	private KItemProduct[] IIPArr;

	private GameObject playFx;

	//激励时装
	private KItemProduct tempClothesProduct;

	int index ;

	/// <summary>
	/// Per-level data of product: entry n-1 describes level n, so the current level is at index
	/// skillClass-1 and the next one at index skillClass.
	/// </summary>
	KItemProduct.LevelInfo[] levelSkill ;

	KItemProduct product ;
	/// <summary>
	/// Price of the next level; it is assigned only when a next level exists, so after the maxed
	/// branch it keeps its previous value.
	/// </summary>
	KItemProduct.paymentInfo payInfo ;

	//tproduct中储存需要byte的下一级角色信息
	KItemProduct tproduct;

	private string aboutName = string.Empty;
	private string skillDescription = string.Empty ;

	GameObject activeButtonFX ;
	public GameObject nextClassButtonFX ;
	GameObject maxClassButtonFX ;

	/// <summary>
	/// Set by the buy entry points before buying; BuyResponse reads it to decide whether the
	/// costume reward is bought and announced.
	/// </summary>
	bool _isGetCloth ;
	/// <summary>
	/// Set by BuyResponse and consumed by Update in the next frame in which the widget is visible.
	/// </summary>
	bool isPlayUpgrade;

	/// <summary>
	/// Kept so that Close and the next purchase can destroy these effects after they are detached
	/// from their anchors.
	/// </summary>
	GameObject fx ;
	GameObject fx1 ;


	/// <summary>
	/// Captures the layout values that are restored later: the grid position before Open's optional
	/// shift, and the skill background's position and height before the maxed layout enlarges it.
	/// </summary>
	void Awake()
	{
		instance = this ;
		_standardScale = widget.transform.localScale;

		gridPosition = Grid.localPosition;
		tempPosition = gridPosition;

		skillBgSpritePosition = skillBgSprite.transform.localPosition;
		skillObjPosition = skillObj.transform.localPosition;

		height = skillBgSprite.height;
	}
	
	void Start () {		
	}


	public void Open(KLevel l)
	{	
	
		itemGroup = skillGroup;

		level = l;

		selectedLevel = l.levelName;

		// While the controller's lockFlag is set nothing opens, but level and selectedLevel are
		// still stored.
		if(!NGUIController.instance.lockFlag)
		{
			base.Open();
			base.Init();
			
			// The as-cast yields null for any item that is not a KItemProduct.
			for(int i = 0 ; i < IArr.Length ; i ++)
			{
				IPArr[i] = IArr[i] as KItemProduct;
				
			}
			
			KItem[] Arr = KItemManager.Instance.GetItemGroup(NGUIBuyWidget.GemGroup).items;
			// The ios, ios91 and wp8 builds and android_YingYongBao take every gem item; every
			// other build drops the last one.
			if(KConfig.Instance.version == KConfig.versionEnum.ios || 
			   KConfig.Instance.version == KConfig.versionEnum.ios91 || 
			   KConfig.Instance.version == KConfig.versionEnum.wp8 )
			{
				_gem = new KItemProduct[Arr.Length];
				
				for(int i = 0 ; i < Arr.Length ; i ++)
				{
					_gem[i] = Arr[i] as KItemProduct;
					
				}
				
			}
			else if(KConfig.Instance.version != KConfig.versionEnum.android_YingYongBao)
			{
				_gem = new KItemProduct[Arr.Length-1];
				
				for(int i = 0 ; i < Arr.Length-1 ; i ++)
				{
					_gem[i] = Arr[i] as KItemProduct;
					
				}
				
			}
			else
			{
				_gem = new KItemProduct[Arr.Length];
				
				for(int i = 0 ; i < Arr.Length; i ++)
				{
					_gem[i] = Arr[i] as KItemProduct;
					
				}
			}
			
			// When the map starts at index 0 the grid is lowered by 310. tempPosition is reset to
			// the Awake value, so each Open applies the same shift instead of piling it up.
			if(((MapUIController)NGUIController.instance).levelStartIndex == 0 )
			{
				tempPosition.y -=310 ;
				Grid.localPosition = tempPosition ;
				tempPosition = gridPosition ;
			}

			widget.SetActive(true);
			
			// With a pending character pick and no costume try-on, a random character still at
			// level 0 is shown with isFail true. If every skill is already active, the major
			// player is shown instead.
			if(KConfig.selectCharactor && !KConfig.Instance.onTryonCloth )
			{
				fullClassList.Clear();
				
				for( int seq = 0 ; seq < IArr.Length ; seq ++ )
				{
					if(IPArr[seq].currentItemLevel == 0)
					{
						fullClassList.Add(IPArr[seq].itemName);
					}
				}
				
				if (fullClassList.Count == 0)
				{
					SetPlayer(KPlayerManager.Instance.majorPlayerKey, false , false) ;
				}
				
				else
				{
					
					// The int overload of Random.Range excludes the maximum, so a Count of 3 gives
					// 0, 1 or 2.
					int i = UnityEngine.Random.Range(0,fullClassList.Count);
					
					if((string)fullClassList[i] == string.Empty)
					{
						MonoBehaviour.print("error: Fail select charactor empty,code belongs SkillsUpgradWidget #121");
					}
					else
					{
						SetPlayer(fullClassList[i] as string, false , true);
					}
				}
			}
			else
			{
				SetPlayer(KPlayerManager.Instance.majorPlayerKey, false, false) ;
			}
			
			// ScaleFrom animates from 0.1 back to the current scale, so the scale is reset first
			// to make the tween end at the Awake scale.
			if(Time.timeScale > 0)
			{
				widget.transform.localScale = _standardScale;
				iTween.ScaleFrom(widget, iTween.Hash("x",0.1f,"y",0.1f,"time",0.5f,"easetype", iTween.EaseType.easeOutBack,"ignoretimescale",true));
			}
			// On an uncompleted level 1, a tap hint is placed on the play button and drawn two
			// depths above the button's sprite.
			if(l.levelNumber == 1 && !l.completed)
			{
				tap = TransformUtils.Instantiate(tapSprite,playBtn) as GameObject;
				tap.GetComponent<UISprite>().depth=playBtn.GetComponentInChildren<UISprite>().depth+2;
				
			}
			
		}
	}


	/// <summary>
	/// The select and purchase effects were detached from their anchors, so they are not children
	/// of the widget and are destroyed here explicitly along with the tap hint.
	/// </summary>
	public override void Close()
	{
		if(tap)
		{
			GameObject.Destroy(tap);
		}
		
		if(playFx)
		{
			Destroy(playFx);
		}
		if(fx)
		{
			Destroy(fx);
		}
		if(fx1)
		{
			Destroy(fx1);

		}

		// When time is frozen no tween runs and OnClose is called at once; otherwise OnClose runs
		// as the shrink tween's completion callback on this object.
		if(Time.timeScale > 0)
		{
			widget.transform.localScale = _standardScale;
			iTween.ScaleTo(widget, iTween.Hash("x",0.1f,"y",0.1f,"time",0.3f,"easetype", iTween.EaseType.easeInBack,"oncomplete","OnClose","oncompletetarget", gameObject,"ignoretimescale",true));
		}
		else
		{
			OnClose();
		}
	}
	
	/// <summary>
	/// Last step of closing; PlayGame also calls it directly, which skips the shrink tween.
	/// </summary>
	public void OnClose()
	{
		base.Close();
		
		widget.SetActive(false);
		
	}

	/// <summary>
	/// The skill data is filled before the model is created. isFail is written to
	/// KConfig.selectCharactor, and GetCharaterSkills clears it again when the character's skill is
	/// already active, so it stays true only for a character still at level 0. Passing the current
	/// key returns before any of this runs.
	/// </summary>
	public void SetPlayer(string player, bool isPlayFx, bool isFail)
	{
		if(player != selectedPlayer)
		{			
			selectedPlayer = player;
			
		}
		else
		{
			return;
		}			

		KConfig.selectCharactor = isFail ;
		
		
		if (itemModel != null)
		{
			Destroy(itemModel);
		}
		
		GetCharaterSkills(selectedPlayer) ;
		
		itemModel = UnityEngine.Object.Instantiate(KPlayerManager.Instance.GetPlayerModel(selectedPlayer)) as GameObject;
		nameLabel.text = KNickName.GetNickName(selectedPlayer) ;
		
		animator = itemModel.GetComponentInChildren<Animator>();
		
		itemModel.transform.parent = itemAnchor;
		
		if(isPlayFx)
		{

			if(playFx != null)
			{
				Destroy(playFx);
			}
			
			// The effect is spawned at the anchor and then detached, so it stays where it appeared
			// instead of following the anchor.
			playFx = TransformUtils.Instantiate(selectFX,itemAnchor) as GameObject;
			
			playFx.transform.rotation = Quaternion.identity;

			playFx.transform.parent = null ;
			
		}
		
		itemModel.transform.localPosition = Vector3.zero;
		itemModel.transform.localRotation = Quaternion.identity;
		
		
		// These five keys use playerChirldScale; every other key uses playerFatherScale.
		if(player.Equals("cedro")||player.Equals("hella")||player.Equals("aster")||player.Equals("ivo")||player.Equals("emrys"))
		{
			
			itemModel.transform.localScale = playerChirldScale;
		}
		
		else
		{
			itemModel.transform.localScale = playerFatherScale;
		}
		
		itemAnchor.localRotation = Quaternion.Euler(new Vector3(0,90,0));

	}
	
	
	
	/// <summary>
	/// Shows the full-level price from pro.currentCost. Coin and gem prices of 10000 or more are
	/// divided by 10000, rounded to a whole number and given a w suffix; Math.Round rounds halves
	/// to even, so 25000 shows 2w and 35000 shows 4w. Rmb prices are shown in full with 元.
	/// </summary>
	private void GetMaxData(KItemProduct pro)
	{
		maxSkillClassSprite.gameObject.SetActive(true);  
		maxSkillClassLabel.gameObject.SetActive(true); 

		double cost = 0 ;

		switch(pro.currentCurrency)
		{
			case KItemProduct.Currency.Coin:
				maxSkillClassSprite.spriteName = "coin";
				cost = pro.currentCost;
				if (cost >= 10000)
				{
					cost = cost / 10000;
					cost = System.Math.Round(cost, 0);
					maxSkillClassLabel.text = cost.ToString() + "w";	
				}
				else
				{
					maxSkillClassLabel.text =  cost.ToString();
				}
				break;

		 	case KItemProduct.Currency.Gem:
				maxSkillClassSprite.spriteName = "gem";
				cost = pro.currentCost;
				if (cost >= 10000)
				{
					cost = cost / 10000;
					cost = System.Math.Round(cost, 0);
					maxSkillClassLabel.text = cost.ToString() + "w";	
				}
				else
				{
					maxSkillClassLabel.text = cost.ToString();
				}
				break;
			
			case KItemProduct.Currency.Rmb:
				maxSkillClassSprite.spriteName = "rmb";
				cost = pro.currentCost;
				maxSkillClassLabel.text = cost.ToString() + "元";
				break;


		}
	}

	/// <summary>
	/// Shows the next-level price, computed as cost times discount, on both the activation label
	/// and the upgrade label. All three currencies use the 10000 abbreviation here: cost 20000 with
	/// discount 0.8 gives 16000, then 1.6, shown as 2w. The full-level label below uses currentCost
	/// without abbreviation.
	/// </summary>
	private void GetBuyData(KItemProduct.paymentInfo pay,KItemProduct pro)
	{
		double cost = 0 ;


		switch(pay.currency)
		{
		case KItemProduct.Currency.Coin:
			activeSkillCostSprite.spriteName = "coin" ;
			upgradeSkillSprite.spriteName = "coin" ;
			cost = pay.cost * pay.discount;
			if (cost >= 10000)
			{
				cost = cost / 10000;
				cost = System.Math.Round(cost, 0);

				activiveSkillPriceLabel.text = cost.ToString() + "w";
				upgradeSkillPriceLabel.text = cost.ToString() + "w";
				
			}
			else
			{

				activiveSkillPriceLabel.text = cost.ToString() ;
				upgradeSkillPriceLabel.text = cost.ToString() ;


			}
			break;
			
		case KItemProduct.Currency.Gem:
			activeSkillCostSprite.spriteName = "gem" ;
			upgradeSkillSprite.spriteName = "gem" ;
			cost = pay.cost * pay.discount;
			if (cost >= 10000)
			{
				cost = cost / 10000;
				cost = System.Math.Round(cost, 0);

				activiveSkillPriceLabel.text = cost.ToString() + "w";
				upgradeSkillPriceLabel.text = cost.ToString() + "w";

			}
			else
			{

				activiveSkillPriceLabel.text = cost.ToString() ;
				upgradeSkillPriceLabel.text = cost.ToString() ;
			}
			break;
			
		case KItemProduct.Currency.Rmb:
			activeSkillCostSprite.spriteName = "rmb" ;
			upgradeSkillSprite.spriteName = "rmb" ;
			cost = pay.cost * pay.discount;

			if (cost >= 10000)
			{
				cost = cost / 10000;
				cost = System.Math.Round(cost, 0);
				
				activiveSkillPriceLabel.text = cost.ToString() + "w";
				upgradeSkillPriceLabel.text = cost.ToString() + "w";
				
			}
			else
			{
				
				activiveSkillPriceLabel.text = cost.ToString() ;
				upgradeSkillPriceLabel.text = cost.ToString() ;
				
			}

			break;
		}

		switch(pro.currentCurrency)
		{
			case KItemProduct.Currency.Coin:
				buyFullPriceLabel.text = pro.currentCost.ToString();
				buyFullSprite.spriteName = "coin";
				break;
			
			case KItemProduct.Currency.Gem:
				buyFullPriceLabel.text = pro.currentCost.ToString();
				buyFullSprite.spriteName = "gem";
				break;

			case KItemProduct.Currency.Rmb:
				buyFullPriceLabel.text = pro.currentCost.ToString() + "元";
				buyFullSprite.spriteName = "rmb";
				break;

		}


	}

	/// <summary>
	/// Coin and gem prices are checked against KGameState.Coin and KGameState.Stone, and a
	/// shortfall opens the matching top-up widget; rmb purchases go straight to KItemManager. The
	/// panel is redrawn later by BuyResponse, not here.
	/// </summary>
	private void BuyFull(KItemProduct pro)
	{
		switch(pro.currentCurrency)
		{
		case KItemProduct.Currency.Coin:
			if (KGameState.Coin < pro.currentCost)
			{	
				BuyCoinWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyProduct(pro);
				if(InfiniteHealth.instance)
				{
					InfiniteHealth.instance.reFreshPropsState();
				}
			}
			break;
			
		case KItemProduct.Currency.Gem:
			if (KGameState.Stone < pro.currentCost)
			{
				GemTipWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyProduct(pro);
				if(InfiniteHealth.instance)
				{
					InfiniteHealth.instance.reFreshPropsState();
				}
			}
			break;
			
		case KItemProduct.Currency.Rmb:
			KItemManager.Instance.BuyProduct(pro);
			if(InfiniteHealth.instance)
			{
				InfiniteHealth.instance.reFreshPropsState();
			}
			break;
			
		}
		
	}
	

	
	/// <summary>
	/// Same balance checks as BuyFull, but without refreshing InfiniteHealth.
	/// </summary>
	private void Buy(KItemProduct itemArr)
	{
		switch(itemArr.currentCurrency)
		{
			case KItemProduct.Currency.Coin:
				if (KGameState.Coin < itemArr.currentCost)
				{	
					BuyCoinWidget.instance.Open();
				}
				else
				{
					KItemManager.Instance.BuyProduct(itemArr);
				}
				break;
			
			case KItemProduct.Currency.Gem:
				if (KGameState.Stone < itemArr.currentCost)
				{
					GemTipWidget.instance.Open();
				}
				else
				{
					KItemManager.Instance.BuyProduct(itemArr);
				}
				break;
			
			case KItemProduct.Currency.Rmb:
				
				KItemManager.Instance.BuyProduct(itemArr);
				break;
			
		}
		
	}

	/// <summary>
	/// Buys the next level with BuyLevelProduct. The balance check uses the same discounted price
	/// that GetBuyData shows, so a player holding exactly cost times discount can buy.
	/// </summary>
	private void Buy(KItemProduct.paymentInfo pay,KItemProduct pro)
	{
		switch(pay.currency)
		{
			case KItemProduct.Currency.Coin:
				if (KGameState.Coin < (pay.cost * pay.discount))
				{	
					BuyCoinWidget.instance.Open();
				}
				else
				{
					KItemManager.Instance.BuyLevelProduct(pro) ;
					if(InfiniteHealth.instance)
					{
						InfiniteHealth.instance.reFreshPropsState();
					}
				}
				break;
				
			case KItemProduct.Currency.Gem:
				if (KGameState.Stone < (pay.cost * pay.discount))
				{
					GemTipWidget.instance.Open();
				}
				else
				{
					KItemManager.Instance.BuyLevelProduct(pro);
					if(InfiniteHealth.instance)
					{
						InfiniteHealth.instance.reFreshPropsState();
					}
				}
				break;
				
			case KItemProduct.Currency.Rmb:
				KItemManager.Instance.BuyLevelProduct(pro);
				if(InfiniteHealth.instance)
				{
					InfiniteHealth.instance.reFreshPropsState();
				}
				break;

		}
		
	}

	/// <summary>
	/// Maps a character to its fixed partner (for example aster and borin) and records the
	/// partner's skill icon name and level-0 description for the costume announcement. A key
	/// outside the switch leaves skillName empty. When several items match, the last one wins, and
	/// tproduct is kept only while the partner's skill is still at level 0.
	/// </summary>
	private void JudgeMotivate(string player)
	{
		string skillName = string.Empty;
		switch(player)
		{
		case "aster":
			skillName = "borin" ;
			aboutName = "skillBorin";
			break;
		
		case "borin":
			skillName = "aster" ; 
			aboutName = "skillAster";
			break;

		case "cedro":
			skillName = "dalen" ; 
			aboutName = "skillDalen";
			break;

		case "dalen":
			skillName = "cedro" ; 
			aboutName = "skillCedro";
			break;

		case "emrys":
			skillName = "faron" ; 
			aboutName = "skillFaron";
			break;

		case "faron":
			skillName = "emrys" ; 
			aboutName = "skillEmrys";
			break;

		case "garen":
			skillName = "hella" ;
			aboutName = "skillHella";
			break;


		case "hella":
			skillName = "garen" ; 
			aboutName = "skillGaren";
			break;

		case "ivo":
			skillName = "jorun" ; 
			aboutName = "skillJorun";
			break;

		case "jorun":
			skillName = "ivo" ; 
			aboutName = "skillIvo";
			break;

		}

		IIArr = KItemManager.Instance.GetItemGroup("characterSkill").items;
		IIPArr = new KItemProduct[IIArr.Length];
		
		for(int i = 0 ; i < IIArr.Length ; i ++)
		{
			IIPArr[i] = IIArr[i] as KItemProduct;
			
		}

		for( int j = 0 ; j < IIPArr.Length ; j ++)
		{
			if(IIPArr[j].itemName == skillName )
			{
				tproduct = IIPArr[j] ;
			}
		}
		
		// The description is read before the level check, so it is filled even when tproduct is
		// cleared afterwards.
		skillDescription = tproduct.itemLevels[0].levelDescription ;

		int tempClass = 0;
		
		tempClass = tproduct.currentItemLevel;

		if(tempClass != 0)
		{
			tproduct = null ;
		}
		
	}
	
	/// <summary>
	/// The single redraw path for the panel, used by SetPlayer and after every successful purchase.
	/// The background and skill object are first put back to their Awake layout so the maxed layout
	/// below does not accumulate across calls.
	/// </summary>
	private void GetCharaterSkills(string player)
	{
		skillBgSprite.transform.localPosition = skillBgSpritePosition;
		skillObj.transform.localPosition = skillObjPosition;
		skillBgSprite.height = height;

		// When several items match, the last one wins; when none matches, product and index keep
		// the values from the previous call.
		for(int i = 0 ; i < IPArr.Length ; i ++)
		{
			if(IPArr[i].itemName == player)
			{
				product = IPArr[i];
				index = i ;
			}
		}

		if(product != null)
		{
			skillClass = product.currentItemLevel;			
		
			levelSkill = product.itemLevels ;
				

			// Level 0: the skill is locked, so the panel shows activation text, the initial HP and
			// level-0 entries, and it prices level 1.
			if(skillClass == 0)
			{	
				lockSkillSprite.SetActive(true);
				
				skillAboutLabel1.text = "激发潜能" ;
				skillAboutLabel2.text = "获得角色能力";
				
				buyObj.SetActive(false);


				endlessBlood.text = "生命值：" + product.initialHP.ToString();

				//激活的时候根据时装是否拥有显示时装奖励

				KItem[] tempArr = KItemManager.Instance.GetItemGroup(clothesGroup).items;
				_clothes = new KItemProduct[tempArr.Length];
				
				for(int i = 0 ; i < tempArr.Length ; i ++)
				{
					_clothes[i] = tempArr[i] as KItemProduct;
					
				}

				// The costume reward is the item named key plus _2, such as aster_2 for aster, and
				// its icon shows only if that item exists and is not yet owned. tempClothesProduct
				// is assigned only in this branch, so it keeps its value into BuyResponse after
				// the skill has been activated.
				string tempClothName = player + "_2";
				tempClothesProduct = null;

				for(int j = 0 ; j < _clothes.Length ; j ++)
				{
					if(_clothes[j].itemName == tempClothName)
					{
						tempClothesProduct = _clothes[j];
					}
				}

				if(tempClothesProduct != null && !tempClothesProduct.purchased )
				{
					PlayerClothesIcon.spriteName = tempClothName ; 
					PlayerClothesIcon.gameObject.SetActive(true);

				}
				else
				{
					PlayerClothesIcon.gameObject.SetActive(false);
				}

				skillNameLabel.text = string.Empty ;
				skillSprite.spriteName = "lock" ;
				skillSprite.MakePixelPerfect();

				for(int j = 0 ; j < skillLabel.Length ; j++)
				{
					skillLabel[j].text = string.Empty ;
				}

				for(int j = 0 ; j < skillClassSprite.Length ; j++)
				{
					skillClassSprite[j].spriteName = "unupgradeBg" ;
				}
				
				skillClassLabel.text = "等级." + skillClass.ToString();
				skillNameLabel.text = levelSkill[skillClass].levelDescription ;
				
				for(int i = 0 ; i < levelSkill[skillClass].levelSkillInfo.Length ; i ++)
				{
					if(levelSkill[skillClass].levelSkillInfo[i].skillName.ToString() == string.Empty)
					{
						MonoBehaviour.print("levelSkill[skillClass].levelSkillInfo[i].skillName is empty" + i + selectedPlayer);
					}
					else 
					{
						// Only the text before the first plus is shown, so a skill name A+5 shows
						// A.
						string[] tempString =  levelSkill[skillClass].levelSkillInfo[i].skillName.ToString().Split('+');
						skillLabel[i].text = tempString[0].ToString();
					}

				}
	

                // skillClass + 1 requests the level that would be bought next.
                payInfo = product.GetPaymentInfoByLevel(skillClass + 1);
				

			}
			else
			{
				lockSkillSprite.SetActive(false);
				
				skillAboutLabel1.text = "满级后技能" ;
				skillAboutLabel2.text = "所有角色都能用";
				
				if(selectedPlayer != string.Empty)
				{
					GetPlayerSkillIcon(selectedPlayer);
				}
				
				// Clears the random-pick flag once an active character is shown, so PlayGame
				// starts the level instead of opening the purchase notice.
				if(KConfig.selectCharactor)
				{
					KConfig.selectCharactor = false;
				}

				// HP comes from the skillValue of the last entry of the current level.
				skillNameLabel.text = levelSkill[skillClass-1].levelDescription ;
				endlessBlood.text = "生命值：" + levelSkill[skillClass-1].levelSkillInfo[levelSkill[skillClass-1].levelSkillInfo.Length-1].skillValue.ToString();
	
				// The first skillClass level markers are filled and the rest emptied; skillClass
				// must not exceed skillClassSprite.Length.
				for( int i = 0 ; i < skillClass; i ++)
				{
					skillClassSprite[i].spriteName = "upgradeBg";
				}
				
				for ( int i = skillClass ; i < skillClassSprite.Length ; i ++)
				{
					skillClassSprite[i].spriteName = "unupgradeBg";
				}
				
				// Maxed: the background grows to fixBgHeight and is lowered by half the growth
				// using integer division, so a height of 300 gives an offset of (375-300)/2 = 37.
				// The skill object drops by SkillObjOffSet.
				if(skillClass == levelSkill.Length)
				{
					buyObj.SetActive(false);
						
					skillClassLabel.text = "等级.满级";

					int offset = (fixBgHeight - height) / 2;

					skillBgSprite.height = fixBgHeight;
					Vector3 temp = skillBgSprite.transform.localPosition;
					temp.y -= offset;
					skillBgSprite.transform.localPosition = temp;

					Vector3 temp1 = skillObj.transform.localPosition ;
					temp1.y -= SkillObjOffSet;
					skillObj.transform.localPosition = temp1 ;

					
				}
				else 
				{
					buyObj.SetActive(true);

					payInfo = product.GetPaymentInfoByLevel(skillClass + 1);
					
					skillClassLabel.text = "等级." + skillClass.ToString();
					skillNextClassLabel.text = "等级." + (skillClass + 1).ToString();

					for(int i = 0 ; i < nextSkillLabel.Length ; i++)
					{
						nextSkillLabel[i].text = string.Empty ;
					}

					// Each next-level entry gets a fixed prefix for index 0, 1 or 2, followed by
					// the text after the first plus; indices past 2 get no text. An entry without
					// a plus leaves the split unchanged, which the length comparison catches and
					// only prints.
					for(int i = 0 ; i < levelSkill[skillClass].levelSkillInfo.Length ; i ++)
					{
						string[] tempString =  levelSkill[skillClass].levelSkillInfo[i].skillName.ToString().Split('+');

						if(tempString[0].Length == levelSkill[skillClass].levelSkillInfo[i].skillName.Length)
						{
							MonoBehaviour.print("error:" + "skillNext levelSkillInfo skillName empty(+) " + selectedPlayer);
						}
						else
						{
							if(i == 0)
							{
								nextSkillLabel[i].text = "效果+" + tempString[1]; 
							}
							if(i == 1)
							{
								nextSkillLabel[i].text = "得分+" + tempString[1]; 
							}
							if(i == 2)
							{
								nextSkillLabel[i].text = "生命+" + tempString[1]; 
							}
						}
						

					}



					// The same formatting, applied to the last level, fills the max-level labels.
					for(int i = 0 ; i < levelSkill[levelSkill.Length-1].levelSkillInfo.Length ; i ++)
					{
						string[] tempString =  levelSkill[levelSkill.Length-1].levelSkillInfo[i].skillName.ToString().Split('+');
						
						if(tempString[0].Length == levelSkill[levelSkill.Length-1].levelSkillInfo[i].skillName.Length)
						{
							MonoBehaviour.print("error:" + "skillMax levelSkillInfo skillName empty(+) " + selectedPlayer);
						}
						else
						{
							if(i == 0)
							{
								maxSkillLabel[i].text = "效果+" + tempString[1]; 
							}
							if(i == 1)
							{
								maxSkillLabel[i].text = "得分+" + tempString[1]; 
							}
							if(i == 2)
							{
								maxSkillLabel[i].text = "生命+" + tempString[1]; 
							}
						}
						
						
					}
		
				}
				
				

				// The labels are cleared first so a level with fewer entries leaves no stale text;
				// here the full skill names are shown, including the part after the plus.
				for(int i = 0 ; i < skillLabel.Length ; i++)
				{
					skillLabel[i].text = string.Empty ;
				}


				for(int i = 0 ; i < levelSkill[skillClass-1].levelSkillInfo.Length ; i ++)
				{
					skillLabel[i].text = levelSkill[skillClass-1].levelSkillInfo[i].skillName;				
				}

				

			}
		}
		
	
	 // This also runs for a maxed character, using whatever payInfo an earlier call left.
	 if(payInfo != null)
	 {
		GetBuyData(payInfo,product);
	 }
	
	if(product != null)
	{
		GetMaxData(product) ;
	}	

		// Each glow effect replaces the one from the previous call so repeated redraws do not
		// stack them. The next and max glows are also passed to RefreshRQByWidget with
		// RenderType.FRONT against their button's widget.
		if(skillClass == 0)
		{
			if(activeButtonFX != null)
			{
				Destroy(activeButtonFX);
			}

			activeButtonFX = TransformUtils.Instantiate(rectButtonFX,activeButton) as GameObject;
		}

		if(skillClass > 0 && nextClassButton.gameObject.activeSelf)
		{
			if(nextClassButtonFX != null)
			{
				Destroy(nextClassButtonFX);
			}

			nextClassButtonFX = TransformUtils.Instantiate(rectButtonFX,nextClassButton) as GameObject;
			NGUIUtils.RefreshRQByWidget(nextClassButton.GetComponentInChildren<UIWidget>(),RenderQueueModifier.RenderType.FRONT,nextClassButtonFX);
		}

		if(skillClass > 0 && maxClassButton.gameObject.activeSelf)
		{
			if(maxClassButtonFX != null)
			{
				Destroy(maxClassButtonFX);
			}

			maxClassButtonFX = TransformUtils.Instantiate(rectButtonFX,maxClassButton) as GameObject;
			NGUIUtils.RefreshRQByWidget(maxClassButton.GetComponentInChildren<UIWidget>(),RenderQueueModifier.RenderType.FRONT,maxClassButtonFX);
		}
	}

	/// <summary>
	/// Shows the active skill icon named skill plus the capitalised key; an unknown key leaves the
	/// sprite unchanged.
	/// </summary>
	private void GetPlayerSkillIcon(string playerName)
	{
		switch(playerName)
		{
		case "aster":
			skillSprite.spriteName = "skillAster";
			skillSprite.MakePixelPerfect();
			break;
		case "borin":
			skillSprite.spriteName = "skillBorin" ; 
			skillSprite.MakePixelPerfect();
			break;
		case "hella":
			skillSprite.spriteName = "skillHella" ; 
			skillSprite.MakePixelPerfect();
			break;
		case "garen":
			skillSprite.spriteName = "skillGaren" ; 
			skillSprite.MakePixelPerfect();
			break;
		case "cedro":
			skillSprite.spriteName = "skillCedro" ;
			skillSprite.MakePixelPerfect();	
			break;
		case "dalen":
			skillSprite.spriteName = "skillDalen" ; 
			skillSprite.MakePixelPerfect();
			break;
		case "emrys":
			skillSprite.spriteName = "skillEmrys" ; 
			skillSprite.MakePixelPerfect();
			break;
		case "faron":
			skillSprite.spriteName = "skillFaron";
			skillSprite.MakePixelPerfect();
			break;
		case "ivo":
			skillSprite.spriteName = "skillIvo" ; 
			skillSprite.MakePixelPerfect();
			break;
		case "jorun":
			skillSprite.spriteName = "skillJorun" ; 
			skillSprite.MakePixelPerfect();
			break;
		
		}
	}

	/// <summary>
	/// Activation purchase; setting _isGetCloth to true lets BuyResponse grant the costume reward.
	/// </summary>
	public void Motivate()
	{
		_isGetCloth = true ;
		Buy(payInfo,product);
	}

	public void Upgrade()
	{
		_isGetCloth = false ;
		Buy(payInfo,product);
	}

	/// <summary>
	/// Full-level purchase without the costume reward; GetFullGetCloth is the variant that grants
	/// it.
	/// </summary>
	public void GetFullClass()
	{
		_isGetCloth = false ;
		BuyFull(product);
	}

	public void GetFullGetCloth()
	{
		_isGetCloth = true ;
		BuyFull(product);
	}
	public void DressUpdate()
	{
		(NGUIController.instance as MapUIController).Clothes();
	}
	/// <summary>
	/// Stores the chosen character as the major player. The level starts only when there is at
	/// least one life and no pending random pick; a pending pick opens BuyNoticeWidget for the
	/// level instead. OnClose is called directly, so the widget hides without the shrink tween
	/// before the level loads.
	/// </summary>
	public void PlayGame()
	{
		
		KConfig.Instance.hasShowTheFree = false;
		KConfig.Instance.timeDistanceModeHasFail = false;
		
		if(KPlayerManager.Instance)
		{
			KPlayerManager.Instance.majorPlayerKey = selectedPlayer;
		}


		// lastLevel only moves up: with levelNumber 25 and levelStartIndex 20, it becomes 5 if it
		// was below 5.
		if(KLife.Life > 0)
		{
			// lastLevel is stored relative to levelStartIndex.
			if(((MapUIController)NGUIController.instance).lastLevel < level.levelNumber - ((MapUIController)NGUIController.instance).levelStartIndex)
			{
				((MapUIController)NGUIController.instance).lastLevel = level.levelNumber - ((MapUIController)NGUIController.instance).levelStartIndex;
			}
			
			if(KConfig.selectCharactor)
			{
				BuyNoticeWidget.instance.OpenNotice(selectedLevel);
			}
			else
			{
				OnClose();
				KLevelManager.Instance.StartLevel(selectedLevel);				
			}
		}
		else
		{
			// Without lives the health shop opens. On builds outside the listed ones, a one-time
			// sale announcement follows, and hasGotSecKill keeps it from showing again.
			BuyHealthWidget.instance.Open();	

			if(!KConfig.Instance.hasGotSecKill)
			{
				if(KConfig.Instance.version != KConfig.versionEnum.androidDianxin && 
				   KConfig.Instance.version != KConfig.versionEnum.ios &&
				   KConfig.Instance.version != KConfig.versionEnum.ios91 &&
				   KConfig.Instance.version != KConfig.versionEnum.android_YingYongBao &&
				   KConfig.Instance.version != KConfig.versionEnum.wp8)
				{
					AnnouncementWidget.instance.OpenSeckillActivity(string.Empty,"马上购买");
					KConfig.Instance.hasGotSecKill = true;
				}
			}
		}
			
	}
	
	/// <summary>
	/// Sets the sub-state to 13, outside the 0 to 10 range that PlayAnim picks from, and restarts
	/// the idle timer with the current state's length.
	/// </summary>
	private void PlayUpgradeAnim()
	{
		if(animator)
		{
			animTS = Time.time;			
			animator.SetFloat(KPlayer.subStateHash,13);	
			animInterval = animator.GetCurrentAnimatorStateInfo(0).length;		
		}
	}
	
	private void PlayAnim()
	{		
		if(animator)
		{
			// The int overload of Random.Range excludes 11, so the action is 0 to 10.
			int action = UnityEngine.Random.Range(0,11);
			animTS = Time.time;			
			animator.SetFloat(KPlayer.subStateHash,action);	
			animInterval = animator.GetCurrentAnimatorStateInfo(0).length;		
		}
	}
	
	// Update is called once per frame
	void Update () {
		// A new idle action starts once the previous state's length has passed, but not in a frame
		// where an upgrade is pending.
		if(widget.activeSelf && Time.time - animTS > animInterval && !isPlayUpgrade)
		{
			PlayAnim();
		}
		
		// A pending upgrade plays once and is then cleared. A hidden widget drops the request so
		// it does not play on the next Open.
		if(widget.activeSelf && isPlayUpgrade)
		{
			PlayUpgradeAnim();
			isPlayUpgrade = false ;
		}

		if(!widget.activeSelf)
		{
			isPlayUpgrade = false ;
		}
	}

	/// <summary>
	/// Receives every purchase result from KItemManager and acts only on a success whose item name
	/// matches a skill product, so purchases of other items are ignored. It redraws
	/// selectedPlayer's panel rather than the bought item's, spawns detached effects, closes the
	/// purchase notice and handles the costume reward.
	/// </summary>
	private void BuyResponse(KItemProduct ip, bool flag, string info)
	{
		if(IPArr != null && IPArr.Length > 0)
		{
			foreach(KItemProduct pro in IPArr)
			{
				if(pro.itemName == ip.itemName && flag)
				{
					GetCharaterSkills(selectedPlayer);

					isPlayUpgrade = true ;


					if(fx)
					{
						Destroy(fx);
					}

					fx = TransformUtils.Instantiate(upSkillPlayerFX,itemAnchor) as GameObject ;
					fx.transform.rotation = Quaternion.identity ;
					fx.transform.parent = null ;

					if(fx1)
					{
						Destroy(fx1);
					}

					// fx1 is offset from upgradeAnchor by the anchor's own local position and then
					// detached; setting parent to null keeps its world pose.
					fx1 = TransformUtils.Instantiate(upSkillPictureFX,upgradeAnchor) as GameObject ;
					fx1.transform.localPosition = upgradeAnchor.localPosition;
					fx1.transform.rotation = Quaternion.identity;
					fx1.transform.parent = null ;

					if(BuyNoticeWidget.instance.widget.activeSelf)
					{
						BuyNoticeWidget.instance.CloseSelf();
					}
				
					// The costume is bought before the announcement, and JudgeMotivate must run
					// first to fill aboutName and skillDescription for it.
					if(tempClothesProduct != null && !tempClothesProduct.purchased && _isGetCloth)
					{
						tempClothesProduct.Buy();
					}

					if(_isGetCloth && tempClothesProduct != null)
					{
						JudgeMotivate(selectedPlayer);
						string announceString = "恭喜你获得" + tempClothesProduct.displayName + "精品时装" ;

						AnnouncementWidget.instance.GetClothesNotice(announceString,"好的",tempClothesProduct.itemName,aboutName,skillDescription);
						
					}
				}
				
				
			}
			
			
		}
		
		
	}

	/// <summary>
	/// Subscribing only while enabled keeps a disabled widget from reacting to purchases made
	/// elsewhere.
	/// </summary>
	void OnEnable()
	{
		KItemManager.OnBuyProductResponse += BuyResponse;
		
	}
	
	void OnDisable()
	{
		KItemManager.OnBuyProductResponse -= BuyResponse;
	}



}
