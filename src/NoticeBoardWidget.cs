using UnityEngine;

/// <summary>
/// Notice board of the vote scene: shows the vote notice text read from the online parameters.
/// </summary>
public class NoticeBoardWidget : NGUIWidget
{
	public static NoticeBoardWidget instance;

	public UILabel noticeLabel;

	void Awake()
	{
		instance = this;
	}

	public void showVoteNotice()
	{
		noticeLabel.text = KConfig.Instance.voteNoticeText;
		Open();
	}

	public override void Open()
	{
		base.Open();
		widget.SetActive(true);
	}

	public override void Close()
	{
		base.Close();
		widget.SetActive(false);
	}
}
