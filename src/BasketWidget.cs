/*
 * Shows the basket item count as "x" plus the number, and plays a punch-scale and fade when the
 * count reaches zero. It listens to KFuncBasket.AvoidEvent only while enabled.
 */
using UnityEngine;

public class BasketWidget : MonoBehaviour {
		
	public GameObject basketArr;
	public UILabel basketNumLabel;
	public float boomTime, boomFactor;
	
	void Boom(){
		iTween.PunchScale(basketArr, new Vector3(boomFactor, boomFactor, 0), boomTime);
		TweenAlpha.Begin(basketArr, boomTime, 0.0f);
	}
	
	void BasketNumChanged(int count){
		
		if(count == 0){
			Boom();
		}
		
		
		basketNumLabel.text = "x" + count.ToString();
	}
	
	void Awake () {
		
		// The widget deactivates itself when no KItemBasket instance exists.
		if(!KItemBasket.Instance)gameObject.SetActive(false);
		
	}
	
	void OnEnable () {
		KFuncBasket.AvoidEvent += BasketNumChanged;
	}

	void Start () {
		
		
	}

	
	void OnDisable () {
		KFuncBasket.AvoidEvent -= BasketNumChanged;
	}
}
