/*
 * Loops a y punch and an added y rotation on the sapphire object, both over time seconds.
 */
using UnityEngine;

public class Sapphire : MonoBehaviour
{
    public float up;
    public float yRotation;
    public GameObject sapphire;
    public float time;

    void Awake()
    {
        iTween.Init(gameObject);
    }

    void Start()
    {
        iTween.PunchPosition(sapphire, iTween.Hash("y", up, "time", time,"looptype","loop"));
        iTween.RotateAdd(sapphire, iTween.Hash("y", yRotation,"time",time,"looptype","loop"));
    }
}
