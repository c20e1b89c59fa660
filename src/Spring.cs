/*
 * Reacts the first time the player touches this object's KSurface after being enabled. It either
 * plays an "open" animation or snaps to punch scale and tweens back with iTween, and it can spawn
 * an effect. Handling is tied to KStuntSlide's static contact event only while enabled. Reset
 * restores unit scale on enable, on disable and when the punch tween completes.
 */
using UnityEngine;

public class Spring : MonoBehaviour
{
    public bool playAnimation;
    public float moveTime;
    public float punchTime;

    public GameObject punchFxPrefab;

    private bool _onSurface;
    private KSurface _selfSurface;

    private Animation anim;

    public Vector3 move = Vector3.zero;
    public Vector3 punch = Vector3.one;

    public void Punch()
    {
        // The tween amount Vector3.one - punch springs the scale back toward one; Reset then fixes
        // it at exactly one.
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
        // _onSurface makes the reaction happen once per enable, and only for this object's own
        // surface.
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

    #region MonoBehaviour functions

    void Awake()
    {
        _selfSurface = GetComponent<KSurface>();
        anim = GetComponentInChildren<Animation>();
    }

    void OnEnable()
    {
        if (playAnimation)
        {
            anim.Play("static");
        }

        _onSurface = false;
        // Paired with the removal in OnDisable, so disabled or pooled springs stop receiving
        // contacts.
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
