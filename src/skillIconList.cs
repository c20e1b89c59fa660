/*
 * Shows one skill icon per player listed in KFuncCharacterSkill.Instance.skillPlayersName and
 * plays an effect on the icons of a given player. At Start the component registers itself as
 * Instance, records how many players there are, and assigns sprites in list order, so icon slot i
 * belongs to player i. skillsIconBoom later uses the same index pairing to find the slots for a
 * player name and spawns skillFx under them. Because the count is read only once in Start, later
 * changes to the player list are not reflected.
 */
using UnityEngine;

public class skillIconList : MonoBehaviour {

		public static skillIconList Instance ;
		/// <summary>
		/// Expected to hold at least ten sprites, because IconInit starts hiding from index 9.
		/// </summary>
		public UISprite[] icons ;
		public GameObject skillFx;
		private int _skillsNum ;
		private string _skillPlayerNames ;
		private string _skillPlayerNames1 ;
		private string _skillIconPlayerName ;
		
		// Use this for initialization
		void Start () {
				Instance = this ;
				// Captured once; both IconInit and skillsIconBoom loop up to this count, so it
				// must not exceed icons.Length.
				_skillsNum = KFuncCharacterSkill.Instance.skillPlayersName.Count;
				IconInit ();
		}

		private void IconInit ()
		{
			// Hides the unused slots from the top down. For example, with 3 players, slots 9
			// through 3 are hidden and slots 0 to 2 stay visible. With 10 or more players this
			// loop does not run.
			for(int i = 9;i >= _skillsNum;i--){
				
				icons[i].gameObject.SetActive(false);
			}
			for(int i = 0;i < _skillsNum;i++){
				
				_skillPlayerNames = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
				// Each known player name maps to its sprite; an unlisted name leaves the slot's
				// sprite as it was in the prefab.
				switch (_skillPlayerNames) {
				
					case "cindy":
							icons[i].spriteName = "skillCindy";
							break;
					case "linzhiying":
							icons[i].spriteName = "skillLinZhiYing";
							break;
					case "kimi":
							icons[i].spriteName = "skillKIMI";
							break;
					case "wangshiling":
							icons[i].spriteName = "skillAnJiLa";
							break;
					case "tiantian":
							icons[i].spriteName = "skillTianTian";
							break;
					case "zhangliang":
							icons[i].spriteName = "skillZhangLiang";
							break;
					case "tianliang":
							icons[i].spriteName = "skillTianLiang";
							break;
					case "shitou":
							icons[i].spriteName = "skillShiTou";
							break;
					case "guotao":
							icons[i].spriteName = "skillGuoTao";
							break;
					case "wangyuelun":
							icons[i].spriteName = "skillWangYueLun";
							break;
					
				
				}
			}
			
		 }

		/// <summary>
		/// Called with the name of a player whose skill fired. An unknown name matches no case and
		/// does nothing.
		/// </summary>
		public void skillsIconBoom (string skillPlayName)
		{
			_skillIconPlayerName = skillPlayName;
			
			switch (_skillIconPlayerName) {
				case "cindy":
					// Scans every slot rather than stopping at the first match, so a name listed
					// twice gets an effect under each of its icons.
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("cindy")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
				case "linzhiying":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("linzhiying")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
				case "kimi":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("kimi")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
				case "wangshiling":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("wangshiling")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
				case "tiantian":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("tiantian")){
							
						}
					}
					break;
				case "zhangliang":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("zhangliang")){
							
						}
					}
					break;
				case "tianliang":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("tianliang")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
				case "shitou":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("shitou")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
				case "guotao":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("guotao")){
							
						}
					}
					break;
				case "wangyuelun":
					for(int i = 0;i < _skillsNum;i++){
						_skillPlayerNames1 = KFuncCharacterSkill.Instance.skillPlayersName[i].ToString();
						if(_skillPlayerNames1.Equals("wangyuelun")){
							TransformUtils.Instantiate(skillFx, icons[i].transform);
						}
					}
					break;
			}

			
		}



}
