/*
 * On each KWeapon.AttackEvent, with probability critChance, moves a single instance of spawnPrafab
 * to the attack position and shows it for skillDuration seconds. FixedUpdate counts that timer
 * down and hides the instance. OnEnable creates the instance and subscribes; OnDisable destroys it
 * and unsubscribes.
 */
using UnityEngine;

public class KSkillCrit : KSkill
{
    public float critChance;
    public float critDamage;
    public float critRadius;

    public float skillDuration;

    public GameObject spawnPrafab;

    float _skillTimer;

    GameObject _spawnObj;
    

    public override void Load()
    {
        active = true;
    }

    void Attack(Vector3 position)
    {
        // A new crit while the object is visible moves it and restarts the full timer.
        if (Random.value < critChance && _spawnObj)
        {
            _spawnObj.transform.position = position;
            _spawnObj.SetActive(true);
            _skillTimer = skillDuration;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (spawnPrafab)
        {
            _spawnObj = Instantiate(spawnPrafab) as GameObject;
        }
        
        KWeapon.AttackEvent += Attack;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (_spawnObj)
        {
            Destroy(_spawnObj);
        }
        KWeapon.AttackEvent -= Attack;
    }

    void FixedUpdate()
    {
        // While inactive the timer is frozen, and a visible object stays visible.
        if (!active)
        {
            return;
        }
        if (_skillTimer > 0)
        {
            _skillTimer -= Time.deltaTime;
            if (_skillTimer <= 0 && _spawnObj)
            {
                _spawnObj.SetActive(false);
            }
        }
    }
}
