/*
 * Spawns the animator prefab under this object at start and puts its Animator in the on-plane
 * major state, noting the start time and a random value.
 */
using UnityEngine;

public class KLiruiPlane : MonoBehaviour
{
    public GameObject animatorPrefab;
    public string playerName;
    public GameObject paragilder;
    private Animator _animatorObj;
    private float _startTime;
    private bool _isCreate;
    private float _ran1;
    private float _ran2;
    protected virtual void Start()
    {
        if (animatorPrefab)
        {
            _animatorObj = TransformUtils.Instantiate(animatorPrefab, base.transform).GetComponentInChildren<Animator>();
            _animatorObj.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Onplane);
        }
        _startTime = Time.time;
        // The integer overload picks a whole number from 3 to 7, stored as a float.
        _ran1 = Random.Range(3, 8);
    }

    protected  virtual void OnEnable()
    {

    }
    private void FixedUpdate()
    {
    }
}
