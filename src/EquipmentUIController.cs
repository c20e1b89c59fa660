/*
 * Runs a wardrobe and character-upgrade screen. It lists the chosen character's clothes, or the
 * shared accessories, in a grid paged in rows of four, shows a 3D preview of the selected entry,
 * and lets the player buy, equip, or level up the character's skill product. Two flags steer it:
 * selectFlag picks accessories over clothes, and skillFlag picks the upgrade panel over the
 * equipment panel. Panel changes are chained through iTween: a Close* tween slides a panel out,
 * and its oncomplete callback (RefreshEquipment, RefreshSkill, RefreshInfo) rebuilds the content
 * and slides the panel back in. Purchases go through KItemManager, and BuyResponse, subscribed
 * only while the object is enabled, refreshes the grid or skill panel when a listed product is
 * bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentUIController : NGUIController
{
	/// <summary>
	/// Registers this controller as NGUIController.instance and creates the tap hint under tempT,
	/// hidden. It then selects the stored major player, or "cindy" when there is no manager or the
	/// key is empty. SetPlayer only starts slide-out tweens here, so rebuilding the grid and skill
	/// data waits for those tweens to finish.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		NGUIController.instance = this;
		this.changeLabel = base.transform.Find("BgTexture/UpButton/Label").GetComponent<UILabel>();
		this.tap = TransformUtils.Instantiate(this.tapF, this.tempT);
		this.tap.SetActive(false);
		if (KPlayerManager.Instance && KPlayerManager.Instance.majorPlayerKey != string.Empty)
		{
			this.SetPlayer(KPlayerManager.Instance.majorPlayerKey);
		}
		else
		{
			this.SetPlayer("cindy");
		}
	}

	/// <summary>
	/// Subscribes to purchase results and caches the skill-panel widgets by hierarchy path. If any
	/// path no longer matches the prefab, Find returns null and the chained GetComponent call
	/// throws.
	/// </summary>
	private void OnEnable()
	{
		KItemManager.OnBuyProductResponse += new Action<KItemProduct, bool, string>(this.BuyResponse);
		this.maxSkillClassSprite = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/BuyObj/MaxClassSprite/MaxClassButton/PriceSprite").GetComponent<UISprite>();
		this.maxSkillClassLabel = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/BuyObj/MaxClassSprite/MaxClassButton/PriceLabel").GetComponent<UILabel>();
		this.activeSkillCostSprite = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/ActiceSprite/ActiveButton/Sprite").GetComponent<UISprite>();
		this.activiveSkillPriceLabel = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/ActiceSprite/ActiveButton/PriceLabel").GetComponent<UILabel>();
		this.upgradeSkillSprite = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/BuyObj/NextClassSprite/NextClassButton/Sprite").GetComponent<UISprite>();
		this.upgradeSkillPriceLabel = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/BuyObj/NextClassSprite/NextClassButton/PriceLabel").GetComponent<UILabel>();
		this.buyFullPriceLabel = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/ActiceSprite/BuyFullButton/PriceLabel").GetComponent<UILabel>();
		this.buyFullSprite = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/ActiceSprite/BuyFullButton/Sprite").GetComponent<UISprite>();
		this.lockSkillSprite = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/ActiceSprite").gameObject;
		this.PlayerClothesIcon = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/ActiceSprite/clothesSprite").GetComponent<UISprite>();
		this.buyObj = base.transform.Find("AnchorR/SkillsUpgrade/SkillsSprite/BuyObj").gameObject;
	}

	public void OnDisable()
	{
		// A newly built delegate still removes the one added in OnEnable, because delegate
		// equality compares target and method.
		KItemManager.OnBuyProductResponse -= new Action<KItemProduct, bool, string>(this.BuyResponse);
	}

	public void RotateLeft()
	{
	}

	public void RotateRight()
	{
	}

	/// <summary>
	/// Does one of three things with the selected grid entry. A purchasable entry starts a
	/// purchase. An unlocked entry is equipped: the player becomes the major player and the screen
	/// returns. Any other entry opens the egg widget.
	/// </summary>
	public void Play()
	{
		if (this.items[this.selectedIndex].purchasable)
		{
			this.Buy(this.selectedIndex, this.items);
		}
		else if (this.items[this.selectedIndex].unLocked)
		{
			if (KPlayerManager.Instance)
			{
				KPlayerManager.Instance.majorPlayerKey = this.selectedPlayer;
			}
			this.items[this.selectedIndex].UseItem();
			this.Return();
		}
		else
		{
			OTTEggsWidget.instance.Open();
		}
	}

	/// <summary>
	/// Toggles skill mode. Both branches close both panels, and each close's oncomplete refresh
	/// reopens only the panel that matches the new flag. RefreshEquipment opens the equipment panel
	/// only when skillFlag is false, and RefreshSkill opens the upgrade panel only when it is true.
	/// Entering skill mode clears selectFlag, so leaving it shows clothes again, with the tab
	/// depths set to match.
	/// </summary>
	public void SkillsUpgrade()
	{
		if (!this.skillFlag)
		{
			this.selectFlag = false;
			this.changeLabel.text = "换装";
			this.skillFlag = true;
			this.CloseEquipment();
			this.CloseUpgrade();
		}
		else
		{
			this.clothesBtn.depth = -10;
			this.accessoriesBtn.depth = -8;
			this.changeLabel.text = "升级";
			this.skillFlag = false;
			this.CloseUpgrade();
			this.CloseEquipment();
		}
	}

	/// <summary>
	/// Checks the balance for the item's currency. When it is short, the matching top-up widget
	/// opens; otherwise the purchase is requested. Rmb items skip the balance check. BuyResponse
	/// handles the outcome if KItemManager raises OnBuyProductResponse.
	/// </summary>
	private void Buy(int index, KItemProduct[] itemArr)
	{
		switch (itemArr[index].currentCurrency)
		{
		case KItemProduct.Currency.Coin:
			if (KGameState.Coin < itemArr[index].currentCost)
			{
				BuyCoinWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyProduct(itemArr[index]);
			}
			break;
		case KItemProduct.Currency.Gem:
			if (KGameState.Stone < itemArr[index].currentCost)
			{
				GemTipWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyProduct(itemArr[index]);
			}
			break;
		case KItemProduct.Currency.Feather:
			if (KGameState.Feather < itemArr[index].currentCost)
			{
				// Shows current feathers over featherCount, the cost SelectItem last read from a
				// feather-priced item. For example, with 3 feathers and a cost of 10 it shows
				// "3/10".
				AnnouncementWidget.instance.OpenGetFeatherNotice(KGameState.Feather.ToString() + "/" + this.featherCount.ToString(), "去开蛋");
			}
			else
			{
				KItemManager.Instance.BuyProduct(itemArr[index]);
			}
			break;
		case KItemProduct.Currency.Rmb:
			KItemManager.Instance.BuyProduct(itemArr[index]);
			break;
		}
	}

	/// <summary>
	/// Acts only when leaving the accessories tab. It swaps the two tab depths and rebuilds the
	/// grid at once, with no slide tween.
	/// </summary>
	public void Clothes()
	{
		if (this.selectFlag)
		{
			this.selectFlag = false;
			this.clothesBtn.depth = -10;
			this.accessoriesBtn.depth = -8;
			this.RefreshEquipment(false);
		}
	}

	/// <summary>
	/// Mirror of Clothes: acts only when leaving the clothes tab, then swaps depths and rebuilds
	/// the grid for accessories.
	/// </summary>
	public void Accessories()
	{
		if (!this.selectFlag)
		{
			this.selectFlag = true;
			this.accessoriesBtn.depth = -10;
			this.clothesBtn.depth = -8;
			this.RefreshEquipment(false);
		}
	}

	public void SwipeLeft()
	{
	}

	public void SwipeRight()
	{
	}

	public void HelpClick()
	{
		AnnouncementWidget.instance.OpenGetFeatherNotice(KGameState.Feather.ToString() + "/" + this.featherCount.ToString(), "去开蛋");
	}

	/// <summary>
	/// A pending buy notice first switches to skill mode. The second test re-reads selectedPlayer
	/// after the first branch may have set it, so at most one branch runs for a call. Passing the
	/// current player changes nothing.
	/// </summary>
	public void SetPlayer(string player)
	{
		if (KLaunch.isBuyNotice)
		{
			KLaunch.isBuyNotice = false;
			this.SkillsUpgrade();
		}
		if (player != this.selectedPlayer && !this.skillFlag)
		{
			this.selectedPlayer = player;
			this.CloseEquipment();
			this.titleLabel.text = KNickName.GetNickName(this.selectedPlayer) + "的衣柜";
		}
		if (player != this.selectedPlayer && this.skillFlag)
		{
			this.selectedPlayer = player;
			this.CloseEquipment();
			this.CloseUpgrade();
			this.titleLabel.text = KNickName.GetNickName(this.selectedPlayer) + "角色升级";
		}
	}

	private void FixedUpdate()
	{
		// Spins the preview only on the clothes tab, by playerRotateSpeed degrees per fixed step
		// around the anchor's local up axis.
		if (!this.selectFlag)
		{
			this.itemAnchor.Rotate(Vector3.up, this.playerRotateSpeed, Space.Self);
		}
	}

	/// <summary>
	/// Because selectFlag starts false, Clothes() does nothing on the free-cloth path; only the
	/// accessories path rebuilds the grid. That path rebuilds before SelectItem indexes into items
	/// with rollClothNum. startFreeCloth is cleared so this happens once.
	/// </summary>
	private void Start()
	{
		this.bAlreadyDistinguishGuide = false;
		KPlatform.Instance.countJinLingGuan(4);
		KItem[] items = KItemManager.Instance.GetItemGroup(EquipmentUIController.GemGroup).items;
		if (KConfig.Instance.startFreeCloth)
		{
			if (KConfig.Instance.rollClothCategory == 0)
			{
				this.Clothes();
			}
			else
			{
				this.Accessories();
				this.SelectItem(KConfig.Instance.rollClothNum, false);
			}
			KConfig.Instance.startFreeCloth = false;
		}
		// Keeps the gem pack entries as KItemProduct. Entries that are not products become null
		// through the as cast.
		this._gemArr = new KItemProduct[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			this._gemArr[i] = (items[i] as KItemProduct);
		}
		// Builds IPArr, which GetCharaterSkills and BuyResponse read when they look up skill
		// products.
		this.SkillsOpen();
	}

	/// <summary>
	/// Sets the animator's sub-state parameter to a random whole number from 0 to 10, because the
	/// upper bound of the int Range is exclusive. It also records the start time and the length of
	/// the state now playing on layer 0, so Update can tell when to pick again.
	/// </summary>
	private void PlayAnim()
	{
		if (this.animator)
		{
			int num = UnityEngine.Random.Range(0, 11);
			this.animTS = Time.time;
			this.animator.SetFloat(KPlayer.subStateHash, (float)num);
			this.animInterval = this.animator.GetCurrentAnimatorStateInfo(0).length;
		}
	}

	private void Update()
	{
		// Copies the currency balances into the scrolling labels every frame, so a purchase shows
		// without an explicit refresh.
		this.gemLabel.text = KGameState.Stone;
		this.coinLabel.text = KGameState.Coin;
		// Replays only on the clothes tab, and only after animInterval seconds have passed since
		// animTS.
		if (!this.selectFlag && Time.time - this.animTS > this.animInterval)
		{
			this.PlayAnim();
		}
		// The guide check runs on the first Update after Start resets the flag, and is never
		// repeated.
		if (!this.bAlreadyDistinguishGuide)
		{
			if (KConfig.Instance.bNeedToShowGuideInEquipmentScene && !KConfig.Instance.bAlreadyShowLevel7Guide)
			{
				newPlayerGuideWidget.instance.showSeventhLevelGuidePhase2();
			}
			this.bAlreadyDistinguishGuide = true;
		}
	}

	private void OpenInfo()
	{
		// Slides the info panel up to infoMoveY in local space. This is the last step of the
		// CloseInfo → RefreshInfo → OpenInfo chain.
		iTween.MoveTo(this.info, iTween.Hash(new object[]
		{
			"y",
			this.infoMoveY,
			"time",
			this.infoMoveTime,
			"islocal",
			true
		}));
	}

	private void CloseInfo()
	{
		// Slides the info panel down to -infoMoveY. On completion it calls RefreshInfo, which
		// fills the texts from the current selectedIndex and slides the panel back in.
		iTween.MoveTo(this.info, iTween.Hash(new object[]
		{
			"y",
			-this.infoMoveY,
			"time",
			this.infoMoveTime,
			"islocal",
			true,
			"oncomplete",
			"RefreshInfo",
			"oncompletetarget",
			base.gameObject
		}));
	}

	private void OpenEquipment()
	{
		// Slides the equipment panel in with a spring ease. Reposition runs only after the slide,
		// so the grid layout and guide touch area use the final position.
		iTween.MoveTo(this.equipment, iTween.Hash(new object[]
		{
			"x",
			this.equipmentMoveX,
			"time",
			this.equipmentMoveTime,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.spring,
			"oncomplete",
			"Reposition",
			"oncompletetarget",
			base.gameObject
		}));
	}

	private void CloseEquipment()
	{
		// Slides the equipment panel out. RefreshEquipment is called by name on completion, which
		// is why a parameterless overload exists.
		iTween.MoveTo(this.equipment, iTween.Hash(new object[]
		{
			"x",
			-this.equipmentMoveX,
			"time",
			this.equipmentMoveTime,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.spring,
			"oncomplete",
			"RefreshEquipment",
			"oncompletetarget",
			base.gameObject
		}));
	}

	private void OpenUpgrade()
	{
		iTween.MoveTo(this.upgrade, iTween.Hash(new object[]
		{
			"x",
			this.equipmentMoveX,
			"time",
			this.equipmentMoveTime,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.spring,
			"oncomplete",
			string.Empty,
			"oncompletetarget",
			base.gameObject
		}));
	}

	private void CloseUpgrade()
	{
		// Slides the upgrade panel out. RefreshSkill runs on completion and reopens the panel only
		// while skillFlag is set.
		iTween.MoveTo(this.upgrade, iTween.Hash(new object[]
		{
			"x",
			-this.equipmentMoveX,
			"time",
			this.equipmentMoveTime,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.spring,
			"oncomplete",
			"RefreshSkill",
			"oncompletetarget",
			base.gameObject
		}));
	}

	/// <summary>
	/// Lays out the grid rows, then sizes the new-player guide's touch area around NGItem.
	/// </summary>
	public void Reposition()
	{
		this.equipmentGrid.GetComponent<UIGrid>().Reposition();
		newPlayerGuideWidget.instance.updateTheSizeOfTouchArea(this.NGItem);
	}

	/// <summary>
	/// Takes no arguments so iTween's oncomplete can call it by name.
	/// </summary>
	public void RefreshEquipment()
	{
		this.RefreshEquipment(false);
	}

	/// <summary>
	/// Rebuilds the grid for the current tab and player. The equipment panel slides in only outside
	/// skill mode.
	/// </summary>
	public void RefreshEquipment(bool flag)
	{
		if (!this.skillFlag)
		{
			this.OpenEquipment();
			this.titleLabel.text = KNickName.GetNickName(this.selectedPlayer) + "的衣柜";
		}
		// A pending lover-parachute prompt forces the accessories tab before the item list is
		// chosen.
		if (KConfig.Instance.bNeedToShowLoverParachute)
		{
			this.selectFlag = true;
			this.accessoriesBtn.depth = -10;
			this.clothesBtn.depth = -8;
		}
		if (this.selectFlag)
		{
			this.items = KItemManager.Instance.GetAccessorys();
		}
		else
		{
			this.items = KItemManager.Instance.GetClothesByPlayer(this.selectedPlayer);
		}
		// Names are cleared before Destroy because Unity destroys objects at the end of the frame.
		// The old rows would otherwise still answer the "row/index" Find lookups made later in
		// this call.
		foreach (Transform transform in this.equipmentGrid)
		{
			transform.gameObject.name = string.Empty;
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		// This is the row count: (n - 1) / 4 + 1. For example, 9 items give 3 rows, and the last
		// row gets 9 - 8 = 1 item. With 0 items, C# truncation gives one row whose four slots are
		// all hidden.
		int num = (this.items.Length - 1) / 4 + 1;
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject = TransformUtils.Instantiate(this.equipmentItem, this.equipmentGrid);
			if (i != num - 1)
			{
				this.RefreshItem(gameObject, i * 4, 4, flag);
			}
			else
			{
				this.RefreshItem(gameObject, i * 4, this.items.Length - i * 4, flag);
			}
		}
		// Selection is restored after the new rows exist, because CheckSelect and SelectItem find
		// slots by their new names.
		this.CheckSelect();
		this.Reposition();
		// VDayItemIndex was set by RefreshItem during this rebuild. The prompt flag is cleared
		// here so the forced selection happens once.
		if (KConfig.Instance.bNeedToShowLoverParachute)
		{
			this.SelectItem(this.VDayItemIndex, false);
			KConfig.Instance.bNeedToShowLoverParachute = false;
		}
	}

	/// <summary>
	/// Always reloads the skill data and rebuilds the preview model, but opens the upgrade panel
	/// only in skill mode.
	/// </summary>
	public void RefreshSkill()
	{
		if (this.skillFlag)
		{
			this.OpenUpgrade();
			this.titleLabel.text = KNickName.GetNickName(this.selectedPlayer) + "角色升级";
		}
		this.GetCharaterSkills(this.selectedPlayer);
		this.PlayerNameLabel.text = KNickName.GetNickName(this.selectedPlayer);
		this.CreateItemObj(false);
	}

	/// <summary>
	/// Fills one row prefab. The row is named by its row number, and each child slot, found by its
	/// prefab name "0" to "3", is renamed to its index in the item list. SelectItem later finds
	/// slots by the path "row/index". Slots at or past length are hidden.
	/// </summary>
	private void RefreshItem(GameObject ei, int start, int length, bool flag)
	{
		ei.name = string.Empty + start / 4;
		for (int i = 0; i < 4; i++)
		{
			GameObject gameObject = ei.transform.Find(string.Empty + i).gameObject;
			int num = start + i;
			gameObject.name = string.Empty + num;
			if (i >= length)
			{
				gameObject.SetActive(false);
			}
			else
			{
				if (KConfig.Instance.bNeedToShowLoverParachute && this.items[num].itemName == this.VDayItemName)
				{
					this.VDayItemIndex = num;
				}
				// Keeps the first "flybag1" slot for the new-player guide. The row was named at
				// the top of this method, so the Find path already resolves.
				if (this.NGItem == null && this.items[num].itemName == "flybag1")
				{
					this.NGItem = this.equipmentGrid.Find(string.Empty + num / 4 + "/" + num).gameObject;
				}
				gameObject.SetActive(true);
				UILabel component = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
				component.text = this.items[num].displayName;
				UISprite component2 = gameObject.transform.Find("Icon").GetComponent<UISprite>();
				component2.spriteName = this.items[num].iconName;
				component2.MakePixelPerfect();
				UISprite component3 = gameObject.transform.Find("Sprite").GetComponent<UISprite>();
				UILabel component4 = gameObject.transform.Find("PriceLabel").GetComponent<UILabel>();
				UILabel component5 = gameObject.transform.Find("discountLabel").GetComponent<UILabel>();
				UILabel component6 = gameObject.transform.Find("originalcostLabel").GetComponent<UILabel>();
				UISprite component7 = gameObject.transform.Find("discountSprite").GetComponent<UISprite>();
				UISprite component8 = gameObject.transform.Find("shadowSprite").GetComponent<UISprite>();
				UISprite component9 = gameObject.transform.Find("featherSprite").GetComponent<UISprite>();
				// The feather marker is always hidden, whatever the item's currency.
				component9.gameObject.SetActive(false);
				if (this.items[num].purchasable)
				{
					// A discount of exactly 1 means full price, so the discount badge,
					// original-price label and strike shadow are hidden.
					if (this.items[num].currentDiscount == 1f)
					{
						component5.gameObject.SetActive(false);
						component6.gameObject.SetActive(false);
						component9.gameObject.SetActive(false);
						component7.gameObject.SetActive(false);
						component8.gameObject.SetActive(false);
					}
					else
					{
						component5.gameObject.SetActive(true);
						component6.gameObject.SetActive(true);
						component7.gameObject.SetActive(true);
						component8.gameObject.SetActive(true);
						// The original price is the current cost divided by the discount, then
						// truncated. For example, cost 80 at discount 0.8 gives an original price
						// of 100 and a badge of 8 (discount × 10, rounded to one decimal place).
						int num2 = (int)(this.items[num].currentCost / this.items[num].currentDiscount);
						double num3 = Math.Round(this.items[num].currentDiscount * 10f, 1);
						component5.text = num3.ToString();
						component6.text = num2.ToString();
						// The strike shadow is made 7 units wider than the original-price label so
						// that it covers the text.
						component8.width = component6.width + 7;
					}
					component3.gameObject.SetActive(true);
					component4.gameObject.SetActive(true);
					component4.text = this.items[num].currentCost.ToString();
					switch (this.items[num].currentCurrency)
					{
					case KItemProduct.Currency.Coin:
						component3.spriteName = "coin";
						break;
					case KItemProduct.Currency.Gem:
						component3.spriteName = "gem";
						break;
					case KItemProduct.Currency.Feather:
						component3.spriteName = "feather";
						break;
					// Rmb items show the currentRmbCost string in place of the numeric cost.
					case KItemProduct.Currency.Rmb:
						component3.spriteName = "rmb";
						component4.text = this.items[num].currentRmbCost;
						break;
					}
				}
				else
				{
					component3.gameObject.SetActive(false);
					component4.gameObject.SetActive(false);
					component5.gameObject.SetActive(false);
					component6.gameObject.SetActive(false);
					component7.gameObject.SetActive(false);
					component8.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Selects the first item whose unUsed is false. If no item matches, nothing is selected and
	/// selectedIndex keeps its earlier value.
	/// </summary>
	private void CheckSelect()
	{
		for (int i = 0; i < this.items.Length; i++)
		{
			if (!this.items[i].unUsed)
			{
				this.SelectItem(i, false);
				return;
			}
		}
	}

	/// <summary>
	/// Scrolls the grid so the row holding index is in view. The target x is -(index / 4) ×
	/// cellWidth; for example, index 9 with cellWidth 200 gives -400.
	/// </summary>
	public void SwipeItem(int index)
	{
		UIGrid component = this.equipmentGrid.GetComponent<UIGrid>();
		SpringPanel component2 = this.equipmentGrid.parent.GetComponent<SpringPanel>();
		float num = (float)(index / 4) * -component.cellWidth;
		// When the last row holds a single item and index is in that row, the target moves back
		// half a cell. For example, 9 items, index 8 and cellWidth 200 give -400 + 100 = -300.
		if (index / 4 == (this.items.Length - 1) / 4 && this.items.Length % 4 == 1)
		{
			num += component.cellWidth * 0.5f;
		}
		Vector3 target = new Vector3(num, 0f, 0f);
		component2.target = target;
		component2.enabled = true;
	}

	public void SelectItem(int index, bool flag)
	{
		// CloseInfo starts before selectedIndex changes, but its RefreshInfo callback runs at
		// tween end, so the info panel shows the new selection.
		this.CloseInfo();
		this.selectedIndex = index;
		for (int i = 0; i < this.items.Length; i++)
		{
			int num = i / 4;
			// Rows not yet created or destroyed make Find return null, and those entries are
			// skipped.
			Transform transform = this.equipmentGrid.Find(string.Empty + num + "/" + i);
			if (transform != null)
			{
				GameObject gameObject = transform.Find("SelectedBorder").gameObject;
				GameObject gameObject2 = transform.Find("OKSprite").gameObject;
				if (i == index)
				{
					gameObject.SetActive(true);
					// The OK mark appears only on the selected entry, and only when it is owned
					// (not purchasable) and unlocked.
					if (!this.items[i].purchasable && this.items[i].unLocked)
					{
						gameObject2.SetActive(true);
					}
					else
					{
						gameObject2.SetActive(false);
					}
				}
				else
				{
					gameObject2.SetActive(false);
					gameObject.SetActive(false);
				}
			}
		}
		if (KConfig.Instance.freeClothName == this.items[this.selectedIndex].displayName && KConfig.Instance.onTryonCloth)
		{
			this.tap.SetActive(true);
		}
		else
		{
			this.tap.SetActive(false);
		}
		// featherCount changes only when a feather-priced item is selected; other items leave the
		// earlier value.
		if (this.items[this.selectedIndex].currentCurrency == KItemProduct.Currency.Feather)
		{
			this.featherCount = (int)this.items[this.selectedIndex].currentCost;
		}
		this.getFeather.SetActive(false);
		if (this.items[this.selectedIndex].purchasable)
		{
			this.currencySprite.gameObject.SetActive(true);
			this.priceLabel.gameObject.SetActive(true);
			this.playLabel.SetActive(false);
			this.priceLabel.text = this.items[this.selectedIndex].currentCost.ToString();
			switch (this.items[this.selectedIndex].currentCurrency)
			{
			case KItemProduct.Currency.Coin:
				this.currencySprite.spriteName = "coin";
				break;
			case KItemProduct.Currency.Gem:
				this.currencySprite.spriteName = "gem";
				break;
			case KItemProduct.Currency.Feather:
				this.currencySprite.spriteName = "feather";
				break;
			case KItemProduct.Currency.Rmb:
				this.currencySprite.gameObject.SetActive(false);
				this.priceLabel.text = this.items[this.selectedIndex].currentRmbCost;
				break;
			}
		}
		else
		{
			this.currencySprite.gameObject.SetActive(false);
			this.priceLabel.gameObject.SetActive(false);
			this.playLabel.SetActive(true);
			// Selecting an owned, unlocked entry equips it at once through UseItem, before any
			// Play press.
			if (this.items[this.selectedIndex].unLocked)
			{
				this.items[this.selectedIndex].UseItem();
				this.playLabel.GetComponent<UILabel>().text = "登场";
			}
			else
			{
				this.playLabel.GetComponent<UILabel>().text = "开奥特蛋";
			}
		}
		// The preview is rebuilt last; flag picks the purchase effect over the select effect.
		this.CreateItemObj(flag);
		this.Reposition();
	}

	public void RefreshInfo()
	{
		this.nameLabel.text = this.items[this.selectedIndex].displayName;
		if (!this.selectFlag)
		{
			// The as casts require clothes-tab entries to be KItemClothes and accessory entries to
			// be KItemParaglider. Any other type gives null and the description read throws.
			this.propertyLabel.text = (this.items[this.selectedIndex] as KItemClothes).clothesDescription;
		}
		else
		{
			this.propertyLabel.text = (this.items[this.selectedIndex] as KItemParaglider).paragliderDescription;
		}
		this.infoLabel.text = this.items[this.selectedIndex].description;
		this.OpenInfo();
	}

	/// <summary>
	/// Destroys the previous preview and shows the selected item's suitGameObj in its place, drawn
	/// at render queue 1900. The animator is reassigned only on the clothes tab.
	/// </summary>
	private void CreateItemObj(bool flag)
	{
		if (this.itemModel != null)
		{
			UnityEngine.Object.Destroy(this.itemModel);
		}
		if (!this.selectFlag)
		{
			this.itemModel = (this.items[this.selectedIndex] as KItemClothes).suitGameObj;
		}
		else
		{
			this.itemModel = (this.items[this.selectedIndex] as KItemParaglider).suitGameObj;
		}
		NGUIUtils.SetRenderQ(this.itemModel, 1900);
		if (!this.selectFlag)
		{
			this.animator = this.itemModel.GetComponentInChildren<Animator>();
		}
		this.itemModel.transform.parent = this.itemAnchor;
		// This single model is raised 110 local units above the anchor; every other model sits at
		// the anchor origin.
		if (this.itemModel.name == "angelWingModel(Clone)")
		{
			Vector3 localPosition = Vector3.zero;
			localPosition.y += 110f;
			this.itemModel.transform.localPosition = localPosition;
		}
		else
		{
			this.itemModel.transform.localPosition = Vector3.zero;
		}
		this.itemModel.transform.localRotation = Quaternion.identity;
		if (!this.selectFlag)
		{
			this.itemModel.transform.localScale = this.playerScale;
		}
		else
		{
			// Accessories are shown at half the player scale.
			this.itemModel.transform.localScale = this.playerScale * 0.5f;
		}
		// Resetting the anchor to a 60° yaw restarts the turntable from the same angle on every
		// selection.
		this.itemAnchor.localRotation = Quaternion.Euler(new Vector3(0f, 60f, 0f));
		GameObject gameObject = null;
		if (flag)
		{
			gameObject = TransformUtils.Instantiate(this.buyFX, this.itemAnchor);
		}
		else
		{
			gameObject = TransformUtils.Instantiate(this.selectFX, this.itemAnchor);
		}
		// The effect is created under the anchor to take its position, then unparented with
		// rotation reset, so it does not spin with the preview.
		gameObject.transform.rotation = Quaternion.identity;
		gameObject.transform.parent = null;
	}

	/// <summary>
	/// Handles a purchase result. A successful purchase of any listed grid item equips the selected
	/// entry and rebuilds the grid with the buy effect. A successful purchase of a skill product
	/// reloads the skill panel and closes the buy notice. When _isGetCloth is set, it also grants
	/// and announces the character's bonus "_2" clothes.
	/// </summary>
	private void BuyResponse(KItemProduct ip, bool flag, string info)
	{
		if (this.items != null && this.items.Length > 0)
		{
			foreach (KItemProduct kitemProduct in this.items)
			{
				if (kitemProduct.itemName == ip.itemName && flag)
				{
					this.items[this.selectedIndex].UseItem();
					this.RefreshEquipment(true);
				}
			}
		}
		if (this.IPArr != null && this.IPArr.Length > 0)
		{
			foreach (KItemProduct kitemProduct2 in this.IPArr)
			{
				if (kitemProduct2.itemName == ip.itemName && flag)
				{
					this.GetCharaterSkills(this.selectedPlayer);
					if (BuyNoticeWidget.instance.widget.activeSelf)
					{
						BuyNoticeWidget.instance.CloseSelf();
					}
					if (this.tempClothesProduct != null && !this.tempClothesProduct.purchased && this._isGetCloth)
					{
						this.tempClothesProduct.Buy();
					}
					if (this._isGetCloth && this.tempClothesProduct != null)
					{
						string stringContent = "恭喜你获得" + this.tempClothesProduct.displayName + "精品时装";
						AnnouncementWidget.instance.GetClothesNotice(stringContent, "好的", this.tempClothesProduct.itemName, this.aboutName, this.skillDescription);
					}
				}
			}
		}
	}

	private void SkillsOpen()
	{
		// Caches the characterSkill group. IPArr keeps the same order, with null where an entry is
		// not a KItemProduct.
		this.IArr = KItemManager.Instance.GetItemGroup("characterSkill").items;
		this.IPArr = new KItemProduct[this.IArr.Length];
		for (int i = 0; i < this.IArr.Length; i++)
		{
			this.IPArr[i] = (this.IArr[i] as KItemProduct);
		}
	}

	/// <summary>
	/// Writes the max-level price. Coin and gem prices of 10000 or more are shown in units of ten
	/// thousand with a "w" suffix, rounded by Math.Round, which rounds halves to even. For example,
	/// 25000 → 2.5 → "2w", and 35000 → "4w". Rmb prices get a currency suffix.
	/// </summary>
	private void GetMaxData(KItemProduct pro)
	{
		this.maxSkillClassSprite.gameObject.SetActive(true);
		this.maxSkillClassLabel.gameObject.SetActive(true);
		double num = 0.0;
		switch (pro.currentCurrency)
		{
		case KItemProduct.Currency.Coin:
			this.maxSkillClassSprite.spriteName = "coin";
			num = pro.currentCost;
			if (num >= 10000.0)
			{
				num /= 10000.0;
				num = Math.Round(num, 0);
				this.maxSkillClassLabel.text = num.ToString() + "w";
			}
			else
			{
				this.maxSkillClassLabel.text = num.ToString();
			}
			break;
		case KItemProduct.Currency.Gem:
			this.maxSkillClassSprite.spriteName = "gem";
			num = pro.currentCost;
			if (num >= 10000.0)
			{
				num /= 10000.0;
				num = Math.Round(num, 0);
				this.maxSkillClassLabel.text = num.ToString() + "w";
			}
			else
			{
				this.maxSkillClassLabel.text = num.ToString();
			}
			break;
		case KItemProduct.Currency.Rmb:
			this.maxSkillClassSprite.spriteName = "rmb";
			num = pro.currentCost;
			this.maxSkillClassLabel.text = num.ToString() + "元";
			break;
		}
	}

	/// <summary>
	/// The next-level price is cost × discount and is written to both the activate and upgrade
	/// labels, using the same "w" abbreviation for all three currencies. For example, 12000 × 0.5 =
	/// 6000 is shown in full. The full-level price uses the product's currentCost without
	/// abbreviation.
	/// </summary>
	private void GetBuyData(KItemProduct.paymentInfo pay, KItemProduct pro)
	{
		double num = 0.0;
		switch (pay.currency)
		{
		case KItemProduct.Currency.Coin:
			this.activeSkillCostSprite.spriteName = "coin";
			this.upgradeSkillSprite.spriteName = "coin";
			num = pay.cost * pay.discount;
			if (num >= 10000.0)
			{
				num /= 10000.0;
				num = Math.Round(num, 0);
				this.activiveSkillPriceLabel.text = num.ToString() + "w";
				this.upgradeSkillPriceLabel.text = num.ToString() + "w";
			}
			else
			{
				this.activiveSkillPriceLabel.text = num.ToString();
				this.upgradeSkillPriceLabel.text = num.ToString();
			}
			break;
		case KItemProduct.Currency.Gem:
			this.activeSkillCostSprite.spriteName = "gem";
			this.upgradeSkillSprite.spriteName = "gem";
			num = pay.cost * pay.discount;
			if (num >= 10000.0)
			{
				num /= 10000.0;
				num = Math.Round(num, 0);
				this.activiveSkillPriceLabel.text = num.ToString() + "w";
				this.upgradeSkillPriceLabel.text = num.ToString() + "w";
			}
			else
			{
				this.activiveSkillPriceLabel.text = num.ToString();
				this.upgradeSkillPriceLabel.text = num.ToString();
			}
			break;
		case KItemProduct.Currency.Rmb:
			this.activeSkillCostSprite.spriteName = "rmb";
			this.upgradeSkillSprite.spriteName = "rmb";
			num = pay.cost * pay.discount;
			if (num >= 10000.0)
			{
				num /= 10000.0;
				num = Math.Round(num, 0);
				this.activiveSkillPriceLabel.text = num.ToString() + "w";
				this.upgradeSkillPriceLabel.text = num.ToString() + "w";
			}
			else
			{
				this.activiveSkillPriceLabel.text = num.ToString();
				this.upgradeSkillPriceLabel.text = num.ToString();
			}
			break;
		}
		switch (pro.currentCurrency)
		{
		case KItemProduct.Currency.Coin:
			this.buyFullPriceLabel.text = pro.currentCost.ToString();
			this.buyFullSprite.spriteName = "coin";
			break;
		case KItemProduct.Currency.Gem:
			this.buyFullPriceLabel.text = pro.currentCost.ToString();
			this.buyFullSprite.spriteName = "gem";
			break;
		case KItemProduct.Currency.Rmb:
			this.buyFullPriceLabel.text = pro.currentCost.ToString() + "元";
			this.buyFullSprite.spriteName = "rmb";
			break;
		}
	}

	/// <summary>
	/// Buys the product's full level in one purchase. After each request it refreshes
	/// InfiniteHealth if that object exists.
	/// </summary>
	private void BuyFull(KItemProduct pro)
	{
		switch (pro.currentCurrency)
		{
		case KItemProduct.Currency.Coin:
			if (KGameState.Coin < pro.currentCost)
			{
				BuyCoinWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyProduct(pro);
				if (InfiniteHealth.instance)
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
				if (InfiniteHealth.instance)
				{
					InfiniteHealth.instance.reFreshPropsState();
				}
			}
			break;
		case KItemProduct.Currency.Rmb:
			KItemManager.Instance.BuyProduct(pro);
			if (InfiniteHealth.instance)
			{
				InfiniteHealth.instance.reFreshPropsState();
			}
			break;
		}
	}

	/// <summary>
	/// _isGetCloth is set before buying because BuyResponse reads it to decide whether to grant the
	/// bonus clothes. payInfo and product must already be filled by GetCharaterSkills.
	/// </summary>
	public void Motivate()
	{
		this._isGetCloth = true;
		this.Buy(this.payInfo, this.product);
	}

	public void Upgrade()
	{
		this._isGetCloth = false;
		this.Buy(this.payInfo, this.product);
	}

	public void GetFullClass()
	{
		this._isGetCloth = false;
		this.BuyFull(this.product);
	}

	public void GetFullGetCloth()
	{
		this._isGetCloth = true;
		this.BuyFull(this.product);
	}

	/// <summary>
	/// Buys one level: the balance is checked against the discounted level price, and
	/// BuyLevelProduct is used instead of BuyProduct.
	/// </summary>
	private void Buy(KItemProduct.paymentInfo pay, KItemProduct pro)
	{
		switch (pay.currency)
		{
		case KItemProduct.Currency.Coin:
			if ((double)KGameState.Coin < pay.cost * pay.discount)
			{
				BuyCoinWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyLevelProduct(pro);
				if (InfiniteHealth.instance)
				{
					InfiniteHealth.instance.reFreshPropsState();
				}
			}
			break;
		case KItemProduct.Currency.Gem:
			if ((double)KGameState.Stone < pay.cost * pay.discount)
			{
				GemTipWidget.instance.Open();
			}
			else
			{
				KItemManager.Instance.BuyLevelProduct(pro);
				if (InfiniteHealth.instance)
				{
					InfiniteHealth.instance.reFreshPropsState();
				}
			}
			break;
		case KItemProduct.Currency.Rmb:
			KItemManager.Instance.BuyLevelProduct(pro);
			if (InfiniteHealth.instance)
			{
				InfiniteHealth.instance.reFreshPropsState();
			}
			break;
		}
	}

	/// <summary>
	/// Finds the skill product whose itemName equals the player key; if several match, the last one
	/// wins. Level L's info sits at levelSkill[L - 1], so levelSkill[skillClass] describes the next
	/// level and GetPaymentInfoByLevel(skillClass + 1) prices it.
	/// </summary>
	private void GetCharaterSkills(string player)
	{
		for (int i = 0; i < this.IPArr.Length; i++)
		{
			if (this.IPArr[i].itemName == player)
			{
				this.product = this.IPArr[i];
			}
		}
		if (this.product != null)
		{
			this.skillClass = this.product.currentItemLevel;
			this.levelSkill = this.product.itemLevels;
			// Level 0 shows the locked view. The bonus clothes icon, for example "cindy_2",
			// appears only while that clothes product is unpurchased.
			if (this.skillClass == 0)
			{
				this.lockSkillSprite.SetActive(true);
				this.buyObj.SetActive(false);
				KItem[] items = KItemManager.Instance.GetItemGroup("clothes").items;
				this._clothes = new KItemProduct[items.Length];
				for (int j = 0; j < items.Length; j++)
				{
					this._clothes[j] = (items[j] as KItemProduct);
				}
				string itemName = player + "_2";
				this.tempClothesProduct = null;
				for (int k = 0; k < this._clothes.Length; k++)
				{
					if (this._clothes[k].itemName == itemName)
					{
						this.tempClothesProduct = this._clothes[k];
					}
				}
				if (this.tempClothesProduct != null && !this.tempClothesProduct.purchased)
				{
					this.PlayerClothesIcon.spriteName = itemName;
					this.PlayerClothesIcon.gameObject.SetActive(true);
				}
				else
				{
					this.PlayerClothesIcon.gameObject.SetActive(false);
				}
				this.skillNameLabel.text = string.Empty;
				this.skillSprite.spriteName = "lock";
				this.skillSprite.MakePixelPerfect();
				for (int l = 0; l < this.skillLabel.Length; l++)
				{
					this.skillLabel[l].text = string.Empty;
				}
				for (int m = 0; m < this.skillClassSprite.Length; m++)
				{
					this.skillClassSprite[m].spriteName = "unupgradeBg";
				}
				this.skillClassLabel.text = "等级." + this.skillClass.ToString();
				this.skillNameLabel.text = this.levelSkill[this.skillClass].levelDescription;
				for (int n = 0; n < this.levelSkill[this.skillClass].levelSkillInfo.Length; n++)
				{
					if (this.levelSkill[this.skillClass].levelSkillInfo[n].skillName.ToString() == string.Empty)
					{
						print("levelSkill[skillClass].levelSkillInfo[i].skillName is empty" + n + this.selectedPlayer);
					}
					else
					{
						// Only the text before '+' is shown as the skill name.
						string[] array = this.levelSkill[this.skillClass].levelSkillInfo[n].skillName.ToString().Split(new char[]
						{
							'+'
						});
						this.skillLabel[n].text = array[0].ToString();
					}
				}
				this.payInfo = this.product.GetPaymentInfoByLevel(this.skillClass + 1);
			}
			else
			{
				this.lockSkillSprite.SetActive(false);
				if (this.selectedPlayer != string.Empty)
				{
					this.GetPlayerSkillIcon(this.selectedPlayer);
				}
				if (KConfig.selectCharactor)
				{
					KConfig.selectCharactor = false;
				}
				this.skillNameLabel.text = this.levelSkill[this.skillClass - 1].levelDescription;
				for (int num = 0; num < this.skillClass; num++)
				{
					this.skillClassSprite[num].spriteName = "upgradeBg";
				}
				for (int num2 = this.skillClass; num2 < this.skillClassSprite.Length; num2++)
				{
					this.skillClassSprite[num2].spriteName = "unupgradeBg";
				}
				// When skillClass equals the number of levels, the character is maxed and the buy
				// controls are hidden.
				if (this.skillClass == this.levelSkill.Length)
				{
					this.buyObj.SetActive(false);
					this.skillClassLabel.text = "等级.满级";
				}
				else
				{
					this.buyObj.SetActive(true);
					this.payInfo = this.product.GetPaymentInfoByLevel(this.skillClass + 1);
					this.skillClassLabel.text = "等级." + this.skillClass.ToString();
					this.skillNextClassLabel.text = "等级." + (this.skillClass + 1).ToString();
					for (int num3 = 0; num3 < this.nextSkillLabel.Length; num3++)
					{
						this.nextSkillLabel[num3].text = string.Empty;
					}
					// Each next-level entry must contain '+'. When splitting leaves the first part
					// as long as the whole name, there is none, so only a log line is written.
					// Slots 0, 1 and 2 get fixed label prefixes followed by the text after '+'.
					for (int num4 = 0; num4 < this.levelSkill[this.skillClass].levelSkillInfo.Length; num4++)
					{
						string[] array2 = this.levelSkill[this.skillClass].levelSkillInfo[num4].skillName.ToString().Split(new char[]
						{
							'+'
						});
						if (array2[0].Length == this.levelSkill[this.skillClass].levelSkillInfo[num4].skillName.Length)
						{
							print("error:skillNext levelSkillInfo skillName empty(+) " + this.selectedPlayer);
						}
						else
						{
							if (num4 == 0)
							{
								this.nextSkillLabel[num4].text = "效果+" + array2[1];
							}
							if (num4 == 1)
							{
								this.nextSkillLabel[num4].text = "得分+" + array2[1];
							}
							if (num4 == 2)
							{
								this.nextSkillLabel[num4].text = "生命+" + array2[1];
							}
						}
					}
					// Fills the max-level labels from the last level's entries, using the same '+'
					// split.
					for (int num5 = 0; num5 < this.levelSkill[this.levelSkill.Length - 1].levelSkillInfo.Length; num5++)
					{
						string[] array3 = this.levelSkill[this.levelSkill.Length - 1].levelSkillInfo[num5].skillName.ToString().Split(new char[]
						{
							'+'
						});
						if (array3[0].Length == this.levelSkill[this.levelSkill.Length - 1].levelSkillInfo[num5].skillName.Length)
						{
							print("error:skillMax levelSkillInfo skillName empty(+) " + this.selectedPlayer);
						}
						else
						{
							if (num5 == 0)
							{
								this.maxSkillLabel[num5].text = "效果+" + array3[1];
							}
							if (num5 == 1)
							{
								this.maxSkillLabel[num5].text = "得分+" + array3[1];
							}
							if (num5 == 2)
							{
								this.maxSkillLabel[num5].text = "生命+" + array3[1];
							}
						}
					}
				}
				for (int num6 = 0; num6 < this.skillLabel.Length; num6++)
				{
					this.skillLabel[num6].text = string.Empty;
				}
				// Current-level skills come from levelSkill[skillClass - 1] and are shown with
				// their full names, '+' part included.
				for (int num7 = 0; num7 < this.levelSkill[this.skillClass - 1].levelSkillInfo.Length; num7++)
				{
					this.skillLabel[num7].text = this.levelSkill[this.skillClass - 1].levelSkillInfo[num7].skillName.ToString();
				}
			}
		}
		// Price widgets are written whenever a payInfo exists and max-level widgets whenever a
		// product exists, in both the locked and unlocked views.
		if (this.payInfo != null)
		{
			this.GetBuyData(this.payInfo, this.product);
		}
		if (this.product != null)
		{
			this.GetMaxData(this.product);
		}
	}

	/// <summary>
	/// Maps a player key to its skill icon sprite. Keys not listed leave the sprite as it was.
	/// </summary>
	private void GetPlayerSkillIcon(string playerName)
	{
		switch (playerName)
		{
		case "kimi":
			this.skillSprite.spriteName = "skillKIMI";
			this.skillSprite.MakePixelPerfect();
			break;
		case "linzhiying":
			this.skillSprite.spriteName = "skillLinZhiYing";
			this.skillSprite.MakePixelPerfect();
			break;
		case "cindy":
			this.skillSprite.spriteName = "skillCindy";
			this.skillSprite.MakePixelPerfect();
			break;
		case "tianliang":
			this.skillSprite.spriteName = "skillTianLiang";
			this.skillSprite.MakePixelPerfect();
			break;
		case "shitou":
			this.skillSprite.spriteName = "skillShiTou";
			this.skillSprite.MakePixelPerfect();
			break;
		case "guotao":
			this.skillSprite.spriteName = "skillGuoTao";
			this.skillSprite.MakePixelPerfect();
			break;
		case "wangshiling":
			this.skillSprite.spriteName = "skillAnJiLa";
			this.skillSprite.MakePixelPerfect();
			break;
		case "wangyuelun":
			this.skillSprite.spriteName = "skillWangYueLun";
			this.skillSprite.MakePixelPerfect();
			break;
		case "tiantian":
			this.skillSprite.spriteName = "skillTianTian";
			this.skillSprite.MakePixelPerfect();
			break;
		case "zhangliang":
			this.skillSprite.spriteName = "skillZhangLiang";
			this.skillSprite.MakePixelPerfect();
			break;
		}
	}

	public static string GemGroup = "gemPack";

	public string selectedPlayer;

	public UISprite accessoriesBtn;

	public UISprite clothesBtn;

	public UILabel infoLabel;

	public UILabel propertyLabel;

	public UILabel nameLabel;

	public UILabel titleLabel;

	public GameObject playLabel;

	public UISprite currencySprite;

	public UILabel priceLabel;

	public Transform itemAnchor;

	public GameObject info;

	public GameObject equipment;

	public Vector3 playerScale;

	public ScrollIntLabel coinLabel;

	public ScrollIntLabel gemLabel;

	public GameObject getFeather;

	public GameObject buyFX;

	public GameObject selectFX;

	public Transform equipmentGrid;

	public GameObject equipmentItem;

	public GameObject helpButton;

	public GameObject tapF;

	private GameObject tap;

	public float playerRotateSpeed;

	public float infoMoveY;

	public float infoMoveTime;

	public float equipmentMoveX;

	public float equipmentMoveTime;

	public GameObject upgrade;

	public GameObject NGItem;

	public string VDayItemName;

	private int VDayItemIndex;

	private Animator animator;

	private float animInterval;

	private float animTS;

	/// <summary>
	/// The current tab's entries in display order; selectedIndex and the slot names index into this
	/// array.
	/// </summary>
	private KItemProduct[] items;

	/// <summary>
	/// True while the accessories tab is shown; it also turns off preview spin and idle animations.
	/// </summary>
	private bool selectFlag;

	/// <summary>
	/// True while the upgrade panel is shown instead of the equipment panel.
	/// </summary>
	private bool skillFlag;

	private GameObject itemModel;

	private int selectedIndex;

	private KItemProduct[] _gemArr;

	private UILabel changeLabel;

	private KItem[] IArr;

	/// <summary>
	/// Skill products read from the characterSkill group in Start; SetPlayer-driven refreshes
	/// depend on it.
	/// </summary>
	private KItemProduct[] IPArr;

	private GameObject buyObj;

	public UILabel[] skillLabel;

	public UILabel[] nextSkillLabel;

	public UILabel[] maxSkillLabel;

	private UISprite maxSkillClassSprite;

	private UILabel maxSkillClassLabel;

	private UISprite activeSkillCostSprite;

	private UISprite upgradeSkillSprite;

	private UILabel activiveSkillPriceLabel;

	private UILabel upgradeSkillPriceLabel;

	private UILabel buyFullPriceLabel;

	private UISprite buyFullSprite;

	private GameObject lockSkillSprite;

	private UISprite PlayerClothesIcon;

	public UILabel skillNameLabel;

	public UISprite skillSprite;

	public UILabel skillClassLabel;

	public UILabel skillNextClassLabel;

	public UISprite[] skillClassSprite;

	public UILabel PlayerNameLabel;

	private KItemProduct.LevelInfo[] levelSkill;

	private KItemProduct product;

	private KItemProduct.paymentInfo payInfo;

	private KItemProduct tempClothesProduct;

	/// <summary>
	/// Set by the skill purchase entry points and read in BuyResponse to grant the bonus clothes.
	/// </summary>
	private bool _isGetCloth;

	private int skillClass;

	private KItemProduct[] _clothes;

	private int featherCount;

	public Transform tempT;

	private bool bAlreadyDistinguishGuide;

	private string aboutName = string.Empty;

	private string skillDescription = string.Empty;

}
