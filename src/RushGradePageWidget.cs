/*
 * Grants one-time diamond rewards for reaching character skill levels 3, 5 and 10. Start scans the
 * "characterSkill" item group once and sets one flag for each threshold that any item reaches.
 * Change checks the matching flag, adds Stone, records the claim in KConfig and calls Refresh,
 * which disables that button. The flags are computed only in Start, so they reflect item levels at
 * that moment. Change1, Change2 and Change3 are parameterless entry points for button callbacks
 * and map to indexes 0, 1 and 2.
 */
using UnityEngine;

public class RushGradePageWidget : MonoBehaviour
{
    public static RushGradePageWidget Instance;
    public GameObject[] changeButtons;
    public UISprite[] buttonsB;
    public UILabel[] buttonTitles;
    KItem[] IIArr;
    /// <summary>
    /// Holds the same items as IIArr, cast with `as`, so an entry is null for any item that is not
    /// a KItemProduct.
    /// </summary>
    KItemProduct[] IIPArr;
    /// <summary>
    /// The flags mean that at least one item has reached level 3, 5 or 10. Because the thresholds
    /// nest, flag3 implies flag2, and flag2 implies flag1.
    /// </summary>
    bool flag1 = false;
    bool flag2 = false;
    bool flag3 = false;
    int _index = -1;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        IIArr = KItemManager.Instance.GetItemGroup("characterSkill").items;
        IIPArr = new KItemProduct[IIArr.Length];
        for (int i = 0; i < IIArr.Length; i++)
        {
            IIPArr[i] = IIArr[i] as KItemProduct;
        }
        // A single item is enough to set a flag. For example, items at levels 2 and 6 set flag1
        // and flag2 but not flag3.
        for (int i = 0; i < IIPArr.Length; i++)
        {
            if (IIPArr[i].currentItemLevel >= 3)
            {
                flag1 = true;
            }
            if (IIPArr[i].currentItemLevel >= 5)
            {
                flag2 = true;
            }
            if (IIPArr[i].currentItemLevel >= 10)
            {
                flag3 = true;
            }
        }
    }

    /// <summary>
    /// Refresh only ever disables buttons and never re-enables them. Each index from 0 to 2 whose
    /// claim is recorded gets the grey sprite, a cleared onClick so it cannot claim again, the
    /// claimed title and a grey outline. It expects buttonsB and buttonTitles to be at least as
    /// long as changeButtons.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < changeButtons.Length; i++)
        {
            if (i == 0 && KConfig.Instance.rushGrade_1)
            {
                buttonsB[i].spriteName = "UnlockerstarButton";
                changeButtons[i].GetComponentInChildren<UIButton>().onClick = null; buttonTitles[i].text = "已领取"; buttonTitles[i].effectColor = Color.gray;
            }
            if (i == 1 && KConfig.Instance.rushGrade_2)
            {
                buttonsB[i].spriteName = "UnlockerstarButton";
                changeButtons[i].GetComponentInChildren<UIButton>().onClick = null; buttonTitles[i].text = "已领取"; buttonTitles[i].effectColor = Color.gray;
            }
            if (i == 2 && KConfig.Instance.rushGrade_3)
            {
                buttonsB[i].spriteName = "UnlockerstarButton";
                changeButtons[i].GetComponentInChildren<UIButton>().onClick = null; buttonTitles[i].text = "已领取"; buttonTitles[i].effectColor = Color.gray;
            }
        }
    }

    /// <summary>
    /// Repeat claims are blocked by Refresh clearing the button's onClick, not by a check here. On
    /// success the Stone reward is added before the claim is recorded. When the threshold is not
    /// met, only a message is shown and no state changes.
    /// </summary>
    public void Change(int index)
    {
        _index = index;
        switch (index)
        {
            case 0:
                if (flag1)
                {
                    KGameState.Stone += 30;
                    KConfig.Instance.rushGrade_1 = true;
                    Refresh();
                    if (InfoWidget.instance)
                    {
                        InfoWidget.instance.Open("恭喜你获得30钻石");
                    }
                }
                else
                {
                    InfoWidget.instance.Open("角色等级未到三级，请升级角色等级");
                }
                break;
            case 1:
                if (flag2)
                {
                    KGameState.Stone += 60;
                    KConfig.Instance.rushGrade_2 = true;
                    Refresh();
                    if (InfoWidget.instance)
                    {
                        InfoWidget.instance.Open("恭喜你获得60钻石");
                    }
                }
                else
                {
                    InfoWidget.instance.Open("角色等级未到五级，请升级角色等级");
                }
                break;
            case 2:
                if (flag3)
                {
                    KGameState.Stone += 100;
                    KConfig.Instance.rushGrade_3 = true;
                    Refresh();
                    if (InfoWidget.instance)
                    {
                        InfoWidget.instance.Open("恭喜你获得100钻石");
                    }
                }
                else
                {
                    InfoWidget.instance.Open("角色等级未到十级，请升级角色等级");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Button-friendly wrappers. Change1 maps to index 0 (30 diamonds), Change2 to index 1 (60) and
    /// Change3 to index 2 (100).
    /// </summary>
    public void Change1()
    {
        Change(0);
    }

    public void Change2()
    {
        Change(1);
    }

    public void Change3()
    {
        Change(2);
    }
}
