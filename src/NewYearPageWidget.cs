using UnityEngine;

/// <summary>
/// New-year exchange page of the events panel: each exchange tier already taken (the hasChange
/// flags in KConfig) shows as claimed and its button no longer answers.
/// </summary>
public class NewYearPageWidget : MonoBehaviour
{
	public static NewYearPageWidget Instance;
	public GameObject[] changeButtons;
	public UISprite[] buttonsB;
	public UILabel[] buttonTitles;

	void Awake()
	{
		Instance = this;
	}

	public void Refresh()
	{
		bool[] taken = { KConfig.Instance.hasChange_1, KConfig.Instance.hasChange_2, KConfig.Instance.hasChange_3, KConfig.Instance.hasChange_4 };
		for (int i = 0; i < changeButtons.Length && i < taken.Length; i++)
		{
			if (taken[i])
			{
				buttonsB[i].spriteName = "UnlockerstarButton";
				changeButtons[i].GetComponentInChildren<UIButton>().onClick = null;
				buttonTitles[i].text = "已领取";
				buttonTitles[i].effectColor = Color.gray;
			}
		}
	}
}
