/*
 * Offers gem rewards for installing other apps. CheckApp picks at most two offers from the static
 * appId list and lays out their panels. Each Get method gives a one-time gem reward if its app is
 * installed, and otherwise opens the app store page. Each promoted app owns a fixed slot index (0
 * to 5) that is shared by the app, buttons and buttonLabels arrays. A KConfig flag per app records
 * whether its reward was claimed, and gems are added straight to KGameState.Stone. Awake must run
 * before CheckApp so that the two slot positions exist.
 */
using UnityEngine;
using System.Collections.Generic;

	public class AppPage : NGUIWidget {

		/// <summary>
		/// Assigned in Awake, so it refers to the page that awoke most recently.
		/// </summary>
		public static AppPage Instance;

		public GameObject[] buttons;
		public UILabel[] buttonLabels;
		public GameObject[] app;
	
		/// <summary>
		/// Offer codes read by CheckApp; their order decides which offers fill the two slots, and
		/// codes matching no branch are ignored.
		/// </summary>
		public static List<string> appId = new List<string>();
		/// <summary>
		/// Presets for a slot's label text and click collider, applied by SetState.
		/// </summary>
		enum state{
			got,
			canGet,
			canDownload
		}
		bool dad2, oneClass, dad2Movie, buDing, laonainai, dad3;
		/// <summary>
		/// Slot 0: when the app is installed, the button switches to claimed at once, and the
		/// 288-gem reward is granted only while the KConfig flag is unset. The other Get methods
		/// follow this pattern with 188 gems and their own slot and flag.
		/// </summary>
		public void GetLaoNaiNai(){
			if(KPlatform.Instance.CheckAppInstall("kungpowgrannyII04022015")){
				RefreshButtonsState(0);
				if(!KConfig.Instance.hasGetLaoNaiNaiReward){
					string info = "已安装宫爆老奶奶II游戏，获得288宝石!";
					InfoWidget.instance.Open(info);
					KGameState.Stone = KGameState.Stone + 288;
					KConfig.Instance.hasGetLaoNaiNaiReward = true;
				}else{
					InfoWidget.instance.Open("已领取过奖励，不能重复领取");
				}
			}else{
				KPlatform.Instance.OpenAppstore("<APPSTORE_ID_LNN>");
			}
		}
		
		public void GetOneClass(){
			if (KPlatform.Instance.CheckAppInstall ("WeltavexYiNianJi")) {
				RefreshButtonsState(4);
				if(!KConfig.Instance.hasGetOneClassReward){
					string info = "已安装一年级手机游戏，获得188宝石!";
					InfoWidget.instance.Open(info);
					KGameState.Stone = KGameState.Stone + 188;
					KConfig.Instance.hasGetOneClassReward = true;
				}else{
					InfoWidget.instance.Open("已领取过奖励，不能重复领取");
				}
			}else{
				KPlatform.Instance.OpenAppstore("<APPSTORE_ID_ONECLASS>");
			}
		}
		
		public void GetDad2 () {
			if (KPlatform.Instance.CheckAppInstall ("WeltavexDad2")) {
				RefreshButtonsState(1);
				if(!KConfig.Instance.hasGetDad2Reward){
					string info = "已安装爸爸去哪儿2手机游戏，获得188宝石!";
					InfoWidget.instance.Open(info);
					KGameState.Stone = KGameState.Stone + 188;
					KConfig.Instance.hasGetDad2Reward = true;
				}else{
					InfoWidget.instance.Open("已领取过奖励，不能重复领取");
				}
			}else{
				KPlatform.Instance.OpenAppstore("<APPSTORE_ID_DAD2>");
			}
		}

		public void GetDad2Movie () {
			if (KPlatform.Instance.CheckAppInstall ("WeltavexDad2Movie")) {
				RefreshButtonsState(2);
				if(!KConfig.Instance.hasGetDadMovie){
					string info = "已安装爸爸去哪儿2大电影手机游戏，获得188宝石!";
					InfoWidget.instance.Open(info);
					KGameState.Stone = KGameState.Stone + 188;
					KConfig.Instance.hasGetDadMovie = true;
				}else{
					InfoWidget.instance.Open("已领取过奖励，不能重复领取");
				}
			}else{
				KPlatform.Instance.OpenAppstore("<APPSTORE_ID_DAD2MOVIE>");
			}
		}
		
		public void GetBuDing () {
			if (KPlatform.Instance.CheckAppInstall ("kunpobpbuding")) {
				RefreshButtonsState(3);
				if(!KConfig.Instance.hasGetBuDing){
					string info = "已安装布丁公园手机游戏，获得188宝石!";
					InfoWidget.instance.Open(info);
					KGameState.Stone = KGameState.Stone + 188;
					KConfig.Instance.hasGetBuDing = true;
				}else{
					InfoWidget.instance.Open("已领取过奖励，不能重复领取");
				}
			}else{
				KPlatform.Instance.OpenAppstore("<APPSTORE_ID_BUDING>");
			}
		}
		
		public void GetBB3(){
			if (KPlatform.Instance.CheckAppInstall ("baba3")) {
				RefreshButtonsState(5);
				if(!KConfig.Instance.hasGetBaba3){
					string info = "已安装爸爸去哪儿3手机游戏，获得188宝石!";
					InfoWidget.instance.Open(info);
					KGameState.Stone = KGameState.Stone + 188;
					KConfig.Instance.hasGetBaba3 = true;
				}else{
					InfoWidget.instance.Open("已领取过奖励，不能重复领取");
				}
			}else{
				KPlatform.Instance.OpenAppstore("<APPSTORE_ID_BB3>");
			}
		}
		
		/// <summary>
		/// Shows the claimed label and disables the child BoxCollider, so the button stops
		/// receiving clicks; it expects a BoxCollider under the button.
		/// </summary>
		private void RefreshButtonsState(int index){
			buttonLabels[index].text = "已领取";
			buttons[index].GetComponentInChildren<BoxCollider>().enabled = false;
		}

		/// <summary>
		/// Filled in Awake: index 0 is the upper slot (y 120) and index 1 the lower slot (y -120).
		/// </summary>
		private Vector3[] _positons = new Vector3[2];
		/// <summary>
		/// A countIndex of 0 uses the upper position, and any other value uses the lower one.
		/// </summary>
		private void SetPosition(int countIndex, int index){
			if(countIndex == 0){
				app[index].transform.localPosition = _positons[0];
			}else{
				app[index].transform.localPosition = _positons[1];
			}
		}
		
		/// <summary>
		/// Activates the panel first, then applies the label and collider; only the got state
		/// disables clicking.
		/// </summary>
		void SetState(int index, state state){
			app[index].SetActive(true);
			switch(state){
			case AppPage.state.got:
				buttonLabels[index].text = "已领取";
				buttons[index].GetComponentInChildren<BoxCollider>().enabled = false;
				break;
			case AppPage.state.canGet:
				buttonLabels[index].text = "领取";
				buttons[index].GetComponentInChildren<BoxCollider>().enabled = true;
				break;
			case AppPage.state.canDownload:
				buttonLabels[index].text = "获取";
				buttons[index].GetComponentInChildren<BoxCollider>().enabled = true;
				break;
			}
		}
		
		private int _currentCount;
		public void CheckApp(){
			if(appId.Count == 0 || appId == null)return;
			// Every panel is hidden first, so only the offers chosen below stay visible.
			_currentCount = 0;
			for(int i = 0; i < app.Length; i++){
				app[i].SetActive(false);
			}

			// Codes are taken in order, and each unclaimed match takes the next slot while fewer
			// than two are shown. Example: {"B2","LNN","DD3"} with nothing claimed puts B2 in the
			// upper slot, LNN in the lower one, and skips DD3 because the count has reached 2. A
			// repeated code moves the same panel again and uses up another slot.
			for (int i=0;i<appId.Count;i++){
				if(appId[i].Equals("DD3") && !KConfig.Instance.hasGetBaba3){
					if(_currentCount < 2){
						SetPosition(_currentCount, 5);
				
						// An installed app shows the claim state; otherwise the download state is
						// shown.
						dad3 = KPlatform.Instance.CheckAppInstall("baba3");
						if(dad3){
							SetState(5, state.canGet);
						}else{
							SetState(5, state.canDownload);
						}

						_currentCount++;
					}
				}
				else if(appId[i].Equals("LNN") && !KConfig.Instance.hasGetLaoNaiNaiReward){
					
					if(_currentCount < 2){
						SetPosition(_currentCount, 0);
						
						laonainai = KPlatform.Instance.CheckAppInstall("kungpowgrannyII04022015");
						if(laonainai){
							SetState(0, state.canGet);
						}else{
							SetState(0, state.canDownload);
						}
						_currentCount++;
					}
				}
				else if(appId[i].Equals("B2") && !KConfig.Instance.hasGetDad2Reward){

					if(_currentCount < 2){
						SetPosition(_currentCount, 1);

						dad2 = KPlatform.Instance.CheckAppInstall("WeltavexDad2");
						if(dad2){
							SetState(1, state.canGet);
						}else{
							SetState(1, state.canDownload);
						}
						_currentCount++;
					}
				}
				else if(appId[i].Equals("BM") && !KConfig.Instance.hasGetDadMovie){
			
					if(_currentCount < 2){
						SetPosition(_currentCount, 2);
						
						dad2Movie = KPlatform.Instance.CheckAppInstall("WeltavexDad2Movie");
						if(dad2Movie){
							SetState(2, state.canGet);
						}else{
							SetState(2, state.canDownload);
						}
						_currentCount++;
					}
				}
				else if(appId[i].Equals("BD") && !KConfig.Instance.hasGetBuDing){

					if(_currentCount < 2){
						SetPosition(_currentCount, 3);
						
						buDing = KPlatform.Instance.CheckAppInstall("kunpobpbuding");
						if(buDing){
							SetState(3, state.canGet);
						}else{
							SetState(3, state.canDownload);
						}
						_currentCount++;
					}
				}
				else if(appId[i].Equals("YNJ") && !KConfig.Instance.hasGetOneClassReward){

					if(_currentCount < 2){
						SetPosition(_currentCount, 4);
						
						oneClass = KPlatform.Instance.CheckAppInstall("WeltavexYiNianJi");
						if(oneClass){
							SetState(4, state.canGet);
						}else{
							SetState(4, state.canDownload);
						}
						_currentCount++;
					}
				}

			}
			// When no offer qualified, panels 1 and 2 are shown in the claimed state in the upper
			// and lower slots.
			if(_currentCount == 0){
				SetPosition(0, 1);
				SetState(1, state.got);
				SetPosition(1, 2);
				SetState(2, state.got);
			}
		}
		
		/// <summary>
		/// Sets up the two positions that SetPosition reads.
		/// </summary>
		void Awake(){
			Instance = this;
			_positons[0] = new Vector3(0, 120, 0);
			_positons[1] = new Vector3(0, -120,0);
		}
	}
