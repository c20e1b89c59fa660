/*
 * Opens a door effect the first time the main player comes within triggerRadius plus the player's
 * radius, measured in the XY plane each FixedUpdate. _triggered is never cleared, so the trigger
 * fires once per component even though OnEnable resets the door to Closed.
 */
using UnityEngine;

public class HouseTrigger : MonoBehaviour
{
    public string  category = "cabin";
    public float   triggerRadius = 1.0f;
    public GameObject  openFxPrefab;

    private enum State
    {
        Closed,
        Opening,
        Open,
    }
    
    private State  _state;
    private float  _stateTimer;
    
    private bool  _triggered;
    
    private void Trigger(KPlayerMajor player)
    {
        this.OpenDoor();
    }

    private void OpenDoor()
    {
        // The effect is spawned only from Closed, so calling this again while Opening or Open only
        // restarts the timer.
        if (_state == State.Closed) {
            TransformUtils.Instantiate(this.openFxPrefab, base.transform, false, true);
        }
        
        _state = State.Opening;
        _stateTimer = 0;
    }

    private void OnEnable()
    {
        _state = State.Closed;
        _stateTimer = 0;
    }
    
    protected virtual void FixedUpdate()
    {
        if (KPlayerMajor.Instance && !_triggered)
        {
            // Casting to Vector2 drops z, and magnitude gives the plain distance; with
            // triggerRadius 1 and player radius 0.5, the trigger fires below 1.5 units.
            float distanceSq = ((Vector2)(base.transform.position - KPlayerMajor.Instance.position)).magnitude;
            if (distanceSq < this.triggerRadius + KPlayerMajor.Instance.radius)
            {
                _triggered = true;
                this.Trigger(KPlayerMajor.Instance);
            }
        }
    }

}
