/*
 * Character icon button whose GameObject name serves as the player identifier. Awake sets the
 * child "Sprite" icon from that name, a click selects the player, and Update highlights the
 * background every frame while it matches selectedPlayer.
 */
using UnityEngine;

/// <summary>
/// 这个就是UI中的了
/// </summary>
public class SkillsCharacterSelectButton : MonoBehaviour
{
    private UISprite bg;
    private UISprite icon;

    void OnClick()
    {
        SkillsUpgradWidget.instance.SetPlayer(name, true, false);
    }

    void Awake()
    {
        bg = GetComponent<UISprite>();
        icon = transform.Find("Sprite").GetComponent<UISprite>();
        icon.spriteName = name;
    }

    void Update()
    {
        if (SkillsUpgradWidget.instance.selectedPlayer == name)
        {
            bg.spriteName = "selectedIconBg";
        }
        else
        {
            bg.spriteName = "iconBg";
        }
    }
}
