/*
 * Keeps prefabs loaded from Resources in three tables keyed by prefab name. The global set is
 * loaded whenever the component is enabled; the chapter and section sets are loaded by LoadAsset,
 * again only after their path changes. GetPrefabByName goes through the static instance set in
 * Awake and searches the global, then chapter, then section tables, so a name found earlier
 * shadows the same name later.
 */
using System.Collections.Generic;
using UnityEngine;

public class KAssetManager : MonoBehaviour {
    public static KAssetManager Instance;
    // 所有的资源路径
    private string _globalPath = "Prefabs/Global";
    private string _chapterPath = "Prefabs/Chapter1";
    private string _sectionPath = "Prefabs/Chapter1Section1";
    private bool _chapterLoad = false;   // 是否已经加载, 一个关卡场景对应的关卡资源
    private bool _sectionLoad = false;   // 是否已经加载, 一节关卡场景对应的这一小节资源

    private Dictionary<string, GameObject> _globalGameObjs = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> _chapterGameObjs = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> _sectionGameObjs = new Dictionary<string, GameObject>();

    private Material[] themeMaterials;

    /////////////////////////////////////////////////////////
    //// Unity 管理的部分
    ////////////////////////////////////////////////////////
    // 第一次载入prefab时会被初始化
    private void Awake()
    {
        Instance = this;
    }

    // 当有此组件的对象被激活时执行
    private void OnEnable()
    {
        LoadGlobal();
    }


    ////////////////////////////////////////////////////////
    //// Property 封装部分
    ///////////////////////////////////////////////////////
    public string chapterPath
    {
        // Null, empty or unchanged paths are ignored. A new path only marks the set as unloaded;
        // the load itself waits for the next LoadAsset call.
        set
        {
            if(!string.IsNullOrEmpty(value) && _chapterPath!=value)
            {
                _chapterPath = value;
                _chapterLoad = false;
            }
        }
    }

    public string sectionPath
    {
        set
        {
            if (!string.IsNullOrEmpty(value) && _sectionPath != value)
            {
                _sectionPath = value;
                _sectionLoad = false;
            }
        }
    }

    ////////////////////////////////////////////////////////////
    //// 对外提供的接口
    //////////////////////////////////////////////////////////// 
    public void LoadAsset()
    {
        // Each set is loaded at most once per path. The flag is set after the load returns, so a
        // load that throws is tried again on the next call.
        if (!_chapterLoad)
        {
            LoadChapter();
            _chapterLoad = true;
        }
        if (!_sectionLoad)
        {
            LoadSection();
            _sectionLoad = true;
        }
    }


    /////////////////////////////////////////////////////////
    //// 内部逻辑
    ////////////////////////////////////////////////////////
    private void LoadGlobal()
    {
        if(string.IsNullOrEmpty(_globalPath))
        {
            return;
        }
        // Clearing first drops prefabs from the previous load. Dictionary.Add throws if two
        // prefabs under the path share a name.
        _globalGameObjs.Clear();
        GameObject[] temp = Resources.LoadAll<GameObject>(_globalPath);
        foreach(GameObject obj in temp)
        {
            _globalGameObjs.Add(obj.name, obj);
        }
    }

    private void LoadChapter()
    {
        if (string.IsNullOrEmpty(_chapterPath))
        {
            return;
        }
        _chapterGameObjs.Clear();
        GameObject[] temp = Resources.LoadAll<GameObject>(_chapterPath);
        foreach (GameObject obj in temp)
        {
            _chapterGameObjs.Add(obj.name, obj);
        }
    }

    private void LoadSection()
    {
        if (string.IsNullOrEmpty(_sectionPath))
        {
            return;
        }
        _sectionGameObjs.Clear();
        GameObject[] temp = Resources.LoadAll<GameObject>(_sectionPath);
        foreach (GameObject obj in temp)
        {
            _sectionGameObjs.Add(obj.name, obj);
        }
    }

    // 获得游戏物体
    private GameObject TryGetPrefab(string name)
    {
        // Returns the first match in global, chapter, section order, or null when no table holds
        // the name, since a failed TryGetValue leaves obj null.
        GameObject obj = null;
        if(_globalGameObjs.TryGetValue(name, out obj))
        {
            return obj;
        }
        if(_chapterGameObjs.TryGetValue(name, out obj))
        {
            return obj;
        }
        if(_sectionGameObjs.TryGetValue(name, out obj))
        {
            return obj;
        }
        return obj;
    }

    // 对外部就提供一个静态方法
    public static GameObject GetPrefabByName(string name)
    {
        // Unity's object truth test treats a missing or destroyed instance as false, so the call
        // then returns null instead of throwing.
        return Instance ? Instance.TryGetPrefab(name) : null;
    }
}
