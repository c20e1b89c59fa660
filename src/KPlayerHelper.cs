/*
 * Temporarily caps the major player's speed and makes it blink by scaling. SetPlayerSpeed arms a
 * speed cap and a one-second countdown. FixedUpdate first clamps the velocity magnitude of
 * KPlayerMajor.Instance for the requested duration. It then runs the countdown, blinking
 * throughout via FlashPlayer. Further requests are refused until the countdown ends.
 */
using UnityEngine;
public class  KPlayerHelper : KStunt {
	[HideInInspector]
	public static KPlayerHelper Instence;
	public static KPlayerMajor Horse;
	private	static float maxSpeed;
	private static float duration;
	private static float timeCost;
	private static bool  isChangeSpeedStart;
	private	bool isSafeTime;
	private static float timeSafe;  //变速后安全时间

	private bool _flash;
	private int _flashDelay;
	private float _flashScale;
	private int _flashTimes;//限定闪几次
	private GameObject _flashFx;
	private Vector3 _fxPos;
	private float _fixX;
	private Vector3 _outScreen;

	void Awake() {
		Instence = this;
		_outScreen = new Vector3(0,999999,0);
		_fixX = 0;
	}
	void FixedUpdate(){
		if(KPlayerMajor.Instance)
		{
			if (isChangeSpeedStart)
			{
				FlashPlayer();
				Vector3 preVelocity = KPlayerMajor.Instance.velocity;
				// Clamping the magnitude keeps the direction; for example, velocity (30,40,0) with
				// maxSpeed 25 becomes (15,20,0).
				Vector3 curVelocity = Vector3.ClampMagnitude(preVelocity,maxSpeed);
				KPlayerMajor.Instance.velocity = curVelocity;
				timeCost = timeCost - Time.deltaTime;
				if (timeCost < 0)
				{
					isChangeSpeedStart = false;
				}
			}else if (isSafeTime){
				FlashPlayer();
				// The one-second countdown only starts running once the speed cap has expired.
				timeSafe -= Time.deltaTime;
				if (timeSafe <= 0)
				{
					_flash = false;
					_flashScale = 1;
					KPlayerMajor.Instance.transform.localScale = new Vector3(_flashScale,_flashScale,_flashScale);
					isSafeTime = false;
				}
			}
		}

	}
	//提前设置最大速度参数
	public bool SetPlayerSpeed(float s,float d, GameObject fx)
	{
		if(isSafeTime)
		{
			return false;
		}
		//fx
		if(fx && Horse)
		{
			// The offset grows by 0.2 on every accepted call and is never reset, so each new
			// effect sits further along x.
			_fixX += 0.2f;
			_flashFx = TransformUtils.Instantiate(fx,Horse.transform);
			_fxPos = _flashFx.transform.localPosition;
			_fxPos.x += _fixX;
			_flashFx.transform.localPosition = _fxPos;

			print("创建了头晕特效"+_fxPos);
		}
		isSafeTime = true;
		isChangeSpeedStart = true;
		_flashTimes = 10;
		timeSafe = 1f;
		maxSpeed = s; //pre set maxspeed,then use isChangeSpeedStart
		timeCost = d; 
		return true;
	}

	private void FlashPlayer() {
		if(_flashTimes <= 0)
		{
			_flash = false;
			_flashScale = 1;
			KPlayerMajor.Instance.transform.localScale = new Vector3(_flashScale,_flashScale,_flashScale);
			return;
		}
		// _flashDelay starts at zero, so the first call toggles at once; after that, a toggle
		// happens every 6 fixed steps, for 10 toggles in all.
		_flashDelay --;
		if (_flashDelay <= 0)
		{
			_flashTimes--;
			_flashDelay = 6;
			_flash = !_flash;
			_flashScale = _flash?0.001f:1;
			KPlayerMajor.Instance.transform.localScale = new Vector3(_flashScale,_flashScale,_flashScale);
			if(_flashFx)
			{
				if(_flash)
				{
					_flashFx.transform.position = _outScreen;
				}else{
					_flashFx.transform.localPosition = _fxPos;
				}
			}
		}
	}
}
