/*
 * Scales the object toward XFactor and YFactor in x and y over time seconds, ping-ponging with
 * sine easing.
 */
using UnityEngine;

public class BreatheEffect : MonoBehaviour {

    public float XFactor;
    public float YFactor;
    public float time;

	void Start () 
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1f * XFactor, "y", 1f * YFactor, "time", time, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
	}	
}
