/*
 * A pet icon whose GameObject name identifies the pet. A click passes that name to
 * PetDetailsWidget, and every frame the background shows the selected look when the name matches
 * currentString.
 */
using UnityEngine;

public class KSelectPetWidget : MonoBehaviour
{
	private UISprite bg;
	public UISprite icon;
	
	private void OnClick()
	{
		PetDetailsWidget.Instance.SetPetModel(name, true, false);
		PetDetailsWidget.Instance.RefreshClassDescription(KConfig.MyParse(name));
	}
	
	private void Awake()
	{
		bg = GetComponent<UISprite>();
		icon = transform.Find("Sprite").GetComponent<UISprite>();
	}
	
	private void Update()
	{
		if (PetDetailsWidget.Instance.currentString == name)
		{
			bg.spriteName = "selectedIconBg";
		}
		else
		{
			bg.spriteName = "iconBg";
		}
	}
}
