/*
 * Moves the object each frame by velocity units per second in world space.
 */
using UnityEngine;

public class Translator : MonoBehaviour
{
    public Vector3 velocity;

    private void Update()
    {
        transform.position = transform.position + velocity * Time.deltaTime;
    }
}
