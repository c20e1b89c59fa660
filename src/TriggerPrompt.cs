/*
 * Each frame this scans the static list of player triggers, and for any trigger whose name
 * contains one of four character names it fades in that character's prompt and background and
 * remembers the trigger's object. While a prompt is up, its root is moved to a screen-edge
 * position worked out from the object's world position whenever the camera cannot see the object.
 * Once the object becomes visible or is destroyed, both sprites fade out and the flag clears, so
 * the prompt can show again. All four characters share the two helpers and differ only in the
 * fields passed.
 */
using UnityEngine;

// There is usually one "information prompt" gameObject in each level, following the player to locate out of screen npc's 
// position and play in the corner of the screen
public class TriggerPrompt : MonoBehaviour {
	public GameObject MK;
	public GameObject monkeyKingPrompt;
	public GameObject MKBG;
	public GameObject P;
	public GameObject pigsyPrompt;
	public GameObject PBG;
	public GameObject SM;
	public GameObject shaMonkPrompt;
	public GameObject SMBG;
	public GameObject TM;
	public GameObject tangMonkPrompt;
	public GameObject TMBG;

	/// <summary>
	/// Vertical factor for the edge position; for example, 0.7 turns a y of 200 into 140, pulling
	/// the prompt toward the vertical middle.
	/// </summary>
	public float  YScale = 0.7f;
	public float fadeTime = 0.5f;

	private Vector3 objPos;
	private GameObject MKObj;
	/// <summary>
	/// True while the prompt is shown: it stops Update from fading the prompt in again and lets
	/// UpdateWidget track the object.
	/// </summary>
	private bool MKPFlag;

	private GameObject PObj;
	private bool PPFlag;

	private GameObject SMObj;
	private bool SMPFlag;

	private GameObject TMObj;
	private bool TMPFlag;
	
	void Update () {
		if(KPlayerTrigger.AllPlayerTrigger.Count > 0)
		foreach(KPlayerTrigger t in KPlayerTrigger.AllPlayerTrigger)
		{
			// Names are tested in this order, so a trigger name containing two character names
			// only shows the first match.
			if(t.name.Contains("monkeyKing"))
			{
				if(!MKPFlag)
					ShowWidget(MKBG, monkeyKingPrompt, t.gameObject, out MKObj, out MKPFlag);
			}
			else if(t.name.Contains("pigsy"))
			{
				if(!PPFlag)
					ShowWidget(PBG, pigsyPrompt, t.gameObject, out PObj, out PPFlag);
			}
			else if(t.name.Contains("shaMonk"))
			{
				if(!SMPFlag)
					ShowWidget(SMBG, shaMonkPrompt, t.gameObject, out SMObj, out SMPFlag);
			}
			else if(t.name.Contains("tangMonk"))
			{
				if(!TMPFlag)
					ShowWidget(TMBG, tangMonkPrompt, t.gameObject, out TMObj, out TMPFlag);
			}
		}

		UpdateWidget(ref MKPFlag, MK, MKObj, MKBG, monkeyKingPrompt);
		UpdateWidget(ref PPFlag, P, PObj, PBG, pigsyPrompt);
		UpdateWidget(ref SMPFlag, SM, SMObj, SMBG, shaMonkPrompt);
		UpdateWidget(ref TMPFlag, TM, TMObj, TMBG, tangMonkPrompt);
	}

	void ShowWidget(GameObject widget, GameObject  widget2, GameObject go, out GameObject goObj, out bool flag)
	{
		TweenAlpha.Begin(widget, fadeTime, 1f);
		TweenAlpha.Begin(widget2, fadeTime, 1f);
		goObj = go;
		flag = true;
	}

	void UpdateWidget(ref bool flag, GameObject root, GameObject obj,GameObject w,GameObject w2)
	{
		if(flag)
		{
			// A destroyed object tests false here, so the prompt fades out.
			if(obj)
			{
				if(!KGameCamera.IsPointVisible(obj.transform.position))
				{
					objPos = NGUIController.instance.CalObjPosInView(obj.transform.position, UIAnchor.Side.Right);
					objPos.y *= YScale;
					root.transform.localPosition = objPos;
				}
				else
				{
					TweenAlpha.Begin(w, fadeTime, 0f);
					TweenAlpha.Begin(w2, fadeTime, 0f);
					flag = false;
				}	
			}
			else	
			{
				TweenAlpha.Begin(w, fadeTime, 0f);
				TweenAlpha.Begin(w2, fadeTime, 0f);
				flag = false;
			}
		}
	}
}
