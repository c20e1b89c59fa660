/*
 * Runs the game session as a state machine driven from Update: None, Initialising, Title, then
 * Playing, with Paused, Stoped and Finished entered through the public calls. Every state change
 * goes through the private state setter. It stamps the time, enables input only while Playing,
 * sets Time.timeScale to 0 when Paused and 1 otherwise, pauses audio and raises StateChangedEvent.
 * While Playing, Update tracks distance, reads mouse and keyboard input, runs any SetTimeScale
 * ramp and sets timed flight and clothing flags in KConfig.
 */
using System;

using UnityEngine;

/// <summary>
/// Game execution manager.
/// </summary>
public sealed class KGameManager : MonoBehaviour
{
	public static KGameManager Instance;
	
	public GameObject		plane;
	public bool				isStartGame = false;
	public float			startDelay	= 0.01f;
	public float			finishDelay	= 1.0f;
	
	public AudioClip		gameMusicClip;
	public bool				shouldOutPlane = false;
	public bool				isOnPlane = false;
	
	public enum				State
	{
		None, Initialising, Title, Playing, Paused, Stoped, Finished,
	}
	
	private float			_gameCoin;
	private float			_gameDist;
	private float			_gameScore;
	
	private float			_gameTimeScale;
	
	private float			_timeScaleLast;
	private float			_timeScaleTarget;
	private float			_timeScaleFadeTimer;
	private float			_timeScaleFadeDuration;
	/// <summary>
	/// 0 is instant, 1 or 4 ramps toward the target, and 2 holds, then ramps back to 1; see
	/// UpdateTimeScale.
	/// </summary>
	private int				_timeScaleFadeType;
	
	private bool			_inputEnable;
	
	private float			_stateTime;
	private State			_state;
	
	private Vector3			_startPosition;
	
	private KPlayerMajor	_playerInstance;
	
    /// <summary>
    /// Receives the new State cast to int, after the fields and time scale have been updated.
    /// </summary>
    public static event Action<int> StateChangedEvent;

	/// <summary>
	/// The setter ignores its value and always enters Playing.
	/// </summary>
	public bool gamePlaying { 
		get { return _state == State.Playing; }
		private set {  state = State.Playing; }
	}

	/// <summary>
	/// Only Playing to Paused and Paused to Playing are allowed, so PauseGame does nothing after
	/// Stoped or Finished.
	/// </summary>
	public bool gamePaused { 
		get { return _state == State.Paused; }
		private set {
			if (value)
			{
				if (_state == State.Playing)
					state = State.Paused;
			}
			else
			{
				if (_state == State.Paused)
					state = State.Playing;				
			}
		}
	}
	
	public bool gameStoped { 
		get { return _state == State.Stoped; }
		private set {
			if (value)
				state = State.Stoped;
		}
	}

	public bool gameFinished { 
		get { return _state == State.Finished; }
		private set {
			if (value)
				state = State.Finished;
		}
	}

	/// <summary>
	/// Relies on enum order: Playing, Paused, Stoped and Finished all count as started.
	/// </summary>
	public bool gameStarted { 
		get { return _state >= State.Playing; }
	}

	public bool inputEnable {
		get { return _inputEnable; }
		set { _inputEnable = value; }
	}
	
	public int gameCoin { 
		get { return (int)_gameCoin; }
	}
	
	public int gameDist { 
		get { return (int)_gameDist; }
	}

	public int gamePlayer { 
		get { return 1; }
	}

	public int gameScore { 
		get { return (int)_gameScore; }
	}

	public float timeScale {
		get { return _gameTimeScale; }
		set {
			_gameTimeScale = value;
			Time.timeScale = _gameTimeScale;
		}
	}
	
	private float gameTimeScale {
		set {
			_gameTimeScale = value;
			Time.timeScale = _gameTimeScale;
		}
	}

	/// <summary>
	/// Side effects run on every assignment, even to the current state, so entering any non-paused
	/// state resets Time.timeScale to 1.
	/// </summary>
	private State state {
		set {
			_state = value;
			_stateTime = Time.time;

			inputEnable = (value == State.Playing);
			gameTimeScale = value == State.Paused ? 0.0f : 1.0f;
			AudioListener.pause = (value == State.Paused);
	
			if (StateChangedEvent != null)
				StateChangedEvent((int)value);
		}
	}

