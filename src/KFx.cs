using System.Collections;
using UnityEngine;

/// <summary>
/// Effect prefab: its particles, how long it lasts and the sound index its spawner gives it.
/// </summary>
public class KFx : MonoBehaviour
{
	public ParticleSystem particle;
	public float fxDuration = 1.0f;
	public int soundFxIndex = -1;

	/// <summary>
	/// Spawns a pooled copy that goes back to the pool after fxDuration.
	/// </summary>
	public KFx Spawn(Vector3 position, Quaternion rotation)
	{
		KFx fx = KSpawnPool.Spawn(this, position, rotation);
		fx.StartCoroutine(fx.DespawnLater());
		return fx;
	}

	// Stops with the object, so a copy despawned early is not despawned again after reuse.
	IEnumerator DespawnLater()
	{
		yield return new WaitForSeconds(fxDuration);
		KSpawnPool.Despawn(this);
	}
}
