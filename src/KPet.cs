/*
 * Drives a pet companion that follows the lead player. Awake instantiates the pet model and sets
 * up a small ring buffer of player heights. It also loads the pet effect prefabs into a static
 * table, which is filled only once and then shared by all pets. Each Update picks a leader and
 * eases the pet toward an offset from it chosen by the current PosType. PlayFX, StopFX and
 * SetModule create effects and model attachments by name on first use and afterwards only toggle
 * them.
 */
using UnityEngine;
using System;
using System.Collections;

public class KPet : MonoBehaviour
{
    public static Func<bool> HitHazardHandler;

    public float skillLastTime = 3;

    public KPetModel kPetModelPrefab;
    public string petName;

    public float comboScore = 1.2f;
    public float lessScore = 1.1f;

    [HideInInspector]
    public static KPet Instance;
    [HideInInspector]
    public KPetModel kPetModel;
    [HideInInspector]
    public KPlayerMajor kPlayerMajor;

    [HideInInspector]
    public KPlayerMinor kPlayerMinor;

    private Vector3 targetPos;

    [HideInInspector]
    public int countRelationshipSkill;

    /// <summary>
    /// Ring buffer of heights written and read by addPoint.
    /// </summary>
    private float[] playerPath;
    private float pointY;
    private int pathCount;
    private int pathWriteIndex;
    private int pathReadIndex;

    public enum PosType
    {
        None,
        Follow,
        InMounts,
        pet1Skill,
        pet3Skill,
    }

    public GameObject skillShootPrefab;

    void Awake()
    {
        kPetModel = TransformUtils.Instantiate<KPetModel>(kPetModelPrefab, transform);

        // Ten slots are allocated, then pathCount becomes the highest valid index, 9, which
        // addPoint uses for wrap-around.
        pathCount = 10;

        playerPath = new float[pathCount];
        pathCount--;

        pathWriteIndex = 0;

        // The read slot starts one ahead of the write slot, and addPoint keeps that gap.
        pathReadIndex = 1;

        offset = default(Vector3);

        // Only the first pet to wake fills the static prefab table; later pets just get their own
        // empty instance table, sized to match.
        if (KPet.kFxPrefabs == null)
        {
            GameObject[] kFxPrefabArray = Resources.LoadAll<GameObject>("Prefabs/Fx/Fx_Pet");
            KPet.kFxPrefabs = new Hashtable(kFxPrefabArray.Length);
            kFxs = new Hashtable(kFxPrefabArray.Length);
            for (int i = 0; i < kFxPrefabArray.Length; i++)
            {
                // Keys are prefab names, and Hashtable.Add throws if two prefabs share a name.
                KPet.kFxPrefabs.Add(kFxPrefabArray[i].name, kFxPrefabArray[i]);
            }
        }
        else
        {
            kFxs = new Hashtable(KPet.kFxPrefabs.Count);
        }

        modules = new Hashtable();
    }

    public void setPosType(PosType posType, bool force = false)
    {
        if (curPosType == posType) return;
        curPosType = posType;
    }

    /// <summary>
    /// The read slot is always the one after the write slot, which holds the oldest entry. So
    /// pointY is the height passed nine calls earlier, e.g. call 10 yields call 1's value, and it
    /// is 0 for the first nine calls.
    /// </summary>
    public void addPoint(float y)
    {
        ++pathWriteIndex;
        if (pathWriteIndex > pathCount)
        {
            pathWriteIndex = 0;
        }
        playerPath[pathWriteIndex] = y;

        ++pathReadIndex;
        if (pathReadIndex > pathCount)
        {
            pathReadIndex = 0;
        }
        pointY = playerPath[pathReadIndex];
    }

    private Hashtable kFxs;
    private static Hashtable kFxPrefabs;
    /// <summary>
    /// These static fields are scratch values reused by every call on any pet, not per-pet state.
    /// </summary>
    private static GameObject kFxPrefab;
    private static KFx kFx;
    private static Particle particle;

    /// <summary>
    /// A cached effect is reactivated and its particle restarted. Otherwise the named prefab is
    /// instantiated 1.2 units above the pet and cached. Names in neither table do nothing.
    /// </summary>
    public void PlayFX(string name)
    {
        kFx = kFxs[name] as KFx;
        if (kFx != null)
        {
            if (!kFx.gameObject.activeSelf)
            {
                kFx.gameObject.SetActive(true);
            }
            if (kFx.particle != null)
            {
                kFx.particle.Stop();
                kFx.particle.Play();
            }
        }
        else
        {
            kFxPrefab = kFxPrefabs[name] as GameObject;
            if (kFxPrefab != null)
            {
                kFx = TransformUtils.Instantiate(kFxPrefab, transform).GetComponent<KFx>();
                kFx.transform.localPosition = new Vector3(0, 1.2f, 0);
                kFxs.Add(name, kFx);
            }
        }
    }

