/*
 * Punch-scales itself and spawns an effect the first time per enable that a slide stunt reports
 * contact with its own KSurface. It listens to that event only while enabled, and OnEnable clears
 * the _onSurface latch.
 */
using UnityEngine;

public class SpringCloud : MonoBehaviour
{
    public float punchX = 1.1f;
    public float punchY = 0.1f;
    public float punchTime = 1;
    public GameObject punchFxPrefab;

    bool _onSurface;
    KSurface _selfSurface;

    public void Punch()
    {
        Vector3 pos = transform.position;
        iTween.PunchScale(gameObject, iTween.Hash("time", punchTime, "y", punchY, "x", punchX));

        if (punchFxPrefab)
            KSpawnPool.Spawn(punchFxPrefab, transform.position, transform.rotation);
    }

    void OnContactSurface(KPlayerMajor player, KSurface surface)
    {
        if (!_onSurface && _selfSurface && _selfSurface == surface)
        {
            _onSurface = true;

            Punch();
        }
    }

    void Start()
    {
        _selfSurface = GetComponent<KSurface>();
    }

    void OnEnable()
    {
        _onSurface = false;

        KStuntSlide.OnContactSurface += OnContactSurface;
    }

    void OnDisable()
    {
        KStuntSlide.OnContactSurface -= OnContactSurface;
    }
}
