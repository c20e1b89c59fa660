/*
 * Rescues the player in a timed sequence. SaveLife moves the player by saveLifeOffset, plays a
 * camera effect and swaps the camera offset filter. Update then waits cameraShakeDelay to shake
 * the camera, and skillEffectDelay more to spawn the effect, restore the filter, set the player's
 * velocity and ignite the player. skillStatu walks from idle through shake and skill back to idle,
 * and instance holds the last awakened component.
 */
using UnityEngine;

public class SkillSaveLife : Skill
{

    public static SkillSaveLife instance;
    public bool flag;

    public Vector3 saveLifeOffset;

    public GameObject skillEffect;
    public Vector3 skillOffset;
    public float skillEffectDelay;
    public float cameraShakeDelay;
    public float cameraOffsetFilter;
    public Vector3 skillSpeed;

    skillEnum skillStatu;

    public enum skillEnum
    {
        idle,
        shake,
        skill,
    }

    float skillEffectTS;
    float shakeTS;
    /// <summary>
    /// Camera filter saved by SaveLife and restored when the sequence ends.
    /// </summary>
    float initFilter;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        switch (skillStatu)
        {
            case skillEnum.shake:
                if (Time.time - shakeTS >= cameraShakeDelay)
                {
                    KGameCamera.Instance.Shake(1f, 0.5f);

                    skillEffectTS = Time.time;
                    skillStatu = skillEnum.skill;
                }
                break;
            case skillEnum.skill:
                if (Time.time - skillEffectTS >= skillEffectDelay)
                {
                    KSpawnPool.Spawn(skillEffect, KPlayerMajor.Instance.position, Quaternion.identity);

                    skillStatu = skillEnum.idle;
                    // Cleared once the sequence finishes.
                    flag = false;

                    //恢复镜头偏移
                    KGameCamera.Instance.offsetFilter = initFilter;

                    KPlayerMajor.Instance.velocity = skillSpeed;

                    KPlayerMajor.Instance.Ignite(KFlamePowerUp.Level.L0);
                }
                break;
            default:
                break;
        }
    }

    public void SaveLife()
    {
        skillStatu = skillEnum.shake;
        // The shake delay is measured from this moment.
        shakeTS = Time.time;
        Vector3 currPosition = KPlayerMajor.Instance.position;
        KPlayerMajor.Instance.position = currPosition + saveLifeOffset;
        KGameCamera.Instance.PlayCameraFx("eightDiagrams");

        //保存镜头偏移
        initFilter = KGameCamera.Instance.offsetFilter;
        //设置镜头偏移
        KGameCamera.Instance.offsetFilter = cameraOffsetFilter;

        //避免偏移
        KGameCamera.PlayerOffset = KPlayerMajor.Instance.position - currPosition;
    }
}
