/*
 * Selects the equipment item whose index is parsed from this object's name.
 */
using UnityEngine;

public class EquipmentItem : MonoBehaviour {
	
	void OnClick()
	{
		(NGUIController.instance as EquipmentUIController).SelectItem(KConfig.MyParse(name), false);
	}
}
