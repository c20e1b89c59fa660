/*
 * Makes the object wobble forever after a delay. StartGum and EndGum each tween the scale and name
 * the other as the completion callback, so a scale of 1 swings between (1.05, 0.95) and (0.95,
 * 1.05).
 */
using UnityEngine;

public class GumEffect : MonoBehaviour {
	public float _delay = 0.5f;
	public float _scaleChange = 0.05f;
	public float _scaleTime = 1.2f;
	float _lastTime;
	bool _bShow;
	Vector3 _standardScale;
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_bShow = false;
		_standardScale = gameObject.transform.localScale;
	}
	
	public void StartGum()
	{
		iTween.ScaleTo (gameObject, iTween.Hash( 
			"x", _standardScale.x + _scaleChange,
			"y", _standardScale.y - _scaleChange,
			"time", _scaleTime,"easetype",iTween.EaseType.easeInOutSine,
			"oncomplete", "EndGum","oncompletetarget", gameObject));
	}
	
	public void EndGum()
	{
		iTween.ScaleTo (gameObject, iTween.Hash( 
			"x", _standardScale.x - _scaleChange,
			"y", _standardScale.y + _scaleChange,
			"time", _scaleTime,"easetype",iTween.EaseType.easeInOutSine,
			"oncomplete", "StartGum","oncompletetarget", gameObject));
	}
	// Update is called once per frame
	void Update () {
		if(Time.time - _lastTime > _delay && !_bShow)
		{
			// Set first so the loop is started only once.
			_bShow = true;
			StartGum();
		}
	}
}
