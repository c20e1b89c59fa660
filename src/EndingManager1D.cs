/*
 * Runs a level's finish line as a per-frame state machine that moves detect → trigger → ending →
 * end, one step at a time in Update. Detection turns off the game camera once the finish is in
 * range and on screen. Triggering starts its animation and effect and starts the end timer.
 * Reaching the finish's x stops the game, and once endDelay has passed since the trigger, one
 * result screen opens according to game mode and completion. LateUpdate separately slows the Boss
 * near the finish, and OnEnable resets the machine so the object can be reused.
 */
using UnityEngine;

public class EndingManager1D : MonoBehaviour {
	public float detectPosDistance;
	//边缘条固定，检测其坐标
	public float triggerDistance;
	public float endDelay;
    public float detectBossDistance;
    public float bossSpeedReduce;

	private Animator animator;
	/// <summary>
	/// Time.time at the trigger step; endDelay is measured from here, not from the player's
	/// arrival.
	/// </summary>
	private float TS;
	private state currState = state.detect;
	private enum state{
		detect,
		trigger,
		ending,
		end
	}

	private bool changeBossSpeed;
	private bool stopFlag = false;
	private float bossSpeed;
	public GameObject boomFx;
	
	// Update is called once per frame
	void Update () {
		switch (currState) {
		case state.detect:
			if(KPlayerMajor.Instance){
				// Signed x gap, so a player already past the finish also passes; e.g. finish at
				// 100, player at 85, detectPosDistance 20: 15 < 20.
				if(transform.position.x - KPlayerMajor.Instance.transform.position.x < detectPosDistance){
					// The finish must also give x <= 0 from CalObjPos for the centre anchor side
					// before the state advances.
					if (NGUIController.instance.CalObjPos(this.transform.position,UIAnchor.Side.Center).x <= 0) {
						currState = state.trigger;
						// The game camera component is disabled from here on; nothing in this
						// class enables it again.
						KGameCamera.Instance.enabled = false;
					}
				}
			}
			break;
		case state.trigger:
			if(KPlayerMajor.Instance){
				if(transform.position.x - KPlayerMajor.Instance.transform.position.x < triggerDistance){
					animator.enabled = true;
					TransformUtils.Instantiate(boomFx,transform);
					currState = state.ending;
					TS = Time.time;
				}
			}
			break;
		case state.ending:
            //终点判定
			if(!stopFlag && KPlayerMajor.Instance){
				// stopFlag makes this arrival block run once; it fires when the player's x reaches
				// or passes the finish's x.
				if(transform.position.x <= KPlayerMajor.Instance.transform.position.x){

					KGameManager.Instance.StopGame();
                    if (KGameMode.Instance.subModeType != KGameMode.SubModeType.Distance)
                    {
						// In non-distance modes the game is finished only if the mode is completed
						// or the hidden level was entered; otherwise it is only stopped.
						if (KGameMode.Instance.IsCompleted() || NewHiddenLevelWidget.instance.hasEnter) 
						{
							KGameManager.Instance.FinishGame();
							KSoundManager.StopMusic ();
						}
                    }
                    else
                    {
                        KGameManager.Instance.FinishGame(true);
                        KSoundManager.StopMusic ();
                        DistanceBarWidget.instance.PlayFX();
                    }
					stopFlag = true;
				}
			}
            //滞留
			if(Time.time - TS > endDelay && stopFlag){
				currState = state.end;

				if(KGameMode.Instance.subModeType != KGameMode.SubModeType.Distance){
					// Three outcomes: incomplete with no hidden level entered opens the
					// hidden-level widget, completed takes the success path, and incomplete with
					// the hidden level entered opens the village end widget.
					if(!KGameMode.Instance.IsCompleted() && !NewHiddenLevelWidget.instance.hasEnter){
						NewHiddenLevelWidget.instance.Open();
					}else if(KGameMode.Instance.IsCompleted()){
						//秒杀
						if(!KConfig.Instance.hasShowSecKill && 
							KConfig.Instance.version != KConfig.versionEnum.androidDianxin &&
							KConfig.Instance.version != KConfig.versionEnum.ios &&
							KConfig.Instance.version != KConfig.versionEnum.ios91 &&
							KConfig.Instance.version != KConfig.versionEnum.android_YingYongBao &&
                            KConfig.Instance.version != KConfig.versionEnum.wp8){
							// On "level 9" the first eligible clear sets the one-time flags; later
							// eligible clears call RollSecKill instead. The listed builds skip
							// this block entirely.
							if(KLevelManager.Instance.loadLevel.levelName == "level 9" && !KConfig.Instance.hasDownNinthLevel){
								KConfig.Instance.showSecKill = true;
								KConfig.Instance.hasDownNinthLevel = true;
							}else{
								KGameMode.Instance.RollSecKill();
							}
						}

						SuccessWidget.instance.Open();
					}else{
						VillageEndWidget.instance.Open();
					}
				}else{
					//第五关打开剧情
					if(!KConfig.Instance.hasShowClothNotice && !KConfig.Instance.timeDistanceModeHasFail){
						// Same one-time pattern: the first "level 6" clear while not trying on
						// clothes flags the gift; otherwise RollCloth runs, unless trying on.
						if(KLevelManager.Instance.loadLevel.levelName == "level 6" &&
							!KConfig.Instance.hasDownFifthLevel && !KConfig.Instance.onTryonCloth){
							KConfig.Instance.showGiveCloth = true;
							KConfig.Instance.hasDownFifthLevel = true;
						}else if(!KConfig.Instance.onTryonCloth){
							KGameMode.Instance.RollCloth();
						}
					}

					//秒杀
					if(!KConfig.Instance.hasShowSecKill && 
						KConfig.Instance.version != KConfig.versionEnum.androidDianxin &&
						KConfig.Instance.version != KConfig.versionEnum.ios &&
						KConfig.Instance.version != KConfig.versionEnum.ios91 &&
						KConfig.Instance.version != KConfig.versionEnum.android_YingYongBao &&
                        KConfig.Instance.version != KConfig.versionEnum.wp8){
						if(KLevelManager.Instance.loadLevel.levelName == "level 9" && !KConfig.Instance.hasDownNinthLevel){
							KConfig.Instance.showSecKill = true;
							KConfig.Instance.hasDownNinthLevel = true;
						}else{
							KGameMode.Instance.RollSecKill();
						}
					}

					SuccessWidget.instance.Open();
				}
			}
			break;
		case state.end:
			break;
		}
	}

