/*
 * Every punchDuration frames (with 30, at frames 30, 60, 90), starts an iTween spring punch of the
 * x and y scale by punchFactor over punchTime seconds.
 */
using UnityEngine;

public class PunchEffect : MonoBehaviour {
	public float punchFactor;
	public float punchTime;
	public int punchDuration;
	
	void Update(){
		if(Time.frameCount % punchDuration == 0){
			iTween.PunchScale(gameObject, iTween.Hash(
			"x", punchFactor,
			"y", punchFactor,
			"time", punchTime,
			"easetype", iTween.EaseType.spring));
		}
	}
}
