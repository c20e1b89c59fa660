/*
 * Shakes its object's local rotation again and again, snapping it back afterwards to the rotation
 * it had at Start.
 */
using UnityEngine;

public class randomShakeEffect : MonoBehaviour {
	
	public float _xShakeMagnitude;
	public float _yShakeMagnitude;
	public float _zShakeMagnitude;
	public float _animateTime;
	public float _animateDelay;
	private Quaternion _originalRotation;
	
	
	private float _lastTime;
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_originalRotation = gameObject.transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () {
		// Each trigger resets _lastTime, so triggers come every _animateDelay seconds.
		if (Time.time - _lastTime > _animateDelay)
		{
			_lastTime = Time.time;
			
			randomShake();
		}
	}
	
	void randomShake()
	{
		// The same delay is passed to iTween, so each shake starts _animateDelay after its
		// trigger. With 2 s, triggers at 2, 4 and 6 give shakes starting at 4, 6 and 8.
		iTween.ShakeRotation (gameObject, iTween.Hash("x", _xShakeMagnitude,
                                                    "y", _yShakeMagnitude,
                                                    "z", _zShakeMagnitude,
                                                    "time", _animateTime,
                                                    "delay", _animateDelay,
                                                    "easetype", iTween.EaseType.easeInOutSine,
                                                    "looptype", iTween.LoopType.none,
                                                    "islocal", true,
                                                    "oncomplete", "OnShakeEnd",
                                                    "oncompletetarget", gameObject));

	}
	
	void OnShakeEnd()
	{
		// Restores the saved rotation so that offsets left by a shake do not add up.
		gameObject.transform.localRotation = _originalRotation;
	}
}
