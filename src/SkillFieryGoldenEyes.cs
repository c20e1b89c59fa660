/*
 * Summons a mask that follows the player for liveDuration seconds and sweeps two eye rays that
 * turn hazards, and by chance villagers, into goblins. EnableSkill spawns the mask, caches its
 * particle systems by child path and calls StartAttack to begin a cycle driven by
 * currAttackStatus. FixedUpdate rotates the mask toward the current target, while Update hit-tests
 * the rays and switches state once that rotation is reached. The cycle runs attack, then back,
 * then either another attack or a cool wait of attackCoolTime. flag marks that a mask exists, and
 * DisableSkill clears it, despawns the mask and forces the cycle into cool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillFieryGoldenEyes : Skill {
    public GameObject maskPrefab;
    public ParticleSystem appearAndDisappearEffect;
    //special effect
    ParticleSystem skillSFXEffect;
    ParticleSystem eyeRay1;
    ParticleSystem eyeRay2;
    ParticleSystem light1;
    ParticleSystem light2;

    public float liveDuration;
    public float eyeRayRadius;

    //the position and rotation of mask
    public Vector3 maskOffset;
    public Vector3 maskInitRotation;
    public Vector3 maskRotationObj1;
    public Vector3 maskRotationObj2;
    public Vector3 maskStareRotation;

    Quaternion initRotationQ;
    Quaternion stareRotationQ;
    GameObject currMask;
    /// <summary>
    /// True while a mask is spawned; it prevents a second mask from being spawned and gates all
    /// per-frame work in Update and FixedUpdate.
    /// </summary>
    bool flag;
    /// <summary>
    /// Time of the latest EnableSkill call; Update ends the skill once liveDuration has passed
    /// since then.
    /// </summary>
    float liveTS;

    //the attack data
    public float attackCoolTime;
    public float attackSpeed;
    /// <summary>
    /// Percent chance, compared with an integer in 0..99, that a finished sweep starts another
    /// instead of cooling; 30 gives 30 percent, 0 never repeats and 100 always does.
    /// </summary>
    public int attackTwiceChance;
    public int changeToGoblinChance;
    Quaternion currRotationObj;
    attackStatus currAttackStatus;
    float coolTS;
    public GameObject goblinPrefab;
    //The current status of attack
    enum attackStatus
    {
        cool,
        attack,
        back,
    }

    public override void EnableSkill()
    {
        base.EnableSkill();
        // Reset on every call, so enabling again while the mask exists extends its life without
        // spawning a new one.
        liveTS = Time.time;

        if (!flag && maskPrefab) {
            flag = true;

            //生成面具
            currMask = KSpawnPool.Spawn(maskPrefab, KPlayerMajor.Instance.position + maskOffset, Quaternion.Euler(maskInitRotation));
            //get the special effect on the mask
            GameObject eyeRay1 = (GameObject)currMask.transform.Find("FieryGoldenEyesMask/zong_ctrl/center/eyeRay1").gameObject;
            GameObject eyeRay2 = (GameObject)currMask.transform.Find("FieryGoldenEyesMask/zong_ctrl/center/eyeRay2").gameObject;
            GameObject SFX = (GameObject)currMask.transform.Find("SFX").gameObject;
            GameObject light1 = (GameObject)currMask.transform.Find("FieryGoldenEyesMask/zong_ctrl/center/light1").gameObject;
            GameObject light2 = (GameObject)currMask.transform.Find("FieryGoldenEyesMask/zong_ctrl/center/light2").gameObject;
            this.eyeRay1 = eyeRay1.GetComponent<ParticleSystem>();
            this.eyeRay2 = eyeRay2.GetComponent<ParticleSystem>();
            this.light1 = light1.GetComponent<ParticleSystem>();
            this.light2 = light2.GetComponent<ParticleSystem>();
            this.skillSFXEffect = SFX.GetComponent<ParticleSystem>();

            //出现特效
			KSpawnPool.Spawn(appearAndDisappearEffect, currMask.transform.position, Quaternion.identity);

            if (KGameCamera.Instance)
            {
                KGameCamera.Instance.PlayCameraFx("skillFont01");
            }
			
			//run the mask to attack
			StartAttack();
		}
	}

    public override void DisableSkill()
    {
        base.DisableSkill();
		if (flag) {
            //消失特效
            KSpawnPool.Spawn(appearAndDisappearEffect, currMask.transform.position, Quaternion.identity);
			KSpawnPool.Despawn(currMask);
			flag = false;

			EndAttack(true);
		}
	}

    private void StartAttack()
    {
        currAttackStatus = attackStatus.attack;

        eyeRay1.Play();
        eyeRay2.Play();

        skillSFXEffect.Play();

        // The integer range is 0..1, so each of the two target rotations is picked with equal odds
        // on every sweep.
        if (UnityEngine.Random.Range(0, 2) < 1)
        {
            currRotationObj = Quaternion.Euler(maskRotationObj1);
        }
        else
        {
            currRotationObj = Quaternion.Euler(maskRotationObj2);
        }
    }

    private void EndAttack(bool forceEnd)
    {
        // A forced end skips the repeat roll, so disabling the skill always stops the rays and
        // enters cool.
        if (!forceEnd && UnityEngine.Random.Range(0, 100) < attackTwiceChance)
        {
            StartAttack();
        }
        else
        {
            eyeRay1.Stop();
            eyeRay2.Stop();

            currAttackStatus = attackStatus.cool;
            coolTS = Time.time;
        }
    }
	
	private void Attack()
    {
        //eyeray's position
        Vector3 eyeRayPos1 = CalPoint(eyeRay1.transform.position);
        Vector3 eyeRayPos2 = CalPoint(eyeRay2.transform.position);

        // Iterates a copy, so the loop is unaffected if despawning changes the shared list.
        List<KHazard> hazards = new List<KHazard>(KHazard.allHazards);
        foreach (KHazard item in hazards)
        {
            
			// Hazards hit by either ray are always replaced by a goblin, while villagers below are
			// replaced only at changeToGoblinChance percent.
			if (item.ContainPoint(eyeRayPos1, eyeRayRadius) || item.ContainPoint(eyeRayPos2, eyeRayRadius)) {
				KSpawnPool.Spawn(goblinPrefab, item.transform.position, Quaternion.identity);
				item.Despawn();
            }
        }
		
		List<Villager> allVillagers = new List<Villager>(Villager.allVillagers);
		foreach(Villager item in allVillagers) {
			if (item.ContainPoint(eyeRayPos1, eyeRayRadius) || item.ContainPoint(eyeRayPos2, eyeRayRadius)) {
				if (UnityEngine.Random.Range(0, 100) < changeToGoblinChance) {
					KSpawnPool.Spawn(goblinPrefab, item.transform.position, Quaternion.identity);
					item.Despawn();
				}
			}
		}
    }

    /// <summary>
    /// 求射线与面具的交点
    /// </summary>
    private Vector3 CalPoint(Vector3 p)
    {
        // Projects p along the mask's forward direction onto the plane z = 0 by solving p.z + t *
        // dir.z = 0; for p = (1, 2, -4) and dir = (0, 0.6, 0.8), t is 5 and the result is (1, 5,
        // 0).
        Vector3 dir = currMask.transform.forward;
        float t = -p.z / dir.z;
        return new Vector3(p.x + t * dir.x, p.y + t * dir.y, 0);
    }

    void Awake() {
        // Cached so Update can compare the mask's rotation with them on every frame.
        initRotationQ = Quaternion.Euler(maskInitRotation);
        stareRotationQ = Quaternion.Euler(maskStareRotation);
    }

    void FixedUpdate() {
        if (flag) {
            switch (currAttackStatus) {
                case attackStatus.attack:
                    // Turns at most attackSpeed degrees per physics step, and Update detects when
                    // the target is reached.
                    currMask.transform.rotation = Quaternion.RotateTowards(currMask.transform.rotation, currRotationObj, attackSpeed);
                    break;
                case attackStatus.back :
                    currMask.transform.rotation = Quaternion.RotateTowards(currMask.transform.rotation, Quaternion.Euler(maskInitRotation), attackSpeed);
                    break;
            }
        }
    }

    void Update() {
        if (flag) {
            //update the position of current mask
            currMask.transform.position = KPlayerMajor.Instance.centerPosition + maskOffset;

            // Unity's quaternion equality is approximate, so this plays the lights on every frame
            // the mask sits at the stare angle.
            if (currMask.transform.rotation == stareRotationQ)
            {
                light1.Play();
                light2.Play();
            }

            switch(currAttackStatus) {
				case attackStatus.attack :
                    Attack();

                    // Reaching the sweep target sends the mask back toward its initial rotation,
                    // and hits are still tested on the way back.
                    if (currMask.transform.rotation == currRotationObj)
                    {
                        currAttackStatus = attackStatus.back;
                    }
					break;
				case attackStatus.back :
                    Attack();

                    if (currMask.transform.rotation == initRotationQ)
                    {
                        // Back at rest, EndAttack either starts another sweep or enters cool and
                        // stamps coolTS.
                        EndAttack(false);
                    }
					break;
                case attackStatus.cool :
                    if (Time.time - coolTS > attackCoolTime)
                    {
                        StartAttack();
					}
					break;
			}
            
			// Checked after the state switch, so the last frame still runs its attack before the
			// mask is removed.
			if (Time.time - liveTS > liveDuration) {
                DisableSkill();
            }
        }
    }
}
