/*
 * Rocks its object back and forth forever. OnShakeRotation turns to the starting angles plus the
 * magnitudes and OnShakeRotation2 to the starting angles minus them; each names the other as its
 * iTween completion callback.
 */
using UnityEngine;

public class shakeEffect : MonoBehaviour {
	
	public float _xShakeMagnitude;
	public float _yShakeMagnitude;
	public float _zShakeMagnitude;
	public float _animateTime;
	public float _animateDelay;
	
	public bool _islocal = true;
	
	private Quaternion rotation;
	// Use this for initialization
	void Start () {
		// The swing is centred on the starting angle, read below as Euler values in degrees.
		rotation = _islocal ? transform.localRotation : transform.rotation;
		OnShakeRotation ();
	}
	
	void OnShakeRotation(){
		// Each leg waits _animateDelay and then takes _animateTime. A start of 10 on z with
		// magnitude 5 swings between 15 and 5. Euler values from a quaternion lie in 0 to 360, so
		// a start of -10 reads as 350 and swings between 355 and 345.
		iTween.RotateTo (gameObject, iTween.Hash("x", rotation.eulerAngles.x + _xShakeMagnitude,
                                                  "y", rotation.eulerAngles.y + _yShakeMagnitude,
                                                  "z", rotation.eulerAngles.z + _zShakeMagnitude,
                                                  "time", _animateTime,
                                                  "delay", _animateDelay,
                                                  "easetype", iTween.EaseType.easeInOutSine,
                                                  "looptype", iTween.LoopType.none,
                                                  "islocal", _islocal,
                                                  "oncomplete", "OnShakeRotation2",
                                                  "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// _islocal chooses local or world rotation for both the saved angle and the tween.
	/// </summary>
	void OnShakeRotation2(){
		iTween.RotateTo (gameObject, iTween.Hash("x", rotation.eulerAngles.x - _xShakeMagnitude,
			"y", rotation.eulerAngles.y - _yShakeMagnitude,
			"z", rotation.eulerAngles.z - _zShakeMagnitude,
			"time", _animateTime,
			"delay", _animateDelay,
			"easetype", iTween.EaseType.easeInOutSine,
			"looptype", iTween.LoopType.none,
			"islocal", _islocal,
			"oncomplete", "OnShakeRotation",
			"oncompletetarget", gameObject));
	}
	
	// Update is called once per frame
	void Update () {
	}
}
