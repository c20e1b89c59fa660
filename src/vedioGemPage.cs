/*
 * Buttons offering a one-time 128-gem reward for having each of two other apps installed. Each
 * handler takes one of three paths in turn: if the app is missing it opens the store page; if the
 * app is present and the KConfig flag is clear it grants gems and sets the flag; otherwise it
 * shows an already-claimed notice.
 */
using UnityEngine;

public class vedioGemPage : MonoBehaviour {

    public UIButton Downbaba2Button;
    public UIButton Downbaba3Button;

	public void Down1(){
        if (!KPlatform.Instance.CheckAppInstall("WeltavexDad2")) {
            KPlatform.Instance.OpenAppstore("886566858");
        }
        else if (!KConfig.Instance.hasGetNewYearDad2Reward) {
            string s = "已安装爸爸去哪儿2手机游戏，获得128宝石!";
            InfoWidget.instance.Open(s);
            KGameState.Stone += 128;
            KConfig.Instance.hasGetNewYearDad2Reward = true;
        }
        else {
            InfoWidget.instance.Open("已领取过奖了哦");
        }
        
	}

    public void Down2() {
        if (!KPlatform.Instance.CheckAppInstall("baba3")) {
            KPlatform.Instance.OpenAppstore("1027298588");
        }
        else if (!KConfig.Instance.hasGetNewYearDad3Reward) {
            string s = "已安装爸爸去哪儿3手机游戏，获得128宝石!";
            InfoWidget.instance.Open(s);
            KGameState.Stone += 128;
            KConfig.Instance.hasGetNewYearDad3Reward = true;
        }
        else {
            InfoWidget.instance.Open("已领取过奖了哦");
        }

    }

    /// <summary>
    /// A button is hidden only when its app is installed and its reward is already claimed. This
    /// runs only from Start, so a button claimed this session stays visible until the page starts
    /// again.
    /// </summary>
    private void Init() {
        //对按钮显示状态进行判断
        if (KPlatform.Instance.CheckAppInstall("WeltavexDad2") && KConfig.Instance.hasGetNewYearDad2Reward) {  
            Downbaba2Button.gameObject.SetActive(false);
        }
        else {
            Downbaba2Button.gameObject.SetActive(true);
        }

        if (KPlatform.Instance.CheckAppInstall("baba3") && KConfig.Instance.hasGetNewYearDad3Reward) {
            Downbaba3Button.gameObject.SetActive(false);
        }
        else {
            Downbaba3Button.gameObject.SetActive(true);
        }
    }

    void Start() {
        Init();
    }
}
