/*
 * Player selection button: its icon sprite is named after the object, and a click selects that
 * player. Each frame, the background shows whether this player is the selected one.
 */
using UnityEngine;

public class EquipmentPlayerButton : MonoBehaviour {

    UISprite bg;
    UISprite icon;

	void OnClick()
	{
		(NGUIController.instance as EquipmentUIController).SetPlayer(name);
	}

    private void Awake()
    {
        bg = GetComponent<UISprite>();
        
        icon = transform.Find("Sprite").GetComponent<UISprite>();
        icon.spriteName = name;
    }

    private void Update()
    {
        if ( 
            (NGUIController.instance as EquipmentUIController).selectedPlayer == name
           )
            bg.spriteName = "selectedIconBg";
        else
        {
            bg.spriteName = "iconBg";
        }
    }
}
