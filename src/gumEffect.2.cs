/*
 * Loops a squash-and-stretch wobble: StartGum and EndGum each scale the object and name the other
 * as the iTween completion callback.
 */
using UnityEngine;

public class gumEffect : MonoBehaviour {
	
	public void StartGum(){
		// The defaults give 1.05 wide by 0.95 tall over 1.2 s; EndGum then goes to 0.95 by 1.05,
		// and the two repeat without end.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.0f + _scaleChange, 
												"y", 1.0f - _scaleChange,
												"time", _scaleTime, 
												"easetype", iTween.EaseType.easeInOutSine,
												"oncomplete", "EndGum",
												"oncompletetarget", gameObject));
	}
	
	public void EndGum(){
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.0f - _scaleChange, 
												"y", 1.0f + _scaleChange,
												"time", _scaleTime, 
												"easetype", iTween.EaseType.easeInOutSine,
												"oncomplete", "StartGum",
												"oncompletetarget", gameObject));
	}
	
	// Use this for initialization
	public float _scaleChange = 0.05f;
	public float _scaleTime = 1.2f;
	/// <summary>
	/// Starts the loop once; Update does nothing.
	/// </summary>
	void Start () {
		StartGum();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
