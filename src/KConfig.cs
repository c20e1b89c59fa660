/*
 * Holds the game's global settings and saved player flags in one scene component, reachable
 * through the static Instance. Awake publishes the instance, loads most saved flags from
 * KGameState, and copies the build's selected Android channel. Start then looks that channel up in
 * the Inspector-edited allAndroidChannels table to fill the payment flags, the two payment-channel
 * enums and the version. GetAlipayChannel and GetTeleChannel turn those enums into strings. Each
 * persisted property writes to KGameState in its setter, storing true as -1 and false as 1, or the
 * raw int or string, so stored values outlive the session.
 */
using UnityEngine;
using System;

/// <summary>
/// Awake overwrites the static Instance, so if a scene holds two KConfig components the one that
/// wakes last is the one other code reaches, while both write to the same KGameState keys.
/// </summary>
public class KConfig : MonoBehaviour
{
    /// <summary>
    /// Null until the first KConfig has run Awake. Start reads its own results back through this
    /// field, which is the same object when only one component exists.
    /// </summary>
    public static KConfig Instance;
    /// <summary>
    /// Static, so it is shared by the whole process and not saved. It stays false until Start runs,
    /// and Start then sets it to false only when the resolved version is androidYidong and to true
    /// for every other version.
    /// </summary>
    public static bool isShowActivityCode = false;
    /// <summary>
    /// Hidden from the Inspector because Start always overwrites it with the string returned by
    /// KPlatform.Instance.GetAppVersion().
    /// </summary>
    [HideInInspector]
    public string versionName;

    /// <summary>
    /// Public and serialized, so the value stored on the scene object replaces the 20 written here.
    /// </summary>
    public int firstLife = 20;
    /// <summary>
    /// These payment flags have getters only, so outside code cannot set them;
    /// setParametersByChannel is the only place that assigns them from a channel entry.
    /// </summary>
    private bool _bUseAlipayChannel;
    public bool m_bUseAlipayChannel
    {
        get
        {
            return _bUseAlipayChannel;
        }
    }

    private bool _bUseMobileMM = false;
    public bool m_bUseMobileMM
    {
        get
        {
            return _bUseMobileMM;
        }
    }
    private bool _bUseTeleChannel;
    public bool m_bUseTeleChannel
    {
        get
        {
            return _bUseTeleChannel;
        }
    }

    /// <summary>
    /// CMCC, Unicom and Tele payment start as true, and these values are what callers see before
    /// Start. After setParametersByChannel has run, each of these flags holds either the matching
    /// entry's value or false.
    /// </summary>
    private bool _bUseCmccPay = true;
    public bool m_bUseCmccPay
    {
        get
        {
            return _bUseCmccPay;
        }
    }

    private bool _bUseUnicomPay = true;
    public bool m_bUseUnicomPay
    {
        get
        {
            return _bUseUnicomPay;
        }
    }

    private bool _bUseTelePay = true;
    public bool m_bUseTelePay
    {
        get
        {
            return _bUseTelePay;
        }
    }

    /// <summary>
    /// Read by GetAlipayChannel to pick a suffix. Its value 0 is alipay_none, so an unassigned
    /// field yields an empty suffix.
    /// </summary>
    private ChannelAlipayEnum _alipayChannel;
    public ChannelAlipayEnum m_alipayChannel
    {
        get
        {
            return _alipayChannel;
        }
    }

    /// <summary>
    /// Read by GetTeleChannel. Its value 0 is tele_none, which has no case there, so the method
    /// returns an empty string.
    /// </summary>
    private ChannelTeleEnum _teleChannel;
    public ChannelTeleEnum m_teleChannel
    {
        get
        {
            return _teleChannel;
        }
    }

    /// <summary>
    /// Comes from the matching channel entry's theVersion, or is android_channel when no entry
    /// matches, and is then replaced by ios, ios91 or wp8 when platform is one of those values.
    /// </summary>
    private versionEnum _version;
    public versionEnum version
    {
        get
        {
            return _version;
        }
    }

    /// <summary>
    /// Start sets this to android immediately before setParametersByChannel runs, so with that call
    /// order the version comes from the channel table.
    /// </summary>
    [HideInInspector]
    public GamePlatform platform;

    /// <summary>
    /// Static copy of AndroidBuildingConfig.channelID, made at the end of Awake.
    /// getChannelNameBySelectedEnum reads it, so the copy has to be in place before Start resolves
    /// the channel.
    /// </summary>
    public static ChannelName androidChannelSelected;

    /// <summary>
    /// One editable row of allAndroidChannels. Marking it Serializable lets Unity show and store
    /// each row in the Inspector, and Unity keeps the enum fields as integers, so reordering an
    /// enum changes what every stored row means.
    /// </summary>
    [System.Serializable]
    public class Channels
    {
        /// <summary>
        /// Compared with string.Equals, which is ordinal and case-sensitive, against the text from
        /// getChannelNameBySelectedEnum. "Channel_91" would not match "channel_91", and a null
        /// value here throws when the loop reaches this row.
        /// </summary>
        public string channelName;

        public bool useAlipayChannel;
        public bool useMobileMM;
        public bool useCmccPay;
        public bool useUnicomPay;
        public bool useTelePay;

        public ChannelAlipayEnum alipayChannel;
        public ChannelTeleEnum teleChannel;

        /// <summary>
        /// Becomes the global version, which Start checks to decide isShowActivityCode and the iOS
        /// online-parameter request.
        /// </summary>
        public versionEnum theVersion;
    }

    /// <summary>
    /// Searched in full on every lookup. An empty array matches nothing and leads to the all-off
    /// defaults.
    /// </summary>
    public Channels[] allAndroidChannels;

    /// <summary>
    /// Static and never saved, so it starts each process as false.
    /// </summary>
    public static bool hasPurchase = false;
    /// <summary>
    /// Updated only through ReturnNetAvailable; it is false until something calls that method.
    /// </summary>
    public bool netAvailable = false;


    /// <summary>
    /// Fills every payment flag, the two channel enums and the version from the one table row whose
    /// channelName equals the selected channel's text, and falls back to all payments off with
    /// android_channel when no row matches. A platform override runs last. Start calls it once
    /// after setting platform.
    /// </summary>
    private void setParametersByChannel()
    {
        string channelName = getChannelNameBySelectedEnum();
        bool bFound = false;
        // The loop has no break, so if two rows share a name the later row's values stay. For
        // example, if rows 2 and 5 are both named "channel_Xiaomi", row 5 decides.
        for (int i = 0; i < allAndroidChannels.Length; i++)
        {
            Channels theChannel = allAndroidChannels[i];
            if (theChannel.channelName.Equals(channelName))
            {
                bFound = true;
                _bUseAlipayChannel = theChannel.useAlipayChannel;
                _bUseMobileMM = theChannel.useMobileMM;
                _bUseCmccPay = theChannel.useCmccPay;
                _bUseUnicomPay = theChannel.useUnicomPay;
                _bUseTelePay = theChannel.useTelePay;

                _alipayChannel = theChannel.alipayChannel;
                _teleChannel = theChannel.teleChannel;
                _version = theChannel.theVersion;
            }
        }
        // When no row matches, every flag, including the Tele channel flag, becomes false and both
        // channel enums become none. That makes GetAlipayChannel and GetTeleChannel return empty
        // strings.
        if (!bFound)
        {
            _bUseAlipayChannel = false;
            _bUseMobileMM = false;
            _bUseTeleChannel = false;
            _bUseCmccPay = false;
            _bUseUnicomPay = false;
            _bUseTelePay = false;

            _alipayChannel = ChannelAlipayEnum.alipay_none;
            _teleChannel = ChannelTeleEnum.tele_none;
            _version = versionEnum.android_channel;
        }

        // Runs after either branch, so a non-Android platform always decides the version no matter
        // what the table row says.
        if (platform == GamePlatform.ios)
        {
            _version = versionEnum.ios;
        }
        else if (platform == GamePlatform.ios91)
        {
            _version = versionEnum.ios91;
        }
        else if (platform == GamePlatform.wp8)
        {
            _version = versionEnum.wp8;
        }
    }

