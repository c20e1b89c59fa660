/*
 * Spawns a pass-through effect once per enable, when the main player first comes within radius
 * plus the player's radius. _triggered latches after that contact, and OnEnable clears it for
 * pooled reuse.
 */
using UnityEngine;

public class KHouse : MonoBehaviour
{
    enum State
    {
        Closed,
        Opening,
        Open,
    }

    public string category = "cabin";
    public float radius = 1.0f;
    public Vector3 offset;
    public GameObject throughFxPrefab;

    bool _triggered = false;

    State _state = State.Closed;
    float _stateTimer;

    void Trigger(KPlayerMajor player)
    {
        OpenDoor();
    }

    void OpenDoor()
    {
        if (throughFxPrefab)
            KSpawnPool.Spawn(throughFxPrefab, transform.position, transform.rotation);
    }

    void OnEnable()
    {
        _triggered = false;
    }

    protected virtual void FixedUpdate()
    {
        if (!_triggered && KPlayerMajor.Instance)
        {
            // The cast to Vector2 drops z, so only x and y distance counts.
            if (((Vector2)(transform.position - KPlayerMajor.Instance.position)).magnitude <
                (radius + KPlayerMajor.Instance.radius))
            {
                _triggered = true;
                Trigger(KPlayerMajor.Instance);
            }
        }
    }
}
