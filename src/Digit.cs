/*
 * One scrolling digit column of a ScrollIntLabel. Create builds three stacked labels one
 * label-height apart, Move sets a target and direction, and Update slides the labels by the
 * parent's scrollSpeed each frame. Each time the middle label travels a full height, Refresh steps
 * preNum, wraps it through IntLinked, snaps the labels back, and relabels them preNum-1, preNum
 * and preNum+1. Scrolling stops once preNum reaches num.
 */
using UnityEngine;

public class Digit : MonoBehaviour
{
	private ScrollIntLabel      scrollIntLabel;		// 父级
	public int					num;				// 目标值
	public int					preNum;				// 当前值
	private int 				directionFlag;		// 显示方向之标志位
	private bool				moveFlag;			// 滚动标志位

	private float				h;					// 锚位间距
	private Vector3[]			localP = new Vector3[3];
	private UILabel[]			labels = new UILabel[3];

	/// <summary>
	/// Ignored when the value already equals the target, so repeating a call does not change the
	/// direction.
	/// </summary>
	public void Move(int num, int directionFlag)
	{
		if (num != this.num)
		{
			this.num = num;
			this.directionFlag = directionFlag;
			moveFlag = true;
		}
	}

	private void Refresh()
	{
		preNum += directionFlag;
		ScrollIntLabel.IntLinked(ref preNum);

		for (int i = 0; i < labels.Length; i++)
		{
			labels[i].transform.localPosition = localP[i];
			int n = preNum + i - 1;
			ScrollIntLabel.IntLinked(ref n);
			labels[i].text = n.ToString();
		}

		if (preNum == num)
			moveFlag = false;
	}

	public void Create(GameObject template)
	{
		// The parent must carry a ScrollIntLabel, whose scrollSpeed drives Update.
		scrollIntLabel = transform.parent.GetComponent<ScrollIntLabel>();

		UILabel tLabel = template.GetComponent<UILabel>();
		h = (float)tLabel.height;

		for (int i = 0; i < labels.Length; i ++)
		{
			GameObject inst = (GameObject)UnityEngine.Object.Instantiate(template);
			inst.transform.parent = this.transform;
			inst.transform.localPosition = new Vector3(0, h * (1 - i), 0);
			inst.transform.localScale = Vector3.one;

			localP[i] = inst.transform.localPosition;

			labels[i] = inst.GetComponent<UILabel>();
		}
	}

	void Update()
	{
		if (moveFlag)
		{
			foreach (UILabel label in labels)
			{
				Vector3 tPos = label.transform.localPosition;
				tPos.y += scrollIntLabel.scrollSpeed * directionFlag;
				label.transform.localPosition = tPos;
			}

			if (Mathf.Abs(labels[1].transform.localPosition.y - localP[1].y) >= h)
				Refresh();
		}
	}
}
