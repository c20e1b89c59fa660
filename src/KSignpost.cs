/*
 * On enable, the label shows either the stored best distance rounded up or this object's x rounded
 * to the nearest multiple of step.
 */
using UnityEngine;

public class KSignpost : MonoBehaviour
{
    public bool best;
    public UILabel textMesh;
    public int step = 500;

    public void SetDistance(int distance)
    {
        if (textMesh)
            textMesh.text = string.Format("{0}", distance);
    }

    void OnEnable()
    {
        if (best)
        {
            float bestDistance = KGameState.GetFloat("bestDistance");
            SetDistance(Mathf.CeilToInt(bestDistance));
        }
        else
        {
            float x = transform.position.x;
            // For example, x 1260 with step 500 gives 2.52, which rounds to 3, so the label shows
            // 1500.
            int distance = Mathf.RoundToInt(x / step) * step;
            SetDistance(distance);
        }
    }
}
