/*
 * Draws a score progress bar, but only for levels in the Score sub-mode. Init maps scores to x
 * positions along the bar, where scoreOverFlow is 110% of the top grade, and places the
 * required-score marker and three star markers. Update then resizes two fill sprites from
 * gameScore every frame and pops each star once its grade is reached. Awake disables the object
 * outside the Score sub-mode and in EndLess mode.
 */
using UnityEngine;

public class ScoreBarWidget : MonoBehaviour
{

    /// <summary>
    /// One entry per star, so that Punch runs only once for each star.
    /// </summary>
    private bool[] punchFlagArr = new bool[3];

    public UISprite fg1;
    public UISprite fg2;
    public GameObject scoreWidget;
    public UILabel score;
    public GameObject[] starArr;
    public GameObject[] starFgArr;
    public float punchTime;
    public float punchFactor;

    private float scoreOverFlow;
    private int[] gradesInfo;
    private int fgWidth;
    private float scoreHeight;

    private void FixedPos(GameObject go, float score, float y)
    {
        // Maps a score linearly onto the bar. With gradesInfo[5] at 1000, scoreOverFlow is 1100;
        // with a width of 500, a score of 550 lands at x 250 and the top grade at about 454.5.
        float xPos = 1f * score / scoreOverFlow * fgWidth;
        go.transform.localPosition = new Vector3(xPos, y, 0f);
    }


    private void Init(){
        gradesInfo = KGameMode.Instance.gradesInfo;
        // gradesInfo[1], [3] and [5] serve as the three star thresholds, so the array needs at
        // least six entries.
        scoreOverFlow = (float)(gradesInfo[5] * 1.1f);
        // The full bar width is captured here, before both fills are shrunk to 2.
        fgWidth = fg1.width;
        scoreHeight = scoreWidget.transform.localPosition.y;

        fg1.width = 2;
        fg2.width = 2;

        score.text = KGameMode.Instance.requiredScore.ToString();
        FixedPos(scoreWidget, KGameMode.Instance.requiredScore, scoreHeight);
        FixedPos(starArr[0], gradesInfo[1], 0f);
        FixedPos(starArr[1], gradesInfo[3], 0f);
        FixedPos(starArr[2], gradesInfo[5], 0f);

        foreach (GameObject go in starFgArr)
        {
            go.SetActive(false);
        }
    }

     private void Punch(int i){
        punchFlagArr[i] = true;
        starFgArr[i].SetActive(true);
        // ScaleFrom animates from punchFactor back to the star's current scale, which produces the
        // pop.
        iTween.ScaleFrom(starFgArr[i], iTween.Hash("x", punchFactor, "y", punchFactor, "time", punchTime, "easetype", iTween.EaseType.easeOutBack));
    }


    void Awake(){
        if (KGameMode.Instance != null)
        {
            KGameMode.SubModeType subType = KGameMode.Instance.subModeType;
            KGameMode.ModeType modeType = KGameMode.Instance.modeType;
            if (subType != KGameMode.SubModeType.Score || modeType == KGameMode.ModeType.EndLess)
            {
                gameObject.SetActive(false);
                return;
            }
            Init();
        }
    }

    void Update()
    {
        if (KGameManager.Instance != null && KGameManager.Instance.gameStarted)
        {
            // fg1 grows only up to the required score, while fg2 continues to scoreOverFlow. Past
            // those limits, each fill keeps its last width.
            if (KGameManager.Instance.gameScore <= KGameMode.Instance.requiredScore)
            {
                fg1.width = (int)(KGameManager.Instance.gameScore / scoreOverFlow * fgWidth);
            }

            if(KGameManager.Instance.gameScore <= scoreOverFlow)
            {
                fg2.width = (int)(KGameManager.Instance.gameScore / scoreOverFlow * fgWidth);
            }
            if (!punchFlagArr[0] && KGameManager.Instance.gameScore >= gradesInfo[1])
            {
                Punch(0);
            }

            if (!punchFlagArr[1] && KGameManager.Instance.gameScore >= gradesInfo[3])
            {
                Punch(1);
            }

            if (!punchFlagArr[2] && KGameManager.Instance.gameScore >= gradesInfo[5])
            {
                Punch(2);
            }
        }
    }

}
