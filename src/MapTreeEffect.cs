/*
 * Sways a map tree back and forth. Start picks a random direction, delay, swing amplitude and
 * period, then tilts the tree to one side. Once the delay has passed, Update starts a single
 * endless ping-pong rotation toward the other side.
 */
using UnityEngine;

public class MapTreeEffect : MonoBehaviour {

    public float _delay;
    public float _maxChange = 3.0f;

    private bool _bRotating = false;
    private float _lastTime = 0f;
    private float _rotateTime;
    private int _dx = 1;

    // Use this for initialization
    void Start()
    {
        _lastTime = Time.time;
        _bRotating = false;
        // Random.Range(0, 2) yields 0 or 1, so _dx is -1 or +1.
        _dx = Random.Range(0, 2) * 2 - 1;

        // This replaces the inspector value of _delay. With the default _maxChange of 3, the swing
        // becomes 2.5° to 7° to either side.
        _delay = Random.Range(0.0f, 2.0f);
        _maxChange = _maxChange + Random.Range(-0.5f, 4.0f);
        _rotateTime = Random.Range(2.0f, 3.0f);

        this.gameObject.transform.localRotation = Quaternion.Euler(0, 0, _dx * _maxChange);
    }

    // Update is called once per frame
    void Update()
    {
        if (!_bRotating && Time.time - _lastTime > _delay)
        {
            _bRotating = true;
            iTween.RotateTo(this.gameObject, iTween.Hash(
                "z", -_dx * _maxChange,
                "time", _rotateTime,
                "easetype", iTween.EaseType.easeInOutSine,
                "looptype", iTween.LoopType.pingPong
                ));
        }
    }
}