	public void AddCoin(int coin)
	{
		// With the doubler active, each coin counts twice: AddCoin(5) adds 10.
		float coinPhysical = KItemCoinDoubler.Used ? coin + coin : coin;//物理硬币个数
		_gameCoin += coinPhysical;

		GUICoin.SetCoin((int)_gameCoin);
	}

	public void AddScore(float points, float combo, string styleDescription)
	{
		// Example: 100 points at combo 1.5 add 150, and the style entry shows the combo truncated
		// to 1.
		_gameScore += points * combo;
		GUIScore.SetScore(_gameScore, true);

		if (!string.IsNullOrEmpty(styleDescription))
		{
			int comboInt = (int)combo;
			GUIScore.AddStyle(points, comboInt, styleDescription);
		}
	}
	
	public void PlayGameMusic()
	{
        if (gameMusicClip)
        {
			KSoundManager.PlayMusic(gameMusicClip, false);
        }
	}

	/// <summary>
	/// Only records the request; UpdateTimeScale applies it during Playing frames, and its ramps
	/// start from 1, not from the current scale.
	/// </summary>
	public void SetTimeScale(float timeScale, float duration, int type)//1:缩小用，逐渐减慢，2：恢复，4：放大用，慢慢加快
	{
		_timeScaleLast			= this.timeScale;
		_timeScaleTarget		= timeScale;
		_timeScaleFadeTimer		= duration;
		_timeScaleFadeDuration	= duration;
		_timeScaleFadeType		= type;
	}
	
	/// <summary>
	/// Needs KLevelManager.Instance with a loaded level, which checkLevelsForPlane reads.
	/// </summary>
	public void StartGame()
	{
        isOnPlane = true;
		isStartGame = true;
		StartGame(Vector3.zero);
		checkLevelsForPlane();
	}
	
	/// <summary>
	/// startPosition is the origin for gameDist. The player is spawned before the mode starts, and
	/// the state becomes Playing last.
	/// </summary>
	public void StartGame(Vector3 startPosition)
	{
		_startPosition = startPosition;

		SpawnPlayer(startPosition);

		if (KGameMode.Instance)
			KGameMode.Instance.StartMode();

		gamePlaying = true;
	}

	public void PauseGame()
	{
		gamePaused = !gamePaused;
	}

	public void FinishGame()
	{
		if (KGameMode.Instance)
			KGameMode.Instance.FinishMode(gameCoin, gameScore, gamePlayer);

		gameFinished = true;
	}

	public void FinishGame(bool success)
	{
		if (success)
		{
			if (KGameMode.Instance)
				KGameMode.Instance.SubmitComplete(gameCoin, gameScore);
		}

		gameFinished = true;
	}

	/// <summary>
	/// Restores the player stashed by StopGame; without one, it only resumes Playing.
	/// </summary>
	public void ContinueGame()
	{
		gamePlaying = true;

		if (_playerInstance)
		{
			KPlayerMajor.Instance = _playerInstance;
			KPlayerMajor.Instance.playerController.active = true;
			_playerInstance = null;
		}
	}
	
	/// <summary>
	/// Clearing KPlayerMajor.Instance stops distance tracking, input and the camera from following
	/// the player until ContinueGame.
	/// </summary>
	public void StopGame()
	{
		gameStoped = true;

		if (KPlayerMajor.Instance)
		{
			_playerInstance = KPlayerMajor.Instance;
			KPlayerMajor.Instance = null;

			_playerInstance.playerController.active = false;
		}
	}
	
	/// <summary>
	/// Marks the session finished before the level manager restarts the level.
	/// </summary>
	public void RetryGame()
	{
		gameFinished = true;
		
		if (KLevelManager.Instance)
			KLevelManager.Instance.StartLevel();
	}
	
	private void EnableWorld()
	{
		if (KPlayerManager.Instance)
			KPlayerManager.Instance.active = true;
	}
	
	private void DisableWorld()
	{
		if (KPlayerManager.Instance)
			KPlayerManager.Instance.active = false;
	}
	
	private void SpawnBoss()
	{
	}
	
