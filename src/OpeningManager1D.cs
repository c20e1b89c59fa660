/*
 * Runs the opening sequence before gameplay starts. Opening spawns the props and idle players and
 * takes the camera away from KGameCamera, and Update calls Prepare to spawn the boss, which
 * FixedUpdate moves right while shaking the camera. When the boss passes -AttackDistance, the
 * props are destroyed, the major player is launched with a new Rigidbody, the others fly to ObjPs
 * and time slows down. The camera then follows that player, and once it passes startGameDistance
 * the game starts, the camera script is re-enabled and the player object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 开场游戏管理器
/// </summary>
public class OpeningManager1D : MonoBehaviour {

    #region 静态变量

    public static OpeningManager1D instance;

    #endregion

    #region 共有变量

    //玩家和界面道具
    public GameObject[] prefabArray;
    //玩家角色
    public GameObject[] playersIdle;
    //玩家位置
    public Vector3[] playersPos;
    //boss
    public GameObject bossPrefab;
    //爆炸特效
    public GameObject fx;
    //摄像机的初始位置
    public Vector3 initCameraPos;
    //摄像机与boss的初始距离
    public Vector3 cameraObjPos;
    //道具、桌子炸开的位置
    public Vector3[] ObjPs;
    //玩家被炸飞时给予导弹的力
    public Vector3 playerForce;
    /// <summary>
    /// The boss spawns at x = -bossDistance, and the same value offsets the shake amplitude so that
    /// the shake starts at zero.
    /// </summary>
    public float bossDistance;
    //boss开启攻击的距离
    public float AttackDistance;
    /// <summary>
    /// Compared with Time.time, so this is an absolute time and not a delay counted from when
    /// Opening is called.
    /// </summary>
    public float openingTime;
    public float bossSpeed;
    //爆炸时间
    public float blowUpTime;
    //抖动时间
    public float shakeFactor;
    //boss减速度
    public float bossDec;
    //减速的距离
    public float bossDecDistance;
    //爆炸时的时停因子
    public float bulletTimeFactor;
    //时停时间
    public float bulletTimeDuration;
    //boss被销毁距离
    public float bossDestroyDistance;
    //摄像机跟踪速度
    public float cameraFollowSpeed;
    //开始
    public float startGameDistance;
    //camera y axis follow offset
    public float followYOffset;
    public float bossInitY = 7f;

    #endregion

    #region 私有变量

    //玩家数组
    GameObject[] players;
    //物体数组
    GameObject[] objArray;
    Animator[] animatorArray;
    //boss
    GameObject boss;
    //玩家
    GameObject player;
    //游戏摄像机
    GameObject gameCamera;
    /// <summary>
    /// Sampled in Update and reused by FixedUpdate, so physics steps read the position from the
    /// last rendered frame.
    /// </summary>
    Vector3 bossP;
    Rigidbody playerRigidbody;
    //游戏摄像机控制脚本
    KGameCamera cameraScript;
    /// <summary>
    /// Next ObjPs slot, advanced once for each player that is not the major player.
    /// </summary>
    int objIndex;
    float openingTS;
    bool shakeFlag;
    //摄像机跟随开关
    bool cameraFollowFlag;
    //boss速度同步开关
    bool bossSpeedSyncFlag;
    /// <summary>
    /// Stops Prepare from spawning a second boss.
    /// </summary>
    bool openingFlag;
    //爆炸特效中，主角手持物体数组
    GameObject[] holdingArray;
    string MKHolding1;
    string MKHolding2;
    string PHolding;
    string SMHolding;

    #endregion

    #region 共有方法

    //初始化变量
    void Awake()
    {
        instance = this;
        holdingArray = new GameObject[2];
        MKHolding1 = "zong_ctrl/zong/qugan_01/qugan_02/qugan_03/qugan_04/qugan_05/qugan_06/arm_L_01/arm_L_02/arm_L_03/arm_L_04/kaichang_L/sliceOModel";
        MKHolding2 = "zong_ctrl/zong/qugan_01/qugan_02/qugan_03/qugan_04/qugan_05/qugan_06/arm_R_01/arm_R_02/arm_R_03/arm_R_04/kaichang_R/carrotOModel";
        PHolding = "xuanzhuan_ctrl/zong_control/zong/qugan_01/qugan_02/qugan_03/qugan_04/qugan_05/qugan_06/arm_L_01/arm_L_02/arm_L_03/kaichang_L/spatulaOModel";
        SMHolding = "zong_control/zong/qugan_01/qugan_02/qugan_03/qugan_04/qugan_05/qugan_06/arm_R_01/arm_R_02/arm_R_03/arm_R_04/kaichang_R/fanOModel";
        // playersPos needs one entry per idle player, and ObjPs needs one entry per non-major
        // player.
        players = new GameObject[playersIdle.Length];
        animatorArray = new Animator[playersIdle.Length];
    }

    //初始化主摄像机
    void Start()
    {
        gameCamera = Camera.main.gameObject;
    }

    void Update()
    {
        // Example: with openingTime 3, Prepare fires on the first frame where Time.time is at
        // least 3; if Opening runs at time 10, it fires on the next frame. openingTS is cleared
        // first so Prepare runs only once, and an openingTime of 0 never fires.
        if (openingTS != 0 && Time.time - openingTS >= 0)
        {
            openingTS = 0;
            Prepare();
        }
        if (boss)
        {
            bossP = boss.transform.position;
            //当boss经过指定长度位置终止爆炸抖动特效
            if (bossP.x > -AttackDistance && shakeFlag)
            {
                //实例化爆炸特效
                GameObject go = TransformUtils.Instantiate(fx, transform, true, false);
                //销毁物体
                foreach (GameObject g in objArray)
                {
                    Destroy(g);
                }

                for (int i = 0; i < players.Length; i++)
                {
                    if (players[i])
                    {
                        string ps = players[i].name;
                        // The player whose name contains majorPlayerKey is launched with an
                        // instant velocity change and the sky speed is taken over manually. Every
                        // other player switches to state 11 and is tweened to its ObjPs slot.
                        if (ps.Contains(KPlayerManager.Instance.majorPlayerKey))
                        {
                            player = players[i];
                            animatorArray[i].SetInteger(KPlayer.minorStateHash, 12);
                            playerRigidbody = player.AddComponent<Rigidbody>();
                            playerRigidbody.AddForce(playerForce.x, playerForce.y, playerForce.z, ForceMode.VelocityChange);

                            KSkyManager.Instance.manualSpeed = true;
                            KSkyManager.Instance.speedRatio = 2;
                        }
                        else
                        {
                            players[i].GetComponentInChildren<Animator>().SetInteger(KPlayer.minorStateHash, 11);
                            TimeDestroy timeDestroy = players[i].AddComponent<TimeDestroy>();
                            timeDestroy.isInPool = false;
                            iTween.MoveTo(players[i], ObjPs[objIndex], blowUpTime);
                            objIndex++;
                            animatorArray[i].SetInteger(KPlayer.minorStateHash, 11);
                        }
                    }
                }
                GetComponent<AudioSource>().Play();
                //终止爆炸抖动特效
                shakeFlag = false;
                cameraFollowFlag = true;

                KGameManager.Instance.SetTimeScale(bulletTimeFactor, bulletTimeDuration, 4);
            }
        }
        if (player)
        {
            // Runs once, because the player is destroyed and the check fails on later frames.
            // KGameCamera.InitPosition keeps the camera's height and depth but resets x to 0.
            if (player.transform.position.x > startGameDistance)
            {
                KGameManager.Instance.StartGame((Vector2)player.transform.position);
                cameraScript.enabled = true;
                KGameCamera.InitPosition = new Vector3(0, gameCamera.transform.position.y, gameCamera.transform.position.z);
                cameraFollowFlag = false;
                Destroy(player);
                playerRigidbody = null;
                KSkyManager.Instance.manualSpeed = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (boss)
        {
            boss.transform.position += new Vector3(bossSpeed, 0, 0) * Time.deltaTime;
            if (shakeFlag)
            {
                // The amplitude grows as the boss approaches: with bossDistance 20, the boss at x
                // = -15 and shakeFactor 0.01, offsets fall within ±0.05. The camera is reset from
                // initCameraPos on each step, so shakes do not add up.
                float cameraShakeFactor = (bossDistance + bossP.x) * shakeFactor;
                Vector3 shakeOffSet = new Vector3(Random.Range(-cameraShakeFactor, cameraShakeFactor), Random.Range(-cameraShakeFactor, cameraShakeFactor), 0);
                gameCamera.transform.position = initCameraPos + shakeOffSet;
            }
            // Before bossDecDistance the boss matches the major player's speed. Past it, bossSpeed
            // drops by bossDec on every fixed step, and bossSpeedSyncFlag stops the speed matching
            // from resuming.
            if (bossP.x > bossDecDistance)
            {
                bossSpeedSyncFlag = true;
                bossSpeed -= bossDec;
            }
            else if (KPlayerMajor.Instance && !bossSpeedSyncFlag)
            {
                bossSpeed = KPlayerMajor.Instance.speed;
            }
            if (KPlayerMajor.Instance) {
                // Removes the boss once the major player is more than bossDestroyDistance ahead of
                // it.
                if (KPlayerMajor.Instance.transform.position.x - bossP.x > bossDestroyDistance)
                {
                    Destroy(boss);
                    boss = null;
                }
            }
        }
        if (playerRigidbody)
        {
            // Adds extra downward force on top of gravity each physics step, so the launched
            // player falls faster.
            playerRigidbody.AddForce(0, -40, 0, ForceMode.Force);
        }
    }

    //移动摄像机
    void LateUpdate()
    {
        if (cameraFollowFlag && player)
        {
            Vector3 v = new Vector3(player.transform.position.x, player.transform.position.y + followYOffset, gameCamera.transform.position.z);
            // x follows the player exactly, z is kept, and y eases toward the target by
            // cameraFollowSpeed each frame: with camera y 2, target 6 and speed 0.25, the new y is
            // 3.
            v.y = Mathf.Lerp(gameCamera.transform.position.y, v.y, cameraFollowSpeed);
            gameCamera.transform.position = v;
        }
    }

    //开场设置
    public void Opening()
    {
        // Needs the gameCamera found in Start, so this must be called after Start. KGameCamera
        // stays disabled until the game starts.
        cameraScript = gameCamera.GetComponent<KGameCamera>();
        cameraScript.enabled = false;
        Camera.main.gameObject.transform.position = initCameraPos;
        objArray = new GameObject[prefabArray.Length];
        for (int i = 0; i < prefabArray.Length; i++)
        {
            objArray[i] = TransformUtils.Instantiate(prefabArray[i], transform, true, false);
        }

        for (int i = 0; i < players.Length; i++)
        {
            players[i] = TransformUtils.Instantiate(playersIdle[i], transform, true, false);
            players[i].transform.position = playersPos[i];
            animatorArray[i] = players[i].GetComponent<Animator>();
            animatorArray[i].SetInteger(KPlayer.majorStateHash, (int)KPlayer.PlayerState.Opening);
            animatorArray[i].SetInteger(KPlayer.minorStateHash, 0);
        }

        openingTS = openingTime;
    }

    //实例化boss
    public void Prepare()
    {
        if (!openingFlag)
        {
            boss = TransformUtils.Instantiate(bossPrefab, transform, true, false);
            boss.transform.position = new Vector3(-bossDistance, bossInitY, 0);
            shakeFlag = true;
            openingFlag = true;
        }
    }

    #endregion
}
