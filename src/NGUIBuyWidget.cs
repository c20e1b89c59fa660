using UnityEngine;
using System;

/// <summary>
/// Shop window base: fills the item and gem lists and checks coin or gem balance before a purchase.
/// </summary>
public class NGUIBuyWidget : NGUIWidget {
	public string itemGroup;
	public KItem[] IArr;
	public KItemProduct[] IPArr;
	private KItemProduct[] _gemArr;
	public static string GemGroup = "gemPack";

	/// <summary>
	/// 初始化商店数据
	/// </summary>
	public virtual void Init() {
		// With a group name the items come from that group; without one, IArr set in the inspector
		// is used. Either way IArr is cast item by item into IPArr, and any entry
		// that is not a KItemProduct becomes null.
		if(itemGroup != string.Empty) {
			IArr = KItemManager.Instance.GetItemGroup(itemGroup).items;
		}
		IPArr = new KItemProduct[IArr.Length];
		for(int i = 0; i < IArr.Length; i++) {
			IPArr[i] = IArr[i] as KItemProduct;
		}
		KItem[] allGems = KItemManager.Instance.GetItemGroup(NGUIBuyWidget.GemGroup).items;
		_gemArr = new KItemProduct[allGems.Length];
		for(int i = 0;i< allGems.Length; i++) {
			_gemArr[i] = allGems[i] as KItemProduct;
		}
		
		// On every version except ios, ios91 and wp8 the last gem pack is left out; with an empty
		// gem group the length here would be -1 and the allocation would throw.
		if(KConfig.Instance.version != KConfig.versionEnum.ios && KConfig.Instance.version != KConfig.versionEnum.ios91 && KConfig.Instance.version != KConfig.versionEnum.wp8) {
			_gemArr = new KItemProduct[allGems.Length-1];
			for(int i = 0;i< allGems.Length-1; i++) {
				_gemArr[i] = allGems[i] as KItemProduct;
			}
		}
	}

	/// <summary>
	/// 购买返回事件
	/// </summary>
	public virtual void BuyResponse(KItemProduct ip, bool flag, string info) {
		if(IPArr != null && IPArr.Length > 0) {
			for(int i = 0; i < IPArr.Length; i++) {
				// Any index whose itemName matches calls BuySuccess, so duplicate names trigger it
				// more than once; a failed purchase calls nothing.
				if(IPArr[i].itemName == ip.itemName && flag) {
					BuySuccess(i);
				}
			}
		}
	}

	/// <summary>
	/// 购买成功事件
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public virtual void BuySuccess(int index) {
		
	}
	
	/// <summary>
	/// 购买通用方法
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void Buy(int index) {
		Buy(index, this.IPArr);		
	}

	public void Buy(int index, KItemProduct[] itemArr) {
		// Coin and gem purchases open a top-up window when the balance is short; Rmb purchases go
		// straight to BuyProduct.
		switch(itemArr[index].currentCurrency) {
			case KItemProduct.Currency.Coin:{
				if(KGameState.Coin < itemArr[index].currentCost) {
					BuyCoinWidget.instance.Open();
				}else {
					KItemManager.Instance.BuyProduct(itemArr[index]);
				}
			}break;
			case KItemProduct.Currency.Gem:{
				if(KGameState.Stone < itemArr[index].currentCost) {
					GemTipWidget.instance.Open();
				}else {
					KItemManager.Instance.BuyProduct(itemArr[index]);
				}
			}break;
			case KItemProduct.Currency.Rmb:{
				KItemManager.Instance.BuyProduct(itemArr[index]);
			}break;
		}
	}

	/// <summary>
	/// 通过类型购买宠物
	/// </summary>
	/// <param name='product'>
	/// Product.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void BuyPetByType(KItemProduct product, KItemPet.BuyPetType type) {
		if(product == null || type == KItemPet.BuyPetType.None) {
			return;
		}
		switch(type) {
			case KItemPet.BuyPetType.Unlock:{
				KItemManager.Instance.BuyLevelProduct(product);
			}break;
			case KItemPet.BuyPetType.BuyLevel:{
				KItemManager.Instance.BuyPetLevelProduct(product);
			}break;
			case KItemPet.BuyPetType.BuyFullLevel:{
				KItemManager.Instance.BuyPetFullLevelProduct(product);
			}break;
			case KItemPet.BuyPetType.BuyEvolution:{//达到最大等级及升级条件购买宠物时使用
				KItemManager.Instance.BuyLevelProduct(product);
			}break;
		}
	}
	
	/// <summary>
	/// 通过支付宠物
	/// </summary>
	/// <param name='product'>
	/// Product.
	/// </param>
	/// <param name='info'>
	/// Info.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void BuyPet(KItemProduct product,KItemProduct.paymentInfo info, KItemPet.BuyPetType type) {
		// A null product or info, or type None, does nothing.
		if(product == null || info == null || type == KItemPet.BuyPetType.None) {
			return;
		}
		switch(info.currency) { //设置完不要直接购买，提示弹出工资Widget
			case KItemProduct.Currency.Coin:{ 
				// The cost is compared after the discount, for example cost 100 and discount 0.8
				// need 80 coins.
				if(KGameState.Coin < info.cost * info.discount) {
					BuyCoinWidget.instance.Open();
				}else {
					BuyPetByType(product, type);
				}
			}break;
			case KItemProduct.Currency.Gem:{
				if(KGameState.Stone < info.cost * info.discount) {
					GemTipWidget.instance.Open();
				}else {
					BuyPetByType(product, type);
				}
			}break;
			case KItemProduct.Currency.Rmb:{
				BuyPetByType(product, type);;
			}break;
		}
	}
}
