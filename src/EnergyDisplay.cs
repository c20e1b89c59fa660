/*
 * Drives an energy HUD from KEnergyFocuser's static events: level changes swap the level effect,
 * bar frame and level-text sprite, ratio changes fill the slider, and energy gains spawn an absorb
 * effect. The handlers are attached only while the component is enabled, and Awake publishes the
 * component through a static field. CreateEnergy separately sends an energy effect along an
 * eight-point path from a UI position to endTrans.
 */
using UnityEngine;

public class EnergyDisplay : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; if several instances exist, the last one awakened is kept.
    /// </summary>
    public static EnergyDisplay energyDisplayInstance = null;

    [System.Serializable]
    public class Level
    {
        public string PBF;
        public string levelText;
        public GameObject fx = null;
    }

    #region fx variables

    public GameObject absorbFX = null;
    public GameObject boomFX = null;
    public GameObject emptyFX = null;
    public GameObject energyFX = null;

    public Vector3 levelFXOffset = Vector3.zero;
    public Vector3 absorbFXOffset = Vector3.zero;
    public Vector3 boomFXOffset = Vector3.zero;
    public Vector3 emptyFXOffset = Vector3.zero;

    private GameObject currFX = null;
    private GameObject absorb = null;
    private GameObject boom = null;
    private GameObject empty = null;

    #endregion

    #region bezier creation variable

    private float midX = 0;
    private float midY = 0;
    public float midXInit = 6.0f;
    public float midYDeviation = 2.0f;
    public float midXDeviation = 2.0f;
    public float time = 1.0f;
    private float XGap = 0;
    private float XGap1 = 0;
    private float YGap = 0;
    private float YGap1 = 0;
    /// <summary>
    /// point holds pointCount + 2 entries; with 6 here and midCount 4, the two loops fill indices 1
    /// to 6 exactly, so the counts must change together.
    /// </summary>
    private int pointCount = 6;
    private int midCount = 4;
    public float midYAdjustFactor = -1f;
    public float startXOffset = 0.05f;
    
    #endregion


    /// <summary>
    /// Indexed directly by energy level, so it needs an entry for every level KEnergyFocuser can
    /// report; Start reads entry 0.
    /// </summary>
    public Level[] levelArr = null;

    #region ui sprite

    public UISprite energyPBF = null;
    public UISprite energyText = null;
    public UISlider energyPB = null;

    #endregion

    public float punchFactor = 1.0f;
    public float punchTime = 0.8f;

    public Transform endTrans = null;

    #region event call back

    public void OnEnergyLevelChanged(KEnergyFocuser sender, int changeValue)
    {
        // A zero change is ignored; dropping to level 0 plays the empty effect, and any other
        // level plays the boom effect.
        if (changeValue == 0)
            return;
        else
        {
            if (sender.energyLevel == 0)
                ChangeLevel(sender.energyLevel, false);
            else
                ChangeLevel(sender.energyLevel, true);
        }
    }

    public void OnEnergyRatioChanged(KEnergyFocuser sender)
    {
        // A full ratio on the second-to-last level shows the top level early: with four levels,
        // level 2 at ratio 1 calls ChangeLevel(3).
        if (sender.energyLevel == levelArr.Length - 2 && sender.energyRatio == 1)
            ChangeLevel(sender.energyLevel + 1, true);
        energyPB.sliderValue = sender.energyRatio;
    }

    public void OnEnergyRealChanged(KEnergyFocuser sender, int changeValue)
    {
        if (changeValue > 0)
        {
            TransformUtils.Instantiate(absorbFX, transform, true, true, ref absorb, absorbFXOffset, true);
        }
    }
    #endregion

    private void Awake()
    {
        energyDisplayInstance = this;
    }
	
    void OnEnable()
    {
        // The events are static, so removing the handlers in OnDisable stops a disabled or
        // destroyed display from still receiving them.
        KEnergyFocuser.LevelChangedEvent += OnEnergyLevelChanged;
        KEnergyFocuser.EnergyRatioChangedEvent += OnEnergyRatioChanged;
        KEnergyFocuser.EnergyChangedEvent += OnEnergyRealChanged;
    }

    void OnDisable()
    {
        KEnergyFocuser.LevelChangedEvent -= OnEnergyLevelChanged;
        KEnergyFocuser.EnergyRatioChangedEvent -= OnEnergyRatioChanged;
        KEnergyFocuser.EnergyChangedEvent -= OnEnergyRealChanged;
    }

    void Start()
    {
        TransformUtils.Instantiate(levelArr[0].fx, transform, true, true, ref currFX, levelFXOffset, true);
    }

    /// <summary>
    /// change the energy level 
    /// </summary>
    void ChangeLevel(int l, bool flag)
    {
        // l indexes levelArr with no bounds check.
        TransformUtils.Instantiate(levelArr[l].fx, transform, true, true, ref currFX, levelFXOffset, true);

        energyPBF.spriteName = levelArr[l].PBF;
        energyText.spriteName = levelArr[l].levelText;
        energyText.MakePixelPerfect();

        //punch the scale of the text
        iTween.PunchScale(energyText.gameObject, iTween.Hash(
            "x", energyText.transform.localScale.x * punchFactor,
            "y", energyText.transform.localScale.y * punchFactor,
            "time", punchTime));

        if (flag == true)
        {
            TransformUtils.Instantiate
                (boomFX, transform, true, true, ref boom, boomFXOffset, true);
        }
        else
        {
            TransformUtils.Instantiate
                (emptyFX, transform, true, true, ref empty, emptyFXOffset, true);
        }
        
    }

    public void CreateEnergy(Vector3 startPos)
    {
        // TransformPoint below reads this result as local to this object, so it must be in this
        // transform's frame.
        startPos = NGUIController.instance.CalObjPos(startPos, UIAnchor.Side.Top);
        //make sure the position of the start change to WORLD SPACE
        startPos = gameObject.transform.TransformPoint(startPos);
        startPos.x += startXOffset;
         
        GameObject go = Instantiate(energyFX, startPos, Quaternion.identity) as GameObject;
        // Kept inactive until the path is built and the move is started.
        go.SetActive(false);
        Vector3[] point = new Vector3[pointCount + 2];
        //define start and end point
        point[0] = startPos;
        point[pointCount + 1] = endTrans.position;
        //define mid point x and y
        midX = midXInit+ Random.Range(-midXDeviation, midXDeviation) + transform.position.x;
        midY = (endTrans.position.y - startPos.y)/2.0f + Random.Range(-midYDeviation, midYDeviation) + transform.position.y + midYAdjustFactor;
        //calculate the first line deltaX and deltaY
        XGap = (midX - startPos.x) / midCount;
        // The second segment divides by midCount - 1 (3), so points 5 and 6 sit a third and two
        // thirds of the way from the mid point to endTrans, and point 7 completes the even
        // spacing.
        XGap1 = (midX - endTrans.position.x) / (midCount - 1);
        YGap = (midY - startPos.y) / midCount;
        YGap1 = (endTrans.position.y - midY) / (midCount - 1);
        //calculate the position of minor points in first line
        for (int i = 1; i < midCount + 1; i++)
        {
            // At i = midCount (4) this gives exactly (midX, midY), so point 4 is the turning
            // point; inner points get z 0 while the endpoints keep their own z.
            float xPoint = startPos.x + XGap * i;
            float yPoint = startPos.y + YGap * i;
            point[i] = new Vector3(xPoint, yPoint, 0);
        }
        //calculate the position of minor points in the second line
        for (int i = midCount + 1; i < pointCount + 1; i++)
        {
            float xPoint = midX - XGap1 * (i - midCount);
            float yPoint = midY + YGap1 * (i - midCount);
            point[i] = new Vector3(xPoint, yPoint, 0);
        }
        
        //do the actual movement
        iTween.MoveTo(go, iTween.Hash
            ("path",point,
            "time", time,
            "easetype", iTween.EaseType.easeInOutCubic));

        go.SetActive(true);
    }
    
}
