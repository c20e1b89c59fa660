/*
 * On each enable it rebuilds two character models: it destroys the copies made last time,
 * instantiates the models of the third and fourth selected players, parents them at the origin of
 * the first two KAttachNode children, and sets major state 2 on each. At least four selected
 * players and two attach nodes are needed.
 */
using UnityEngine;

public class KSwanObstacle : MonoBehaviour
{
    private GameObject lastBuilding;
    private GameObject lastBuilding1;

    void OnEnable()
    {
        // Destroying the earlier copies keeps models from piling up over repeated enables.
        if (lastBuilding != null) GameObject.Destroy(lastBuilding);
        if (lastBuilding1 != null) GameObject.Destroy(lastBuilding1);

        KAttachNode[] attachPoints = GetComponentsInChildren<KAttachNode>();

        var players = KPlayerManager.Instance.selectPlayers;

        GameObject b = KPlayerManager.Instance.GetPlayerModel(players[2]) as GameObject;
        GameObject c = KPlayerManager.Instance.GetPlayerModel(players[3]) as GameObject;
        var building = GameObject.Instantiate(b) as GameObject;
        var building1 = GameObject.Instantiate(c) as GameObject;
        lastBuilding = building;
        lastBuilding1 = building1;

        building.transform.parent = attachPoints[0].transform;
        building1.transform.parent = attachPoints[1].transform;

        building.transform.localPosition = Vector3.zero;
        building1.transform.localPosition = Vector3.zero;

        building.GetComponentInChildren<KClothes>().animatorObj.SetInteger(KDefine.MajorStateHash, 2);
        building1.GetComponentInChildren<KClothes>().animatorObj.SetInteger(KDefine.MajorStateHash, 2);
    }
}
