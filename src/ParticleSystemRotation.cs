/*
 * Every frame after physics and animation, sets the start rotation to a random angle from the
 * range minus the object's own z rotation, scaled by KDefine.AngToRad.
 */
using UnityEngine;

public class ParticleSystemRotation : MonoBehaviour
{
    public float minRotation;
    public float maxRotation;

    private ParticleSystem m_particleSystem;

    void Start()
    {
        m_particleSystem = this.GetComponent<ParticleSystem>();
    }

    void LateUpdate()
    {
        float r = Random.Range (minRotation, maxRotation) - transform.rotation.eulerAngles.z;
        m_particleSystem.startRotation = KDefine.AngToRad * r;
    }
}
