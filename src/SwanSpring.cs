/*
 * Like Spring, but with animation it sets the Animator's integer "action" to Walk on enable and to
 * Spring on the first contact. Without animation it always runs a scale punch and a move tween,
 * whose times default to 1 second. Scale is never reset here.
 */
using UnityEngine;

public class SwanSpring : MonoBehaviour
{
    public bool playAnimation;
    public float moveTime = 1;
    public float punchTime = 1;
    public Vector3 move;
    public Vector3 punch;
    public GameObject punchFxPrefab;

    private bool _onSurface;
    private KSurface _selfSurface;

    //动画控制器
    Animator _anim;

    //动作名称
    enum ActionName { Walk, Spring, Jump }

    public void Punch()
    {
        transform.localScale = punch;
        iTween.PunchScale(gameObject, Vector3.one - punch, punchTime);
        iTween.MoveTo(gameObject, transform.position + move, moveTime);

        if (punchFxPrefab)
        {
            KSpawnPool.Spawn(punchFxPrefab, transform.position, transform.rotation);
        }
    }

    void OnContactSurface(KPlayerMajor player, KSurface surface)
    {
        if (!_onSurface && _selfSurface && _selfSurface == surface)
        {
			Debug.Log("碰到我了!");
            _onSurface = true;
            if (playAnimation)
            {
                // The enum's position is sent, so Spring is 1, Walk 0 and Jump 2.
                _anim.SetInteger("action", (int)ActionName.Spring);
            }
            else
            {
                Punch();
            }

        }
    }

    #region MonoBehaviour functions

    void Awake()
    {
        _selfSurface = GetComponent<KSurface>();
        _anim = GetComponentInChildren<Animator>();
    }

    void OnEnable()
    {
        if (playAnimation)
        {
            _anim.SetInteger("action", (int)ActionName.Walk);
        }

        _onSurface = false;
        // Removed again in OnDisable, so only enabled swans react.
        KStuntSlide.OnContactSurface += OnContactSurface;
    }

    void OnDisable()
    {
        KStuntSlide.OnContactSurface -= OnContactSurface;
    }

    #endregion
}
