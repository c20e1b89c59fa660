/*
 * Scene controller whose only action, Back, loads the level map scene.
 */
using UnityEngine;

public class UpgradeUIController : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void Back()
    {
        Application.LoadLevel("LevelMap 1");
    }
}
