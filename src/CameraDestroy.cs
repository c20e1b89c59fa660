/*
 * Each frame, sends the object back to the pool once its x is more than radius beyond the left or
 * right camera edge at its depth.
 */
using UnityEngine;

public class CameraDestroy : MonoBehaviour
{
    public float radius;

    void Update()
    {
        Camera camera = KGameCamera.Instance.camera;

        float distance = Mathf.Abs(transform.position.z - camera.transform.position.z);

        // Viewport x 0 and 1 at the object's depth give the visible world x range on that plane.
        float mincx = camera.ViewportToWorldPoint(new Vector3(0, 0, distance)).x;
        float maxcx = camera.ViewportToWorldPoint(new Vector3(1, 0, distance)).x;

        float x = transform.position.x;

        if (x < (mincx - radius) || x > (maxcx + radius))
        {
            KSpawnPool.Despawn(gameObject);
        }
    }
}
