/*
 * Shows a level-start popup with a punch-scale effect. Play punches the play button, asks iTween
 * to call ButtonReset when that punch ends, and loads the scene named loadScene; Cancel only hides
 * the popup, and ButtonReset restores the button to a fixed 172 by 109 scale.
 */
using UnityEngine;

public class StartWidget : MonoBehaviour
{

	public static StartWidget instance;

	public GameObject	widget;
	public UILabel	    targetLabel;
    public GameObject playBackground;
	public float punchFactor;
	public float effectTime;
	
	string level;
	
	public void Show(string l)
	{
		this.level=l;
		widget.SetActive(true);
		iTween.PunchScale(widget,new Vector3(punchFactor,punchFactor,1),effectTime);
	}
	
	public void ClickPlay()
	{
        iTween.PunchScale(playBackground, iTween.Hash("x", (playBackground.transform.localScale.y * punchFactor), "time", effectTime, "oncomplete", "ButtonReset", "oncompletetarget", this.gameObject));
        
        KLaunch.LoadLevel("loadScene");
	}
	
	public void ClickCancel()
	{
		widget.SetActive(false);
	}

    public void ButtonReset()
    {
        playBackground.transform.localScale = new Vector3(172, 109, 1);
    }
	
	void Awake()
	{
		instance=this;
	}
	
}
