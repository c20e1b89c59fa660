/*
 * Spins the object about axis at speed degrees per second, starting again from the identity
 * rotation each time it is enabled.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float  speed = 90.0f;
    public Vector3  axis = new Vector3(0, 1, 0);

    private void OnEnable()
    {
        transform.rotation = Quaternion.identity;   
    }

    private void Update()
    {
        // Right-multiplying applies the turn about the local axis.
        transform.rotation = transform.rotation * Quaternion.AngleAxis(speed * Time.deltaTime, axis);
    }
}
