/*
 * Slides a leaderboard panel in and out with iTween and fills a UIGrid with one item per entry in
 * KSocialManager's star rankings. Open raises the depth of every child widget by the controller's
 * current depth and registers the panel in NGUIController's widget list. Close and CloseComplete
 * undo that depth shift, and Close also unregisters the panel. The action button and its label
 * follow the social login state; LoginSucc, subscribed only on android360, updates both after a
 * login.
 */
using UnityEngine;


public class LeaderboardWidget : MonoBehaviour
{
    public static LeaderboardWidget instance;
    public GameObject widget;

    public Transform grid;
    public GameObject leaderboardItem;

    public UILabel buttonLabel;

    public float openY;
    public float closeY;
    public float moveTime;

    public void Open()
    {
        widget.SetActive(true);
        // The move uses local coordinates, so openY and closeY are positions relative to the
        // parent.
        iTween.MoveTo(widget, iTween.Hash("y", openY, "time", moveTime, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
        if(KSocialManager.Instance.GetLoginState())
        {
            buttonLabel.text = "邀请";
            Refresh();
        }
        else
        {
            buttonLabel.text = "登录";
        }
        //depth更新
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        // Inactive children are included as well, so widgets shown later also carry the offset.
        for (int i = 0; i < widgets.Length; ++i)
        {
            widgets[i].depth += NGUIController.instance.currDepth;
        }
        //判断是否已在widgetlist中
        if (!NGUIController.instance.widgetList.Contains(this))
        {
            NGUIController.instance.widgetList.Add(this);
        }
        NGUIController.instance.SetLastWidgetTrigger(true);
    }

    public void Close()
    {
        //depth变成起始形态
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        // The restore divides the first widget's depth by ten. With base depths 1 to 3 and an
        // offset of 20, depths 21 to 23 give 21 / 10 = 2 and drop by 20 back to 1 to 3. This
        // returns to the base depths only while the first widget's base depth is below ten and the
        // offset is a multiple of ten.
        int num = widgets[0].depth / 10;
        for (int i = 0; i < widgets.Length; ++i)
        {
            widgets[i].depth -= num * 10;
        }

        iTween.MoveTo(widget, iTween.Hash("y", closeY, "time", moveTime, "easetype", iTween.EaseType.easeOutCubic, "islocal", true, "oncomplete", "CloseComplete", "oncompletetarget", this.gameObject));
        if (NGUIController.instance.widgetList.Contains(this))
        {
            NGUIController.instance.widgetList.Remove(this);
        }
    }

    //关闭的时候以防万一也执行depth变回到起始状态
    public void CloseComplete()
    {
        //depth变成起始形态
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        // If Close has already restored the depths, the first depth is below ten, num is zero, and
        // this pass changes nothing.
        int num = widgets[0].depth / 10;
        for (int i = 0; i < widgets.Length; ++i)
        {
            widgets[i].depth -= num * 10;
        }
        widget.SetActive(false);
    }

    public void ClickButton()
    {
        // The same button logs in when logged out and invites friends when logged in, matching the
        // label that Open set.
        if (KSocialManager.Instance.GetLoginState())
        {
            KSocialManager.Instance.InviteFriends();
        }
        else
        {
            KSocialManager.Instance.LoginSocial();
        }
    }

    //玩酉的按钮
    public void BelnevexButtonTouched()
    {
        KPlatform.Instance.BelneVexButtonIsTouched();
    }




    private void Refresh()
    {
        // Items are built only while the grid is empty and rankings exist, so reopening the panel
        // does not duplicate rows. Once filled, the grid is not rebuilt here even if the rankings
        // change.
        if (grid.childCount == 0 && KSocialManager.Instance.m_listRankingsStars.Count > 0)
        {
            for (int i = 0; i < KSocialManager.Instance.m_listRankingsStars.Count; ++i)
            {
				GameObject obj = TransformUtils.Instantiate(leaderboardItem, grid); 
				// Every item prefab must have these child paths. Find returns null for a missing
				// path, and the GetComponent calls below would then fail.
				Transform nameTrans = obj.transform.Find("NameLabel");
                Transform rankBgTrans = obj.transform.Find("RankBg");
				Transform rankTrans = obj.transform.Find("RankBg/RankLabel");
                Transform valueTrans = obj.transform.Find("ValueBg/ValueLabel");
                Transform headTrans = obj.transform.Find("IconBorder/PlayerIcon");

				UILabel nameLabel = nameTrans.GetComponent<UILabel>();
                UISprite rankSp = rankBgTrans.GetComponent<UISprite>();
				UILabel rankLabel = rankTrans.GetComponent<UILabel>();
                UILabel valueLabel = valueTrans.GetComponent<UILabel>();
                UITexture textTexture = headTrans.GetComponent<UITexture>();

            
                // The entry whose user ID equals the logged-in user's ID shows a fixed label
                // instead of the nickname.
                if(KSocialManager.Instance.m_listRankingsStars[i].m_userID == KSocialManager.Instance.m_userInfo.m_userID)
                {
                    nameLabel.text = "我";
                }
                else
                {
                    nameLabel.text = KSocialManager.Instance.m_listRankingsStars[i].m_userNickName;
                }

                // The first three places use medal sprites, resized by MakePixelPerfect, and hide
                // the numeric rank. From the fourth place on, the rank label shows i + 1, so index
                // 3 shows 4.
                if (i < 3)
                {
                    rankTrans.gameObject.SetActive(false);
                    switch (i)
                    {
                        case 0:
                            rankSp.spriteName = "firstInLeaderboard";
                            break;
                        case 1:
                            rankSp.spriteName = "secendInLeaderboard";
                            break;
                        case 2:
                            rankSp.spriteName = "thirdInLeaderboard";
                            break;
                    }
                    rankSp.MakePixelPerfect();
                }
                else
                {
                    rankTrans.gameObject.SetActive(true);
                    rankLabel.text = (i + 1).ToString();
                }
                // The score string is parsed as a float and shown halved, so "9" displays as 4.5.
                // A string that float.Parse cannot read throws.
                float tempValue = (float.Parse(KSocialManager.Instance.m_listRankingsStars[i].m_userScore));
                valueLabel.text = (tempValue/2).ToString();

                textTexture.mainTexture = KSocialManager.Instance.GetTextureByUrl(KSocialManager.Instance.m_listRankingsStars[i].m_userHeadUrl);
            }
            // Lays out the newly added children in grid order.
            grid.GetComponent<UIGrid>().Reposition();
        }
    }

    void LoginSucc()
    {
		buttonLabel.text = "邀请";
        Refresh();
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // On android360 the panel listens for login success, shows the button and hides the label.
        // On other versions the panel is hidden at once, and both the button and the label are
        // shown.
        if(KConfig.Instance.version == KConfig.versionEnum.android360)
        {
            KSocialManager.Instance.LoginSuccEvent += LoginSucc;

			Transform belnevexButtonTransform = transform.Find("Widget/belnevexButton");
            belnevexButtonTransform.gameObject.SetActive(true);
            Transform textLabelTransform = transform.Find("Widget/Label");
			textLabelTransform.gameObject.SetActive(false);
        }
        else
        {
            widget.SetActive(false);
            Transform belnevexButtonTransform = transform.Find("Widget/belnevexButton");
            belnevexButtonTransform.gameObject.SetActive(true);
            Transform textLabelTransform = transform.Find("Widget/Label");
            textLabelTransform.gameObject.SetActive(true);
        }
    }


    void OnDisable()
	{
        // Unsubscribes only on android360, matching the only case where OnEnable subscribed.
        if(KConfig.Instance.version == KConfig.versionEnum.android360)
        {
		    KSocialManager.Instance.LoginSuccEvent -= LoginSucc;
        }
	}
}
