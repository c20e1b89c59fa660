/*
 * Logs each level's name, unlock flag and highest score from the KLevelManager instance, then
 * starts "level 2".
 */
using UnityEngine;

public class TestLevel : MonoBehaviour {
    
    void Start () {
        foreach (KLevel l in KLevelManager.Instance.levels) {
            print ( l.levelName + "unlock " + l.unLocked + " high " + l.highestScore);
        }
        
        KLevelManager.Instance.StartLevel("level 2");
    }
    
    void Update () {
    }
}
