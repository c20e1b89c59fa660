/*
 * One row of an endless-mode leaderboard, with a claim button for the gem reward of ranks 1–3.
 * InitItem stores the level and the player's rank, then picks a medal sprite and reward text for
 * ranks 1–3 or a plain rank label for lower rows, and adds the ClickGet handler. SetState reads
 * the claimed flags in KConfig for this row's level and rank, and decides whether the gem, reward
 * text and claim button show. ClickGet adds the gems, sets the matching flag, calls SetState to
 * hide the claimed reward and opens a popup above the leaderboard scroll view.
 */
using UnityEngine;

public class KLeaderItem : MonoBehaviour
{
	/// <summary>
	/// Claim button. Its GameObject name is parsed in ClickGet to decide the reward tier, and it
	/// gets the effect prefab in Start.
	/// </summary>
	public GameObject getButton;
	
	public UISprite headIcon;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	
	/// <summary>
	/// Gem icon and reward text are shown or hidden together with the claim button by SetState.
	/// </summary>
	public GameObject gemSprite;
	public UILabel rewardLabel;
	
	/// <summary>
	/// Medal sprite used for rows 1–3; rankLabel replaces it for lower rows.
	/// </summary>
	public UISprite rankSprite;
    public UILabel rankLabel;
	
	/// <summary>
	/// This row's position on the board. It is set outside this class and read by InitItem and
	/// SetState; only 1, 2 and 3 carry a reward.
	/// </summary>
	public int rankNum;
	
	/// <summary>
	/// Effect prefab instantiated under the claim button in Start.
	/// </summary>
	public GameObject buyOTTFXPrefab;

	/// <summary>
	/// Level passed to InitItem. Its displayName picks which set of claimed flags ClickGet and
	/// SetState use.
	/// </summary>
	private KLevel level;
	
	/// <summary>
	/// The viewing player's own rank, compared against rankNum in SetState to decide whether this
	/// row's button may be offered.
	/// </summary>
	private int _myRank;
	
	private void Start()
	{
		// Looks up the child named "background" under the claim button, and throws if it is
		// missing.
		UISprite background = getButton.transform.Find("background").GetComponent<UISprite>();	
		
		GameObject newBuyOneMoreCoinFX = TransformUtils.Instantiate(buyOTTFXPrefab, getButton.transform) as GameObject;
		// The effect's render queue is set against the button background with FRONT, so the effect
		// is drawn relative to that widget.
		NGUIUtils.RefreshRQByWidget(background.GetComponent<UIWidget>(), RenderQueueModifier.RenderType.FRONT, newBuyOneMoreCoinFX);
	}
	
	/// <summary>
	/// Sets level and rank and chooses the medal or plain-label look. It does not call SetState, so
	/// for rows 1–3 the visibility of the button, gem and reward text is left as it was until
	/// SetState runs.
	/// </summary>
	public void InitItem(KLevel l, int myRank, bool isme)
	{
		level = l;
		_myRank = myRank;
		
		if (isme)
		{
			// The own-player row gets the "rank_mbg" texture from "Global"; other rows keep their
			// current texture.
			NGUIUtils.SetTexture(GetComponent<UITexture>(), "Global", "rank_mbg", true);
		}
		
		// Rows below third place carry no reward, so the button, gem and reward text are hidden
		// and only the rank label shows.
		if (rankNum > 3)
		{
			getButton.SetActive(false);
			gemSprite.gameObject.SetActive(false);
			rewardLabel.gameObject.SetActive(false);
			rankSprite.gameObject.SetActive(false);
			rankLabel.gameObject.SetActive(true);
		}
		else
		{
			rankSprite.gameObject.SetActive(true);
			rankLabel.gameObject.SetActive(false);
			// Rank 1 pays 30 gems, rank 2 pays 20 and rank 3 pays 10, matching the amounts
			// ClickGet adds.
			switch (rankNum)
			{
				case 1:
					rankSprite.spriteName = "rank_1";
					rewardLabel.text = "x30";
					break;
				case 2:
					rankSprite.spriteName = "rank_2";
					rewardLabel.text = "x20";
					break;
				case 3:
					rankSprite.spriteName = "rank_3";
					rewardLabel.text = "x10";
					break;
				default:
					break;
			}
		}
		// Added with +=, so each InitItem call on the same row adds another click subscription.
		UIEventListener.Get(getButton).onClick += ClickGet;
	}
	
