/*
 * Scales, pulses and shakes a warning icon according to the smoothed distance between the player
 * and the boss. Past farWarningDistance the icon is left as it is. Between the two distances its
 * scale blends from closeScale to farScale. Inside closeWarningDistance it pulses between
 * alertScaleMin and alertScaleMax and jitters around the screen position captured in Awake.
 * Initialise runs on the first Update after each enable.
 */
using UnityEngine;

public class KUIBossWarning : MonoBehaviour
{
    public Transform alertPivot;

    private bool            m_firstUpdate;
    private bool            m_alert;
    private float           m_alertTimer;
    private float           m_filteredDistance;

    public float            farWarningDistance      = 175f;
    public float            closeWarningDistance    = 75f;
    public float            farScale                = 1.0f;
    public float            closeScale              = 1.5f;
    public float            alertScaleMin           = 1.6f;
    public float            alertScaleMax           = 2.0f;
    public float            alertPulseSpeed         = 1.0f;
    public float            alertShakeMagnitude     = 0.10f;
    public float            alertShakeRotationMagnitude = 5.0f;
    public float            alertShakeDuration      = 1.0f;
    public float            scaleFilter             = 0.2f;
    public float            distanceFilter          = 0.2f;

    private Vector3         m_lastTargetPos;
	private Vector3			m_onScreenPosition;

	void Initialise()
	{
		alertPivot.localScale = Vector3.one * farScale;
        // Starting at the far edge makes the smoothing ramp inward rather than jump.
        m_filteredDistance = farWarningDistance;
	}

	void Awake()
	{
		m_onScreenPosition = alertPivot.position;
	}

	void OnEnable()
	{
		m_firstUpdate = true;
	}

	void Update()
	{
		if(m_firstUpdate)
		{
			Initialise();
			m_firstUpdate = false;
		}

		// Frames with no elapsed game time are skipped, so the filters and the alert timer hold
		// still.
		if(Time.deltaTime == 0.0f)
			return;

        if(Boss.Instance)
        {
            // If the player is missing, the last known position is reused.
            var playerPos = m_lastTargetPos;
            if(KPlayerMajor.Instance)
                playerPos = KPlayerMajor.Instance.transform.position;
            var bossDistance = Vector3.Distance(playerPos, Boss.Instance.transform.position);

            // This is exponential smoothing. Example: filtered 175, actual 75, filter 0.2, dt 0.02
            // gives a step of 0.004, so 175 - 100 * 0.004 = 174.6.
            m_filteredDistance = Mathf.Lerp(m_filteredDistance, bossDistance, distanceFilter * Time.deltaTime);

            if(m_filteredDistance < farWarningDistance)
            {
                if(m_filteredDistance < closeWarningDistance)
                {
                    if(!m_alert)
                    {
                        m_alertTimer = 0.0f;
                        m_alert      = true;
                    }
                    else
                    {
                        m_alertTimer += Time.deltaTime;
                    }

                    // Maps the sine from -1..1 onto 0..1 as the blend between the minimum and
                    // maximum alert scale.
                    var normalizedPulse = Mathf.Sin(m_alertTimer * alertPulseSpeed) * 0.5f + 0.5f;
                    var destScale = Vector3.one * Mathf.Lerp(alertScaleMin, alertScaleMax, normalizedPulse);
                    alertPivot.localScale = Vector3.Lerp(alertPivot.localScale, destScale, scaleFilter * Time.deltaTime);

                    var shakeOffset = new Vector3(Random.Range(-alertShakeMagnitude, alertShakeMagnitude),
                                                  Random.Range(-alertShakeMagnitude, alertShakeMagnitude));

                    // The offset is added to the fixed position captured in Awake, so the jitter
                    // does not accumulate from frame to frame.
                    alertPivot.position = m_onScreenPosition + shakeOffset;
                    alertPivot.localEulerAngles = new Vector3(0, 0, Random.Range(-alertShakeRotationMagnitude, alertShakeRotationMagnitude));
                }
                else
                {
                    if(m_alert)
                    {
                        m_alert = false;
                    }

                    // Example: filtered distance 125 with the defaults gives (125-75)/100 = 0.5,
                    // so the target scale is 1.25.
                    var lerp = Mathf.Clamp01((m_filteredDistance - closeWarningDistance) / (farWarningDistance - closeWarningDistance));

                    var destScale = Vector3.one * Mathf.Lerp(closeScale, farScale, lerp);
                    alertPivot.localScale = Vector3.Lerp(alertPivot.localScale, destScale, scaleFilter * Time.deltaTime);
                    alertPivot.localRotation = Quaternion.identity;
                }
            }

            m_lastTargetPos = playerPos;
        }
	}
}