    /// <summary>
    /// Turns androidChannelSelected into the key used for the table search. Each listed case
    /// returns exactly the member's own name, for example channel_Xiaomi gives "channel_Xiaomi", so
    /// table rows must be named that way.
    /// </summary>
    private string getChannelNameBySelectedEnum()
    {
        string channelName = string.Empty;
        switch (androidChannelSelected)
        {
            case ChannelName.channel_91:
                channelName = "channel_91";
                break;
            case ChannelName.channel_360:
                channelName = "channel_360";
                break;
            case ChannelName.channel_duoku:
                channelName = "channel_duoku";
                break;
            case ChannelName.channel_Tele:
                channelName = "channel_Tele";
                break;
            case ChannelName.channel_Unicom:
                channelName = "channel_Unicom";
                break;
            case ChannelName.channel_Cmcc:
                channelName = "channel_Cmcc";
                break;
            case ChannelName.channel_MobileMM:
                channelName = "channel_MobileMM";
                break;
            case ChannelName.channel_WanDouJia:
                channelName = "channel_WanDouJia";
                break;
            case ChannelName.channel_UC:
                channelName = "channel_UC";
                break;
            case ChannelName.channel_SougouGame:
                channelName = "channel_SougouGame";
                break;
            case ChannelName.channel_SougouInput:
                channelName = "channel_SougouInput";
                break;
            case ChannelName.channel_Xiaomi:
                channelName = "channel_Xiaomi";
                break;
            case ChannelName.channel_JinShan:
                channelName = "channel_JinShan";
                break;
            case ChannelName.channel_Oppo:
                channelName = "channel_Oppo";
                break;
            case ChannelName.channel_DangLe:
                channelName = "channel_DangLe";
                break;
            case ChannelName.channel_AnZhi:
                channelName = "channel_AnZhi";
                break;
            case ChannelName.channel_YingYongHui:
                channelName = "channel_YingYongHui";
                break;
            case ChannelName.channel_BuBuGao:
                channelName = "channel_BuBuGao";
                break;
            case ChannelName.channel_KuPai:
                channelName = "channel_KuPai";
                break;
            case ChannelName.channel_LianXiang:
                channelName = "channel_LianXiang";
                break;
            case ChannelName.channel_JinLi:
                channelName = "channel_JinLi";
                break;
            case ChannelName.channel_Hula:
                channelName = "channel_Hula";
                break;
            case ChannelName.channel_DiXinTong:
                channelName = "channel_DiXinTong";
                break;
            case ChannelName.channel_SuZhouRuiYi:
                channelName = "channel_SuZhouRuiYi";
                break;
            case ChannelName.channel_Samsung:
                channelName = "channel_Samsung";
                break;
            case ChannelName.channel_TV:
                channelName = "channel_TV";
                break;
            case ChannelName.channel_HuaWei:
                channelName = "channel_HuaWei";
                break;
            case ChannelName.channel_YouYouCun:
                channelName = "channel_YouYouCun";
                break;
            case ChannelName.channel_YouKuTuDou:
                channelName = "channel_YouKuTuDou";
                break;
            case ChannelName.channel_SiChuanXinChan:
                channelName = "channel_SiChuanXinChan";
                break;
            case ChannelName.channel_XiZangLanHai:
                channelName = "channel_XiZangLanHai";
                break;
            case ChannelName.channel_SheHui3G:
                channelName = "channel_SheHui3G";
                break;
            case ChannelName.channel_ShengFen3G:
                channelName = "channel_ShengFen3G";
                break;
            case ChannelName.channel_YingYongBao:
                channelName = "channel_YingYongBao";
                break;
            case ChannelName.channel_P7k7k:
                channelName = "channel_P7k7k";
                break;
            case ChannelName.channel_YouXiBao:
                channelName = "channel_YouXiBao";
                break;
            // Any enum value without a case falls back to "channel_91". This includes
            // channel_Baidushoujizhushou, channel_Baidutieba, channel_4399, channel_meituyouxi,
            // channel_Jule, channel_Aliyun, channel_Meizu and channel_955. Those channels therefore take the
            // channel_91 entry's settings.
            default:
                channelName = "channel_91";
                break;
        }
        return channelName;
    }

    /// <summary>
    /// Members are stored by position in serialized rows. alipay_none sits at 0 and is the default,
    /// so new members go at the end to keep existing rows pointing at the same channel.
    /// </summary>
    public enum ChannelAlipayEnum
    {
        alipay_none,
        alipay_91,
        alipay_duoku,
        alipay_360,
        alipay_samsung,
        alipay_wandoujia,
        alipay_uc,
        alipay_sougouGame,
        alipay_sougouInput,
        alipay_xiaomi,
        alipay_jinshan,
        alipay_oppo,
        alipay_dangle,
        alipay_anzhi,
        alipay_yingyonghui,
        alipay_lianxiang,
        alipay_bubugao,
        alipay_kupai,
        alipay_jinli,
        alipay_dixintong,
        alipay_suzhouruiyi,
        alipay_TV,
        alipay_HuaWei,
        alipay_YouYouCun,
        alipay_YouKuTuDou,
        alipay_SiChuanXinChan,
        alipay_XiZangLanHai,
        alipay_ShengFen3G,
        alipay_SheHui3G,
        alipay_YingYongBao,
    }

    /// <summary>
    /// The order differs from ChannelAlipayEnum (tele_360 comes before tele_91 here), so the two
    /// enums cannot be converted into each other by their integer values.
    /// </summary>
    public enum ChannelTeleEnum
    {
        tele_none,
        tele_360,
        tele_duoku,
        tele_91,
        tele_kupai,
        tele_samsung,
        tele_wandoujia,
        tele_uc,
        tele_sougouGame,
        tele_sougouInput,
        tele_xiaomi,
        tele_jinshan,
        tele_oppo,
        tele_dangle,
        tele_anzhi,
        tele_yingyonghui,
        tele_lianxiang,
        tele_bubugao,
        tele_jinli,
        tele_dixintong,
        tele_suzhouruiyi,
        tele_TV,
        tele_HuaWei,
        tele_YouYouCun,
        tele_YouKuTuDou,
        tele_SiChuanXinChan,
        tele_XiZangLanHai,
        tele_ShengFen3G,
        tele_SheHui3G,
        tele_YingYongBao,
    }

    /// <summary>
    /// channel_91 is member 0, and its name is also what the fallback in
    /// getChannelNameBySelectedEnum returns. A default-valued selection and an unlisted one
    /// therefore both use the same row.
    /// </summary>
    public enum ChannelName
    {
        channel_91,
        channel_360,
        channel_duoku,
        channel_Tele,
        channel_Unicom,
        channel_Cmcc,
        channel_Hula,
        channel_MobileMM,
        channel_WanDouJia,
        channel_UC,
        channel_SougouGame,
        channel_SougouInput,
        channel_Xiaomi,
        channel_JinShan,
        channel_Oppo,
        channel_DangLe,
        channel_AnZhi,
        channel_YingYongHui,
        channel_BuBuGao,
        channel_KuPai,
        channel_LianXiang,
        channel_JinLi,
        channel_DiXinTong,
        channel_SuZhouRuiYi,
        channel_Samsung,
        channel_TV,
        channel_HuaWei,
        channel_YouYouCun,
        channel_YouKuTuDou,
        channel_SiChuanXinChan,
        channel_XiZangLanHai,
        channel_ShengFen3G,
        channel_SheHui3G,
        channel_YingYongBao,
        channel_Baidushoujizhushou,
        channel_Baidutieba,
        channel_4399,
        channel_meituyouxi,
        channel_P7k7k,
        channel_YouXiBao,
        channel_Jule,
        channel_Aliyun,
        channel_Meizu,
        channel_955,
    }

    /// <summary>
    /// android_channel is the result when no row matches. ios, ios91 and wp8 are assigned by the
    /// platform override in setParametersByChannel and are not read from the table.
    /// </summary>
    public enum versionEnum
    {
        android91,
        androidLiantong,
        androidYidong,
        androidDianxin,
        android360,
        android_channel,
        android_mobileMM,
        android_YingYongBao,
        android_wandoujia,

        ios91,
        ios,
        wp8,
        androidNew360,
    }

