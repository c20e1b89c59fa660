/*
 * Restores normal run mode: re-enables the player manager and turns off the slow hazard.
 */
using UnityEngine;

public class KPlayerRunMode : MonoBehaviour
{

    void Start()
    {
        KPlayerManager.Instance.active = true;
        KHazardSlow.SlowActived = false;
    }
}