	private void ClickGet(GameObject button)
	{
		int gems = 0;
		// The tier comes from the button's name, not from rankNum. A parsed value other than 1, 2
		// or 3 falls to default and does nothing.
		int num = KConfig.MyParse(button.name);
		// Each case adds gems to KGameState.Stone first, then records the claim in the flag for
		// this level and tier. The six display names map in order to rankGet1_* through
		// rankGet6_*, and the suffix _1, _2 or _3 is the tier.
		switch (num)
		{
			case 1:
				gems = 30;
				KGameState.Stone+=gems;
                // A display name not among the six still gets the gems, but no flag is set, so the
                // following SetState changes nothing.
                switch (level.displayName)
                {
                    case "无尽模式灵水村":
                        KConfig.Instance.rankGet1_1 = true;
                        break;
                    case "无尽模式沙坡头":
                        KConfig.Instance.rankGet2_1 = true;
                        break;
                    case "无尽模式普者黑":
                        KConfig.Instance.rankGet3_1 = true;
                        break;
                    case "无尽模式鸡鸣岛":
                        KConfig.Instance.rankGet4_1 = true;
                        break;
                    case "无尽模式白寺村":
                        KConfig.Instance.rankGet5_1 = true;
                        break;
                    case "无尽模式雪乡":
                        KConfig.Instance.rankGet6_1 = true;
                        break;
                    default:
                        break;
                }
                // Runs after the flag is set, so SetState sees the claim and hides the button, gem
                // and reward text.
                SetState(level);
                if (InfoWidget.instance)
                {
                    InfoWidget.instance.Open("你已获得30钻石");
                    // Puts the popup's panel one depth above the leaderboard scroll view so it
                    // draws on top. This needs EndlessSuccessWidget.instance to be set whenever
                    // the popup exists.
                    InfoWidget.instance.widget.GetComponent<UIPanel>().depth = EndlessSuccessWidget.instance.scrollView.GetComponent<UIPanel>().depth + 1;
                }
				break;
			case 2:
				// Same flow as tier 1 with 20 gems and the *_2 flags.
				gems = 20;
				KGameState.Stone+=gems;
                switch (level.displayName)
                {
                    case "无尽模式灵水村":
                        KConfig.Instance.rankGet1_2 = true;
                        break;
                    case "无尽模式沙坡头":
                        KConfig.Instance.rankGet2_2 = true;
                        break;
                    case "无尽模式普者黑":
                        KConfig.Instance.rankGet3_2 = true;
                        break;
                    case "无尽模式鸡鸣岛":
                        KConfig.Instance.rankGet4_2 = true;
                        break;
                    case "无尽模式白寺村":
                        KConfig.Instance.rankGet5_2 = true;
                        break;
                    case "无尽模式雪乡":
                        KConfig.Instance.rankGet6_2 = true;
                        break;
                    default:
                        break;
                }
                SetState(level);
                if (InfoWidget.instance)
                {
                    InfoWidget.instance.Open("你已获得20钻石");
                    InfoWidget.instance.widget.GetComponent<UIPanel>().depth = EndlessSuccessWidget.instance.scrollView.GetComponent<UIPanel>().depth + 1;
                }
				break;
			case 3:
				// Same flow as tier 1 with 10 gems and the *_3 flags.
				gems = 10;
				KGameState.Stone += gems;
                switch (level.displayName)
                {
                    case "无尽模式灵水村":
                        KConfig.Instance.rankGet1_3 = true;
                        break;
                    case "无尽模式沙坡头":
                        KConfig.Instance.rankGet2_3 = true;
                        break;
                    case "无尽模式普者黑":
                        KConfig.Instance.rankGet3_3 = true;
                        break;
                    case "无尽模式鸡鸣岛":
                        KConfig.Instance.rankGet4_3 = true;
                        break;
                    case "无尽模式白寺村":
                        KConfig.Instance.rankGet5_3 = true;
                        break;
                    case "无尽模式雪乡":
                        KConfig.Instance.rankGet6_3 = true;
                        break;
                    default:
                        break;
                }
                SetState(level);
                if (InfoWidget.instance)
                {
                    InfoWidget.instance.Open("你已获得10钻石");
                    InfoWidget.instance.widget.GetComponent<UIPanel>().depth = EndlessSuccessWidget.instance.scrollView.GetComponent<UIPanel>().depth + 1;
                }
				break;
			// Unknown tier: no gems, no flag and no popup.
			default:
				break;
			
		}
	}
	
