/*
 * Button handler that asks KPlatform to show a video ad, passing 1.
 */
using UnityEngine;

public class vedioLifePage : MonoBehaviour {

	public UIButton	watchButton;

	public void Watch(){
		KPlatform.Instance.VideoAD(1);
	}
}
