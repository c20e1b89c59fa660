/*
 * After a random delay, sways the object around its starting local position. A phase moves between
 * 0 and 1 and back in steps of 0.005 per frame; the x offset follows the phase and the y offset
 * follows one full sine period of it, both scaled by a randomized _maxChange.
 */
using UnityEngine;

public class SwingEffect : MonoBehaviour {

    public float _delay;
    public float _maxChange = 3.0f;

    private Vector3  _initPos;
    private bool     _bFlyRandom;
    private float    _flyX;
    private float   _flyY;    
    private float    _lastTime;
    private int     _dx = 1;

    void Start()
    {
        _lastTime = Time.time;
        _initPos = gameObject.transform.localPosition;
        _bFlyRandom = false;
        _flyX = 0;
        _flyY = 0;

        // The integer Range(0, 2) yields 0 or 1, so _dx starts as -1 or 1. The inspector value of
        // _delay is overwritten here, and _maxChange is shifted by up to ±1.5.
        _dx = UnityEngine.Random.Range(0, 2) *2 - 1;
        _delay = UnityEngine.Random.Range(0.0f, 2.0f);
        _maxChange += UnityEngine.Random.Range(-1.5f,1.5f);
        
    }


    void Update()
    {
        if (!_bFlyRandom)
        {
            if (Time.time - _lastTime > _delay)
            {
                _bFlyRandom = true; 
            }
        }

        if (_bFlyRandom)
        {
            _flyY = Mathf.Sin(_flyX *2 * 3.1415926f);
            // Going from 0 to 1 takes 200 frames, so the speed depends on frame rate; the phase is
            // clamped at each end and reverses there.
            _flyX += 0.005f * _dx;
            if (_flyX >= 1)
            {
                _flyX = 1;
                _dx = -1;
            }
            if (_flyX <= 0)
            {
                _flyX = 0;
                _dx = 1;
            }

            // Multiplying y by _dx flips the vertical arc when the direction reverses, so going
            // out and coming back trace mirrored paths.
            gameObject.transform.localPosition = new Vector3(_initPos.x + _maxChange * _flyX, _initPos.y +_maxChange * _dx * _flyY , _initPos.z);
        }

    }
}
