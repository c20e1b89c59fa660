/*
 * A loot-box product: Buy first runs count draws through OpenBox, then calls the base Buy to add
 * stock and save. Each draw grants a random unowned paraglider if any remain, else a random
 * unowned clothes item, else coins, and then a random prop pack. Each draw that grants a prop adds
 * a "name,icon,xN" message, and the messages are kept in lastOpenObjs. A daily extraction counter
 * and the last extraction time are kept in KGameState under keys that end with itemName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KItemUltraEgg : KItemProduct
{
    public int count;

    public int giveClothesCount;
    public KItemClothes[] giveClothes;
    public KItemParaglider[] giveParaglider;

    public int givePropsCount;
    public KItemProduct[] giveProps;

    public string ultraEggDescription;

    public override string propID
    {
        get { return "ItemUltraEgg"; }
    }
	/// <summary>
	/// Reads the stored count with a default of 20; state 1 resets and stores 20, and state 2
	/// forces and stores 0.
	/// </summary>
	public int lastExtractCount{
		get {
			int count = KGameState.GetInt("lastExtractCount_lxj"+itemName, 20);
			if(state == 1){
				count=20;
				KGameState.SetInt("lastExtractCount_lxj"+itemName,20);
			}
			if(state == 2){
				count = 0;
				KGameState.SetInt("lastExtractCount_lxj"+itemName, 0);
			}
			return count;
		}
		set {
			KGameState.SetInt("lastExtractCount_lxj"+itemName,value);	
		}
	}
	/// <summary>
	/// 1 when at least one whole day has passed since lastExtractTime, e.g. 25 hours gives Days 1
	/// but 23 hours gives 0. 2 when the last time lies at least a full day ahead, since
	/// TimeSpan.Days truncates toward zero.
	/// </summary>
	public int state
	{
		get{
			DateTime now = DateTime.Now;
			DateTime tempLast = lastExtractTime;
			if((now - tempLast).Days >= 1)//it's a new day
			{
				return 1;
			}
			if((now - tempLast).Days < 0)
			{
				return 2;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Stored as a tick count; with nothing stored it reads 0 ticks, DateTime.MinValue, so state
	/// reports 1. long.Parse throws on a stored string that is not a number.
	/// </summary>
	public DateTime lastExtractTime{
		get{
			string current = KGameState.GetString("lastExtractTime_lxj"+itemName);
			if(current==null||current==string.Empty){
				current="0";
			}
			long tempTime = long.Parse(current);
			return new DateTime(tempTime);
		}
		set{
			KGameState.SetString("lastExtractTime_lxj"+itemName,value.Ticks.ToString());		
		}
	}

    public GameObject mainFxPrefab;
    public GameObject openFxPrefab;
    string[] _lastOpenObjs;
    public string[] lastOpenObjs
    {
        get { return _lastOpenObjs; }
    }
    public override bool Buy()
    {
        _lastOpenObjs = OpenBox(count);
        return base.Buy();
    }

    string[] OpenBox(int count)
    {
        KItemClothes clothes = null;
        KItemProduct product = null;
        KItemParaglider paraglider = null;
        List<string> objMsgs = new List<string>(count);
		List<KItemParaglider> givegliders = new List<KItemParaglider>();
        for (int i = 0; i < count; i++)
        {
            string objMsg = string.Empty;
            // The candidate list is rebuilt on each draw from each glider's current purchased
            // flag, then cleared after a pick.
            if (giveParaglider.Length > 0){
				foreach (var g in giveParaglider)
				{
					if (!g.purchased)
					{
						givegliders.Add(g);
					}
				}
			}
			if (givegliders.Count > 0)
			{

				paraglider = givegliders[UnityEngine.Random.Range(0, givegliders.Count)];
				paraglider.unLocked = true;
				paraglider.Buy();
				// Refreshes the equipment screen only when the active NGUIController is an
				// EquipmentUIController.
				if (NGUIController.instance as EquipmentUIController)
				{
					(NGUIController.instance as EquipmentUIController).RefreshEquipment(true);
				}
				givegliders.Clear();
				objMsg = string.Format("{0},{1},x{2}", paraglider.displayName, paraglider.iconName, 1);
			}
			else{
				if (giveClothes.Length > 0)
				{
					List<KItemClothes> givecloths = new List<KItemClothes>();
					foreach (var c in giveClothes)
					{
						if (!c.purchased)
						{
							givecloths.Add(c);
						}
					}
					if (givecloths.Count > 0)
					{
						clothes = givecloths[UnityEngine.Random.Range(0, givecloths.Count)];
						clothes.unLocked = true;
						clothes.Buy();
						objMsg = string.Format("{0},{1},x{2}", clothes.displayName, clothes.iconName, 1);
					}
					else
					{
						// When every configured clothes item is owned, the draw pays 100000 coins
						// and reports them to KPlatform.
						objMsg = string.Format("金币,coinPack1,x{0}", 100000);
						KGameState.Coin += 100000;

						if (KPlatform.Instance)
						{
							KPlatform.Instance.coinGet("ItemUltraEgg", 1, 100000);
						}
					}
				}
				else
				{
					// With no clothes configured the draw pays 200 coins instead.
					objMsg = string.Format("金币,coinPack1,x{0}", 200);
					KGameState.Coin += 200;

					if (KPlatform.Instance)
					{
						KPlatform.Instance.coinGet("ItemUltraEgg", 1, 200);
					}
				}
			}
            // A message is added only here, so with an empty giveProps the returned array is empty
            // even though rewards were granted.
            if (giveProps.Length > 0)
            {
                product = giveProps[UnityEngine.Random.Range(0, giveProps.Length)];
                product.Buy(givePropsCount);
                objMsg = string.Format("{0},{1},{2},x{3}", objMsg, product.displayName, product.iconName, givePropsCount);
                objMsgs.Add(objMsg);
            }
        }

        return objMsgs.ToArray();
    }
}
