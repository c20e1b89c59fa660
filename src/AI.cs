/*
 * Base MonoBehaviour with an empty, overridable FixedUpdate hook for subclasses.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
    protected virtual void FixedUpdate()
    {
    }
}
