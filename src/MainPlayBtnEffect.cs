/*
 * Pops a button in after a delay, then keeps it wobbling. Start hides it at zero scale. Once
 * _delay seconds have passed, Update starts a single elastic scale-up to full size, and its
 * completion calls StartGum. StartGum and EndGum then call each other through iTween's oncomplete,
 * so the squash loops without end.
 */
using UnityEngine;

public class MainPlayBtnEffect : MonoBehaviour {

    public float _delay;
    public float _popDuration;
    public float _scaleTo;
    public float _scaleTime;

    public float _scaleChange = 0.05f;

    private float _lastTime = 0f;
    private bool _bShow = false;

    void Start()
    {
        _lastTime = Time.time;
        _bShow = false;
        this.gameObject.transform.localScale = Vector3.zero;
    }

    public void StartGum()
    {
        // x and y move in opposite directions over 1.2 s each. With _scaleChange 0.05 the button
        // goes to 1.05 × 0.95, then EndGum takes it to 0.95 × 1.05.
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.0f + _scaleChange, "y", 1.0f - _scaleChange, "time", 1.2f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "EndGum", "oncompletetarget", this.gameObject));
    }

    public void EndGum()
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.0f - _scaleChange, "y", 1.0f + _scaleChange, "time", 1.2f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "StartGum", "oncompletetarget", this.gameObject));
    }
	
	// Update is called once per frame
	void Update () {
        if (Time.time - _lastTime > _delay && !_bShow)
        {
            // _bShow keeps the pop from starting more than once.
            _bShow = true;
            iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", _popDuration, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", "StartGum", "oncompletetarget", this.gameObject));
        }
	}
}
