/*
 * Loads per-name player prefabs, spawn parameters and clothes models from Resources into PlayerSet
 * entries, then, while active, streams trigger objects into the level ahead of the camera.
 * Activating builds a roster from the group entry that matches the major key, a random partner
 * entry and every horse entry. It instantiates inactive players for that roster and registers
 * spawn parameters for every non-major name with a reference count of zero. Each FixedUpdate culls
 * spawned objects outside a band around the camera view, then advances a forward x cursor,
 * spawning triggers only for names whose count is zero. Enabling or disabling a player through the
 * static wrappers raises or lowers that count, so a name stops spawning triggers while its player
 * is in use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主角色的管理
/// </summary>
public class KPlayerManager : MonoBehaviour
{
    #region 标记、状态量
    
    /// <summary>
    /// Distance in world x that the spawn cursor moves when no trigger is placed at the current
    /// position.
    /// </summary>
    private int spawnStep = 1;
    /// <summary>
    /// Backward and forward margins in world x around the camera's view edges; they widen both the
    /// spawn window and the cull window.
    /// </summary>
    private int backwardSpawnOffset = 80;
    private int forwardSpawnOffset = 80;

    #endregion

    #region 组合玩家白名单
    /// <summary>
    /// 组合玩家的白名单，只触发该白名单包含的组合玩家
    /// </summary>
    private string[] _selectPlayers;
    #endregion

    #region INSPECTOR
    
    /// <summary>
    /// Fallback major key that OnEnable uses when nothing is stored under the MajorPlayer
    /// preference.
    /// </summary>
    public string initPlayer;
    /// <summary>
    /// Each entry is a comma-separated list of player names. GetPlayerKeys picks one entry by
    /// substring match on the major key, adds a random partner entry, and splits every groupHorses
    /// entry into the roster as well.
    /// </summary>
    public string[] groupPlayers;
    public string[] groupHorses;
    /// <summary>
    /// Awake sizes the collection object array from this, so it must be assigned before Awake runs.
    /// </summary>
    public PlayerCollections[] playerCollections;
    
    #endregion

    #region 激活或关闭
    /// <summary>
    /// Setting true builds the roster and arms the spawner. Setting false despawns every spawned
    /// object and forgets reference counts and spawn state. Assigning the current value does
    /// nothing, so the roster is not rebuilt twice.
    /// </summary>
    public bool active
    {
        get { return _acitve; }
        set
        {
            if (_acitve == value)
                return;
            _acitve = value;
            // 进入激活后的操作
            if (_acitve)
            {
                // Stored as the whitelist exposed by selectPlayers, duplicates included.
                string[] keys = GetPlayerKeys(_majorPlayerKey);
                _selectPlayers = keys;
                for (var i = 0; i < keys.Length; i++)
                {
                    string key = keys[i];
                    // A key listed more than once is handled at its first occurrence only.
                    if (System.Array.IndexOf(keys, key) < i)
                        continue;
                    PlayerSet playerSet;
                    // Names with no loaded PlayerSet are skipped, so a roster name without prefabs
                    // spawns nothing.
                    if (_playerSetTable.ContainsKey(key))
                    {
                        playerSet = _playerSetTable[key];
                        // Instances are created inactive; EnablePlayer activates them later.
                        playerSet.SpawnPlayer();
                        // 除了 *主* 角色，其他角色都是自动生成
                        if (key != majorPlayerKey && playerSet.playerSpawnParams)
                        {
                            // A reference count of zero is what makes CheckRequireKey allow this
                            // name's triggers, so only names added here ever spawn. The major name
                            // is never added and never gets triggers.
                            RegisterSpawnParams(playerSet.playerSpawnParams);
                            _playerRefsTable.Add(key, 0);
                        }
                    }

                }

                // Tells the next UpdateSpawning to reset the cursor and every SpawnInfo.
                _firstSpawn = true;
            }
            // 退出激活后的操作
            else
            {
                foreach (var obj in _spawnObjs)
                {
                    // The Unity truth test skips objects that have been destroyed.
                    if (obj)
                        KSpawnPool.Despawn(obj);
                }
                _spawnObjs.Clear();
                // Clearing the counts lets a later activation re-add each key; otherwise
                // Dictionary.Add would throw on a key that is already present.
                _playerRefsTable.Clear();
                _spawnInfoTable.Clear();
            }
        }
    } private bool _acitve;

    /// <summary>
    /// Reading always yields false. Writing false despawns every spawned object without touching
    /// reference counts or spawn state, and writing true does nothing.
    /// </summary>
    public bool spawn
    {
        get { return false; }
        set
        {
            // 生成创建物体
            if (value)
            {
            }
            else
            {
                foreach (var obj in _spawnObjs)
                {
                    if (obj)
                        KSpawnPool.Despawn(obj);
                }
                _spawnObjs.Clear();
            }
        }
    }
    #endregion

    #region 角色

    /// <summary>
    /// 主角色名字
    /// </summary>
    /// <remarks>需要在初始化过程中指定</remarks>
    public string majorPlayerKey
    {
        get { return _majorPlayerKey; }
        // Every assignment is saved under the MajorPlayer preference, so OnEnable restores it on a
        // later run.
        set { _majorPlayerKey = value; PlayerPrefs.SetString("MajorPlayer", _majorPlayerKey); }
    } private string _majorPlayerKey;

    public string[] selectPlayers
    {
        get { return _selectPlayers; }
    }
    
    /// <summary>
    /// Returns the clothes model of the current major player, or null when that name has no loaded
    /// set.
    /// </summary>
    public GameObject GetPlayerModel()
    {
        return GetPlayerModel(_majorPlayerKey);
    }

    public GameObject GetPlayerModel(string playerName)
    {
        PlayerSet ps;
        if (_playerSetTable.TryGetValue(playerName, out ps))
            return ps.playerClothes;
        return null;
    }

    /// <summary>
    /// Scans groupPlayers for the first entry containing majorKey as a substring; any entry matches
    /// when majorKey is null or empty. It picks a random partner entry other than that one when
    /// there are at least two, then splits both, plus every groupHorses entry, on commas. Example:
    /// groups {"A,B","C"}, horses {"H"}, majorKey "C": index 1 matches, the partner must be 0, and
    /// the result is {"C","A","B","H"}. With no match, only the horse names are returned.
    /// </summary>
    private string[] GetPlayerKeys(string majorKey)
    {
        var playerKeyList = new List<string>(8);

        var participants = groupPlayers.Length;
        int majorIndex = 0, partnerIndex = 0;

        for (; majorIndex < participants; majorIndex++)
        {
            if (string.IsNullOrEmpty(majorKey) || groupPlayers[majorIndex].Contains(majorKey))
            {
                // With a single entry the partner is the major entry itself, so its names appear
                // twice and the activation loop skips the repeats.
                do
                {
                    // The integer overload excludes the upper bound, so the index is always a
                    // valid entry.
                    partnerIndex = UnityEngine.Random.Range(0, participants);

                } while (participants > 1 && partnerIndex == majorIndex);

                playerKeyList.AddRange(groupPlayers[majorIndex].Split(','));
                playerKeyList.AddRange(groupPlayers[partnerIndex].Split(','));
                break;
            }
        }

        for (int i=0; i<groupHorses.Length;++i)
        {
            playerKeyList.AddRange(groupHorses[i].Split(','));
        }

        return playerKeyList.ToArray();
    }
    #endregion

    #region 角色触发器生成
    
    /// <summary>
    /// Every trigger placed by TrySpawn; culling despawns them without removing them, and
    /// deactivation empties the list.
    /// </summary>
    private readonly List<GameObject> _spawnObjs = new List<GameObject>();
    /// <summary>
    /// Per-name reference counts: zero means the name may spawn triggers, and any higher value
    /// blocks them.
    /// </summary>
    private readonly Dictionary<string, int> _playerRefsTable = new Dictionary<string, int>();
    /// <summary>
    /// Spacing state per registered parameter asset, iterated in dictionary order when choosing
    /// what to spawn.
    /// </summary>
    private readonly Dictionary<KSpawnParams, SpawnInfo> _spawnInfoTable = new Dictionary<KSpawnParams, SpawnInfo>();
    /// <summary>
    /// One PlayerSet per player name, filled by LoadAll.
    /// </summary>
    private readonly Dictionary<string, PlayerSet> _playerSetTable = new Dictionary<string, PlayerSet>();

    private bool _firstSpawn;
    /// <summary>
    /// Added to the left spawn edge to place the cursor on the first spawn.
    /// </summary>
    private int initialSpawnOffset;
    /// <summary>
    /// World x of the spawn cursor; after the first-spawn reset it never decreases.
    /// </summary>
    private float _currentPosition;
    /// <summary>
    /// Lowest x at which any trigger may be placed: the last spawn position plus that spawn's
    /// radius.
    /// </summary>
    private float _minSpawnPosition;
    /// <summary>
    /// Layer passed to KTerrain.GetTerrainForLayer; FixedUpdate does nothing while no terrain is
    /// returned for it.
    /// </summary>
    private KTerrainLayer terrainLayer;

    /// <summary>
    /// Add the spawned instance to the manager
    /// </summary>
    private void AddInstance(GameObject gameObj)
    {
        // Duplicates are ignored, so pool reuse of the same object does not list it twice.
        if (_spawnObjs.Contains(gameObj))
            return;
        _spawnObjs.Add(gameObj);
    }

    /// <summary>
    /// Add a reference to a required key
    /// </summary>
    /// <param name="key"></param>
    private void AddReference(string key)
    {
        // Only names registered during activation are counted; any other name is ignored.
        if (_playerRefsTable.ContainsKey(key))
            ++_playerRefsTable[key];
    }

    /// <summary>
    /// Release a required key
    /// </summary>
    /// <param name="key"></param>
    private void RemoveReference(string key)
    {
        if (_playerRefsTable.ContainsKey(key))
        {
            int refCount = _playerRefsTable[key];
            // Clamped at zero, so extra releases leave the name spawnable rather than driving the
            // count negative.
            _playerRefsTable[key] = refCount > 0 ? (refCount - 1) : 0;
        }
    }

    /// <summary>
    /// Activate player in scene
    /// </summary>
    /// <param name="player"></param>
    private void EnablePlayer_P(KPlayer player)
    {
        // A null or destroyed player is ignored and its count stays unchanged.
        if (!player) return;

        player.gameObject.SetActive(true);
        AddReference(player.playerName);
    }

    /// <summary>
    /// Deactivate player in scene
    /// </summary>
    /// <param name="player"></param>
    private void DisablePlayer_P(KPlayer player)
    {
        if (!player) return;

        player.gameObject.SetActive(false);
        RemoveReference(player.playerName);
    }

    private KPlayerMajor GetMainPlayer()
    {
        return GetMajorPlayer(_majorPlayerKey);
    }

    /// <summary>
    /// Each lookup returns null for an unknown name, and the slot cast yields null when the slot
    /// holds no player of that type.
    /// </summary>
    private KPlayerMajor GetMajorPlayer(string playerName)
    {
        PlayerSet ps;
        if (_playerSetTable.TryGetValue(playerName, out ps))
            return ps.majorPlayer;
        return null;
    }

    private KPlayerMinor GetMinorPlayer(string playerName)
    {
        PlayerSet ps;
        if (_playerSetTable.TryGetValue(playerName, out ps))
            return ps.minorPlayer;
        return null;
    }

    private KPlayerTumble GetTumblePlayer(string playerName)
    {
        PlayerSet ps;
        if (_playerSetTable.TryGetValue(playerName, out ps))
            return ps.tumblePlayer;
        return null;
    }

    private KPlayerPiledrive GetPiledrivePlayer(string playerName)
    {
        PlayerSet ps;
        if (_playerSetTable.TryGetValue(playerName, out ps))
            return ps.piledrivePlayer;
        return null;
    }

    /// <summary>
    /// Models are loaded last because LoadModels only fills sets that the prefab paths have already
    /// created.
    /// </summary>
    private void LoadAll()
    {
        LoadAtPath("Prefabs/Player");
        LoadAtPath("Prefabs/PlayerHorse");
        LoadModels("Prefabs/Models/Player");
    }

    private void LoadAtPath(string path)
    {
        KSpawnParams[] spawnParams = Resources.LoadAll<KSpawnParams>(path);
        KPlayer[] playerComponents = Resources.LoadAll<KPlayer>(path);
        foreach (var player in playerComponents)
        {
            string playerName = player.playerName;
            PlayerSet ps;
            // A name found in both folders keeps one set; each prefab goes into its category slot
            // and replaces one with the same category.
            if (_playerSetTable.TryGetValue(playerName, out ps))
            {
                ps.playerPrefab = player;
            }
            else
            {
                ps = new PlayerSet();
                ps.playerPrefab = player;
                // Spawn parameters are matched only when the set is first created, by a
                // requiredKey equal to the name; the value is null when none matches.
                ps.playerSpawnParams = System.Array.Find(spawnParams, (KSpawnParams sp) => { return sp.requiredKey == playerName; });
                _playerSetTable.Add(playerName, ps);
            }
        }
    }

    private void LoadModels(string path)
    {
        var playerModels = Resources.LoadAll<KClothes>(path);
        foreach (var clothes in playerModels)
        {
            string playerName = clothes.playerName;
            PlayerSet ps;
            // Models whose name has no set are dropped.
            if (_playerSetTable.TryGetValue(playerName, out ps))
            {
                ps.playerClothes = clothes.gameObject;
            }
        }
    }

    /// <summary>
    /// Needs Awake to have sized the collection array and a major player instance to exist. Each
    /// collection is parented under that player at its configured local position, with a
    /// KCollection radius of 200.
    /// </summary>
    public void CreatePlayersCollections()
    {
        if (playerCollections != null)
        {
            for (int i = 0; i < playerCollections.Length; ++i)
            {
                _collectionsObjs[i] = KSpawnPool.Spawn(playerCollections[i].prefab);
                _collectionsObjs[i].transform.parent = KPlayerMajor.Instance.transform;
                _collectionsObjs[i].transform.localPosition = playerCollections[i].pos;
                KCollection kc = _collectionsObjs[i].GetComponent<KCollection>();
                kc.radius = 200;

            }
        }
    }

    #endregion

    #region 点选系统状态机
    /// <summary>
    /// Start the spawning system.
    /// </summary>
    private void FixedUpdate()
    {
        if (!_acitve)
            return;

        // Nothing is culled or spawned while the layer has no terrain.
        KTerrain terrain = KTerrain.GetTerrainForLayer(terrainLayer);
        if (!terrain)
            return;

        Camera gameCamera = KGameCamera.GameCamera;
        // Depth from the camera to this manager's plane, so the viewport corners map to the world
        // x of the screen's left and right edges at that depth.
        float offset = Mathf.Abs(transform.position.z - gameCamera.transform.position.z);

        float viewLeft = gameCamera.ViewportToWorldPoint(new Vector3(0,0,offset)).x;
        float viewRight = gameCamera.ViewportToWorldPoint(new Vector3(1, 0, offset)).x;

        UpdateCulling(viewLeft, viewRight);
        UpdateSpawning(terrain, viewLeft, viewRight);
    }

    /// <summary>
    /// 点选系统第一个状态：判断超出范围的玩家
    /// </summary>
    /// <param name="cameraLeft"></param>
    /// <param name="cameraRight"></param>
    private void UpdateCulling(float cameraLeft, float cameraRight)
    {
        foreach (var obj in _spawnObjs)
        {
            // The cull band reaches 40 units past the forward spawn edge, so a trigger placed near
            // that edge is not culled at once. Example: a view right edge at 100 gives spawning up
            // to 180 and culling only beyond 220.
            float left = cameraLeft - backwardSpawnOffset;
            float right = cameraRight + forwardSpawnOffset + 40;
            // Inactive objects are skipped; they stay in the list until deactivation clears it.
            if (obj.activeSelf)
            {
                float x = obj.transform.position.x;
                if (x < left || x > right)
                {
                    KSpawnPool.Despawn(obj);
                }
            }
        }
    }

    /// <summary>
    /// 点选系统第二个状态：生成
    /// </summary>
    /// <param name="terrain"></param>
    /// <param name="cameraLeft"></param>
    /// <param name="cameraRight"></param>
    private void UpdateSpawning(KTerrain terrain, float cameraLeft, float cameraRight)
    {
        float left = cameraLeft - backwardSpawnOffset;
        float right = cameraRight + forwardSpawnOffset;

        if (_firstSpawn)
        {
            // First step after activation: the cursor starts at the left spawn edge plus the
            // initial offset, and every parameter's spacing is reset so earlier spawns do not
            // affect the new run.
            _currentPosition = left + initialSpawnOffset;
            _minSpawnPosition = _currentPosition;
            foreach (var item in _spawnInfoTable)
            {
                item.Value.enabled = item.Key.debugEnable;
                item.Value.lastRadius = item.Key.radius;
                item.Value.lastSeparation = item.Key.separation;
                item.Value.lastSpawnPosition = _currentPosition;
            }
            _firstSpawn = false;
        }

        // Keeps the cursor from lagging behind the camera; positions already scrolled past are
        // never scanned.
        _currentPosition = Mathf.Max(_currentPosition, left);

        // The loop ends when the cursor passes the right edge, or when no ground is found, in
        // which case scanning resumes at the same x on the next step.
        while(_currentPosition < right)
        {
            float height;
            Vector3 normal;
            if (terrain.GetGroundHeightAndNormal(_currentPosition, out height, out normal))
            {
                bool spawned = false;
                // The first parameter asset that is allowed and fits wins. TrySpawn then moves the
                // cursor itself, so the step is added only when nothing spawned.
                foreach (var key in _spawnInfoTable.Keys)
                {
                    if (!CheckRequireKey(key.requiredKey) || !TrySpawn(key, height, normal, key.spawnFlag))
                        continue;
                    spawned = true;
                    break;
                }
                if (!spawned)
                    _currentPosition += spawnStep;
            }
            else break;
        }
    }

    /// <summary>
    /// True only for a registered name whose count is exactly zero; unknown names and names in use
    /// both block spawning.
    /// </summary>
    private bool CheckRequireKey(string key)
    {
        int refCount = 0;
        if (_playerRefsTable.TryGetValue(key, out refCount))
        {
            if (refCount == 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Registering the same asset again returns its existing SpawnInfo, so an asset shared by
    /// several names keeps one spacing state.
    /// </summary>
    private SpawnInfo RegisterSpawnParams(KSpawnParams spawnParams)
    {
        if (!_spawnInfoTable.ContainsKey(spawnParams))
        {
            SpawnInfo si = new SpawnInfo();
            _spawnInfoTable[spawnParams] = si;
            return si;
        }
        return _spawnInfoTable[spawnParams];
    }

    /// <summary>
    /// Returns false with no side effects unless every gate passes. The asset must be registered,
    /// and the cursor must have reached requiredDistance unless IgnoreDistance is set. The cursor
    /// must also clear the shared minimum plus this asset's radius and its own last position plus
    /// separation. Finally, the asset's previous instance must no longer be active.
    /// </summary>
    private bool TrySpawn(KSpawnParams spawnParams, float height, Vector3 normal, KSpawnFlags spawnFlags)
    {
        SpawnInfo spawnInfo;

        if (!_spawnInfoTable.TryGetValue(spawnParams, out spawnInfo))
            return false;

        if ((spawnFlags & KSpawnFlags.IgnoreDistance) == 0)
        {
            if (_currentPosition < spawnParams.requiredDistance)
                return false;
        }

        if (_currentPosition < _minSpawnPosition + spawnInfo.lastRadius ||
            _currentPosition < spawnInfo.lastSpawnPosition + spawnInfo.lastSeparation)
            return false;

        // check if last instance is still present
        if (spawnInfo.lastGameObject && spawnInfo.lastGameObject.activeSelf)
            return false;

        Vector3 spawnPos = new Vector3(_currentPosition, height, 0);
        spawnInfo.lastGameObject = KSpawnPool.Spawn(spawnParams.prefab, spawnPos, Quaternion.identity);
        spawnInfo.lastRadius = spawnParams.radius;
        // Separation counts the gap plus the radius on both sides. Example: radius 2 and
        // separation 5, placed at x 100, give lastSeparation 9; the minimum and cursor move to
        // 102, and this asset cannot spawn again before x 109, while another asset with radius 3
        // needs x 105.
        spawnInfo.lastSeparation = spawnParams.separation + spawnInfo.lastRadius + spawnInfo.lastRadius;
        spawnInfo.lastSpawnPosition = _currentPosition;

        _minSpawnPosition = _currentPosition + spawnInfo.lastRadius;
        _currentPosition = _minSpawnPosition;

        AddInstance(spawnInfo.lastGameObject);

        return true;
    }
    #endregion

    #region 组合角色
    /// <summary>
    /// Spacing state for one spawn parameter asset, reset on each first spawn and updated by
    /// TrySpawn.
    /// </summary>
    private class SpawnInfo
    {
        public bool enabled;
        public float lastRadius;
        public float lastSeparation;
        public float lastSpawnPosition;
        public GameObject lastGameObject;
    }

    /// <summary>
    /// 一套角色包括：
    ///   *模型(其中包括动作参数)*;
    ///   *提示动画(表现滑动解锁等方式获得角色)*;
    ///   *顺序出现时间*(当需要合体时，需要确定主角色)；
    ///   *背景音乐*;
    ///   *战斗技能*
    /// </summary>
    private class PlayerSet
    {
        public GameObject playerClothes
        {
            get { return _playerClothes; }
            set { _playerClothes = value; }
        }
        /// <summary>
        /// Each accessor reads the slot indexed by its KPlayer.Category value and yields null when
        /// the slot is empty or holds another type.
        /// </summary>
        public KPlayerMajor majorPlayer                 { get { return _players[(int)KPlayer.Category.PlayerMajor] as KPlayerMajor; } }
        public KPlayerMinor minorPlayer                 { get { return _players[(int)KPlayer.Category.PlayerMinor] as KPlayerMinor; } }
        public KPlayerTumble tumblePlayer               { get { return _players[(int)KPlayer.Category.PlayerTumble] as KPlayerTumble; } }
        public KPlayerPiledrive piledrivePlayer         { get { return _players[(int)KPlayer.Category.PlayerPiledrive] as KPlayerPiledrive; } }

        /// <summary>
        /// Write-only: stores the prefab in the slot of its own category, so every category value
        /// must be below kMaxPlayerCategory.
        /// </summary>
        public KPlayer playerPrefab                     { set { _playerPrefabs[(int)value.category] = value; } }
        public KSpawnParams playerSpawnParams           { get { return _playerSpawnParams; } set { _playerSpawnParams = value; } }

        /// <summary>
        /// Destroys live instances and empties their slots; the prefabs stay, so SpawnPlayer can
        /// recreate them.
        /// </summary>
        public void ClearPlayer()
        {
            for (var i = 0; i < kMaxPlayerCategory; ++i)
            {
                if (!_players[i]) continue;
                Destroy(_players[i].gameObject);
                _players[i] = null;
            }
        }
        public void DisablePlayer()
        {
            for (var i = 0; i < kMaxPlayerCategory; ++i)
            {
                if (_players[i] == null)
                    continue;

                _players[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Instantiates one inactive instance per filled prefab slot, replacing the slot's previous
        /// reference.
        /// </summary>
        public void SpawnPlayer()
        {
            for (var i = 0; i < kMaxPlayerCategory; ++i)
            {
                if (_playerPrefabs[i] == null)
                    continue;
                _players[i] = Instantiate(_playerPrefabs[i]) as KPlayer;
                _players[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Same as SpawnPlayer, but parents each instance under the given transform.
        /// </summary>
        public void SpawnPlayer(Transform transform)
        {
            for (var i = 0; i < kMaxPlayerCategory; ++i)
            {
                if (_playerPrefabs[i] == null)
                    continue;
                _players[i] = Instantiate(_playerPrefabs[i]) as KPlayer;
                _players[i].transform.parent = transform;
                _players[i].gameObject.SetActive(false);
            }
        }

        private const int kMaxPlayerCategory = 4;
        private GameObject _playerClothes;
        private KSpawnParams _playerSpawnParams;
        private readonly KPlayer[] _players = new KPlayer[kMaxPlayerCategory];
        private readonly KPlayer[] _playerPrefabs = new KPlayer[kMaxPlayerCategory];
    }

    /// <summary>
    /// Inspector entry for CreatePlayersCollections: a prefab and its local position under the
    /// major player.
    /// </summary>
    [System.Serializable]
    public class PlayerCollections
    {
        public GameObject prefab;
        public Vector3 pos;
    }
    #endregion

    #region 全局变量
    /// <summary>
    /// Set in Awake; the static members below go through it and fail before any manager has awoken.
    /// </summary>
    public static KPlayerManager Instance;
    #endregion

    #region 非光速加速技能,摄影机镜头的角色位置控制

    private GameObject[] _collectionsObjs;

    #region 吸引范围
    [HideInInspector]
    public bool isSetAttractTime = false;
    [HideInInspector]
    public float attractTime;
    #endregion

    [HideInInspector]
    public bool fourPlayersSkill = false;  // 四个角色技能激活

    public static KPlayerMajor mainPlayer
    {
        get { return Instance.GetMainPlayer(); }
    }
    /// <summary>
    /// Static entry points that forward to the live instance, so other scripts can change reference
    /// counts and player activation without holding a manager reference.
    /// </summary>
    public static void AddPlayerReference(string name)
    {
        Instance.AddReference(name);
    }
    public static void RemovePlayerReference(string name)
    {
        Instance.RemoveReference(name);
    }
    public static void EnablePlayer(KPlayer player)
    {
        Instance.EnablePlayer_P(player);
    }
    public static void DisablePlayer(KPlayer player)
    {
        Instance.DisablePlayer_P(player);
    }
    public static KPlayerMajor GetMajorPlayerByName(string name)
    { return Instance.GetMajorPlayer(name); }
    public static KPlayerMinor GetMinorPlayerByName(string name)
    { return Instance.GetMinorPlayer(name); }
    public static KPlayerTumble GetTumblePlayerByName(string name)
    { return Instance.GetTumblePlayer(name); }
    public static KPlayerPiledrive GetPiledrivePlayerByName(string name)
    { return Instance.GetPiledrivePlayer(name); }
    #endregion

    private void Awake()
    {
        Instance = this;
        // Sized here so CreatePlayersCollections can fill it; playerCollections must not be null
        // at this point.
        _collectionsObjs = new GameObject[playerCollections.Length];
    }

    private void OnEnable()
    {
        // A stored key is read straight into the field, skipping the setter's save. Only an empty
        // value falls back to initPlayer through the setter, which then saves it.
        _majorPlayerKey = PlayerPrefs.GetString("MajorPlayer");
        if (string.IsNullOrEmpty(_majorPlayerKey))
        {
            majorPlayerKey = initPlayer;
        }
        // Loading repeats on every enable; names already present keep their set and only get their
        // prefabs and models refreshed.
        LoadAll();
    }

    private void OnDisable()
    {
    }
}
