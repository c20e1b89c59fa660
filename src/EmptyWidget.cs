/*
 * Shows an out-of-coins, out-of-gems or out-of-life notice chosen by a currency string. Its Buy
 * button closes the notice and opens the matching purchase widget for the same currency.
 */
using UnityEngine;

public class EmptyWidget : NGUIWidget {
	
	public static EmptyWidget instance;
	public UILabel label;
    public UISprite sprite;
    public GameObject clock;
	
	public UILabel lifeTimeLabel;
	
	string currency;
	
	public void Open(string c)
	{
		currency = c;
		
		if(currency == "coin")		//判断发生的金币类型
		{
			label.text = "金币不足！";
			sprite.spriteName = "coin";
            clock.SetActive(false);
            lifeTimeLabel.gameObject.SetActive(false);
        }
		else if(currency == "gem")
		{
			label.text = "宝石不足！";
			sprite.spriteName = "gem";
            clock.SetActive(false);
            lifeTimeLabel.gameObject.SetActive(false);
        }
		else
		{
			// Any string other than coin or gem is treated as life, which also shows the clock and
			// a countdown label.
			label.text = "体力不足！";
            sprite.spriteName = "lifeEmpty";
            clock.SetActive(true);
            lifeTimeLabel.gameObject.SetActive(true);
		}
        sprite.MakePixelPerfect();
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
	
	public void Buy()
	{
		Close();
		
		if(currency == "coin")
		{
			BuyCoinWidget.instance.Open();
		}
		else if(currency == "gem")
		{
			BuyGemWidget.instance.Open();
		}
		else
		{
			BuyHealthWidget.instance.Open();
		}
		
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Update()
	{
		// Refreshes the life timer text every frame while KLife.Instance exists.
		if(KLife.Instance)
		{
			lifeTimeLabel.text = KLife.Instance.ToString();
		}

	}

}
