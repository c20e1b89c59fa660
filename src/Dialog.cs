/*
 * Empty component whose Awake, Start and Update do nothing.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
    private void Awake()
    {
    }

    private void Start()
    {
    }

    void Update()
    {
    }
}
