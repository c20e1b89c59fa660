using UnityEngine;

/// <summary>
/// Keeps the coin and gem counters up to date every frame while the vote scene plays its music.
/// </summary>
public class VoteUIController : NGUIController {
	
	public AudioClip music;

	public ScrollIntLabel coinLabel;
	public ScrollIntLabel gemLabel;
	
	public override void Awake()	{ 	
		base.Awake();
		instance = this;
		
		// play the music clip for this scene
		KSoundManager.PlayMusic(music, false);
	}
	
	// Use this for initialization
	void Start () {
		SceneSwitchWidget.instance.openTheCurtain ();	
	}
	// Update is called once per frame
	void Update () {
		gemLabel.text = KGameState.Stone;
		coinLabel.text = KGameState.Coin;
	}
}
