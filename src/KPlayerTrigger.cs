/*
 * Pooled pickup that watches for the major player. Once the two come within their combined radii
 * in the XY plane, it tries, in order, to make the named player a mount, a follower or an attached
 * minor of that player. The first success spawns the trigger effect and despawns the pickup. Every
 * enabled trigger registers itself in a shared list exposed through AllPlayerTrigger and removes
 * itself when disabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色生成器
/// </summary>
public class KPlayerTrigger : MonoBehaviour
{
    public string playerName;       // 生成角色名称
    public GameObject animatorPrefab;       // 生成角色Model
    public GameObject triggerFxPrefab;      // 触发后生成的特效
    public GameObject passFxPrefab;         // 角色通过后生成的特效
    public float triggerRadius = 1.0f;

    private static List<KPlayerTrigger> g_playerTriggers = new List<KPlayerTrigger>();

    private bool _triggered;                // 是否已触发角色生成
    private Animator _animatorObj;           // 动画播放器

    private void Despawn()
    {
        KSpawnPool.Despawn(gameObject);
    }

    /// <summary>
    /// The named instance is moved to this spot before the attempts. If every attempt fails, the
    /// pickup stays in place and does not trigger again until it is re-enabled.
    /// </summary>
    protected virtual void Trigger(KPlayerMajor player)       // 触发生成角色
    {
        // 触发角色生成
        KPlayerMajor majorPlayer = KPlayerManager.GetMajorPlayerByName(playerName);
        if (majorPlayer)
        {
            // 将角色移动到当前生成位置
            majorPlayer.transform.position = transform.position;
            if (player.TryMount(majorPlayer))
            {
                OnTrigger();
                return;
            }
            if (player.TryFollow(majorPlayer))
            {
                OnTrigger();
                return;
            }
        }

        KPlayerMinor minorPlayer = KPlayerManager.GetMinorPlayerByName(playerName);
        if (minorPlayer)
        {
            minorPlayer.transform.position = transform.position;
            minorPlayer.transform.rotation = transform.rotation;
            if (player.TryAttach(minorPlayer))
            {
                OnTrigger();
                return;
            }
        }
    }

    public virtual void OnTrigger()
    {
        // 生成特效
        if (triggerFxPrefab)
        {
            KSpawnPool.Spawn(triggerFxPrefab, transform.position, transform.rotation);
        }
        Despawn();
    }


    public virtual void OnPass()
    {
        if (passFxPrefab)
            KSpawnPool.Spawn(passFxPrefab, transform.position, transform.rotation);
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (animatorPrefab)
        {
            _animatorObj = TransformUtils.Instantiate(animatorPrefab, transform).GetComponentInChildren<Animator>();
            _animatorObj.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Walk);
        }
    }

    protected virtual void OnEnable()
    {
        // 当物体被生成触发运动动画
        if (_animatorObj)
        {
            _animatorObj.SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Walk);
        }

        // Reset on each enable so a pooled pickup can trigger again after reuse.
        _triggered = false;
        g_playerTriggers.Add(this);
    }

    protected virtual void OnDisable()
    {
        g_playerTriggers.Remove(this);
    }



    protected virtual void FixedUpdate()
    {
        // 碰撞判断后触发角色生成
        if (KPlayerMajor.Instance && !_triggered)
        {
            // Casting to Vector2 ignores z. Example: a triggerRadius of 1 and a player radius of
            // 0.5 trigger below a distance of 1.5.
            if (((Vector2)(transform.position - KPlayerMajor.Instance.position)).magnitude < (triggerRadius + KPlayerMajor.Instance.radius))
            {
                // Set before Trigger so a failed attempt is not retried every step.
                _triggered = true;
                Trigger(KPlayerMajor.Instance);
            }
        }
    }

    public static List<KPlayerTrigger> AllPlayerTrigger
    {
        get { return g_playerTriggers; }
    }
}
