/*
 * A pack whose Buy adds its amount to coins, stones or lives before the base purchase; Buy(int)
 * does the same with the given count. Coin gains are reported to analytics. The first gem pack
 * bought doubles its stones, tracked through a saved flag.
 */
using UnityEngine;

public class KItemPack : KItemProduct
{
	public enum PackType
	{
		Coin,
		Gem,
		Life,
	}
	public PackType packType;

	/// <summary>
	/// True unless the saved "gemFirst" int is 1; setting false writes 1 and setting true writes 0.
	/// </summary>
	public static bool gemFirst
	{
		get{return KGameState.GetInt("gemFirst") != 1;}
		set{KGameState.SetInt("gemFirst", value ? 0 : 1);}
	}

	public override string propID
	{
		get
		{
			return "ItemPack";
		}
	}

	public override bool Buy()
	{
		if(packType == PackType.Coin)
		{
			KGameState.Coin += packCount;
			if(KPlatform.Instance)
			{
				string itemId = itemName.Replace(' ','_');
				KPlatform.Instance.coinGet(itemId,1,packCount);
			}
		}
		else if(packType == PackType.Gem)
		{
			if(gemFirst)
			{
				// The first gem pack is doubled, so 60 adds 120, then the flag is cleared.
				KGameState.Stone += (int)(packCount * 2f);
				gemFirst = false;
			}
			else
				KGameState.Stone += packCount;
		}
		else if(packType == PackType.Life)
		{
			KLife.Life += packCount;
		}
		else
		{

		}

		return base.Buy();
	}

	public override bool Buy (int count)
	{
		if(packType == PackType.Coin)
		{
			KGameState.Coin += count;
			if(KPlatform.Instance)
			{
				string itemId = itemName.Replace(' ','_');
				KPlatform.Instance.coinGet(itemId,1,count);
			}
		}
		else if(packType == PackType.Gem)
		{
			if(gemFirst)
			{
				KGameState.Stone += (int)(count * 2f);
				gemFirst = false;
			}
			else
				KGameState.Stone += count;
		}
		else if(packType == PackType.Life)
		{
			KLife.Life += count;
		}
		else
		{
			
		}

		return base.Buy (count);
	}
}
