/*
 * Drops its object into place after a delay, holds it, then sends it back up while fading it out.
 * Update starts the first iTween move once _delay has passed. Its completion calls
 * dropDownCompleted, which queues the return move, and that move's start callback begins the fade.
 */
using UnityEngine;

public class dropDownBounceBackEffect : MonoBehaviour {
	public float _delay;
	public float _dropDownDuration;
	public float _bounceBackDuration;
	public float _stayDuration;
	public Transform _targetTransform;
	
	private float _lastTime;
	private bool _bShow;
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_bShow = false;
		
		gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime > _delay
			&& !_bShow){
			// Set before the tween so that the drop is issued only once.
			_bShow = true;
			// The target is the local x and y of _targetTransform; easeOutBack overshoots a little
			// before it settles.
			iTween.MoveTo(gameObject, iTween.Hash("x", _targetTransform.localPosition.x, 
											      "y", _targetTransform.localPosition.y,
											      "time", _dropDownDuration,
												  "islocal", true,
												  "easetype", iTween.EaseType.easeOutBack, 
												  "oncomplete", "dropDownCompleted", 
												  "oncompletetarget", gameObject));
		}
	}
	
	void dropDownCompleted()
	{
		// Waits _stayDuration, then moves 800 local units above the target with easeInBack over
		// _bounceBackDuration.
		iTween.MoveTo (gameObject, iTween.Hash( "x", _targetTransform.localPosition.x, 
		                                       "y", _targetTransform.localPosition.y + 800,
		                                       "delay", _stayDuration,
		                                       "time", _bounceBackDuration,
		                                       "islocal", true,
		                                       "easetype", iTween.EaseType.easeInBack,
		                                       "oncomplete", "OnFinished",
		                                       "oncompletetarget", gameObject,
		                                       "onstart", "OnStarted",
		                                       "onstarttarget", gameObject));
	}
	
	void OnStarted(){
		// Fades to fully transparent in half the return time, for example 0.3 s for a 0.6 s
		// return.
		TweenAlpha.Begin(gameObject, _bounceBackDuration * 0.5f, 0);
	}
	
	/// <summary>
	/// Receives the completion message of the return tween and does nothing.
	/// </summary>
	void OnFinished()
	{
	}
}
