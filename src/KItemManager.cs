/*
 * Keeps the shop's catalog of items in named groups and runs every purchase against it. OnEnable
 * calls Load, which loads each group's items and flattens them into one product list. The lookup
 * methods search that list by name, id or prop id. Each Buy method picks a payment record and
 * either deducts in-game currency at once or hands a real-money payment to the platform. Every
 * purchase ends in a Finish method, which on success applies the item, reloads all products and
 * saves state, and always raises OnBuyProductResponse. Real-money results come back later through
 * the OnPurchase callbacks, which find the product by its payment id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KItemManager : MonoBehaviour
{
	/// <summary>
	/// Static event raised when a purchase attempt finishes, with the product, whether it
	/// succeeded, and a message: the failure reason, or for a level purchase the new level number
	/// as text.
	/// </summary>
	public static Action<KItemProduct, bool ,string> OnBuyProductResponse;

	/// <summary>
	/// Serializable group of items; its Load loads each item in array order.
	/// </summary>
	[System.Serializable]
	public class ItemGroup
	{
		/// <summary>
		/// The key GetItemGroup matches, such as "clothes", "pet", "ultraEgg" or "accessory".
		/// </summary>
		public string groupName;
		public string displayName;
		public KItem[] items;

		public void Load()
		{
			foreach(KItem item in items)
			{
				item.Load();
			}
		}
	}

	/// <summary>
	/// Assigned in Awake and used to reach the last awakened manager.
	/// </summary>
	static public KItemManager Instance;

	public ItemGroup[] itemGroups;

	private bool _billingSupported;
	/// <summary>
	/// Filled by Load from every group, then searched by the lookup methods; Reload reloads each
	/// entry.
	/// </summary>
	private List<KItemProduct> _products = new List<KItemProduct>();

	/// <summary>
	/// The loop variable is typed KItemProduct, so each group item is cast, and an item that is not
	/// a KItemProduct throws InvalidCastException.
	/// </summary>
	public void Load()
	{
		foreach(ItemGroup group in itemGroups)
		{
			group.Load();

			foreach(KItemProduct item in group.items)
			{
				_products.Add(item);
			}
		}
	}

	/// <summary>
	/// The Finish methods call this after a purchase so that every product loads the changed state
	/// again.
	/// </summary>
	public void Reload()
	{
		foreach(var v in _products)
		{
			v.Load();
		}
	}

	/// <summary>
	/// Both levels are 1-based: item level 2 with pet level 3 reads itemLevels[1].petlevelInfo[2]
	/// and takes its first skill's value. Returns 0 when no pet has that name.
	/// </summary>
	public float GetPetSkillValue(string itemName)
	{
		float v = 0;

		var p = System.Array.Find<KItemPet>(GetPets(), (KItemPet g)=>{return g.itemName == itemName;});
		if(p)
		{
			v = p.itemLevels[p.currentItemLevel - 1].petlevelInfo[p.currentPetLevel - 1].petlevelskillInfo[0].skillValue;
		}

		return v;
	}

	public ItemGroup GetItemGroup(string groupName)
	{
		return Array.Find<ItemGroup>(itemGroups, (ItemGroup g)=>{return g.groupName == groupName;});
	}

	/// <summary>
	/// Keeps clothes whose playerName matches and sorts them by suitNumber in descending order, so
	/// suits 3, 1, 2 come back as 3, 2, 1. Returns null when there is no "clothes" group.
	/// </summary>
	public KItemClothes[] GetClothesByPlayer(string playerName)
	{
		ItemGroup group = GetItemGroup("clothes");
		if(group != null)
		{
			List<KItemClothes> items = new List<KItemClothes>();

			foreach(KItem item in group.items)
			{
				KItemClothes clothes = item as KItemClothes;
				if(clothes.playerName == playerName)
				{
					items.Add(clothes);
				}
			}

			items.Sort(delegate(KItemClothes x, KItemClothes y) { return y.suitNumber.CompareTo(x.suitNumber); });

			return items.ToArray();
		}
		return null;
	}

	/// <summary>
	/// The array is as long as the pet group, and any item that is not a KItemPet becomes a null
	/// entry through the as cast. Returns null when there is no "pet" group.
	/// </summary>
	public KItemPet[] GetPets()
	{
		ItemGroup group = GetItemGroup("pet");
		if(group != null)
		{
			KItemPet[] pets = new KItemPet[group.items.Length];
			for(int i = 0; i < group.items.Length; ++i)
			{
				pets[i] = group.items[i] as KItemPet;
			}

			return pets;
		}
		return null;
	}

	public KItemUltraEgg[] GetUltraEggs()
	{
		ItemGroup group = GetItemGroup("ultraEgg");
		if(group != null)
		{
			KItemUltraEgg[] pets = new KItemUltraEgg[group.items.Length];
			for(int i = 0; i < group.items.Length; ++i)
			{
				pets[i] = group.items[i] as KItemUltraEgg;
			}
			
			return pets;
		}
		return null;
	}

	/// <summary>
	/// Copies the accessory group into a new array, or returns null when the group is absent.
	/// </summary>
	public KItemProduct[] GetAccessorys()
	{
		ItemGroup group = GetItemGroup("accessory");
		if(group != null)
		{
			List<KItemProduct> items = new List<KItemProduct>();
			foreach(KItemProduct item in group.items)
			{
				items.Add(item);
			}
			
			return items.ToArray();
		}
		return null;
	}

	public KItemProduct GetProduct(string productName)
	{
		return _products.Find((KItemProduct p)=>{return p.itemName == productName;});
	}

	public KItemProduct GetProductByID(string productID)
	{
		return _products.Find((KItemProduct p)=>{return p.id == productID;});
	}

	/// <summary>
	/// Returns every match, or an empty array when none match.
	/// </summary>
	public KItemProduct[] GetProductsByPropID(string propID)
	{
		return _products.FindAll((KItemProduct p)=>{return p.propID == propID;}).ToArray();
	}

	/// <summary>
	/// Only the first group named groupName is scanned; the break ends the search after it, so a
	/// miss there returns null even if a later group of that name holds the prop id.
	/// </summary>
	public KItemProduct GetProductByPropID(string groupName, string propID)
	{
		foreach(ItemGroup group in itemGroups)
		{
			if(group.groupName == groupName)
			{
				foreach(KItemProduct product in group.items)
				{
					if(product.propID == propID)
					{
						return product;
					}
				}
				break;
			}
		}

		return null;
	}

	/// <summary>
	/// Written before each real-money charge request: the current time as text plus an integer from
	/// Random.Range(-999, 999), whose integer overload excludes 999.
	/// </summary>
	public static string orderId = string.Empty;
	/// <summary>
	/// Stores the product in _buyingProduct and charges by currentCurrency. Coin, Gem (stone) and
	/// Feather are checked, deducted and finished at once. Rmb only starts a payment with
	/// product.id, and its result arrives through the OnPurchase callbacks.
	/// </summary>
	public void BuyProduct(KItemProduct product)
	{
		_buyingProduct = product;

		if(product.purchasable)
		{
			if(product.currentCurrency == KItemProduct.Currency.Coin)
			{
				if(KGameState.Coin >= product.currentCost)
				{
					// The balance is compared with the float cost, but the deduction is cast to
					// int: a cost of 7.5 against 10 coins passes and leaves 3.
					KGameState.Coin -= (int)product.currentCost;
					FinishBuyProduct(product, true, string.Empty);

//					Analytics
					if(KPlatform.Instance)
					{
						// Spaces become underscores for the analytics id, so "Red Hat" is reported
						// as "Red_Hat".
						string itemId = product.itemName.Replace(' ','_');
						KPlatform.Instance.coinUse(itemId,1,product.currentCost);
					}
				}
				else
				{
					FinishBuyProduct(product, false, "Coin shortage !");
				}
			}
			else if(product.currentCurrency == KItemProduct.Currency.Gem)
			{
				if(KGameState.Stone >= product.currentCost)
				{
					KGameState.Stone -= (int)product.currentCost;
					FinishBuyProduct(product, true, string.Empty);
				}
				else
				{
					FinishBuyProduct(product, false, "Stone shortage !");
				}
			}
			else if(product.currentCurrency == KItemProduct.Currency.Rmb)
			{
				if(KPlatform.Instance)
				{
					KPlatform.Instance.MakePay(product.id);
				}
			}
			else if(product.currentCurrency == KItemProduct.Currency.Feather)
			{
				if(KGameState.Feather >= product.currentCost)
				{
					KGameState.Feather -= (int)product.currentCost;
					FinishBuyProduct(product, true, string.Empty);
				}
				else
				{
					FinishBuyProduct(product, false, "Feather shortage !");
				}
			}
			else
			{
				// Any other currency fails with this message.
				FinishBuyProduct(product, false, "UnKnown !");
			}
		}
		else
		{
			FinishBuyProduct(product, false, "Product can't purchasable");
		}

		// This check sits outside the branches above, so a charge request is recorded for any Rmb
		// product, purchasable or not, after MakePay was asked.
		if(product.currentCurrency == KItemProduct.Currency.Rmb)
		{
			//Analytics
			orderId = DateTime.Now.ToString("0:MM/dd/yy/HH/mm/ss") + UnityEngine.Random.Range(-999,999).ToString();
			TDGAVirtualCurrency.OnChargeRequest(orderId, product.itemName, product.currentCost, "CNY", product.packCount, KPlatform.Instance.GetPurchaseType());
		}
	}


	/// <summary>
	/// 免费解锁关卡
	/// </summary>
	/// <param name="product">Product.</param>
	public void FreeBuyKey(KItemProduct product)
	{
		_buyingProduct = product;
		
		// No currency is checked: a non-null product goes straight to FinishLevelBuyProduct as a
		// success, which calls BuyLevel and saves.
		if( product == null)
		{
			FinishLevelBuyProduct(product, false, "product not exist!");
			return;
		}
		FinishLevelBuyProduct(product, true, string.Empty);

	}

	/// <summary>
	/// Looks two levels ahead, unlike BuyLevelProduct: with currentItemLevel 3, the payment and
	/// level info for level 5 are requested. It fails when no payment info exists for that level.
	/// </summary>
	public void BuyEndLessLevelProduct(KItemProduct product)
	{
		_buyingProduct = product;
		
		if( product == null)
		{
			FinishLevelBuyProduct(product, false, "product not exist!");
			return;
		}

		int nextLevelIdx = product.currentItemLevel;

		KItemProduct.paymentInfo paymentInfo = product.GetPaymentInfoByLevel(nextLevelIdx + 2);
		KItemProduct.LevelInfo levelInfo = product.GetLevelInfoByLevel(nextLevelIdx + 2);

		if(paymentInfo == null)
		{
			FinishLevelBuyProduct(product, false, "item level can not buy !");
			return;
		}
		
		// The final price is cost times discount, e.g. 100 × 0.8 = 80. It is compared as a float
		// and deducted after truncation to int.
		float price = paymentInfo.cost * paymentInfo.discount;
		
		if(paymentInfo.currency == KItemProduct.Currency.Coin)
		{
			if(KGameState.Coin >= price)
			{
				KGameState.Coin -= (int)price;
				FinishLevelBuyProduct(product, true, string.Empty);
			}
			else
			{
				FinishLevelBuyProduct(product, false, "Coin shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Gem)
		{
			if(KGameState.Stone >= price)
			{
				KGameState.Stone -= (int)price;
				FinishLevelBuyProduct(product, true, string.Empty);
			}
			else
			{
				FinishLevelBuyProduct(product, false, "Stone shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			if(KPlatform.Instance)
			{
				// Pays with the level's payment id. GetLevelProductByID later matches that id so
				// the result goes to FinishLevelBuyProduct.
				KPlatform.Instance.MakePay(levelInfo.idForLevelPayment);
			}
		}
		else
		{
			FinishLevelBuyProduct(product, false, "UnKnown !");
		}
		
		if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			//Analytics
			orderId = DateTime.Now.ToString("0:MM/dd/yy/HH/mm/ss") + UnityEngine.Random.Range(-999,999).ToString();
			TDGAVirtualCurrency.OnChargeRequest(orderId, product.itemName +levelInfo.levelName, price, "CNY", 1, 
			                                    KPlatform.Instance.GetPurchaseType());
		}
	}

	/// <summary>
	/// Targets the next pet level, currentPetLevel + 1 (2 gives 3). For Rmb it pays with that
	/// level's id. When neither a product id nor a level payment id matches that id, the result
	/// falls through to FinishPetPayment, which needs this pet to still be held in _buyingProduct.
	/// </summary>
	public void BuyPetLevelProduct(KItemProduct product)
	{
		_buyingProduct = product;
		
		if( product == null)
		{
			FinishPetLevelBuyProduct(product, false, "product not exist!");
			return;
		}
		
		int nextLevelIdx = product.currentPetLevel ;
		
		KItemProduct.paymentInfo paymentInfo = product.GetPaymentInfoBuyPetLevel(nextLevelIdx + 1);
		KItemProduct.PetLevelInfo levelInfo = product.GetPetLevelInfoByLevel(nextLevelIdx + 1);
	
		if(paymentInfo == null)
		{
			FinishPetLevelBuyProduct(product, false, "item level can not buy !");
			return;
		}
		
		float price = paymentInfo.cost * paymentInfo.discount;
		
		if(paymentInfo.currency == KItemProduct.Currency.Coin)
		{
			if(KGameState.Coin >= price)
			{
				KGameState.Coin -= (int)price;
				FinishPetLevelBuyProduct(product, true, string.Empty);
				
				//					Analytics
				if(KPlatform.Instance)
				{
					// Coin spending is reported under the item name plus "_UpLv".
					KPlatform.Instance.coinUse(product.itemName + "_UpLv" ,1,price);
				}
			}
			else
			{
				FinishPetLevelBuyProduct(product, false, "Coin shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Gem)
		{
			if(KGameState.Stone >= price)
			{
				KGameState.Stone -= (int)price;
				FinishPetLevelBuyProduct(product, true, string.Empty);
			}
			else
			{
				FinishPetLevelBuyProduct(product, false, "Stone shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			if(KPlatform.Instance)
			{
				KPlatform.Instance.MakePay(levelInfo.id );
			}
		}
		else
		{
			FinishPetLevelBuyProduct(product, false, "UnKnown !");
		}
		
		if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			//Analytics
			orderId = DateTime.Now.ToString("0:MM/dd/yy/HH/mm/ss") + UnityEngine.Random.Range(-999,999).ToString();
			TDGAVirtualCurrency.OnChargeRequest(orderId, product.itemName +levelInfo.levelName, price, "CNY", 1, 
			                                    KPlatform.Instance.GetPurchaseType());
		}
	}

	/// <summary>
	/// Uses currentItemLevel itself, with no offset, to fetch both the full-upgrade payment and its
	/// info.
	/// </summary>
	public void BuyPetFullLevelProduct(KItemProduct product)
	{
		_buyingProduct = product;
		
		if( product == null)
		{
			FinishPetFullLevelBuyProduct(product, false, "product not exist!");
			return;
		}
		
		int nextLevelIdx = product.currentItemLevel;
		
		KItemProduct.paymentInfo paymentInfo = product.GetPetFullPaymentInfo(nextLevelIdx);
		KItemProduct.PetLevelFullInfo levelInfo = product.GetPetFullInfoByLevel(nextLevelIdx);
		
		if(paymentInfo == null)
		{
			FinishPetFullLevelBuyProduct(product, false, "item level can not buy !");
			return;
		}
		
		float price = paymentInfo.cost * paymentInfo.discount;
		
		if(paymentInfo.currency == KItemProduct.Currency.Coin)
		{
			if(KGameState.Coin >= price)
			{
				KGameState.Coin -= (int)price;
				FinishPetFullLevelBuyProduct(product, true, string.Empty);
			}
			else
			{
				FinishPetFullLevelBuyProduct(product, false, "Coin shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Gem)
		{
			if(KGameState.Stone >= price)
			{
				KGameState.Stone -= (int)price;
				FinishPetFullLevelBuyProduct(product, true, string.Empty);
			}
			else
			{
				FinishPetFullLevelBuyProduct(product, false, "Stone shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			if(KPlatform.Instance)
			{
				KPlatform.Instance.MakePay(levelInfo.id );
			}
		}
		else
		{
			FinishPetFullLevelBuyProduct(product, false, "UnKnown !");
		}
		
		if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			//Analytics
			orderId = DateTime.Now.ToString("0:MM/dd/yy/HH/mm/ss") + UnityEngine.Random.Range(-999,999).ToString();
			// The charge label joins the item name with the full-upgrade id, not a level name.
			TDGAVirtualCurrency.OnChargeRequest(orderId, product.itemName + levelInfo.id , price, "CNY", 1, 
			                                    KPlatform.Instance.GetPurchaseType());
		}
	}

	/// <summary>
	/// Targets the next item level, currentItemLevel + 1, so level 1 buys level 2.
	/// </summary>
	public void BuyLevelProduct(KItemProduct product)
	{
		_buyingProduct = product;
		
		if( product == null)
		{
			FinishLevelBuyProduct(product, false, "product not exist!");
			return;
		}
		
		int nextLevelIdx = product.currentItemLevel ;

		KItemProduct.paymentInfo paymentInfo = product.GetPaymentInfoByLevel(nextLevelIdx + 1);
		KItemProduct.LevelInfo levelInfo = product.GetLevelInfoByLevel(nextLevelIdx + 1);

		if(paymentInfo == null)
		{
			FinishLevelBuyProduct(product, false, "item level can not buy !");
			return;
		}
		
		float price = paymentInfo.cost * paymentInfo.discount;
		
		if(paymentInfo.currency == KItemProduct.Currency.Coin)
		{
			if(KGameState.Coin >= price)
			{
				KGameState.Coin -= (int)price;
				FinishLevelBuyProduct(product, true, string.Empty);
				
				//					Analytics
				if(KPlatform.Instance)
				{
					KPlatform.Instance.coinUse(product.itemName + "_UpLv",1,price);
				}
			}
			else
			{
				FinishLevelBuyProduct(product, false, "Coin shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Gem)
		{
			if(KGameState.Stone >= price)
			{
				KGameState.Stone -= (int)price;
				FinishLevelBuyProduct(product, true, string.Empty);
			}
			else
			{
				FinishLevelBuyProduct(product, false, "Stone shortage !");
			}
		}
		else if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			if(KPlatform.Instance)
			{
				KPlatform.Instance.MakePay(product.GetLevelInfoByLevel(nextLevelIdx + 1 ).idForLevelPayment);
			}
		}
		else
		{
			FinishLevelBuyProduct(product, false, "UnKnown !");
		}
		
		if(paymentInfo.currency == KItemProduct.Currency.Rmb)
		{
			//Analytics
			orderId = DateTime.Now.ToString("0:MM/dd/yy/HH/mm/ss") + UnityEngine.Random.Range(-999,999).ToString();
			TDGAVirtualCurrency.OnChargeRequest(orderId, product.itemName +levelInfo.levelName, price, "CNY", 1, 
			                                    KPlatform.Instance.GetPurchaseType());
		}
	}

	/// <summary>
	/// Clears _buyingProduct first. On success it calls BuyPetFullLevel, reloads all products,
	/// saves and reports analytics. Listeners are notified whether the attempt succeeded or failed.
	/// </summary>
	void FinishPetFullLevelBuyProduct(KItemProduct product, bool success, string error)
	{
		_buyingProduct = null;
		
		if(success)
		{
			product.BuyPetFullLevel();
			Reload();
			
			KGameState.Save();
			
//			Analytics
			if(KPlatform.Instance)
			{
				KPlatform.Instance.BuySuccessEvent(product.itemName);
				// The level label joins both levels: item level 2 with pet level 3 gives
				// "Lv_2lv_3".
				KPlatform.Instance.BuyPetLevelEvent(product.itemName , "Lv_" + product.currentItemLevel.ToString() + "lv_" + product.currentPetLevel.ToString());
			}

			// On success the message slot carries the new pet level as text, e.g. "3".
			error = product.currentPetLevel.ToString();
		}
		
		if(OnBuyProductResponse != null)
		{
			OnBuyProductResponse(product, success, error);
		}
	}


	void FinishPetLevelBuyProduct(KItemProduct product, bool success, string error)
	{
		_buyingProduct = null;
		
		if(success)
		{
			product.BuyPetLevel();
			Reload();
			
			KGameState.Save();
			
			//			Analytics
			if(KPlatform.Instance)
			{
				KPlatform.Instance.BuySuccessEvent(product.itemName);
				KPlatform.Instance.BuyPetLevelEvent(product.itemName , "Lv_" + product.currentItemLevel.ToString() + "lv_" + product.currentPetLevel.ToString());
			}

			error = product.currentPetLevel.ToString();

		}
		
		if(OnBuyProductResponse != null)
		{
			OnBuyProductResponse(product, success, error);
		}
	}

	void FinishLevelBuyProduct(KItemProduct product, bool success, string error)
	{
		_buyingProduct = null;
		
		if(success)
		{
			product.BuyLevel();
			Reload();
			
			KGameState.Save();

			//			Analytics
			if(KPlatform.Instance)
			{
				KPlatform.Instance.BuySuccessEvent(product.itemName);
			}

			// On success the message slot carries the new item level as text.
			error = product.currentItemLevel.ToString();

		}
		
		if(OnBuyProductResponse != null)
		{
			OnBuyProductResponse(product, success, error);
		}
	}

	/// <summary>
	/// Walks products in list order and their itemLevels in array order. Returns the first product
	/// with a level whose idForLevelPayment equals productID, or null.
	/// </summary>
	public KItemProduct GetLevelProductByID(string productID)
	{
		KItemProduct ret = null;

		//依次遍历全部物品,直到找到
		for(int i = 0; i < _products.Count ; i ++)
		{
			KItemProduct p = _products[i];
			for(int j= 0 ;j < p.itemLevels.Length ;j++)
			{
				if(p.itemLevels[j].idForLevelPayment.Equals(productID))
				{
					ret = p;
					return ret ;
				}
			}
		}

		return ret ;
	}

	/// <summary>
	/// The product awaiting a result. Every Buy method sets it, every Finish method clears it, and
	/// only FinishPetPayment reads it.
	/// </summary>
	KItemProduct _buyingProduct;
	/// <summary>
	/// On success the order is Buy, then Reload, then upgradeToFullLevel, then Save. The message is
	/// passed on unchanged, so it stays empty on success.
	/// </summary>
	public void FinishBuyProduct(KItemProduct product, bool success, string error)
	{
		_buyingProduct = null;
		
		if(success)
		{
			product.Buy();
			Reload();
			product.upgradeToFullLevel();
			
			KGameState.Save();
			if(KPlatform.Instance)
			{
				KPlatform.Instance.BuySuccessEvent(product.itemName);
			}
			
			if(KPlatform.Instance)
			{
				KPlatform.Instance.BuyClothesEvent(product.itemName);
			}
		}

		if(OnBuyProductResponse != null)
		{
			OnBuyProductResponse(product, success, error);
		}
	}

	public void OnBillingSupported(bool supported)
	{
		_billingSupported = true;
	}

	/// <summary>
	/// Routes by id in a fixed order: product id first, then level payment id, then the pending
	/// pet. The listener receives a failure with this message.
	/// </summary>
	public void OnPurchaseCancelled(string productID)
	{
		KItemProduct product = GetProductByID(productID);
		if(product)
		{
			FinishBuyProduct(product, false, "Purchase Cancelled");
		}
		else
		{
			KItemProduct levelProduct = GetLevelProductByID(productID);
			if(levelProduct)
			{
				FinishLevelBuyProduct(levelProduct, false, "Purchase Cancelled");
			}
			else
			{
				FinishPetPayment(productID, false, "Purchase Cancelled");
			}
		}
	}

	public void OnPurchaseFailed(string productID)
	{
		KItemProduct product = GetProductByID(productID);
		if(product)
		{
			FinishBuyProduct(product, false, "Purchase Failed");
		}
		else
		{
			KItemProduct levelProduct = GetLevelProductByID(productID);
			if(levelProduct)
			{
				FinishLevelBuyProduct(levelProduct, false, "Purchase Failed");
			}
			else
			{
				FinishPetPayment(productID, false, "Purchase Failed");
			}
		}
	}

	// A pet level's payment id answers for the pet being bought.
	void FinishPetPayment(string productID, bool success, string error)
	{
		// Only a pet still held in _buyingProduct can be matched; with no pending pet, the result
		// is dropped and no response event is raised.
		KItemPet pet = _buyingProduct as KItemPet;
		if(pet == null)
		{
			return;
		}
		// Uses the same level numbers that BuyPetLevelProduct and BuyPetFullLevelProduct paid
		// with. An id that matches neither is dropped.
		KItemProduct.PetLevelInfo levelInfo = pet.GetPetLevelInfoByLevel(pet.currentPetLevel + 1);
		KItemProduct.PetLevelFullInfo fullInfo = pet.GetPetFullInfoByLevel(pet.currentItemLevel);
		if(levelInfo != null && levelInfo.id == productID)
		{
			FinishPetLevelBuyProduct(pet, success, error);
		}
		else if(fullInfo != null && fullInfo.id == productID)
		{
			FinishPetFullLevelBuyProduct(pet, success, error);
		}
	}

	/// <summary>
	/// Uses the same routing order as the failure callbacks and reports success with an empty
	/// message.
	/// </summary>
	public void OnPurchaseSucceeded(string productID)
	{
		KItemProduct product = GetProductByID(productID);
		if(product)
		{
			FinishBuyProduct(product, true, string.Empty);
		}
		else
		{
			KItemProduct levelProduct = GetLevelProductByID(productID);
			if(levelProduct)
			{
				FinishLevelBuyProduct(levelProduct, true, string.Empty);
			}
			else
			{
				FinishPetPayment(productID, true, string.Empty);
			}
		}
	}

	public void OnApplicationQuit()
	{
	}

	// Use this for initialization
	void Awake()
	{
		// Unity runs Awake before OnEnable on the same object, so Instance is set before Load
		// fills the catalog.
		Instance = this;
	}

	void OnEnable()
	{
		Load();
	}

	static Comparison<KItemClothes> bp = delegate(KItemClothes x, KItemClothes y) { return y.suitNumber.CompareTo(x.suitNumber); };
}