	/// <summary>
	/// For the given level's display name, picks the claimed flag for this row's rankNum. A claimed
	/// reward hides the button, gem and reward text. An unclaimed one shows the gem and text, and
	/// turns the button on only when _myRank &lt;= rankNum. Rows with rankNum outside 1–3 or a
	/// level name not listed are left unchanged.
	/// </summary>
	public void SetState(KLevel l)
	{
		// The same branch is repeated once for each of the six display names, each reading its own
		// rankGetN_* flags.
		switch (l.displayName)
        {
            case "无尽模式灵水村":
                // rankNum chooses which of the three flags of this level is checked.
                switch (rankNum)
                {
                    case 1:
                        {
                            // Claimed: the whole reward is hidden so it cannot be taken again from
                            // this row.
                            if (KConfig.Instance.rankGet1_1 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                // Example: player rank 2 on row 1 gives 2 <= 1 false, so the
                                // button is not turned on; on rows 2 and 3 it is. This branch
                                // never turns the button off, so a button already active stays
                                // active.
                                if (_myRank <= 1) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (KConfig.Instance.rankGet1_2 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else 
                            {
                                // Rank-2 row: the button is offered to a player ranked 1 or 2.
                                if (_myRank <= 2) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
 
                            }
                            break;
                        }
                    case 3:
                        {
                            if (KConfig.Instance.rankGet1_3 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                // Rank-3 row: the button is offered to any player ranked 3 or
                                // better.
                                if (_myRank <= 3) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                }
                break;
            // Second level: the same rules, using the rankGet2_* flags.
            case "无尽模式沙坡头":
                switch (rankNum)
                {
                    case 1:
                        {
                            if (KConfig.Instance.rankGet2_1 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 1) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (KConfig.Instance.rankGet2_2 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 2) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 3:
                        {
                            if (KConfig.Instance.rankGet2_3 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 3) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                }
                break;
            // Third level: the same rules, using the rankGet3_* flags.
            case "无尽模式普者黑":
                switch (rankNum)
                {
                    case 1:
                        {
                            if (KConfig.Instance.rankGet3_1 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 1) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (KConfig.Instance.rankGet3_2 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 2) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 3:
                        {
                            if (KConfig.Instance.rankGet3_3 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 3) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                }
                break;
            // Fourth level: the same rules, using the rankGet4_* flags.
            case "无尽模式鸡鸣岛":
                switch (rankNum)
                {
                    case 1:
                        {
                            if (KConfig.Instance.rankGet4_1 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 1) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (KConfig.Instance.rankGet4_2 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 2) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 3:
                        {
                            if (KConfig.Instance.rankGet4_3 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 3) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                }
                break;
            // Fifth level: the same rules, using the rankGet5_* flags.
            case "无尽模式白寺村":
                switch (rankNum)
                {
                    case 1:
                        {
                            if (KConfig.Instance.rankGet5_1 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 1) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (KConfig.Instance.rankGet5_2 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 2) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 3:
                        {
                            if (KConfig.Instance.rankGet5_3 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 3) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                }
                break;
            // Sixth level: the same rules, using the rankGet6_* flags.
            case "无尽模式雪乡":
                switch (rankNum)
                {
                    case 1:
                        {
                            if (KConfig.Instance.rankGet6_1 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 1) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (KConfig.Instance.rankGet6_2 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 2) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 3:
                        {
                            if (KConfig.Instance.rankGet6_3 == true)
                            {
                                getButton.SetActive(false);
                                gemSprite.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                if (_myRank <= 3) getButton.SetActive(true);
                                gemSprite.gameObject.SetActive(true);
                                rewardLabel.gameObject.SetActive(true);
                            }
                            break;
                        }
                }
                break;
            // An unlisted display name leaves every element as it was.
            default:
                break;
        }
	}
}
