/*
 * Placeholder component whose Awake, Start and Update hooks do nothing.
 */
using UnityEngine;

public class GoblinManager : MonoBehaviour {

	void Awake() {
	}

	void Start() {
	}
	
	void Update() {
	}
}
