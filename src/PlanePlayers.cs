/*
 * Spawns a plane prefab as a child at start. Once the game has started, it moves itself along +x
 * on every fixed step and, one time only, spawns the plane models of the selected players into the
 * playerTransform slots.
 */
using UnityEngine;

public class PlanePlayers : MonoBehaviour {
	public static PlanePlayers instance;
	public GameObject[] prefabs;
	public GameObject  planePrefab;
	public GameObject[] playerTransform;
	private bool isCreate;
	private float _startTime;
	
	void Start(){
		instance = this;
		_startTime = Time.time;
		if(planePrefab){
			TransformUtils.Instantiate(planePrefab,this.transform);
		}
	}

	void CreatePlayers(){
		// prefabs[10] always goes to slot 3, and each player is matched to one of the first ten
		// prefabs by the name key + "Plane", so prefabs needs at least eleven entries.
		TransformUtils.Instantiate(prefabs[10],playerTransform[3].transform);
		// For these five major-player keys, selectPlayers[0] goes to slot 2, and selectPlayers[2]
		// and [3] go to slots 1 and 0; for any other key, selectPlayers[1], [2] and [3] fill slots
		// 2, 1 and 0 through 3 - i.
		if(KPlayerManager.Instance.majorPlayerKey.Equals("linzhiying")
			|| KPlayerManager.Instance.majorPlayerKey.Equals("tianliang")
			|| KPlayerManager.Instance.majorPlayerKey.Equals("zhangliang")
			|| KPlayerManager.Instance.majorPlayerKey.Equals("guotao")
			|| KPlayerManager.Instance.majorPlayerKey.Equals("wangyuelun")){
			for(int i = 0;i < 10;i ++){
				if((KPlayerManager.Instance.selectPlayers[0] + "Plane").Equals(prefabs[i].name)){
					TransformUtils.Instantiate(prefabs[i],playerTransform[2].transform);
				}
			}
			
			for(int i = 2;i < 4;i ++){
				for(int j = 0;j < 10;j ++){
					if((KPlayerManager.Instance.selectPlayers[i] + "Plane").Equals(prefabs[j].name)){
						TransformUtils.Instantiate(prefabs[j],playerTransform[3 - i].transform);
					}
				}
			}
		}else{
			for(int i = 1;i < 4;i ++){
				for(int j = 0;j < 10;j ++){
					if((KPlayerManager.Instance.selectPlayers[i] + "Plane").Equals(prefabs[j].name)){
						TransformUtils.Instantiate(prefabs[j],playerTransform[3 - i].transform);
					}
				}
			}
		}
	}

	void FixedUpdate(){
		if(KGameManager.Instance.isStartGame){
			this.transform.position += new Vector3(0.1f,0,0);
			// _startTime is taken in Start, so when the game starts later, the players appear on
			// the first fixed step after the start, and isCreate stops a second spawn.
			if(Time.time - _startTime > 0.01f && !isCreate){
				isCreate = true;
				CreatePlayers();
			}
		}
		
	}
}
