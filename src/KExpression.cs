/*
 * Holds state names paired with Animators under an id; GetState returns an empty string for any
 * input.
 */
using UnityEngine;

public class KExpression : MonoBehaviour
{

    [System.Serializable]
    public class ExInfo
    {
        public string state;
        public Animator animatorObj;
    }

    public string id;

    public ExInfo[] exInfoArray;

    public string GetState(int major, int minor)
    {
        return string.Empty;
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
