/*
 * Tracks lives that refill one every recoverDuration seconds up to g_maxLife, stored in
 * PlayerPrefs together with the time the current refill interval started. OnEnable restores the
 * count and credits whole intervals that passed while closed, Update counts down every 30 frames,
 * and pausing or disabling writes the state and schedules a local notification for when lives are
 * full. Resuming credits the time spent paused.
 */
using System;
using UnityEngine;

public class KLife : MonoBehaviour
{
	public static KLife Instance;

    const  string kLifeKey                  = "LifeInt";
    const  string kLifeTimerKey             = "LifeTime";

	static int g_life = 0;
	public static int Life
	{
		get { return g_life; }
		set
		{ 
			g_life = value;
			// Every change is written and saved at once.
			PlayerPrefs.SetInt(kLifeKey, g_life);
			PlayerPrefs.Save();
		}
	}

    static int g_maxLife                    = 5;
    public static int MaxLife
    {
        set { g_maxLife = value; g_life = Mathf.Max(g_life, g_maxLife); }
    }

    int recoverDuration                     = 900; // 15 minutes

    DateTime _lastDateTime;

    int _recoverSeconds                     = 900;

	int CalcSeconds()
	{
		if (g_life < g_maxLife)
		{
			// Seconds until lives are full: what is left of the current interval plus one full
			// interval for each further missing life; max 5, life 2 and 300 left give 900*2+300 =
			// 2100.
			return recoverDuration * (g_maxLife - g_life - 1) + _recoverSeconds;
		}
		return 0;
	}

    public int lifeRecoveryTime()
    {
		int seconds = CalcSeconds();
		// Anything under 100 seconds is reported as -1.
		if (seconds < 100)
			seconds = -1;

        return seconds;
    }

    public void loseLife()
    {
		// Lives are spent only while the first hidden item is not purchased.
		if(!((KItemProduct)KItemManager.Instance.GetItemGroup("hiddenItem").items[0]).purchased){
        	Life--;
		}
    }

    private void RecoverLife()
    {
        if (g_life < g_maxLife)
        {
            // Whole intervals become lives, and the start time moves forward by whole intervals so
            // partial progress carries; 2000 s gives 2 lives, a remainder of 200, 700 s to go, and
            // a start 1800 s later.
            int second = (int)(DateTime.Now - _lastDateTime).TotalSeconds;
            int count = second / recoverDuration;
            int reminder = second % recoverDuration;

            _recoverSeconds = recoverDuration - reminder;
            _lastDateTime = _lastDateTime.AddSeconds(second - reminder);
            Life = Mathf.Clamp(g_life + count, 0, g_maxLife);

            if (g_life >= g_maxLife)
            {
                // Once full, the timer restarts from now so the next lost life waits a full
                // interval.
                _lastDateTime = DateTime.Now;
                _recoverSeconds = recoverDuration;
            }
        }
    }

    public override string ToString()
    {
        // Formats the countdown as minutes and seconds, e.g. 700 gives "11:40".
        return ((g_life < g_maxLife) ? string.Format("{0:00}:{1:00}", _recoverSeconds / 60, _recoverSeconds % 60) : "MAX");
    }

    void Awake()
    {
        Instance = this;
    }

	void OnEnable()
	{
        if (PlayerPrefs.HasKey(kLifeKey))
        {
            int life = PlayerPrefs.GetInt(kLifeKey);
            if (life < g_maxLife)
            {
                DateTime.TryParse(PlayerPrefs.GetString(kLifeTimerKey), out _lastDateTime);

                int second = (int) (DateTime.Now - _lastDateTime).TotalSeconds;
                int count = second / recoverDuration;
                int remainder = second % recoverDuration;

                _recoverSeconds = recoverDuration - remainder;
                // 10,000,000 ticks are one second, so this advances by whole intervals like
                // RecoverLife.
                _lastDateTime = new DateTime(_lastDateTime.Ticks + (second - remainder) * 10000000L);

                Life = Mathf.Clamp(life + count, 0, g_maxLife);

                if (g_life >= g_maxLife)
                {
                    _lastDateTime = DateTime.Now;
                    _recoverSeconds = recoverDuration;
                }
            }
            else
            {
                Life = life;
            }
        }
        else
        {
			// With no stored count, the first life count comes from the config.
			Life = KConfig.Instance.firstLife;
        }

        if (KPlatform.Instance)
        {
            KPlatform.Instance.CancelLocalNotification();
        }
	}

	void OnDisable()
    {
        Life = g_life;

        // Written with ToString and read back with TryParse in OnEnable, both in the current
        // culture.
        PlayerPrefs.SetString(kLifeTimerKey, _lastDateTime.ToString());
        PlayerPrefs.Save();

		if (KPlatform.Instance)
		{
			int second = CalcSeconds();
			// A notification is scheduled only when more than 100 seconds remain.
			if (second > 100)
			{
				KPlatform.Instance.StartLocalNotification(second);
			}
		}
    }

	void Update()
	{
		if (Time.frameCount % 30 != 0)
			return;

        if (g_life < g_maxLife)
		{
            int second = (int)(DateTime.Now - _lastDateTime).TotalSeconds;
			// Counts down from the interval start; at zero one life is added and the timer
			// restarts from now, so any overshoot is dropped.
			_recoverSeconds = recoverDuration - second;
			
			if (_recoverSeconds <= 0)
			{
				Life++;

				_lastDateTime = DateTime.Now;
				_recoverSeconds = recoverDuration;
			}
		}
		else
		{
			_lastDateTime = DateTime.Now;
			_recoverSeconds = recoverDuration;
		}
	}

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Pausing reuses OnDisable to store the state and schedule the notification.
            OnDisable();
        }
        else
        {
            RecoverLife();
        }
    }
}
