/*
 * Each frame turns offset into a world point; if that point is on camera and Boss.Contains accepts
 * it, spawns the optional effect and despawns to the pool.
 */
using UnityEngine;

public class BossDestroyable : MonoBehaviour {
	public Vector3 offset = Vector3.zero;
	public GameObject destroyEffect = null;

	public void Destroy() {
		if (destroyEffect) {
			KSpawnPool.Spawn(destroyEffect, transform.position, transform.rotation);
		}
		
		KSpawnPool.Despawn(gameObject);
	}

	void Update() {
		Vector3 position = transform.TransformPoint(offset);
		if (Boss.Instance && KGameCamera.IsPointVisible(position) && Boss.Instance.Contains(position)) {
			Destroy();
		}
	}
}
