/*
 * A pet product whose prop id is its item name plus "_pet", with rarity and skill text and an enum
 * of pet purchase types.
 */
using UnityEngine;

public class KItemPet : KItemProduct
{
	public string rarityDescription;

	public int upBreakIntervalLevels ;//突破间隔。升级突破是同种皮肤 1. 2. 3. 4.  5
									  //高级突破 是1&3&5 为一种皮肤 2 & 4 为另一种皮肤
	public string petSkillIcon;
	public string[] petSkillDescription;

	public enum BuyPetType
	{
		None = 1,
		Unlock = 2,
		BuyLevel = 3,
		BuyFullLevel = 4,
		BuyEvolution = 5,
	}
	public override string propID
	{
		get
		{
			return itemName + "_pet";
		}
	}
}
