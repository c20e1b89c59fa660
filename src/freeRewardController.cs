/*
 * Shows each free-reward notice badge while its matching KConfig watch flag is false.
 */
using UnityEngine;

public class freeRewardController : MonoBehaviour {
	
	public GameObject freeLifeNotice;
	public GameObject freeCoinNotice;
	public GameObject freeGemNotice;
	
	public static freeRewardController Instance;
	
	
	// Use this for initialization
	void Start () {
		// On the first enable, Unity runs this after OnEnable.
		Instance = this;
	}
	
	/// <summary>
	/// Runs on every enable, so the badges are worked out again each time the panel is shown.
	/// </summary>
	void OnEnable()
	{
		noticeSwitch();
	}
	
	public void noticeSwitch(){
		if (!KConfig.Instance.hasWatchLife) {
			freeLifeNotice.gameObject.SetActive(true);
		} else {
			freeLifeNotice.gameObject.SetActive(false);
		}
		
		if (!KConfig.Instance.hasWatchCoin) {
			freeCoinNotice.gameObject.SetActive(true);
		} else {
			freeCoinNotice.gameObject.SetActive(false);
		}
		
		if (!KConfig.Instance.hasWatchGem) {
			freeGemNotice.gameObject.SetActive(true);
		} else {
			freeGemNotice.gameObject.SetActive(false);
		}
	}
}
