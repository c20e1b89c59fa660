using UnityEngine;

public class TestWWW : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// On every 100th frame this restarts a 0.5-second scale-up and fade, and TapBgHide then
		// shrinks the object to 0.01.
		if(Time.frameCount%100 == 0)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time",0.5f, 
				"oncomplete", "TapBgHide", 
				"oncompletetarget", this.gameObject));
			
			TweenAlpha.Begin(gameObject, 0f, 1f);
			TweenAlpha.Begin(gameObject, 0.5f, 0f);
		}

	}
	
	public void TapBgHide()
	{
		transform.localScale = new Vector3(0.01f,0.01f,0.01f);
	}
}