	void OnEnable(){
		// Requires an Animator on this object or a child; it stays off until the trigger step.
		animator = GetComponentInChildren<Animator>();
		animator.enabled = false;

		currState = state.detect;

		stopFlag = false;
		// Clearing this makes the next approach re-read the Boss's current speed.
		changeBossSpeed = false;
	}

	void LateUpdate(){
		if(Boss.Instance){
            // bossSpeed is captured once on the first frame in range, then reduced by
            // bossSpeedReduce per frame, not per second; e.g. 1.0 with 0.4 gives 0.6, 0.2, -0.2,
            // then holds.
            if(this.transform.position.x - Boss.Instance.transform.position.x < detectBossDistance){
                if(!changeBossSpeed){
                    bossSpeed = Boss.Instance.currentSpeed;
                    changeBossSpeed = true;
                }
				if(bossSpeed > 0){
					bossSpeed -= bossSpeedReduce;
                }
				// All four Boss speed fields are overwritten every LateUpdate while in range,
				// after all Update calls, so the held value keeps replacing the Boss's own speeds.
				Boss.Instance.m_previousCloseSpeed = bossSpeed;
				Boss.Instance.m_previousFarSpeed = bossSpeed;
				Boss.Instance.m_currentCloseSpeed = bossSpeed;
				Boss.Instance.m_currentFarSpeed = bossSpeed;
			}
		}
    }

	private void OnDrawGizmos(){
		// The sphere shows triggerDistance as a radius, though the trigger test compares x only.
		Gizmos.DrawWireSphere(transform.position,triggerDistance);
	}
}
