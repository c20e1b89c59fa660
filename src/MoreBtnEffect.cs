/*
 * Keeps the object hidden at zero scale until _delay seconds after Start. It then grows the object
 * to full size with an elastic tween, and when that tween completes, OnPunch starts an endless
 * elastic punch loop.
 */
using UnityEngine;

public class MoreBtnEffect : MonoBehaviour {
	public float _popDuration;
	public float _delay;
	public float _punchScale;
	public float _punchDelay;
	private float _lastTime;
	private bool _bShow;
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_bShow = false;
		gameObject.transform.localScale = Vector3.zero;
	}

	void OnPunch(){
		iTween.PunchScale(gameObject,iTween.Hash("x",_punchScale,"y",_punchScale,"time",.8f,"delay",_punchDelay,"easetype", iTween.EaseType.easeOutElastic,"looptype",iTween.LoopType.loop));
	}

	// Update is called once per frame
	void Update () {
		// _bShow is set before the tween starts, so the pop fires only once; later frames skip
		// this block.
		if(!_bShow && Time.time - _lastTime > _delay){
			_bShow = true;
			iTween.ScaleTo(gameObject,iTween.Hash("x", 1f,"y", 1f ,"time", _popDuration,"easetype",iTween.EaseType.easeOutElastic, "oncomplete", "OnPunch", "oncompletetarget", gameObject)); 
		}
	}
}
