/*
 * A paraglider skin numbered suitNumber. Using it sets that number on the linked paraglider, and
 * unUsed stays true while the paraglider wears another suit.
 */
using UnityEngine;

public class KItemParaglider : KItemProduct
{
	public int suitNumber;//皮肤数

	public GameObject suitGameObj
	{
		get{return paraglider ? paraglider.GetMainFxObj(suitNumber) : null;}
	}
	public KParaglider paraglider;
	public string paragliderDescription;

	public override string propID
	{
		get
		{
			// Suit 2 gives "ItemPg2".
			return string.Format("ItemPg{0}",suitNumber);
		}
	}

	public override bool unUsed
	{
		get
		{
			return suitNumber != (paraglider ? paraglider.suitNumber : 0);
		}
	}

	public override bool UseItem()
	{
		if(base.UseItem())
		{
			paraglider.suitNumber = suitNumber;
			return true;
		}
		else
		{
			return false;
		}
	}
}