	/// <summary>
	/// If KPlayerManager has no main player, nothing is spawned and KPlayerMajor.Instance keeps its
	/// previous value.
	/// </summary>
	private void SpawnPlayer(Vector3 position)
	{
		KPlayerMajor playerInstance = KPlayerManager.mainPlayer;
		print((playerInstance ? playerInstance.name : "null") + "-------------------------");
		if (playerInstance)
		{
			playerInstance.active	= true;
			playerInstance.position	= position;
			
			KPlayerMajor.Instance	= playerInstance;
		}
	}
	
	private void UpdateDistScore()
	{
		if (KPlayerMajor.Instance)
		{
			Vector3 position = KPlayerMajor.Instance.position;
			// Only x counts; moving left of the start gives a negative value, and gameDist
			// truncates toward zero.
			_gameDist = position.x - _startPosition.x;
		}
	}
	
	private void UpdateGameInput()
	{
		if (_inputEnable)
		{
            ProcessKey(); 
            ProcessMouse();
		}
	}
	
	/// <summary>
	/// The timer falls by a fixed 0.04 per Playing frame, not by deltaTime, so a duration of 0.4
	/// lasts 10 frames at any frame rate. Type 2 leaves the scale unchanged while the timer is
	/// positive, then counts down to -duration while lerping from the target back to 1. Any other
	/// type snaps back to 1 once the timer reaches zero, and the fade ends.
	/// </summary>
	private void UpdateTimeScale()
	{
		if (_timeScaleFadeDuration > 0.0f)
		{
			if (_timeScaleFadeTimer > 0.0f)//fade timer是从fadeduration开始，到0结束的时间
			{
				_timeScaleFadeTimer -= 0.04f;
				if (_timeScaleFadeTimer <= 0.0f)
					_timeScaleFadeTimer = 0.0f;
				
				if (_timeScaleFadeType == 0) // Instant.
				{
                    gameTimeScale = _timeScaleTarget;
				}
				else if (_timeScaleFadeType == 1)
				{
					// Example: with target 0.2 and duration 0.4, after one frame the timer is
					// 0.36, t = 0.1 and the scale is 0.92.
					gameTimeScale = Mathf.Lerp(1.0f, _timeScaleTarget, 1.0f - _timeScaleFadeTimer / _timeScaleFadeDuration);
				}
				else if (_timeScaleFadeType == 4)
				{
					gameTimeScale = Mathf.Lerp(1.0f, _timeScaleTarget, 1.0f - _timeScaleFadeTimer / _timeScaleFadeDuration);
				}
			}
			else if (_timeScaleFadeType == 2)
			{
				_timeScaleFadeTimer -= 0.04f;
				if (_timeScaleFadeTimer <= -_timeScaleFadeDuration)//这是时间刻度恢复为1
				{
					gameTimeScale = 1.0f;
					_timeScaleFadeDuration = 0.0f;
				}
				else
					gameTimeScale = Mathf.Lerp(_timeScaleTarget, 1.0f, -_timeScaleFadeTimer / _timeScaleFadeDuration);
			}

            else
            {
				gameTimeScale = 1.0f;
                _timeScaleFadeDuration = 0.0f;
            }

		}
	}
	
	private bool HandlePress(int fingerId, Vector3 position)
	{
		return false;
	}
	
	private void HandleDrag(int fingerId, Vector3 position)
	{
	}
	
	private void HandleRelease(int fingerId)
	{
	}
	
	private void HandleBackPress()
	{
	}
	 
	private void HandleSpacePress()
	{
		if (KPlayerMajor.Instance)
		{
            // Each frame Space is held, the player's speed is capped at 15 and its direction is
            // kept.
            Vector3 velocity = Vector3.ClampMagnitude(KPlayerMajor.Instance.velocity, 15f);
            KPlayerMajor.Instance.velocity = velocity;
		}
	}

	/// <summary>
	/// 如果有两个手指同时接触屏幕，touchCount会大于zero, process touch
	/// </summary>
	private void ProcessTouch()
	{
		int touchCount = Mathf.Min(Input.touchCount,2);
		for (int i = 0; i < touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			switch (touch.phase)
			{
			case TouchPhase.Began:		HandlePress(touch.fingerId,touch.position);				break;
			case TouchPhase.Moved:		HandleDrag(touch.fingerId, touch.position);				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:	HandleRelease(touch.fingerId);							break;
			}
		}
	}

