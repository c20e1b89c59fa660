/*
 * Editor-only marker: Unity calls this to draw a 0.1-radius wire sphere at the object's position.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour {

	void OnDrawGizmos () {
		Gizmos.DrawWireSphere(transform.position, 0.1f);
	}
}
