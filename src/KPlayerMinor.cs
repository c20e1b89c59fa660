/*
 * Follower-type player that can be attached to another player. Attaching applies a pending mount
 * value once and spawns an optional effect, detaching spawns another effect, and each enable
 * rerolls the follow distance and the sign of the distance filter.
 */
using UnityEngine;

public class KPlayerMinor : KPlayer
{
    public enum AttachLayer
    {
        /// <summary>
        /// The values are distinct bits, so layers can be combined as flags.
        /// </summary>
        None = 0,
        S1 = 1,
        S2 = 2,
        S3 = 4,
        S4 = 8,
    }
    public AttachLayer attachLayer;
    public GameObject attachFxPrefab;
    public GameObject detachFxPrefab;

    public float distanceFilter = 0.5f;
    public float followDistanceMin = 1.8f;
    public float followDistanceMax = 2.2f;

    public override Category category
    {
        get { return Category.PlayerMinor; }
    }

    public int mountType
    {
        set { _mountType = value; }
    }

    public float followDistance
    {
        get { return _followDistance; }
    }

    public void OnFollow(KPlayer player)
    {
    }
    /// <summary>
    /// A pending mount type of -1 means none; a set value is consumed on the first attach after it
    /// was set.
    /// </summary>
    public void OnAttach(KPlayer player)
    {
        if (_mountType > -1)
        {
            mount = _mountType;
            _mountType = -1;
        }
        if (attachFxPrefab)
        {
            TransformUtils.Instantiate(attachFxPrefab, _transform);
        }
    }
    public void OnDetach(KPlayer player)
    {
        if (detachFxPrefab)
            TransformUtils.Instantiate(detachFxPrefab, _transform);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Random sign for the filter; Mathf.Sign returns 1 for zero, so a zero roll keeps it
        // positive.
        _distanceFilter = distanceFilter * Mathf.Sign(Random.Range(-1f, 1f));
        // A fresh value between followDistanceMin and followDistanceMax each time the player is
        // enabled.
        _followDistance = Random.Range(followDistanceMin, followDistanceMax);
    }

    private int _mountType = -1;        // 设置玩家佩戴的坐骑 
    private float _distanceFilter = 0;
    private float _followDistance = 0;
}
