/*
 * Runs a shield hazard that idles with randomly varied animations. It switches to a sliding state
 * when the slide event reports a slide on its own object. Once the player hits it, it is kicked
 * loose and flies off before despawning. The state property keeps the mode, its start time and the
 * animator's state integer together, and Update drives each mode from that start time. The slide
 * handler is subscribed in OnEnable and removed in OnDisable.
 */
using System;
using UnityEngine;

public class GoblinShield : KHazard
{
    private enum State {
        Idle = 0,
        Slide,
        Died
    }

    public float kickAngle = 20f;
    public float kickSpeed = 10f;
    public float kickDuration = 1.0f;
    private float m_idleInterval;
    private float m_stateTime;
    private Vector3 m_velocity;
    private State m_state;
    private Animator m_animatorObj;
    private KPlayerController m_playerController;

    /// <summary>
    /// Every assignment restarts the state clock that Update reads, even when the value is
    /// unchanged.
    /// </summary>
    private State state {
        get{ return m_state; }
        set {
            m_state = value;
            m_stateTime = Time.time;
            if (m_animatorObj) {
                m_animatorObj.SetInteger(KDefine.StateHash, (int)value);
            }
        }
    }

    public void RandomIdleState() {
        if (m_animatorObj) {
            // The integer overload of Random.Range is used here, so the animator gets 0 or 1.
            float randomValue = UnityEngine.Random.Range(0, 2);
            m_animatorObj.SetFloat("IdleState", randomValue);
        }
    }

    public void SlideSurface(KPlayerMajor player, KSurface surface) {
        if (surface && surface.gameObject == base.gameObject) {
            state = State.Slide;
        }
    }

    public void KickOff() {
        state = State.Died;
        float radians = kickAngle * Mathf.Deg2Rad;
        // With the defaults of 20 degrees and speed 10, the launch velocity is about (9.4, 3.4,
        // 1).
        m_velocity = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0.1f) * kickSpeed;
        // Detaching makes the flight move in world space rather than with whatever object was
        // carrying the shield.
        base.transform.parent = null;
    }

    protected virtual void OnDamaged() {
        var v = m_playerController.velocity;
        var s = v.magnitude;
        var d = s < 1e-5 ? transform.right : v / s;
        s = Mathf.Max(0, s + kickSpeed * 0.3f);
        m_playerController.velocity = d * s;
        m_playerController.speedMax = s;
    }

    protected virtual void OnDied() {
        // kick back
        var v = m_playerController.velocity;
        var s = v.magnitude;
        var d = s < 1e-5 ? transform.right : v / s;
        var q = Quaternion.AngleAxis(kickAngle, Vector3.forward);
        d = q * d;
        s = Mathf.Max(0, s + kickSpeed);
        m_playerController.velocity = d * s;
        m_playerController.speedMax = s;
    }

    public override void OnHitByPlayer(KPlayer player) {
        KickOff();
    }

    private void Awake() {
        m_animatorObj = GetComponentInChildren<Animator>();
    }

    protected override void OnEnable() {
        base.OnEnable();
        state = State.Idle;
        KStuntSlide.OnSurfaceSlide += SlideSurface;
    }

    protected override void OnDisable() {
        base.OnDisable();
        KStuntSlide.OnSurfaceSlide -= SlideSurface;
    }

    private void Update() {
        if (m_state == State.Idle) {
            if (Time.time - m_stateTime > m_idleInterval) {
                m_stateTime = Time.time;
                m_idleInterval = UnityEngine.Random.Range(2f, 8f);
                RandomIdleState();
            }
        } else if (m_state != State.Slide) {
            if (Time.time - m_stateTime > 1.0f) {
                Despawn();
            } else {
                m_velocity.y += (-10f) * Time.deltaTime;
                transform.position += m_velocity * Time.deltaTime;
            }
        }
    }
}
