/*
 * Base component that gives each function prefab its lookup category.
 */
using UnityEngine;

public class KFunction : MonoBehaviour {

    public string category = null;
}
