/*
 * Button handler that asks KPlatform to show a video ad, passing 2.
 */
using UnityEngine;

public class vedioCoinPage : MonoBehaviour {

	public UIButton	watchButton;

	public void Watch(){
		KPlatform.Instance.VideoAD(2);
	}
}
