/*
 * An empty component listed under Utilities/HUDFPS in the component menu.
 */
using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class FPSCounter : MonoBehaviour
{
}
