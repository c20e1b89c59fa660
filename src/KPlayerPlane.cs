/*
 * Drives a player model that drops from a plane. It idles in the on-plane animation and starts
 * moving one second after the game starts, drifting left and down each fixed step. Once below a
 * set height it switches to landing and gets a paraglider.
 */
using UnityEngine;

public class KPlayerPlane : MonoBehaviour
{
    public GameObject animatorPrefab;
    public string playerName;       // 角色名字
    public GameObject paragilder;   // 滑翔伞

    private Animator _animatorObj;   // 动画播放器
    private float _startTime = 0;
    private bool _isCreate = false;
    private bool _isSet = false;

    private float _ran1 = 0;
    private float _ran2 = 0;


    protected virtual void Start()
    {
        if (animatorPrefab)
        {
            _animatorObj = TransformUtils.Instantiate(animatorPrefab, transform).GetComponentInChildren<Animator>();
            _animatorObj.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Onplane);
        }

        // Integer overload, so the value is a whole number from 3 to 7.
        _ran1 = Random.Range(3, 8);
    }

    private void setTime()
    {
        _isSet = true;
        _startTime = Time.time;
    }

    protected virtual void OnEnable()
    {
    }

    private void FixedUpdate()
    {

        if (KGameManager.Instance.isStartGame)
        {
            // The start time is recorded once, on the first step after the game starts.
            if (!_isSet)
            {
                setTime();
            }
            if(Time.time - _startTime > 1)
            {
                // Per-step motion: with _ran1 at 5, the model moves 0.125 left and 0.1 down each
                // fixed step.
                transform.position += new Vector3(-_ran1 / 40.0f, -0.1f, 0);

                // 高度小于33米并且未创建滑翔伞
                if (transform.position.y < 33 && !_isCreate)
                {
                    // Set first so the paraglider is created only once.
                    _isCreate = true;
                    if (_animatorObj) _animatorObj.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Onland);
                    TransformUtils.Instantiate(paragilder, transform);
                }
            }
        }
    }
}
