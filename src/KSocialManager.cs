/*
 * Wraps the platform social bridge for login, invites, score upload and leaderboard requests, and
 * takes the platform's replies through public callback methods that receive flat strings. Those
 * strings use "@^" between records and "#^" between fields, and the index enums below map the
 * fields into the user info and into two ranking lists, one for stars and one for steps. Each
 * received ranking row also queues its avatar download into a cache keyed by URL. Uploading a
 * score updates the local copy of the player's own row and resorts the list at once, without
 * waiting for new server data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KSocialManager : MonoBehaviour
{
    // ------------*********************************-------------//
    #region static field

    public static KSocialManager Instance = null;

    /// <summary>
    /// Every head texture shows this until its download completes.
    /// </summary>
    public Texture m_defaultHead = null;
    #endregion

    // ------------*********************************-------------//
    #region private field

    private bool m_bIsSocialLogin = false;

    /// <summary>
    /// Used as the page size for every ranking request, both from GetRankingsList and after login.
    /// </summary>
    public int m_nRankingsRequestCount = 20;

    public CUserInfo m_userInfo = new CUserInfo();

    public List<CRankingsInfo> m_listRankingsStars = new List<CRankingsInfo>();

    public List<CRankingsInfo> m_listRankingsSteps = new List<CRankingsInfo>();

    /// <summary>
    /// Keyed by head URL, so rows that share one URL share one texture and one download.
    /// </summary>
    private Dictionary<string, CHeadTexture> m_dicHeadTexture = new Dictionary<string, CHeadTexture>();

    public delegate void LoginSuccHandler();
    #endregion

    // ------------*********************************-------------//
    #region events

    public event LoginSuccHandler LoginSuccEvent;
    #endregion

    // ------------*********************************-------------//
    #region private methods

    private string[] GetDataArray(string strContent)
    {
        // Splits a whole payload into record strings. Empty entries are kept, so "a@^@^b" yields
        // three items.
        return strContent.Split(new string[] { "@^" }, StringSplitOptions.None);
    }

    private string[] GetDataValueArray(string strItem)
    {
        // Splits one record into fields whose positions must match UserInfoIndex or
        // RankingsValueIndex.
        return strItem.Split(new string[] { "#^" }, StringSplitOptions.None);
    }

    #endregion

    // ------------*********************************-------------//
    #region public methods

    /// <summary>
    /// 登录接口：分享微信bugline,朋友圈,游戏圈。自带登录界面
    /// </summary>
    public void LoginSocial()
    {
        if (KPlatform.Instance)
        {
            KPlatform.Instance.LoginSocial();
        }
    }

    /// <summary>
    /// 隐藏登录接口：分享微信bugline,朋友圈,游戏圈，免登录界面
    /// </summary>
    public void LoginSocialHidden()
    {
        if (KPlatform.Instance)
        {
            KPlatform.Instance.LoginSocialHidden();
        }
    }

    /// <summary>
    /// 调用邀请好友接口
    /// </summary>
    public void InviteFriends()
    {
        if (KPlatform.Instance)
        {
            KPlatform.Instance.InviteFriends();
        }
    }

    /// <summary>
    /// 获取登录接口是否成功
    /// </summary>
    public bool GetLoginState()
    {
        return m_bIsSocialLogin;
    }

    /// <summary>
    /// 上传成绩
    /// </summary>
    /// <param name="scoreType">成绩类型(1为星星，2为步数)</param>
    /// <param name="score">成绩分数</param>
    public void UploadScore(int scoreType, int score)
    {
        if (KPlatform.Instance)
        {
            // The score goes to the platform first, and the local list below is updated whether or
            // not a platform instance exists.
            KPlatform.Instance.UploadScore(scoreType, score);
        }

        // 先本地计算并刷新单机的排行数据
        RefreshRankingsList(scoreType, score);
    }

    /// <summary>
    /// 刷新自己显示的排行榜数据，游戏中玩家分数变化时后自动调用该接口。排行榜排行数据只在玩家上传自己成绩以及初始化成功时获取.
    /// </summary>
    /// <param name="scoreType">成绩类型(1为星星，2为步数)</param>
    /// <param name="score">成绩分数</param>
    public void RefreshRankingsList(int scoreType, int score)
    {
        // Any type other than 1 is treated as steps. The player's own row is found by user ID; if
        // no row matches, the list is only resorted.
        if (scoreType == (int)RankingsType.RANKINGS_TYPE_STARS)
        {
            foreach (CRankingsInfo rankInfo in m_listRankingsStars)
            {
                if (rankInfo.m_userID.Equals(m_userInfo.m_userID))
                {
                    int curScore = KConfig.MyParse(rankInfo.m_userScore);
                    int curRank = KConfig.MyParse(rankInfo.m_userRank);
                    // 表示成功上传分数或超过之前的分数
                    if (curScore < score)
                    {
                        rankInfo.m_userScore = score.ToString();
                    }
                    break;
                }
            }
            ResortRankList(m_listRankingsStars);
        }
        else
        {
            foreach (CRankingsInfo rankInfo in m_listRankingsSteps)
            {
                if (rankInfo.m_userID.Equals(m_userInfo.m_userID))
                {
                    int curScore = KConfig.MyParse(rankInfo.m_userScore);
                    int curRank = KConfig.MyParse(rankInfo.m_userRank);
                    // 表示成功上传分数或超过之前的分数
                    if (curScore < score)
                    {
                        rankInfo.m_userScore = score.ToString();
                    }
                    break;
                }
            }
            ResortRankList(m_listRankingsSteps);
        }
    }

    /// <summary>
    /// Sorts from highest to lowest score, parsed with Convert.ToInt32, so a null score counts as 0
    /// and non-numeric text throws. On equal scores the local player's row goes first, and other
    /// ties keep no fixed order because List.Sort is unstable. Example: scores 50 (own), 70 and 50
    /// sort to 70, 50 (own), 50.
    /// </summary>
    public void ResortRankList(List<CRankingsInfo> list)
    {
        // 分数越大排名越前，分数一致时新玩家排名靠后
        list.Sort(delegate(CRankingsInfo x, CRankingsInfo y)
        {
            int scoreX = Convert.ToInt32(x.m_userScore);
            int scoreY = Convert.ToInt32(y.m_userScore);

            if (scoreX > scoreY)
            {
                return -1;
            }
            else if (scoreX < scoreY)
            {
                return 1;
            }
            else
            {
                if (x.m_userID == m_userInfo.m_userID && y.m_userID != m_userInfo.m_userID)
                {
                    return -1;
                }
                else if (y.m_userID == m_userInfo.m_userID && x.m_userID != m_userInfo.m_userID)
                {
                    return 1;
                }

                return 0;
            }
        });

        for (int i = 0; i < list.Count; i++)
        {
        }
    }

    /// <summary>
    /// 获取排行数据
    /// </summary>
    public void GetRankingsList(int rankingsType, int startPos = 0)
    {
        if (KPlatform.Instance)
        {
            // Asks for m_nRankingsRequestCount rows starting at startPos. The rows arrive later
            // through OnGetRankingsStars or OnGetRankingsSteps.
            KPlatform.Instance.GetRankingsList(rankingsType, startPos, m_nRankingsRequestCount);
        }
    }

    /// <summary>
    /// 增加缓存头像数据
    /// </summary>
    /// <param name="head">头像数据</param>
    public void AddHeadToDictionary(CHeadTexture head)
    {
        // 避免重复添加
        if (m_dicHeadTexture.ContainsKey(head.GetHeadUrl()))
        {
            return;
        }

        // The download runs as a coroutine on this component and starts before the entry is
        // stored. Until it finishes, the entry serves the default head.
        StartCoroutine(head.LoadTexture());
        m_dicHeadTexture.Add(head.GetHeadUrl(), head);
    }

    /// <summary>
    /// 根据头像url获取头像纹理资源
    /// </summary>
    /// <param name="url">url</param>
    public Texture GetTextureByUrl(string url)
    {
        CHeadTexture head = null;
        // Expects a URL already cached by AddHeadToDictionary. The default head is returned until
        // that URL's download ends.
        m_dicHeadTexture.TryGetValue(url, out head);

        return head.GetTexture();
    }

    #endregion

    // ------------*********************************-------------//
    #region callback methods

    public void OnLoginSucceeded()
    {
        if (KPlatform.Instance)
        {
            // After login both leaderboards are fetched from the first position before listeners
            // are notified. m_bIsSocialLogin is set only after the event, and it is set even when
            // no platform instance exists.
            KPlatform.Instance.GetRankingsList((int)RankingsType.RANKINGS_TYPE_STARS, 0, m_nRankingsRequestCount);
            KPlatform.Instance.GetRankingsList((int)RankingsType.RANKINGS_TYPE_STEPS, 0, m_nRankingsRequestCount);

            if (LoginSuccEvent != null)
            {
                LoginSuccEvent();
            }
        }
        m_bIsSocialLogin = true;
    }

    public void OnLoginFailed()
    {
        m_bIsSocialLogin = false;
    }

    public void OnReceiveUserInfo(string userInfo)
    {

        // Needs at least five fields. Only the ID (0), nickname (2) and head URL (4) are kept.
        string[] strArr = GetDataValueArray(userInfo);

        string _userID = strArr[(int)UserInfoIndex.USERINFO_INDEX_ID];
        string _userNickName = strArr[(int)UserInfoIndex.USERINFO_INDEX_NICKNAME];
        string _userHeadUrl = strArr[(int)UserInfoIndex.USERINFO_INDEX_HEADURL];
        m_userInfo.SetInfo(_userID, _userNickName, _userHeadUrl);
    }

    /// <summary>
    /// 接收星星排行数据
    /// </summary>
    public void OnGetRankingsStars(string content)
    {
        // Each call replaces the whole list: it is cleared, refilled in payload order and then
        // resorted, so the stored rank strings can differ from the list order. Every record needs
        // at least five fields.
        string[] rankingsitem = GetDataArray(content);
        m_listRankingsStars.Clear();
        for (int i = 0 ; i < rankingsitem.Length; i++)
        {
            string[] str = GetDataValueArray(rankingsitem[i]);
            CRankingsInfo rankingInfo = new CRankingsInfo();
            rankingInfo.m_userID = str[(int)RankingsValueIndex.RANKVALUE_INDEX_QID];
            rankingInfo.m_userNickName = str[(int)RankingsValueIndex.RANKVALUE_INDEX_NICK];
            rankingInfo.m_userHeadUrl = str[(int)RankingsValueIndex.RANKVALUE_INDEX_HEAD];
            rankingInfo.m_userRank = str[(int)RankingsValueIndex.RANKVALUE_INDEX_RANK];
            rankingInfo.m_userScore = str[(int)RankingsValueIndex.RANKVALUE_INDEX_SCORE];

            m_listRankingsStars.Add(rankingInfo);
            // 缓存查询到的头像数据
            AddHeadToDictionary(new CHeadTexture(rankingInfo.m_userHeadUrl));
        }

        ResortRankList(m_listRankingsStars);
    }

    /// <summary>
    /// 接收步数排行数据
    /// </summary>
    public void OnGetRankingsSteps(string content)
    {
        // Parses the payload the same way as OnGetRankingsStars but fills the steps list.
        string[] rankingsitem = GetDataArray(content);
        m_listRankingsSteps.Clear();
        for (int i = 0; i < rankingsitem.Length; i++)
        {
            string[] str = GetDataValueArray(rankingsitem[i]);
            CRankingsInfo rankingInfo = new CRankingsInfo();
            rankingInfo.m_userID = str[(int)RankingsValueIndex.RANKVALUE_INDEX_QID];
            rankingInfo.m_userNickName = str[(int)RankingsValueIndex.RANKVALUE_INDEX_NICK];
            rankingInfo.m_userHeadUrl = str[(int)RankingsValueIndex.RANKVALUE_INDEX_HEAD];
            rankingInfo.m_userRank = str[(int)RankingsValueIndex.RANKVALUE_INDEX_RANK];
            rankingInfo.m_userScore = str[(int)RankingsValueIndex.RANKVALUE_INDEX_SCORE];

            m_listRankingsSteps.Add(rankingInfo);
            // 缓存查询到的头像数据
            AddHeadToDictionary(new CHeadTexture(rankingInfo.m_userHeadUrl));
        }

        ResortRankList(m_listRankingsSteps);
    }
    #endregion

    // ------------*********************************-------------//
    #region MonoBehaviour methods

    void Awake()
    {
        // Set before any Start runs, so this Start and other components' Start methods can rely on
        // it.
        Instance = this;
    }

    void Start()
    {
        // Tries the login without UI as soon as the scene starts. The result comes back through
        // OnLoginSucceeded or OnLoginFailed.
        LoginSocialHidden();
    }
    #endregion

    // ------------*********************************-------------//
    #region inner class or struct

    public enum RankingsType
    {
        // 付的能量
        RANKINGS_TYPE_STARS = 1,

        // 前进的步数
        RANKINGS_TYPE_STEPS = 2,
    }

    /// <summary>
    /// 个人信息的具体值对应的下标
    /// </summary>
    enum UserInfoIndex
    {
        USERINFO_INDEX_ID = 0,
        USERINFO_INDEX_NAME = 1,
        USERINFO_INDEX_NICKNAME = 2,
        USERINFO_INDEX_SEX = 3,
        USERINFO_INDEX_HEADURL = 4,
        USERINFO_INDEX_AREA = 5,
    }

    /// <summary>
    /// Holds the local player's identity. Its m_userID is what ranking rows are matched against
    /// when refreshing and sorting.
    /// </summary>
    public class CUserInfo
    {
        public string m_userID = null;
        public string m_userNickName = null;
        public string m_userHeadUrl = null;

        public CUserInfo()
        {
        }

        public void SetInfo(string userId, string userName, string headUrl)
        {
            m_userID = userId;
            m_userNickName = userName;
            m_userHeadUrl = headUrl;
        }
    }

    /// <summary>
    /// 排行数据具体值对应的下标索引
    /// </summary>
    enum RankingsValueIndex
    {
        RANKVALUE_INDEX_QID = 0,
        RANKVALUE_INDEX_NICK = 1,
        RANKVALUE_INDEX_HEAD = 2,
        RANKVALUE_INDEX_RANK = 3,
        RANKVALUE_INDEX_SCORE = 4,
    }

    public class CRankingsInfo
    {
        // 用户ID
        public string m_userID = null;
        // 排名
        public string m_userRank = null;
        // 分数
        public string m_userScore = null;
        // 昵称
        public string m_userNickName = null;
        // 头像url
        public string m_userHeadUrl = null;
    }

    /// <summary>
    /// Pairs one head URL with its texture, which begins as the default head and is replaced by the
    /// downloaded one.
    /// </summary>
    public class CHeadTexture
    {
        // 资源url
        private string m_headUrl = null;
        // 资源
        private Texture m_texture = null;
        // 是否获取完成
        public bool m_bFinished = false;

        public CHeadTexture(string headUrl)
        {
            m_headUrl = headUrl;
            // Reads the manager singleton, so construction throws if KSocialManager.Awake has not
            // yet run.
            m_texture = Instance.m_defaultHead;
        }

        public IEnumerator LoadTexture()
        {
            WWW www = new WWW(m_headUrl);
            // Yields until the request completes and only then stores the result. Until that
            // point, GetTexture keeps returning the default head.
            yield return www;

            m_bFinished = true;
            m_texture = www.texture;
        }

        public string GetHeadUrl()
        {
            return m_headUrl;
        }

        public Texture GetTexture()
        {
            return m_texture;
        }
    }
    #endregion
}
