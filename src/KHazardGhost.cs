/*
 * Hazard that drives an Animator. While idle it picks a random idle animation every 2 to 8
 * seconds, and it switches to Slide when a slide stunt reports sliding on this object. Setting
 * currentState stamps the time and copies the state into the animator's State parameter. It
 * subscribes to the slide event on enable and unsubscribes on disable.
 */
using UnityEngine;

public class KHazardGhost : KHazard
{
    public enum State
    {
        Idle,
        Slide,
    }

    float m_idleInterval;
    float m_stateTime = 0f;
    State m_currentState = State.Idle;
    State currentState
    {
        get { return m_currentState; }
        set
        {
            m_currentState = value;

            m_stateTime = Time.time;

            if (m_animatorObj)
                m_animatorObj.SetInteger(KDefine.StateHash, (int)value);
        }
    }

    Animator m_animatorObj;

    public void RandomIdleState()
    {
        if (m_animatorObj)
        {
            // Integer Range excludes its max, so IdleState is 0 or 1.
            int state = Random.Range(0, 2);
            m_animatorObj.SetInteger("IdleState", state);
        }
    }

    public void SlideSurface(KPlayerMajor player, KSurface surface)
    {
        if (surface && surface.gameObject == gameObject)
            currentState = State.Slide;
    }

    void Awake()
    {
        m_animatorObj = GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        KStuntSlide.OnSurfaceSlide += SlideSurface;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        KStuntSlide.OnSurfaceSlide -= SlideSurface;
    }

    void Update()
    {
        if (currentState == State.Idle)
        {
            if (Time.time - m_stateTime > m_idleInterval)
            {
                m_stateTime = Time.time;
                m_idleInterval = Random.Range(2f, 8f);

                RandomIdleState();
            }
        }
        else if (currentState == State.Slide)
        {
        }
    }
}
