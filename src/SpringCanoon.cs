/*
 * A spring like Spring that, on first contact with animation enabled, also spawns a set of prefab
 * copies as children at offsets. Update reports completion once all its children are gone. Five
 * seconds after spawning it despawns any copies still parented here. _gameObjs is sized from
 * offsets in Awake and is refilled on each spawn.
 */
using UnityEngine;

public class SpringCanoon : MonoBehaviour
{
    public bool playAnimation;
    public float moveTime;
    public float punchTime;

    public GameObject punchFxPrefab;

    public static System.Action<string,int> CompletedEvent;
    public string category;
    public GameObject prefab;
    public GameObject[] prefabs;
    public Vector3[] offsets;
    private bool _onSurface;
    /// <summary>
    /// Starts true so that no completion is reported before the first spawn.
    /// </summary>
    private bool _complete = true;
    private GameObject[] _gameObjs;
    private KSurface _selfSurface;
    private bool _isInstantiate;
    private float _InstantiateTime;
    private Animation anim;
    public Vector3 move = Vector3.zero;
    public Vector3 punch = Vector3.one;

    public void Punch()
    {
        transform.localScale = punch;

        if (punchTime != 0)
        {
            iTween.PunchScale(gameObject, iTween.Hash(
                "amount", Vector3.one - punch,
                "time", punchTime,
                "oncomplete", "Reset",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.spring));
        }

        if (moveTime != 0)
        {
            iTween.MoveTo(gameObject, transform.position + move, moveTime);
        }

        if (punchFxPrefab)
        {
            KSpawnPool.Spawn(punchFxPrefab, transform.position, transform.rotation);
        }
    }

    void OnContactSurface(KPlayerMajor player, KSurface surface)
    {
        if (!_onSurface && _selfSurface && _selfSurface == surface)
        {
            _onSurface = true;
            if (playAnimation)
            {
                anim.Play("open");

                if (punchFxPrefab)
                {
                    KSpawnPool.Spawn(punchFxPrefab, transform.position, transform.rotation);
                }
                // Copies are only created in the animation branch; Punch never spawns them.
                if (prefab)
                {
                    createCollections();
                }
            }
            else
            {
                Punch();
            }

        }
    }

    public void Reset()
    {
        transform.localScale = Vector3.one;
    }

    public void OnDespawn()
    {
        // Only entries still parented here are despawned; copies that were reparented elsewhere
        // are left alone.
        for (int i = 0; i < _gameObjs.Length; i++)
        {
            if (_gameObjs[i] && _gameObjs[i].transform.parent == transform)
            {
                KSpawnPool.Despawn(_gameObjs[i]);
            }
        }
        _isInstantiate = false;
    }

    void Update()
    {
        // Fires once per spawned set, since _complete is only cleared in createCollections. Reports the
        // offsets count as the total.
        if (!_complete && transform.childCount == 0)
        {
            _complete = true;
            if (KGroupSpawner.CompletedEvent != null)
            {
                KGroupSpawner.CompletedEvent(category, _gameObjs.Length);
            }
		
        }
        // Measured in game time from the spawn in createCollections.
        if(_isInstantiate && ((Time.time - _InstantiateTime) > 5.0f))
        {
            OnDespawn();
            _isInstantiate = false;
        }
    }
	
    void createCollections()
    {
        // Reading offsets.Length here assumes the array length is unchanged since Awake; otherwise
        // _gameObjs is indexed past its end.
        for (int i = 0; i < offsets.Length; i++)
        {
            _gameObjs[i] = KSpawnPool.Spawn(prefab);
            // Parenting the copies here is what lets childCount track them in Update.
            _gameObjs[i].transform.parent = transform;
            _gameObjs[i].transform.localPosition = offsets[i];
        }
        _isInstantiate = true;
        _complete = false;
        _InstantiateTime = Time.time;
    }
    #region MonoBehaviour functions

    void Awake()
    {
        _selfSurface = GetComponent<KSurface>();
        anim = GetComponentInChildren<Animation>();
        // Sized once, so offsets should not grow after Awake.
        _gameObjs = new GameObject[offsets.Length];
    }

    void OnEnable()
    {
        if (playAnimation)
        {
            anim.Play("static");
        }

        _onSurface = false;
        KStuntSlide.OnContactSurface += OnContactSurface;

        Reset();

    }

    void OnDisable()
    {
        KStuntSlide.OnContactSurface -= OnContactSurface;

        Reset();
    }

    #endregion
}
