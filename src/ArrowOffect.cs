/*
 * Animates a UI arrow. After _delay seconds it snaps to _targetTransform's local position. It then
 * moves back and forth by moveEffect along the chosen axis, driven by iTween completion callbacks.
 * Optionally, it also pulses its UISprite alpha between targetAlpha and 1. dropDownCompleted and
 * DropUpCompleted each start the tween whose completion calls the other, so the swing keeps
 * alternating.
 */
using UnityEngine;

public class ArrowOffect : MonoBehaviour {

	/// <summary>
	/// _delay is the wait in seconds before starting, _dropDownDuration is the length of each swing
	/// leg, moveEffect is the offset in local units, and targetAlpha is the lowest alpha of the
	/// pulse.
	/// </summary>
	public float _delay = 1f,_dropDownDuration = 1f, moveEffect = 8,targetAlpha = 0.4f;
	public float _stayDuration;
	public Transform _targetTransform;
	private float _lastTime;
	private bool _bShow,alphaFlag;
	float alpha;
	public bool changeAlpha;
	
	
	public ArrowDirection direction;
	public enum ArrowDirection
	{
		x,
		y
	}
	
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_bShow = false;
		
		// The sprite starts fully opaque, but the pulse value starts at targetAlpha, so the first
		// setAlpha call raises it.
		transform.GetComponent<UISprite>().alpha=1;
		alpha = targetAlpha;
	}
	
	// Update is called once per frame
	void Update () {
		// _bShow makes sure the initial snap tween starts only once.
		if (Time.time - _lastTime> _delay && !_bShow && gameObject.activeSelf) {
			_bShow = true;


			// A 0.1 s move onto the target, whose completion begins the swing loop.
			iTween.MoveTo(gameObject,iTween.Hash("x",_targetTransform.localPosition.x,
			                                     "y",_targetTransform.localPosition.y,
			                                     "time",0.1f, "islocal", true,
			                                     "easetype",iTween.EaseType.easeInOutSine,
			                                     "oncomplete","dropDownCompleted",
			                                     "oncompletetarget",gameObject));

		}
		// The pulse steps once per frame after the delay, so its speed depends on frame rate:
		// going from 0.4 to 1 at 0.01 per step takes about 60 frames.
		if(Time.time - _lastTime > _delay && changeAlpha)
		{
			setAlpha();
			
		}
	}
	
	/// <summary>
	/// Moves to the target minus moveEffect on the chosen axis, for example target y 0 with
	/// moveEffect 8 gives y -8, then hands off to DropUpCompleted.
	/// </summary>
	void dropDownCompleted(){
		if(direction == ArrowDirection.y)
		{
			iTween.MoveTo(gameObject,iTween.Hash("x",_targetTransform.localPosition.x, 
		                                     "y",_targetTransform.localPosition.y - moveEffect,
		                                     "time",_dropDownDuration, 
			                                 "islocal", true,
		                                     "easetype",iTween.EaseType.easeInOutSine,
		                                     "oncomplete","DropUpCompleted",
		                                     "oncompletetarget",gameObject));
		}
		if(direction == ArrowDirection.x)
		{
			iTween.MoveTo(gameObject,iTween.Hash("x",_targetTransform.localPosition.x - moveEffect, 
		                                     "y",_targetTransform.localPosition.y,
		                                     "time",_dropDownDuration, 
			                                 "islocal", true,
		                                     "easetype",iTween.EaseType.easeInOutSine,
		                                     "oncomplete","DropUpCompleted",
		                                     "oncompletetarget",gameObject));	
		}
	}
	
	/// <summary>
	/// Moves to the target plus moveEffect, so the full swing spans twice moveEffect (16 units with
	/// the defaults), then hands back to dropDownCompleted.
	/// </summary>
	void DropUpCompleted(){
		if(direction == ArrowDirection.y)
		{
			iTween.MoveTo(gameObject,iTween.Hash("x",_targetTransform.localPosition.x, 
		                                     "y",_targetTransform.localPosition.y + moveEffect,
		                                     "time",_dropDownDuration, 
			                                 "islocal", true,
		                                     "easetype",iTween.EaseType.easeInOutSine,
		                                     "oncomplete","dropDownCompleted",
		                                     "oncompletetarget",gameObject));
		}
		if(direction == ArrowDirection.x)
		{
			iTween.MoveTo(gameObject,iTween.Hash("x",_targetTransform.localPosition.x + moveEffect, 
		                                     "y",_targetTransform.localPosition.y,
		                                     "time",_dropDownDuration, 
			                                 "islocal", true,
		                                     "easetype",iTween.EaseType.easeInOutSine,
		                                     "oncomplete","dropDownCompleted",
		                                     "oncompletetarget",gameObject));	
		}
	}
	
	/// <summary>
	/// Ping-pong: the flag is set when alpha reaches 1 and cleared at targetAlpha, and each call
	/// steps 0.01 in the current direction.
	/// </summary>
	private void setAlpha()
	{
		if(alpha >= 1)
			alphaFlag = true;
		if(alpha <= targetAlpha)
			alphaFlag = false;
		
		if(alphaFlag){
			alpha -= 0.01f;
			transform.GetComponent<UISprite>().alpha=alpha;
		}else{
			
			alpha += 0.01f;
			transform.GetComponent<UISprite>().alpha = alpha;
		}
	}		
}
