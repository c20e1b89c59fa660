/*
 * Melee weapon driven by a three-state cycle in FixedUpdate: Idle waits for a goblin within
 * trigger range, Attack damages every goblin within attack range on every physics step, and
 * Cooling waits before going back to Idle. Assigning state records Time.time, which both timed
 * states measure from. OnEnable resets to Idle, and with no KPlayer on the root object nothing
 * happens.
 */
using UnityEngine;

public class KWeapon : MonoBehaviour
{
    public string weaponName;
    // 攻击力
    public float attackDamage;
    // 暴击几率
    public float criticalStrikeChance;
    public float attackRange = 1.0f;
    // 触发攻击范围
    public float attackTriggerRange = 1.5f;
    // 攻击间隔时间
    public float attackCoolingTime = 1.0f;
    // 攻击持续时间
    public float attackDuration = 1.0f;

    public KFx attackFxPrefab;

    // === runtime ===
    float _stateTime;

    State _state;

    KFx _attackFxObj;

    KPlayer _ownerPlayer;

    enum State
    {
        Idle,
        Attack,
        Cooling,
    }

    public int weaponLevel { get { return 1; } }
    /// <summary>
    /// Each read rolls again; a critical hit doubles damage before truncation, so 10.7 becomes 21.
    /// </summary>
    int realDamage
    {
        get
        {
            var damage = attackDamage;
            var criticalPossibility = criticalStrikeChance;
            if (Random.value < criticalPossibility) { damage += damage; }
            return (int)damage;
        }
    }
    State state
    {
        get { return _state; }
        // Stamping the time here is what lets Attack and Cooling measure their durations.
        set { _state = value; _stateTime = Time.time; }
    }

    public void OnStartAttack()
    {
        if (_ownerPlayer) { _ownerPlayer.attack = true; }
        if (_attackFxObj) { _attackFxObj.gameObject.SetActive(true); }
        // Static event, so listeners hear every weapon's attacks, with the weapon's position.
        if (AttackEvent != null) { AttackEvent(transform.position); }
    }

    public void OnFinishAttack()
    {
        if (_ownerPlayer) { _ownerPlayer.attack = false; }
    }

    public static event System.Action<Vector3> AttackEvent;

    void Start()
    {
        if (transform.root)
        {
            _ownerPlayer = transform.root.GetComponent<KPlayer>();
        }

        if (attackFxPrefab)
        {
            // Created once here; OnStartAttack only activates it.
            _attackFxObj = TransformUtils.Instantiate(attackFxPrefab, transform);
        }
    }

    void OnEnable()
    {
        state = State.Idle;
    }

    void OnDisable()
    {

    }

    void FixedUpdate()
    {
        if (_ownerPlayer && _ownerPlayer.active)
        {
            if (_state == State.Idle) // 检查是否开始攻击
            {
                var playerPosition = _ownerPlayer.transform.position;
                foreach (var monster in KGoblin.allMonsters)
                {
                    var delta = monster.transform.position - playerPosition;
                    var range = this.attackTriggerRange + monster.goblinRadius;
                    // Comparing squared lengths avoids a square root; the goblin's radius widens
                    // the reach.
                    if (delta.sqrMagnitude < range * range)
                    {
                        state = State.Attack;
                        OnStartAttack();
                        break;
                    }
                }
            }
            else if (_state == State.Attack)
            {
                // 检查是否结束攻击
                if (Time.time - _stateTime > attackDuration)
                {
                    state = State.Cooling;
                    OnFinishAttack();
                }
                else
                {
                    // 给goblin造成伤害
                    var playerPosition = _ownerPlayer.transform.position;
                    foreach (var monster in KGoblin.allMonsters)
                    {
                        var delta = monster.transform.position - playerPosition;
                        var range = this.attackRange + monster.goblinRadius;
                        if (delta.sqrMagnitude < range * range)
                        {
                            // Runs every physics step while attacking, each hit with its own
                            // critical roll.
                            monster.TakeDamage(realDamage);
                        }
                    }
                }
            }
            else if (_state == State.Cooling)
            {
                if (Time.time - _stateTime > attackCoolingTime)
                {
                    state = State.Idle;
                }
            }
        }
    }


}
