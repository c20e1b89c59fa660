using UnityEngine;

/// <summary>
/// On an NGUI click, unless the controller is locked, opens and then closes in turn the player
/// icons whose index is parsed from this object's name.
/// </summary>
public class PlayerIconCollider : MonoBehaviour {
	private bool flag = false;
	void OnClick(){
		if(!NGUIController.instance.lockFlag){
			if(!flag){
				(NGUIController.instance as MapUIController).OpenPlayerIcons(KConfig.MyParse(name));
			}else{
				(NGUIController.instance as MapUIController).ClosePlayerIcons(KConfig.MyParse(name));
			}
			
			flag = !flag;
		}
	}
}