	/// <summary>
	/// liftInput is 1 while the left mouse button is held and 0 otherwise, written on every Playing
	/// frame.
	/// </summary>
	private void ProcessMouse()
	{
		if (KPlayerMajor.Instance)
            KPlayerMajor.Instance.liftInput = Input.GetMouseButton(0) ? 1.0f : 0.0f;
	}

	private void ProcessKey()
	{
		if (Input.GetKey(KeyCode.Escape))
			HandleBackPress();
		if (Input.GetKey(KeyCode.Space))
			HandleSpacePress();
	}

	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		EnableWorld();
	}
	
	private void OnEnable()
	{
		// Resets the counters and returns to State.None, so the next Update restarts the state
		// machine. Assigning _state directly skips the setter's side effects and the event.
		_gameCoin				= 0.0f;
		_gameDist				= 0.0f;
		_gameScore				= 0.0f;
		
		_gameTimeScale			= 1.0f;
		_timeScaleTarget		= 1.0f;
		_timeScaleFadeTimer		= -1.0f;

		_state					= State.None;

		Time.timeScale			= 1.0f;
	}

	private void OnDisable()
	{
		DisableWorld();
	}
	
	/// <summary>
	/// Counts a roll-cloth use only for category 1 while trying on with the roll flag set, then
	/// saves. isInCheckParaglider makes Update call this once per component instance.
	/// </summary>
	private void checkParaglider()
	{
		int rollClothCategory =	KGameState.GetInt ("rollClothCategory");
		if (KConfig.Instance.onTryonCloth == true && KConfig.Instance.isOnRollCloth == true && rollClothCategory ==1)
		{
			KConfig.Instance.onRollClothTimes +=1;
			KGameState.Save();
		}
		isInCheckParaglider = true;
	}

	private void checkLevelsForPlane()
	{
		if (KLevelManager.Instance.loadLevel.levelName == "level 61" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 65" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 66" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 68" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 74" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 76" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 79" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 85" ||
		    KLevelManager.Instance.loadLevel.levelName == "level 87" )
		{
			// Only ever set to true here; nothing in this class clears it.
			shouldOutPlane = true;
		}
	}

	private bool _hasOnPlane = false;
    private bool isInCheckParaglider = false;
    // Update is called once per frame
    private void Update()
	{
		switch (_state)
		{
		case State.None:
			state = State.Initialising;
			break;
			
		case State.Initialising:
			state = State.Title;
			PlayGameMusic();
			
			if (OpeningManager1D.instance) OpeningManager1D.instance.Opening();
			break;
			
		case State.Title:
                // Starts automatically only in endless mode, 0.01 s after entering Title;
                // KGameMode.Instance must exist at this point.
                if (Time.time - _stateTime > 0.01f && KGameMode.Instance.modeType == KGameMode.ModeType.EndLess)
				    Instance.StartGame();

			break;
			
		case State.Playing:
			{
				UpdateDistScore();
				UpdateGameInput();
				UpdateTimeScale();

				// These timers count from _stateTime, the last state change, so they restart after
				// resuming from Paused. The switch from isUseFly to isFlyMan happens only once,
				// guarded by _hasOnPlane.
				if(Time.time - _stateTime > 3f)
				{
					isOnPlane = false;
                    if (KConfig.Instance.isUseFly && !_hasOnPlane)
					{
						_hasOnPlane = true;
                        KConfig.Instance.isUseFly = false;
						KConfig.Instance.isFlyMan = true;
					}
				}
				if(Time.time - _stateTime > 6f)
                {
                    // Cleared on every frame once six seconds have passed.
                    KConfig.Instance.isFlyMan = false;
				}
				if(!isInCheckParaglider && Time.time - _stateTime > 0.5f)
				{
					checkParaglider();
				}

                break;
			}
			
		case State.Paused:
			break;
			
		case State.Stoped:
			break;
			
		case State.Finished:
			if (Time.time - _stateTime > finishDelay)
			{}
			break;
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// The pause argument is not read: any call while Playing pauses the game.
		if (_state == State.Playing)
			gamePaused = true;
	}

	private void OnApplicationFocus(bool focus)
	{
		// Losing focus pauses a running game, and regaining it resumes a paused game, including
		// one the player paused.
		gamePaused = !focus;
	}
}
