/*
 * Pops its object from zero scale to full size with an elastic tween after _delay seconds, then
 * may give it a periodic punch.
 */
using UnityEngine;

public class buttonBounceOutEffect : MonoBehaviour {
	
	public float _delay;
	public float _popDuration;
	
	public bool _hasPunchEffect;
	public float punchFactor;
	public float punchTime;
	public int punchDuration;
	
	private float _lastTime;
	private bool _bShow;
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_bShow = false;
		
		// Overrides any inspector value, giving one punch every 150 frames.
		punchDuration = 150;
		
		gameObject.transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		// Until scaleCompleted sets _bShow, this test holds each frame, so ScaleTo is issued again
		// on every frame of the pop.
		if (Time.time - _lastTime > _delay
			&& !_bShow){
			iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", _popDuration, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", "scaleCompleted", "oncompletetarget", gameObject));
		}
		
		// With 150, punches come on frames 150, 300, 450 and so on, and only after the pop has
		// finished.
		if (Time.frameCount % punchDuration == 0 && _hasPunchEffect && _bShow){
			iTween.PunchScale(gameObject, iTween.Hash("x", punchFactor, "y", punchFactor, "time", punchTime, "easetype", iTween.EaseType.spring));
		}
	}
	
	void scaleCompleted()
	{
		_bShow = true;	
	}
}