    /// <summary>
    /// Compared against in setParametersByChannel. Start sets android, so the other members only
    /// come into play if platform is changed elsewhere before that lookup.
    /// </summary>
    public enum GamePlatform
    {
        android,
        ios91,
        ios,
        wp8,
    }

    #region parameter

    /// <summary>
    /// Each persisted flag follows this pattern. The setter updates the field and stores -1 for
    /// true and 1 for false, and Awake rebuilds the field by testing the stored int against -1.
    /// Setting true writes -1 and reads back true; setting false writes 1, which is not -1, and
    /// reads back false.
    /// </summary>
    private bool _lowSwitch;
    public bool lowSwitch
    {
        get { return _lowSwitch; }
        set
        {
            _lowSwitch = value;
            KGameState.SetInt("LowSwitch", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// Same pattern, but Awake reads it with -1 as the second argument, so it loads differently
    /// from the other switches when nothing has been stored yet.
    /// </summary>
    private bool _pushSwitch;
    public bool pushSwitch
    {
        get { return _pushSwitch; }
        set
        {
            _pushSwitch = value;
            KGameState.SetInt("PushSwitch", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// The key string in each setter is what links it to Awake's read. The two must stay the same,
    /// and renaming one of them disconnects data already on the device.
    /// </summary>
    private bool _reviewSwitch;
    public bool reviewSwitch
    {
        get { return _reviewSwitch; }
        set
        {
            _reviewSwitch = value;
            KGameState.SetInt("ReviewSwitch", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// Key names do not always match property names. Here the key begins with a capital letter, and
    /// several later keys leave out the b prefix or add suffixes, so copy the key exactly when
    /// adding a read.
    /// </summary>
    private bool _needToShowNoticeText;
    public bool needToShowNoticeText
    {
        get { return _needToShowNoticeText; }
        set
        {
            _needToShowNoticeText = value;
            KGameState.SetInt("NeedToShowNoticeText", value == true ? -1 : 1);
        }
    }

    private bool _hasGotOTT;
    public bool hasGotOTT
    {
        get { return _hasGotOTT; }
        set
        {
            _hasGotOTT = value;
            KGameState.SetInt("hasGotOTT", value == true ? -1 : 1);
        }
    }

    private bool _hasShowFreeOTT;
    public bool hasShowFreeOTT
    {
        get { return _hasShowFreeOTT; }
        set
        {
            _hasShowFreeOTT = value;
            KGameState.SetInt("hasShowFreeOTT", value == true ? -1 : 1);
        }
    }

    private bool _hasAddOTTTime;
    public bool hasAddOTTTime
    {
        get { return _hasAddOTTTime; }
        set
        {
            _hasAddOTTTime = value;
            KGameState.SetInt("hasAddOTTTime", value == true ? -1 : 1);
        }
    }
    private bool _hasShowSecKill;
    public bool hasShowSecKill
    {
        get { return _hasShowSecKill; }
        set
        {
            _hasShowSecKill = value;
            KGameState.SetInt("hasShowSecKill", value == true ? -1 : 1);
        }
    }
    private bool _hasShowClothNotice;
    public bool hasShowClothNotice
    {
        get { return _hasShowClothNotice; }
        set
        {
            _hasShowClothNotice = value;
            KGameState.SetInt("hasShowClothNotice", value == true ? -1 : 1);
        }
    }
    private bool _hasGoToMovieSence;
    public bool hasGoToMovieSence
    {
        get { return _hasGoToMovieSence; }
        set
        {
            _hasGoToMovieSence = value;
            KGameState.SetInt("hasGoToMovieSence", value == true ? -1 : 1);
        }
    }
    private bool _hasClickVoteButton;
    public bool hasClickVoteButton
    {
        get { return _hasClickVoteButton; }
        set
        {
            _hasClickVoteButton = value;
            KGameState.SetInt("hasClickVoteButton", value == true ? -1 : 1);
        }
    }
    private bool _hasEndlessRew1;
    public bool hasEndlessRew1
    {
        get { return _hasEndlessRew1; }
        set
        {
            _hasEndlessRew1 = value;
            KGameState.SetInt("hasEndlessRew1", value == true ? -1 : 1);
        }
    }
    private bool _hasEndlessRew2;
    public bool hasEndlessRew2
    {
        get { return _hasEndlessRew2; }
        set
        {
            _hasEndlessRew2 = value;
            KGameState.SetInt("hasEndlessRew2", value == true ? -1 : 1);
        }
    }
    private bool _hasEndlessRew3;
    public bool hasEndlessRew3
    {
        get { return _hasEndlessRew3; }
        set
        {
            _hasEndlessRew3 = value;
            KGameState.SetInt("hasEndlessRew3", value == true ? -1 : 1);
        }
    }

    private bool _isFlyMan;
    public bool isFlyMan
    {
        get { return _isFlyMan; }
        set
        {
            _isFlyMan = value;
            KGameState.SetInt("isFlyMan", value == true ? -1 : 1);
        }
    }

    private bool _isUseFly;
    public bool isUseFly
    {
        get { return _isUseFly; }
        set
        {
            _isUseFly = value;
            KGameState.SetInt("isUseFly", value == true ? -1 : 1);
        }
    }

    private bool _hasNewNoticeText;
    public bool hasNewNoticeText
    {
        get { return _hasNewNoticeText; }
        set
        {
            _hasNewNoticeText = value;
            KGameState.SetInt("HasNewNoticeText", value == true ? -1 : 1);
        }
    }

    private bool _hasGotSecKill;
    public bool hasGotSecKill
    {
        get { return _hasGotSecKill; }
        set
        {
            _hasGotSecKill = value;

            KGameState.SetInt("hasGotSecKill", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// The string is written to KGameState exactly as given, with no conversion, under the
    /// "voteNoticeText" key.
    /// </summary>
    private string _voteNoticeText;
    public string voteNoticeText
    {
        get { return _voteNoticeText; }
        set
        {
            _voteNoticeText = value;
            KGameState.SetString("voteNoticeText", value);
        }
    }

    private bool _hasDownNinthLevel;
    public bool hasDownNinthLevel
    {
        get { return _hasDownNinthLevel; }
        set
        {
            _hasDownNinthLevel = value;

            KGameState.SetInt("hasDownNinthLevel", value == true ? -1 : 1);
        }
    }


    private bool _hasDownFifthLevel;
    public bool hasDownFifthLevel
    {
        get { return _hasDownFifthLevel; }
        set
        {
            _hasDownFifthLevel = value;

            KGameState.SetInt("hasDownFifthLevel", value == true ? -1 : 1);
        }
    }
    private bool _showGiveCloth;
    public bool showGiveCloth
    {
        get { return _showGiveCloth; }
        set
        {
            _showGiveCloth = value;
            KGameState.SetInt("showGiveCloth", value == true ? -1 : 1);
        }
    }
    private bool _showBuyPlayer;
    public bool showBuyPlayer
    {
        get { return _showBuyPlayer; }
        set
        {
            _showBuyPlayer = value;
            KGameState.SetInt("showBuyPlayer", value == true ? -1 : 1);
        }
    }

    private bool _showSecKill;
    public bool showSecKill
    {
        get { return _showSecKill; }
        set
        {
            _showSecKill = value;

            KGameState.SetInt("showSecKill", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// Awake restores this string through KGameState.GetString("LocalNoticeText"), the same key the
    /// setter writes.
    /// </summary>
    private string _localNoticeText;
    public string localNoticeText
    {
        get { return _localNoticeText; }
        set
        {
            _localNoticeText = value;
            KGameState.SetString("LocalNoticeText", value);
        }
    }

    /// <summary>
    /// The key leaves out the property's b prefix; Awake reads the same "AlreadyShowLevel5Guide"
    /// key.
    /// </summary>
    private bool _bAlreadyShowLevel5Guide;
    public bool bAlreadyShowLevel5Guide
    {
        get { return _bAlreadyShowLevel5Guide; }
        set
        {
            _bAlreadyShowLevel5Guide = value;
            KGameState.SetInt("AlreadyShowLevel5Guide", value == true ? -1 : 1);
        }
    }

    private bool _bAlreadyShowLevel7Guide;
    public bool bAlreadyShowLevel7Guide
    {
        get { return _bAlreadyShowLevel7Guide; }
        set
        {
            _bAlreadyShowLevel7Guide = value;
            KGameState.SetInt("AlreadyShowLevel7Guide", value == true ? -1 : 1);
        }
    }

    private bool _bNeedToShowGuideInEquipmentScene;
    public bool bNeedToShowGuideInEquipmentScene
    {
        get { return _bNeedToShowGuideInEquipmentScene; }
        set
        {
            _bNeedToShowGuideInEquipmentScene = value;
            KGameState.SetInt("NeedToShowGuideInEquipmentScene", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// Static and not saved, unlike the properties around it, so it returns to false on each
    /// process start.
    /// </summary>
    public static bool selectCharactor = false;

    private bool _bAlreadyBuyLoverGift;
    public bool bAlreadyBuyLoverGift
    {
        get { return _bAlreadyBuyLoverGift; }
        set
        {
            _bAlreadyBuyLoverGift = value;
            KGameState.SetInt("AlreadyBuyLoverGift", value == true ? -1 : 1);
        }
    }

    private bool _bAlreadyShowLoverAnnouncement;
    public bool bAlreadyShowLoverAnnouncement
    {
        get { return _bAlreadyShowLoverAnnouncement; }
        set
        {
            _bAlreadyShowLoverAnnouncement = value;
            KGameState.SetInt("AlreadyShowLoverAnnouncement", value == true ? -1 : 1);
        }
    }

    private bool _bAlreadyRedeemLoveParachute;
    public bool bAlreadyRedeemLoveParachute
    {
        get { return _bAlreadyRedeemLoveParachute; }
        set
        {
            _bAlreadyRedeemLoveParachute = value;
            KGameState.SetInt("AlreadyRedeemLoveParachute", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// Both the getter and the setter use the backing field. Awake restores it from
    /// "LoverParachuteCode", and the setter writes back to that same key.
    /// </summary>
    private string _sLoverParachuteCode;
    public string sLoverParachuteCode
    {
        get
        {
            return _sLoverParachuteCode;
        }
        set
        {
            _sLoverParachuteCode = value;
            KGameState.SetString("LoverParachuteCode", value);
        }
    }

    private string _rollClothPlayer;
    public string rollClothPlayer
    {
        get
        {
            return _rollClothPlayer;
        }
        set
        {
            _rollClothPlayer = value;
            KGameState.SetString("rollClothPlayer", value);
        }
    }

    private bool _isAreadyShareVote;
    public bool isAreadyShareVote
    {
        get
        {
            return _isAreadyShareVote;
        }
        set
        {
            _isAreadyShareVote = value;
            KGameState.SetInt("isAreadyShareVote", value == true ? -1 : 1);
        }
    }

    private bool _bNeedToShowLoverParachute;
    public bool bNeedToShowLoverParachute
    {
        get { return _bNeedToShowLoverParachute; }
        set
        {
            _bNeedToShowLoverParachute = value;
            KGameState.SetInt("NeedToShowLoverParachute", value == true ? -1 : 1);
        }
    }

    private bool _isAlreadyLoadVoteSence;
    public bool isAlreadyLoadVoteSence
    {
        get { return _isAlreadyLoadVoteSence; }
        set
        {
            _isAlreadyLoadVoteSence = value;
            KGameState.SetInt("AlreadyLoadVoteSence", value == true ? -1 : 1);
        }
    }

    private bool _isAlreadyLoadVoteAnnouncement;
    public bool isAlreadyLoadVoteAnnouncement
    {
        get { return _isAlreadyLoadVoteAnnouncement; }
        set
        {
            _isAlreadyLoadVoteAnnouncement = value;
            KGameState.SetInt("isAlreadyLoadVoteAnnouncement", value == true ? -1 : 1);
        }
    }

    private bool _isShowNewYear1;
    public bool isShowNewYear1
    {
        get { return _isShowNewYear1; }
        set
        {
            _isShowNewYear1 = value;
            KGameState.SetInt("isShowNewYear1", value == true ? -1 : 1);
        }
    }

    private bool _isShowNewYear2;
    public bool isShowNewYear2
    {
        get { return _isShowNewYear2; }
        set
        {
            _isShowNewYear2 = value;
            KGameState.SetInt("isShowNewYear2", value == true ? -1 : 1);
        }
    }

    private bool _isShowNewYear3;
    public bool isShowNewYear3
    {
        get { return _isShowNewYear3; }
        set
        {
            _isShowNewYear3 = value;
            KGameState.SetInt("isShowNewYear3", value == true ? -1 : 1);
        }
    }

    private bool _isShowNewYear4;
    public bool isShowNewYear4
    {
        get { return _isShowNewYear4; }
        set
        {
            _isShowNewYear4 = value;
            KGameState.SetInt("isShowNewYear4", value == true ? -1 : 1);
        }
    }

    private bool _isShowFreeButton;
    public bool isShowFreeButton
    {
        get { return _isShowFreeButton; }
        set
        {
            _isShowFreeButton = value;
            KGameState.SetInt("isShowFreeButton", value == true ? -1 : 1);
        }
    }

    private bool _isShowEndlessNotice;
    public bool isShowEndlessNotice
    {
        get { return _isShowEndlessNotice; }
        set
        {
            _isShowEndlessNotice = value;
            KGameState.SetInt("isShowEndlessNotice", value == true ? -1 : 1);
        }
    }

    private bool _hasShowGiveClothNotice;
    public bool hasShowGiveClothNotice
    {
        get { return _hasShowGiveClothNotice; }
        set
        {
            _hasShowGiveClothNotice = value;
            KGameState.SetInt("hasShowGiveClothNotice", value == true ? -1 : 1);
        }
    }
    private bool _returnCurrentCount;
    public bool returnCurrentCount
    {
        get { return _returnCurrentCount; }
        set
        {
            _returnCurrentCount = value;
            KGameState.SetInt("returnCurrentCount", value == true ? -1 : 1);
        }
    }
    private bool _hasGotplayerPack;
    public bool hasGotplayerPack
    {
        get { return _hasGotplayerPack; }
        set
        {
            _hasGotplayerPack = value;
            KGameState.SetInt("hasGotplayerPack", value == true ? -1 : 1);
        }
    }

    /// <summary>
    /// The setter writes this flag under a key that begins with an underscore, "_hasGotLifePack",
    /// which differs from the pattern of its neighbours. Any code that reads it from KGameState has
    /// to use that exact text.
    /// </summary>
    private bool _hasGotLifePack;
    public bool hasGotLifePack
    {
        get { return _hasGotLifePack; }
        set
        {
            _hasGotLifePack = value;
            KGameState.SetInt("_hasGotLifePack", value == true ? -1 : 1);
        }
    }
    /// <summary>
    /// Integer properties skip the -1/1 encoding and store the value as it is, negative numbers
    /// included.
    /// </summary>
    private int _endlessScore;
    public int endlessScore
    {
        get { return _endlessScore; }
        set
        {
            _endlessScore = value;
            KGameState.SetInt("endlessScore", value);
        }
    }
    private int _endlessMaxScore;
    public int endlessMaxScore
    {
        get { return _endlessMaxScore; }
        set
        {
            _endlessMaxScore = value;
            KGameState.SetInt("endlessMaxScore", value);
        }
    }

    /// <summary>
    /// Awake restores this total from KGameState, so its getter returns the saved value right after
    /// startup.
    /// </summary>
    private int _endlessTotalScore;
    public int endlessTotalScore
    {
        get { return _endlessTotalScore; }
        set
        {
            _endlessTotalScore = value;

            KGameState.SetInt("endlessTotalScore", value);
        }
    }
    /// <summary>
    /// Unlike the flags, this getter reads KGameState every time, with 10 as the default argument,
    /// and ignores the backing field. A value set here is visible through the getter because the
    /// setter writes the same key.
    /// </summary>
    private int _tempLevelNum;
    public int tempLevelNum
    {
        get { return KGameState.GetInt("tempLevelNum", 10); }
        set
        {
            _tempLevelNum = value;
            KGameState.SetInt("tempLevelNum", value);
        }
    }

    /// <summary>
    /// Like tempLevelNum, the getter goes to storage each time, here with a default argument of 0,
    /// so every read costs a KGameState lookup.
    /// </summary>
    private int _rollClothNum;
    public int rollClothNum
    {
        get { return KGameState.GetInt("rollClothNum", 0); }
        set
        {
            _rollClothNum = value;
            KGameState.SetInt("rollClothNum", value);
        }
    }

    private int _onRollClothTimes;
    public int onRollClothTimes
    {
        get { return KGameState.GetInt("onRollClothTimes", 0); }
        set
        {
            _onRollClothTimes = value;
            KGameState.SetInt("onRollClothTimes", value);
        }
    }

    /// <summary>
    /// Stored under a key with an "_lxj" suffix, which both the getter and the setter share.
    /// </summary>
    private int _tableScreenParamter;
    public int tableScreenParamter
    {
        get { return KGameState.GetInt("tableScreenParamter_lxj", 0); }
        set
        {
            _tableScreenParamter = value;
            KGameState.SetInt("tableScreenParamter_lxj", value);
        }
    }
    /// <summary>
    /// Lives in memory only. Its setter stores nothing, and Awake resets it to false, so it never
    /// carries over between sessions.
    /// </summary>
    private bool _startFreeCloth;
    public bool startFreeCloth
    {
        get { return _startFreeCloth; }
        set
        {
            _startFreeCloth = value;
        }
    }

    private bool _onTryonCloth;
    public bool onTryonCloth
    {
        get { return _onTryonCloth; }
        set
        {
            _onTryonCloth = value;
            KGameState.SetInt("onTryonCloth", value == true ? -1 : 1);
        }
    }
    private bool _hasGetFreeKey;
    public bool hasGetFreeKey
    {
        get { return _hasGetFreeKey; }
        set
        {
            _hasGetFreeKey = value;
            KGameState.SetInt("hasGetFreeKey_lxj", value == true ? -1 : 1);
        }
    }

    private bool _hasShowTheFree;
    public bool hasShowTheFree
    {
        get { return _hasShowTheFree; }
        set
        {
            _hasShowTheFree = value;
            KGameState.SetInt("hasShowTheFree", value == true ? -1 : 1);
        }
    }


    private bool _isOnRollCloth;
    public bool isOnRollCloth
    {
        get { return _isOnRollCloth; }
        set
        {
            _isOnRollCloth = value;
            KGameState.SetInt("isOnRollCloth", value == true ? -1 : 1);
        }
    }


    /// <summary>
    /// The getter reads storage each time with the one-argument GetString, so what comes back for a
    /// key that was never written depends on KGameState.
    /// </summary>
    private string _freeClothName;
    public string freeClothName
    {
        get { return KGameState.GetString("freeClothName"); }
        set
        {
            _freeClothName = value;
            KGameState.SetString("freeClothName", value);
        }
    }

    private bool _hasGetDayShareReward;
    public bool hasGetDayShareReward
    {
        get { return _hasGetDayShareReward; }
        set
        {
            _hasGetDayShareReward = value;
            KGameState.SetInt("hasGetDayShareReward_lxj", value == true ? -1 : 1);
        }
    }


    private int _allStars;
    public int allStars
    {
        get { return KGameState.GetInt("allStars_lxj", 0); }
        set
        {
            _allStars = value;
            KGameState.SetInt("allStars_lxj", value);
        }
    }

    /// <summary>
    /// Stored under "currentStars_lxj", a key that does not follow the property's name, and read
    /// from storage on each access.
    /// </summary>
    private int _currentStarReward;
    public int currentStarReward
    {
        get { return KGameState.GetInt("currentStars_lxj", 0); }
        set
        {
            _currentStarReward = value;
            KGameState.SetInt("currentStars_lxj", value);
        }
    }


    /// <summary>
    /// Read from storage on each get, with a default argument of 0.
    /// </summary>
    private int _rollClothCategory;
    public int rollClothCategory
    {
        get { return KGameState.GetInt("rollClothCategory", 0); }
        set
        {
            _rollClothCategory = value;
            KGameState.SetInt("rollClothCategory", value);
        }
    }

    /// <summary>
    /// Memory-only like startFreeCloth; Awake sets it to false.
    /// </summary>
    private bool _timeDistanceModeHasFail;
    public bool timeDistanceModeHasFail
    {
        get { return _timeDistanceModeHasFail; }
        set
        {
            _timeDistanceModeHasFail = value;
        }
    }

    /// <summary>
    /// Static and not saved, so it starts as false in each process.
    /// </summary>
    public static bool endlessNext;

    /// <summary>
    /// Memory-only; nothing here stores it, and it keeps its value only while the component exists.
    /// </summary>
    private string _endlessLevelName;
    public string endlessLevelName
    {
        get { return _endlessLevelName; }
        set
        {
            _endlessLevelName = value;
        }
    }

    /// <summary>
    /// Memory-only integer that Awake resets to 0, as it does playerPackRateValue.
    /// </summary>
    private int _killSeckRateValue;
    public int killSeckRateValue
    {
        get { return _killSeckRateValue; }
        set
        {
            _killSeckRateValue = value;
        }
    }

    private int _playerPackRateValue;
    public int playerPackRateValue
    {
        get { return _playerPackRateValue; }
        set
        {
            _playerPackRateValue = value;
        }
    }

    /// <summary>
    /// Written under an "_lxj" key; Awake reads "hasGetFullLife_lxj" to restore it.
    /// </summary>
    private bool _hasGetFullLife;
    public bool hasGetFullLife
    {
        get { return _hasGetFullLife; }
        set
        {
            _hasGetFullLife = value;
            KGameState.SetInt("hasGetFullLife_lxj", value == true ? -1 : 1);
        }
    }
    private bool _hasWatchCoin;
    public bool hasWatchCoin
    {
        get { return _hasWatchCoin; }
        set
        {
            _hasWatchCoin = value;
            KGameState.SetInt("hasWatchCoin", value == true ? -1 : 1);
        }
    }
    /// <summary>
    /// This setter calls KGameState.Save right after writing, so the claimed reward is flushed at
    /// once instead of waiting for a later save.
    /// </summary>
    private bool _hasGetOneClassReward;
    public bool hasGetOneClassReward
    {
        get { return _hasGetOneClassReward; }
        set
        {
            _hasGetOneClassReward = value;
            KGameState.SetInt("hasGetOneClassReward_lxj", value == true ? -1 : 1);
            KGameState.Save();
        }
    }
    private bool _hasGetLaoNaiNaiReward;
    public bool hasGetLaoNaiNaiReward
    {
        get { return _hasGetLaoNaiNaiReward; }
        set
        {
            _hasGetLaoNaiNaiReward = value;
            KGameState.SetInt("hasGetLaoNaiNaiReward_lxj", value == true ? -1 : 1);
            KGameState.Save();
        }
    }
    private bool _hasGetDad2Reward;
    public bool hasGetDad2Reward
    {
        get { return _hasGetDad2Reward; }
        set
        {
            _hasGetDad2Reward = value;
            KGameState.SetInt("hasGetDad2Reward_lxj", value == true ? -1 : 1);
            KGameState.Save();
        }
    }
    /// <summary>
    /// Written under a "_yb" key with no Save call.
    /// </summary>
    private bool _hasGetNewYearDad2Reward;
    public bool hasGetNewYearDad2Reward
    {
        get { return _hasGetNewYearDad2Reward; }
        set
        {
            _hasGetNewYearDad2Reward = value;
            KGameState.SetInt("hasGetNewYearDad2Reward_yb", value == true ? -1 : 1);
        }
    }
    /// <summary>
    /// Like the flag above: "_yb" key, no immediate save.
    /// </summary>
    private bool _hasGetNewYearDad3Reward;
    public bool hasGetNewYearDad3Reward
    {
        get { return _hasGetNewYearDad3Reward; }
        set
        {
            _hasGetNewYearDad3Reward = value;
            KGameState.SetInt("hasGetNewYearDad3Reward_yb", value == true ? -1 : 1);
        }
    }
    /// <summary>
    /// Saves immediately.
    /// </summary>
    private bool _hasGetDadMovie;
    public bool hasGetDadMovie
    {
        get { return _hasGetDadMovie; }
        set
        {
            _hasGetDadMovie = value;
            KGameState.SetInt("hasGetDadMovie_lxj", value == true ? -1 : 1);
            KGameState.Save();
        }
    }

    private bool _hasGetBuDing;
    public bool hasGetBuDing
    {
        get { return _hasGetBuDing; }
        set
        {
            _hasGetBuDing = value;
            KGameState.SetInt("hasGetBuDing_lxj", value == true ? -1 : 1);
            KGameState.Save();
        }
    }
    /// <summary>
    /// Uses the "_yb" key suffix yet still saves at once, unlike the two "_yb" New Year flags.
    /// </summary>
    private bool _hasGetBaba3;
    public bool hasGetBaba3
    {
        get { return _hasGetBaba3; }
        set
        {
            _hasGetBaba3 = value;
            KGameState.SetInt("hasGetBaba3_yb", value == true ? -1 : 1);
            KGameState.Save();
        }
    }
    /// <summary>
    /// Plain flag without an immediate save, restored in Awake from "hasWatchGem".
    /// </summary>
    private bool _hasWatchGem;
    public bool hasWatchGem
    {
        get { return _hasWatchGem; }
        set
        {
            _hasWatchGem = value;
            KGameState.SetInt("hasWatchGem", value == true ? -1 : 1);
        }
    }
    private bool _hasWatchLife;
    public bool hasWatchLife
    {
        get { return _hasWatchLife; }
        set
        {
            _hasWatchLife = value;
            KGameState.SetInt("hasWatchLife", value == true ? -1 : 1);
        }
    }
    /// <summary>
    /// The hasChange and rushGrade flags store under keys ending in "cbb". Awake reads the same
    /// suffixed names.
    /// </summary>
    private bool _hasChange_1;
    public bool hasChange_1
    {
        get { return _hasChange_1; }
        set
        {
            _hasChange_1 = value;
            KGameState.SetInt("hasChange_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _hasChange_2;
    public bool hasChange_2
    {
        get { return _hasChange_2; }
        set
        {
            _hasChange_2 = value;
            KGameState.SetInt("hasChange_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _hasChange_3;
    public bool hasChange_3
    {
        get { return _hasChange_3; }
        set
        {
            _hasChange_3 = value;
            KGameState.SetInt("hasChange_3cbb", value == true ? -1 : 1);
        }
    }
    private bool _hasChange_4;
    public bool hasChange_4
    {
        get { return _hasChange_4; }
        set
        {
            _hasChange_4 = value;
            KGameState.SetInt("hasChange_4cbb", value == true ? -1 : 1);
        }
    }
    private bool _rushGrade_1;
    public bool rushGrade_1
    {
        get { return _rushGrade_1; }
        set
        {
            _rushGrade_1 = value;
            KGameState.SetInt("rushGrade_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rushGrade_2;
    public bool rushGrade_2
    {
        get { return _rushGrade_2; }
        set
        {
            _rushGrade_2 = value;
            KGameState.SetInt("rushGrade_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rushGrade_3;
    public bool rushGrade_3
    {
        get { return _rushGrade_3; }
        set
        {
            _rushGrade_3 = value;
            KGameState.SetInt("rushGrade_3cbb", value == true ? -1 : 1);
        }
    }
    /// <summary>
    /// rankGetN_M covers six groups with three flags each, keyed "rankGetN_Mcbb". Adding a group
    /// needs a property and a matching read in Awake.
    /// </summary>
    private bool _rankGet1_1;
    public bool rankGet1_1
    {
        get { return _rankGet1_1; }
        set
        {
            _rankGet1_1 = value;
            KGameState.SetInt("rankGet1_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet1_2;
    public bool rankGet1_2
    {
        get { return _rankGet1_2; }
        set
        {
            _rankGet1_2 = value;
            KGameState.SetInt("rankGet1_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet1_3;
    public bool rankGet1_3
    {
        get { return _rankGet1_3; }
        set
        {
            _rankGet1_3 = value;
            KGameState.SetInt("rankGet1_3cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet2_1;
    public bool rankGet2_1
    {
        get { return _rankGet2_1; }
        set
        {
            _rankGet2_1 = value;
            KGameState.SetInt("rankGet2_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet2_2;
    public bool rankGet2_2
    {
        get { return _rankGet2_2; }
        set
        {
            _rankGet2_2 = value;
            KGameState.SetInt("rankGet2_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet2_3;
    public bool rankGet2_3
    {
        get { return _rankGet2_3; }
        set
        {
            _rankGet2_3 = value;
            KGameState.SetInt("rankGet2_3cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet3_1;
    public bool rankGet3_1
    {
        get { return _rankGet3_1; }
        set
        {
            _rankGet3_1 = value;
            KGameState.SetInt("rankGet3_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet3_2;
    public bool rankGet3_2
    {
        get { return _rankGet3_2; }
        set
        {
            _rankGet3_2 = value;
            KGameState.SetInt("rankGet3_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet3_3;
    public bool rankGet3_3
    {
        get { return _rankGet3_3; }
        set
        {
            _rankGet3_3 = value;
            KGameState.SetInt("rankGet3_3cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet4_1;
    public bool rankGet4_1
    {
        get { return _rankGet4_1; }
        set
        {
            _rankGet4_1 = value;
            KGameState.SetInt("rankGet4_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet4_2;
    public bool rankGet4_2
    {
        get { return _rankGet4_2; }
        set
        {
            _rankGet4_2 = value;
            KGameState.SetInt("rankGet4_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet4_3;
    public bool rankGet4_3
    {
        get { return _rankGet4_3; }
        set
        {
            _rankGet4_3 = value;
            KGameState.SetInt("rankGet4_3cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet5_1;
    public bool rankGet5_1
    {
        get { return _rankGet5_1; }
        set
        {
            _rankGet5_1 = value;
            KGameState.SetInt("rankGet5_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet5_2;
    public bool rankGet5_2
    {
        get { return _rankGet5_2; }
        set
        {
            _rankGet5_2 = value;
            KGameState.SetInt("rankGet5_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet5_3;
    public bool rankGet5_3
    {
        get { return _rankGet5_3; }
        set
        {
            _rankGet5_3 = value;
            KGameState.SetInt("rankGet5_3cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet6_1;
    public bool rankGet6_1
    {
        get { return _rankGet6_1; }
        set
        {
            _rankGet6_1 = value;
            KGameState.SetInt("rankGet6_1cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet6_2;
    public bool rankGet6_2
    {
        get { return _rankGet6_2; }
        set
        {
            _rankGet6_2 = value;
            KGameState.SetInt("rankGet6_2cbb", value == true ? -1 : 1);
        }
    }
    private bool _rankGet6_3;
    public bool rankGet6_3
    {
        get { return _rankGet6_3; }
        set
        {
            _rankGet6_3 = value;
            KGameState.SetInt("rankGet6_3cbb", value == true ? -1 : 1);
        }
    }
    #endregion parameter

    /// <summary>
    /// Returns the parsed int, or 0 whenever int.TryParse fails, because TryParse sets its out
    /// value to 0 on failure. "42" gives 42, while "abc", null, "" and "2147483648", which is too
    /// large for an int, all give 0.
    /// </summary>
    public static int MyParse(string s)
    {
        int reply;
        int.TryParse(s, out reply);
        return reply;
    }

    /// <summary>
    /// Maps m_alipayChannel to a hyphen-prefixed suffix string. alipay_91 gives "-91" and
    /// alipay_360 gives "-360", and alipay_none, as well as any value without a case, gives an
    /// empty string.
    /// </summary>
    public string GetAlipayChannel()
    {
        string alipayChannel = string.Empty;
        switch (m_alipayChannel)
        {
            case ChannelAlipayEnum.alipay_none:
                alipayChannel = string.Empty;
                break;
            case ChannelAlipayEnum.alipay_91:
                alipayChannel = "-91";
                break;
            case ChannelAlipayEnum.alipay_duoku:
                alipayChannel = "-百度多酷";
                break;
            case ChannelAlipayEnum.alipay_360:
                alipayChannel = "-360";
                break;
            case ChannelAlipayEnum.alipay_samsung:
                alipayChannel = "-三星";
                break;
            case ChannelAlipayEnum.alipay_wandoujia:
                alipayChannel = "-豌豆荚";
                break;
            case ChannelAlipayEnum.alipay_uc:
                alipayChannel = "-UC";
                break;
            case ChannelAlipayEnum.alipay_sougouGame:
                alipayChannel = "-搜狗";
                break;
            // The two Sougou members return the same suffix, so a caller cannot tell them apart by
            // this result.
            case ChannelAlipayEnum.alipay_sougouInput:
                alipayChannel = "-搜狗";
                break;
            case ChannelAlipayEnum.alipay_xiaomi:
                alipayChannel = "-小米";
                break;
            case ChannelAlipayEnum.alipay_jinshan:
                alipayChannel = "-金山";
                break;
            case ChannelAlipayEnum.alipay_oppo:
                alipayChannel = "-OPPO";
                break;
            case ChannelAlipayEnum.alipay_dangle:
                alipayChannel = "-当乐";
                break;
            case ChannelAlipayEnum.alipay_anzhi:
                alipayChannel = "-安智";
                break;
            case ChannelAlipayEnum.alipay_yingyonghui:
                alipayChannel = "-应用汇";
                break;
            case ChannelAlipayEnum.alipay_lianxiang:
                alipayChannel = "-联想";
                break;
            case ChannelAlipayEnum.alipay_bubugao:
                alipayChannel = "-步步高";
                break;
            case ChannelAlipayEnum.alipay_kupai:
                alipayChannel = "-酷派";
                break;
            case ChannelAlipayEnum.alipay_jinli:
                alipayChannel = "-金立";
                break;
            case ChannelAlipayEnum.alipay_dixintong:
                alipayChannel = "-迪信通";
                break;
            case ChannelAlipayEnum.alipay_suzhouruiyi:
                alipayChannel = "-苏州瑞翼";
                break;
            case ChannelAlipayEnum.alipay_TV:
                alipayChannel = "-电视";
                break;
            case ChannelAlipayEnum.alipay_HuaWei:
                alipayChannel = "-华为";
                break;
            case ChannelAlipayEnum.alipay_YouYouCun:
                alipayChannel = "-悠悠村";
                break;
            case ChannelAlipayEnum.alipay_YouKuTuDou:
                alipayChannel = "-优酷土豆";
                break;
            case ChannelAlipayEnum.alipay_SiChuanXinChan:
                alipayChannel = "-四川信产";
                break;
            case ChannelAlipayEnum.alipay_XiZangLanHai:
                alipayChannel = "-西藏蓝海";
                break;
            // SheHui3G and ShengFen3G also share one suffix.
            case ChannelAlipayEnum.alipay_SheHui3G:
                alipayChannel = "-3G加油站";
                break;
            case ChannelAlipayEnum.alipay_ShengFen3G:
                alipayChannel = "-3G加油站";
                break;
            // YingYongBao has its own member but returns an empty suffix, the same as alipay_none.
            case ChannelAlipayEnum.alipay_YingYongBao:
                alipayChannel = string.Empty;
                break;
        }
        return alipayChannel;
    }

    /// <summary>
    /// Maps m_teleChannel to an eight-digit code string. Several members, and tele_none, which has
    /// no case here, return an empty string, so a caller should check for empty before using the
    /// result.
    /// </summary>
    public string GetTeleChannel()
    {
        string teleChannel = string.Empty;
        switch (m_teleChannel)
        {
            case ChannelTeleEnum.tele_kupai:
                teleChannel = "80001017";
                break;
            case ChannelTeleEnum.tele_91:
                teleChannel = "80001001";
                break;
            case ChannelTeleEnum.tele_360:
                teleChannel = "80011046";
                break;
            case ChannelTeleEnum.tele_duoku:
                teleChannel = "80001006";
                break;
            case ChannelTeleEnum.tele_samsung:
                teleChannel = "80011042";
                break;
            case ChannelTeleEnum.tele_wandoujia:
                teleChannel = "80001013";
                break;
            case ChannelTeleEnum.tele_uc:
                teleChannel = "80011044";
                break;
            case ChannelTeleEnum.tele_sougouGame:
                teleChannel = "80011045";
                break;
            // Both Sougou members return the same code, as they also do in GetAlipayChannel.
            case ChannelTeleEnum.tele_sougouInput:
                teleChannel = "80011045";
                break;
            case ChannelTeleEnum.tele_xiaomi:
                teleChannel = "80001021";
                break;
            case ChannelTeleEnum.tele_jinshan:
                teleChannel = "80001025";
                break;
            // Oppo, BuBuGao, JinLi, DiXinTong, TV, the two 3G members and YingYongBao all leave
            // the result empty.
            case ChannelTeleEnum.tele_oppo:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_dangle:
                teleChannel = "80011065";
                break;
            case ChannelTeleEnum.tele_anzhi:
                teleChannel = "80001005";
                break;
            case ChannelTeleEnum.tele_yingyonghui:
                teleChannel = "80001020";
                break;
            case ChannelTeleEnum.tele_lianxiang:
                teleChannel = "80001024";
                break;
            case ChannelTeleEnum.tele_bubugao:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_jinli:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_dixintong:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_suzhouruiyi:
                teleChannel = "80011060";
                break;
            case ChannelTeleEnum.tele_TV:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_HuaWei:
                teleChannel = "80001002";
                break;
            case ChannelTeleEnum.tele_YouYouCun:
                teleChannel = "80001018";
                break;
            case ChannelTeleEnum.tele_YouKuTuDou:
                teleChannel = "80011087";
                break;
            case ChannelTeleEnum.tele_SiChuanXinChan:
                teleChannel = "80011110";
                break;
            case ChannelTeleEnum.tele_XiZangLanHai:
                teleChannel = "80011111";
                break;
            case ChannelTeleEnum.tele_SheHui3G:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_ShengFen3G:
                teleChannel = string.Empty;
                break;
            case ChannelTeleEnum.tele_YingYongBao:
                teleChannel = string.Empty;
                break;

        }
        return teleChannel;
    }

    /// <summary>
    /// Public setter that outside code calls to report network state; it only stores the value and
    /// does not check it or act on it.
    /// </summary>
    public void ReturnNetAvailable(bool available)
    {
        netAvailable = available;
    }

    /// <summary>
    /// Publishes the instance, rebuilds every saved flag and the endless total from KGameState,
    /// resets the memory-only values, and copies the channel selection last. Unity runs Awake
    /// before Start, so this state is in place when Start resolves the channel.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // A stored -1 means true. A stored 1, or any other value GetInt returns for a key that was
        // never written unless it is -1, reads as false.
        _lowSwitch = KGameState.GetInt("LowSwitch") == -1;
        // Passing -1 as the fallback argument means a device that has never saved this key, if
        // GetInt returns that argument for missing keys, starts with the switch on.
        _pushSwitch = KGameState.GetInt("PushSwitch", -1) == -1;
        _reviewSwitch = KGameState.GetInt("ReviewSwitch") == -1;
        _hasNewNoticeText = KGameState.GetInt("HasNewNoticeText") == -1;
        _localNoticeText = KGameState.GetString("LocalNoticeText");
        _needToShowNoticeText = KGameState.GetInt("NeedToShowNoticeText") == -1;
        _bAlreadyShowLevel5Guide = KGameState.GetInt("AlreadyShowLevel5Guide") == -1;
        _bAlreadyShowLevel7Guide = KGameState.GetInt("AlreadyShowLevel7Guide") == -1;
        _bNeedToShowGuideInEquipmentScene = KGameState.GetInt("NeedToShowGuideInEquipmentScene") == -1;
        _bAlreadyBuyLoverGift = KGameState.GetInt("AlreadyBuyLoverGift") == -1;
        _bAlreadyShowLoverAnnouncement = KGameState.GetInt("AlreadyShowLoverAnnouncement") == -1;
        _sLoverParachuteCode = KGameState.GetString("LoverParachuteCode");
        _rollClothPlayer = KGameState.GetString("rollClothPlayer");
        _bNeedToShowLoverParachute = KGameState.GetInt("NeedToShowLoverParachute") == -1;
        _bAlreadyRedeemLoveParachute = KGameState.GetInt("AlreadyRedeemLoveParachute") == -1;
        _isAreadyShareVote = KGameState.GetInt("isAreadyShareVote") == -1;
        _isAlreadyLoadVoteSence = KGameState.GetInt("AlreadyLoadVoteSence") == -1;
        _isAlreadyLoadVoteAnnouncement = KGameState.GetInt("isAlreadyLoadVoteAnnouncement") == -1;
        _isShowFreeButton = KGameState.GetInt("isShowFreeButton") == -1;

        _hasGotOTT = KGameState.GetInt("hasGotOTT") == -1;
        _hasShowFreeOTT = KGameState.GetInt("hasShowFreeOTT") == -1;
        _hasAddOTTTime = KGameState.GetInt("hasAddOTTTime") == -1;

        _hasEndlessRew1 = KGameState.GetInt("hasEndlessRew1") == -1;
        _hasEndlessRew2 = KGameState.GetInt("hasEndlessRew2") == -1;
        _hasEndlessRew3 = KGameState.GetInt("hasEndlessRew3") == -1;
        _isShowEndlessNotice = KGameState.GetInt("isShowEndlessNotice") == -1;
        _hasClickVoteButton = KGameState.GetInt("hasClickVoteButton") == -1;
        _hasGoToMovieSence = KGameState.GetInt("hasGoToMovieSence") == -1;
        _hasShowGiveClothNotice = KGameState.GetInt("hasShowGiveClothNotice") == -1;
        _returnCurrentCount = KGameState.GetInt("returnCurrentCount") == -1;

        _hasDownFifthLevel = KGameState.GetInt("hasDownFifthLevel") == -1;
        _hasShowClothNotice = KGameState.GetInt("hasShowClothNotice") == -1;
        _showGiveCloth = KGameState.GetInt("showGiveCloth") == -1;
        _onTryonCloth = KGameState.GetInt("onTryonCloth") == -1;
        _isOnRollCloth = KGameState.GetInt("isOnRollCloth") == -1;
        // These memory-only values are set directly instead of loaded, so each session starts with
        // them cleared.
        _startFreeCloth = false;
        _hasShowTheFree = KGameState.GetInt("hasShowTheFree") == -1;
        _isFlyMan = KGameState.GetInt("isFlyMan") == -1;
        _isUseFly = KGameState.GetInt("isUseFly") == -1;

        _hasShowSecKill = KGameState.GetInt("hasShowSecKill") == -1;
        _showSecKill = KGameState.GetInt("showSecKill") == -1;

        _hasDownNinthLevel = KGameState.GetInt("hasDownNinthLevel") == -1;
        _hasGotSecKill = KGameState.GetInt("hasGotSecKill") == -1;
        _hasGotplayerPack = KGameState.GetInt("hasGotplayerPack") == -1;
        // Also reset each session: the time-distance failure flag and, below, both rate values.
        _timeDistanceModeHasFail = false;
        _showBuyPlayer = KGameState.GetInt("showBuyPlayer") == -1;
        _killSeckRateValue = 0;
        _playerPackRateValue = 0;

        _hasGetFreeKey = KGameState.GetInt("hasGetFreeKey_lxj") == -1;
        _hasWatchCoin = KGameState.GetInt("hasWatchCoin") == -1;
        _hasWatchGem = KGameState.GetInt("hasWatchGem") == -1;
        _hasWatchLife = KGameState.GetInt("hasWatchLife") == -1;
        _hasGetDayShareReward = KGameState.GetInt("hasGetDayShareReward_lxj") == -1;
        _hasGetFullLife = KGameState.GetInt("hasGetFullLife_lxj") == -1;
        _hasGetDad2Reward = KGameState.GetInt("hasGetDad2Reward_lxj") == -1;
        _hasGetOneClassReward = KGameState.GetInt("hasGetOneClassReward_lxj") == -1;
        _hasGetLaoNaiNaiReward = KGameState.GetInt("hasGetLaoNaiNaiReward_lxj") == -1;
        _hasGetBuDing = KGameState.GetInt("hasGetBuDing_lxj") == -1;
        _hasGetBaba3 = KGameState.GetInt("hasGetBaba3_yb") == -1;
        _hasGetNewYearDad2Reward = KGameState.GetInt("hasGetNewYearDad2Reward_yb") == -1;
        _hasGetNewYearDad3Reward = KGameState.GetInt("hasGetNewYearDad3Reward_yb") == -1;
        _hasGetDadMovie = KGameState.GetInt("hasGetDadMovie_lxj") == -1;
        _endlessTotalScore = KGameState.GetInt("endlessTotalScore");
        _hasChange_1 = KGameState.GetInt("hasChange_1cbb") == -1;
        _hasChange_2 = KGameState.GetInt("hasChange_2cbb") == -1;
        _hasChange_3 = KGameState.GetInt("hasChange_3cbb") == -1;
        _hasChange_4 = KGameState.GetInt("hasChange_4cbb") == -1;
        _rushGrade_1 = KGameState.GetInt("rushGrade_1cbb") == -1;
        _rushGrade_2 = KGameState.GetInt("rushGrade_2cbb") == -1;
        _rushGrade_3 = KGameState.GetInt("rushGrade_3cbb") == -1;
        _rankGet1_1 = KGameState.GetInt("rankGet1_1cbb") == -1;
        _rankGet1_2 = KGameState.GetInt("rankGet1_2cbb") == -1;
        _rankGet1_3 = KGameState.GetInt("rankGet1_3cbb") == -1;
        _rankGet2_1 = KGameState.GetInt("rankGet2_1cbb") == -1;
        _rankGet2_2 = KGameState.GetInt("rankGet2_2cbb") == -1;
        _rankGet2_3 = KGameState.GetInt("rankGet2_3cbb") == -1;
        _rankGet3_1 = KGameState.GetInt("rankGet3_1cbb") == -1;
        _rankGet3_2 = KGameState.GetInt("rankGet3_2cbb") == -1;
        _rankGet3_3 = KGameState.GetInt("rankGet3_3cbb") == -1;
        _rankGet4_1 = KGameState.GetInt("rankGet4_1cbb") == -1;
        _rankGet4_2 = KGameState.GetInt("rankGet4_2cbb") == -1;
        _rankGet4_3 = KGameState.GetInt("rankGet4_3cbb") == -1;
        _rankGet5_1 = KGameState.GetInt("rankGet5_1cbb") == -1;
        _rankGet5_2 = KGameState.GetInt("rankGet5_2cbb") == -1;
        _rankGet5_3 = KGameState.GetInt("rankGet5_3cbb") == -1;
        _rankGet6_1 = KGameState.GetInt("rankGet6_1cbb") == -1;
        _rankGet6_2 = KGameState.GetInt("rankGet6_2cbb") == -1;
        _rankGet6_3 = KGameState.GetInt("rankGet6_3cbb") == -1;

        // Runs at the end of Awake so that setParametersByChannel, called from Start, sees the
        // build's channel.
        androidChannelSelected = AndroidBuildingConfig.channelID;
    }

    /// <summary>
    /// Depends on Awake having set Instance and androidChannelSelected, and on KPlatform.Instance
    /// being available, since the first line calls GetAppVersion on it.
    /// </summary>
    private void Start()
    {
        Instance.versionName = KPlatform.Instance.GetAppVersion();

        // Fixing the platform to android here means the channel row, not the platform, decides the
        // version in the lookup that follows.
        Instance.platform = KConfig.GamePlatform.android;

        // Must follow the platform assignment, because setParametersByChannel reads platform to
        // choose the final version.
        setParametersByChannel();
        // The activity-code flag depends on the resolved version, so it can only be decided after
        // setParametersByChannel.
        if (Instance.version == versionEnum.androidYidong)
        {
            isShowActivityCode = false;
        }
        else
        {
            isShowActivityCode = true;
        }
        // The SMS call only happens when KPlatform.Instance passes Unity's object truth test.
        if (KPlatform.Instance)
        {
            KPlatform.Instance.SetSmsEnabled();
        }

        // Requests the "videoads" online parameter only for the two iOS versions, which come from
        // the platform override in setParametersByChannel.
        if (Instance.version == KConfig.versionEnum.ios || Instance.version == KConfig.versionEnum.ios91)
        {
            KPlatform.Instance.getOnlineParameters("videoads");
        }

    }
}