    /// <summary>
    /// Only affects effects already created by PlayFX; the Hashtable indexer returns null for other
    /// names, so they are ignored.
    /// </summary>
    public void StopFX(string name)
    {
        kFx = kFxs[name] as KFx;
        if (kFx != null)
        {
            if (kFx.gameObject.activeSelf)
            {
                kFx.gameObject.SetActive(false);
            }
        }
    }

    private Hashtable modules;
    private GameObject gameO;
    private GameObject prefab;

    /// <summary>
    /// On first activation a module is loaded from Resources and parented to the model's back
    /// transform; after that it is only shown or hidden. Deactivating a module that was never
    /// created does nothing.
    /// </summary>
    public void SetModule(string name, bool active)
    {
        gameO = modules[name] as GameObject;
        if (active)
        {
            if (gameO)
            {
                if (!gameO.activeSelf)
                {
                    gameO.SetActive(true);
                }
            }
            else
            {
                prefab = GetPetModuleByName(name);
                if (prefab)
                {
                    gameO = TransformUtils.Instantiate(prefab, kPetModel.back);
                    modules.Add(name, gameO);
                }
            }
        }
        else
        {
            if (gameO)
            {
                if (gameO.activeSelf)
                {
                    gameO.SetActive(false);
                }
            }
        }
    }

    private GameObject GetPetModuleByName(string name)
    {
        // Module prefabs must live under Resources/Prefabs/PetModels/Modules and are looked up by
        // file name.
        return Resources.Load<GameObject>("Prefabs/PetModels/Modules/" + name);
    }

    private Vector3 offset;
    private Transform leaderTransform;

    [HideInInspector]
    public bool startRun;

    [HideInInspector]
    public bool isInMounts;

    private PosType curPosType;

    void doPetPosUpdate()
    {
        // Skipped while the game is paused at timeScale 0.
        if (Time.timeScale == 0) return;
        if (KPlayerMajor.Instance != null)
        {
            // With no followers the leader is the major player itself; otherwise it is the last
            // entry in followPlayers, so the pet trails the end of the chain.
            if (kPlayerMajor.followerCount < 1)
            {
                kPlayerMajor = KPlayerMajor.Instance;
                leaderTransform = kPlayerMajor.transform;
            }
            else
            {
                leaderTransform = kPlayerMajor.followPlayers[kPlayerMajor.followerCount - 1].transform;
            }
        }
        // PosType.None computes nothing, so the pet is set to whatever targetPos last held.
        switch (curPosType)
        {
            case PosType.Follow:
                if (kPlayerMajor != null)
                {
                    if (Instance.petName.Equals("pet_3"))
                    {
                        targetPos = leaderTransform.position - leaderTransform.right * 3 + leaderTransform.up * 2;
                    }
                    else
                    {
                        targetPos = leaderTransform.position - leaderTransform.right * 3;
                    }
                }
                // While mounted, the Follow target moves to depth 2 and two more units up.
                if (isInMounts)
                {
                    targetPos.z = 2;
                    targetPos += leaderTransform.up * 2;
                }
                else
                {
                    targetPos.z = 0;
                }
                // Lerping by 10 * deltaTime covers a fraction of the gap each frame, about 1/6 at
                // 60 fps, giving eased following; InMounts uses 30 for a tighter follow.
                targetPos = Vector3.Lerp(transform.position, targetPos, 10f * Time.deltaTime);
                break;
            case PosType.InMounts:
                if (kPlayerMajor != null)
                {
                    targetPos = leaderTransform.position - leaderTransform.right * 1 + leaderTransform.up * 2;
                }
                targetPos = Vector3.Lerp(transform.position, targetPos, 30f * Time.deltaTime);
                // z is forced to 2 after the lerp, so depth snaps instead of easing.
                targetPos.z = 2;
                break;
            case PosType.pet1Skill:
                if (kPlayerMajor != null)
                {
                    // Places the target 13 units along the leader's right axis.
                    targetPos = leaderTransform.position + leaderTransform.right * 13;
                }
                targetPos = Vector3.Lerp(transform.position, targetPos, 10f * Time.deltaTime);
                break;
            case PosType.pet3Skill:
                if (kPlayerMajor != null)
                {
                    targetPos = leaderTransform.position + leaderTransform.up * 4 + leaderTransform.right * 4;
                }
                targetPos = Vector3.Lerp(transform.position, targetPos, 10f * Time.deltaTime);
                break;
        }
        transform.position = targetPos;
    }

    void Update()
    {
        doPetPosUpdate();
    }
}
