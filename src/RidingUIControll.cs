/*
 * Runs a three-slot carousel of pets: the item at itemIndex sits in the middle, and its neighbours
 * sit at smaller side positions. Start lays out the first three entries, activates the middle one,
 * blackens pets whose matching item in the "pet" group is locked, and hides every entry past the
 * third. Left and Right tween the two items that change slots, swap which one is active, snap in
 * the new outer neighbour and hide the one leaving. FingerGestures drag events feed
 * FingerDragBegin and FingerDragEnd, which call Left or Right when the horizontal drag is long
 * enough. Subscription lasts only while the component is enabled.
 */
using UnityEngine;

public class RidingUIControll : MonoBehaviour
{
    //拖放距离限制
    public float fingerLimit = 50;

    public float moveTime;

    //游戏对象
    public GameObject[] petList;
    public GameObject lvText;   //lv: 号
    public UILabel lvLabel;     //等级
    public UILabel nameLabel;   //宠物名字
    public GameObject leftLock;
    public GameObject rightLock;
    public GameObject lockedButton;
    public GameObject upgradeButton;
    public GameObject maxButton;

    public UILabel upgradeCostLabel;
    public UILabel descLabel;
    public GameObject[] stars;

    public Material blackMaterial;

    private KItemManager.ItemGroup itemGroup;
    private KItemProduct itemProduct;

    //middle
    private Vector3 middlePos = new Vector3(0, 16.8f, 0);
    private Vector3 middleScale = new Vector3(1, 1, 1);

    //left
    private Vector3 leftPos = new Vector3(-44, 26f, 0);

    //side
    private Vector3 sideScale = new Vector3(0.6f, 0.6f, 0.6f);

    //right
    private Vector3 rightPos = new Vector3(41, 26f, 0);

    /// <summary>
    /// Starts at 1 to match the middle slot that Start lays out.
    /// </summary>
    private int itemIndex = 1;

    //手指拖放
    private int fingerIndex = -1;
    private Vector2 startPos;

    void OnEnable()
    {
        // Removing a newly created delegate in OnDisable works because delegate equality compares
        // the target and the method.
        FingerGestures.OnFingerDragBegin += new FingerGestures.FingerDragBeginEventHandler(FingerDragBegin);
        FingerGestures.OnFingerDragEnd += new FingerGestures.FingerDragEndEventHandler(FingerDragEnd);
    }

    void Start()
    {
        petList[0].transform.position = leftPos;
        petList[0].transform.localScale = sideScale;
        petList[1].transform.position = middlePos;
        petList[1].transform.localScale = middleScale;
        petList[2].transform.position = rightPos;
        petList[2].transform.localScale = sideScale;

        petList[itemIndex].GetComponent<RidingItem>().activeFlag = true;

        itemGroup = KItemManager.Instance.GetItemGroup("pet");
        Refresh();

        for (int i = 0; i < itemGroup.items.Length; i++)
        {
            if (!itemGroup.items[i].unLocked)
            {
                petList[i].GetComponent<RidingItem>().Black();
            }
        }

        // Left and Right reactivate these hidden entries as they move into a side slot.
        if (petList.Length > 3)
        {
            for (int i = 3; i < petList.Length; i++)
            {
                petList[i].SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= new FingerGestures.FingerDragBeginEventHandler(FingerDragBegin);
        FingerGestures.OnFingerDragEnd -= new FingerGestures.FingerDragEndEventHandler(FingerDragEnd);
    }

    private void Refresh()
    {
    }

    public void Buy()
    {

    }

    /// <summary>
    /// Example: with 5 pets and itemIndex 2, item 2 moves right, item 1 moves to the middle, item 0
    /// snaps in at the left, item 3 is hidden, and itemIndex becomes 1. At index 0 nothing happens.
    /// </summary>
    public void Left()
    {
        if (itemIndex > 0)
        {
            iTween.MoveTo(petList[itemIndex], rightPos, moveTime);
            iTween.ScaleTo(petList[itemIndex], sideScale, moveTime);
            iTween.MoveTo(petList[itemIndex - 1], middlePos, moveTime);
            iTween.ScaleTo(petList[itemIndex - 1], middleScale, moveTime);

            petList[itemIndex - 1].GetComponent<RidingItem>().activeFlag = true;
            petList[itemIndex].GetComponent<RidingItem>().activeFlag = false;

            //显示新的最左侧对象
            if(itemIndex > 1)
            {
                // The new outer item is placed instantly, without a tween.
                petList[itemIndex - 2].SetActive(true);
                petList[itemIndex - 2].transform.position = leftPos;
                petList[itemIndex - 2].transform.localScale = sideScale;
            }

            //关闭最右侧对象
            if (itemIndex < petList.Length - 1)
            {
                petList[itemIndex + 1].GetComponent<RidingItem>().activeFlag = false;
                petList[itemIndex + 1].SetActive(false);
            }

            itemIndex--;

            Refresh();
        }
    }

    /// <summary>
    /// Mirror of Left: it brings the next item to the middle and does nothing at the last entry.
    /// </summary>
    public void Right()
    {
        if (itemIndex < petList.Length - 1)
        {

            iTween.MoveTo(petList[itemIndex], leftPos, moveTime);
            iTween.ScaleTo(petList[itemIndex], sideScale, moveTime);
            iTween.MoveTo(petList[itemIndex + 1], middlePos, moveTime);
            iTween.ScaleTo(petList[itemIndex + 1], middleScale, moveTime);

            petList[itemIndex + 1].GetComponent<RidingItem>().activeFlag = true;
            petList[itemIndex].GetComponent<RidingItem>().activeFlag = false;

            //显示新的最右侧对象
            if (itemIndex < petList.Length - 2)
            {
                petList[itemIndex + 2].SetActive(true);
                petList[itemIndex + 2].transform.position = rightPos;
                petList[itemIndex + 2].transform.localScale = sideScale;
            }

            //关闭最左侧对象
            if (itemIndex > 0)
            {
                petList[itemIndex - 1].GetComponent<RidingItem>().activeFlag = false;
                petList[itemIndex - 1].SetActive(false);
            }            

            itemIndex++;

            Refresh();
        }
    }

    public void Back()
    {
        // Loads the map scene by its name.
        Application.LoadLevel("LevelMap 1");
    }

    //----------------------
    //拖放事件
    //----------------------
    void FingerDragBegin(int index, Vector2 fingerP, Vector2 startP)
    {
        fingerIndex = index;
        startPos = startP;
    }

    /// <summary>
    /// Only the finger that began the last drag counts. Example: with a start x of 100, an end x of
    /// 170 and a limit of 50, the result is 70, which calls Left. Results between -50 and 50 do
    /// nothing.
    /// </summary>
    void FingerDragEnd(int index, Vector2 fingerP)
    {
        if (fingerIndex == index)
        {
            float result = fingerP.x - startPos.x;
            if (result > fingerLimit)
            {
                Left();
            }
            else if (result < -fingerLimit)
            {
                Right();
            }
        }
    }
}
