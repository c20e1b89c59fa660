/*
 * Counts down duration seconds from each enable, then either despawns the object to the pool or
 * destroys it. The flag keeps this from happening more than once while it waits to go away.
 */
using UnityEngine;

public class TimeDestroy : MonoBehaviour {

    public float duration = 1.0f;
    public bool isInPool = true;
    private float m_currentTime;
    private bool m_isDestroy;

	// Use this for initialization
    void OnEnable()
    {
        m_isDestroy = false;
        // Restarting here lets pooled objects that are reused run the full duration again.
        m_currentTime = duration;
    }

    void OnDisable()
    {
        
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (m_isDestroy)
            return;

        m_currentTime -= Time.deltaTime;

        if (m_currentTime <= 0)
        {
            m_isDestroy = true;
            if (isInPool)
            {
                KSpawnPool.Despawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
	}
}
