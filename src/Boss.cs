using UnityEngine;
using System;

/// <summary>
/// Chases the player, or the camera when there is no player, over the terrain of terrainLayer.
/// Attacks when close; the hit either ends the run or is absorbed by SkillSaveLife.
/// </summary>
public class Boss : MonoBehaviour
{
    /// <summary>
    /// One speed-up stage: over distance units of travel, the close and far speeds rise linearly by
    /// these amounts.
    /// </summary>
    [Serializable]
    public class DistanceModifier
    {
        public float distance = 5000.0f;
        public float farSpeedIncrease = 5.0f;
        public float closeSpeedIncrease = 5.0f;
    }
		/// <summary>
		/// The Instance of boss
		/// </summary>
	public static Boss Instance = null;
    public enum attackEnum
    {
        idle = 0,
        readyAttack = 1,
        attack = 2,
        hit = 3,
        hasAttack =4,
        detectionSaveLife = 5
    }
		/// <summary>
		/// The gravity.
		/// </summary>
	public float gravity = -40.0f;
		/// <summary>
		/// The debug speed.
		/// </summary>
	public float debugSpeed = 0.0f;
		/// <summary>
		/// The terrain layer.
		/// </summary>
	public KTerrainLayer terrainLayer = KTerrainLayer.kGame;
		/// <summary>
		/// The rotation filter.
		/// </summary>
	public float rotationFilter = 5.0f;
		/// <summary>
		/// The radius.
		/// </summary>
	public float radius;
		/// <summary>
		/// close speed
		/// </summary>
	public float closeSpeed = 20.0f;
		/// <summary>
		/// far speed
		/// </summary>
	public float farSpeed = 40.0f;
		/// <summary>
		/// lock distance
		/// </summary>
	public float lockDistance = 2.0f;
		/// <summary>
		/// close distance
		/// </summary>
	public float closeDistance = 10.0f;
		/// <summary>
		/// far distance
		/// </summary>
	public float farDistance = 100.0f;
		/// <summary>
		/// The attack radius.
		/// </summary>
	public float attackRadius;
		/// <summary>
		/// The attack effect.
		/// </summary>
	private ParticleSystem attackEffect;
		/// <summary>
		/// The ready attack time.
		/// </summary>
	public float readyAttackTime;
		/// <summary>
		/// The distance modifiers.
		/// </summary>
	public DistanceModifier[] distanceModifiers = null;
		/// <summary>
		/// The cave helper speed ratio.
		/// </summary>
	public float caveHelperSpeedRatio = 0.75f;
		/// <summary>
		/// The m distance modifier index.
		/// </summary>
	int m_distanceModifierIndex = 0;
		/// <summary>
		/// The m current speed.
		/// </summary>
	float m_currentSpeed = 0.0f;
		/// <summary>
		/// The m previous distance.
		/// </summary>
	float m_previousDistance = 0.0f;
    	/// <summary>
		/// The m previous close speed.
		/// </summary>
	public float m_previousCloseSpeed = 0.0f;
		/// <summary>
		/// The m previous far speed.
		/// </summary>
	public float m_previousFarSpeed = 0.0f;
		/// <summary>
		/// The m current close speed.
		/// </summary>
	public float m_currentCloseSpeed = 0.0f;
		/// <summary>
		/// The M current far speed.
		/// </summary>
    public float m_currentFarSpeed = 0.0f;
		/// <summary>
		/// The m ready attack timer.
		/// </summary>
	float m_readyAttackTimer = 0.0f;
		/// <summary>
		/// The m last terrain height.
		/// </summary>
    float m_lastTerrainHeight = 0.0f;
		/// <summary>
		/// The _ready.
		/// </summary>
    bool _ready = false;
		/// <summary>
		/// The m animator object.
		/// </summary>
	Animator m_animatorObj = null;
		/// <summary>
		/// The m rotation.
		/// </summary>
    Quaternion m_rotation = Quaternion.identity;
        /// <summary>
        /// The attack status.
        /// </summary>
    attackEnum attackStatu = attackEnum.idle;
		/// <summary>
		/// attact particle
		/// </summary>
	public GameObject attactEffect;
		/// <summary>
		/// detection save life ts
		/// </summary>
	private float detectionSaveLifeTS;
		/// <summary>
		/// attact delay time
		/// </summary>
	public float attactDelay;
		/// <summary>
		/// attact time stamp 
		/// </summary>
	private float attactTS;
		/// <summary>
		/// hit time stamp
		/// </summary>
	private float hitTS;
		/// <summary>
		/// hit delay time
		/// </summary>
	public float hitDelay;
		/// <summary>
		/// death timer
		/// </summary>
	private float deathTS;
		/// <summary>
		/// death delay time
		/// </summary>
	public float deathDelay;

		/// <summary>
		/// Contains the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
	public bool Contains(Vector3 position) {
        return false;
	}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Boss"/> is ready.
		/// </summary>
		/// <value><c>true</c> if ready; otherwise, <c>false</c>.</value>
    public bool ready {
		get {
			return _ready;
		}
		
		set {
			_ready = value;
			m_animatorObj.SetBool(KDefine.ReadyHash, value);
		}
	}
	
		/// <summary>
		/// attack boolean
		/// </summary>
	public bool attack {
		set {
			m_animatorObj.SetBool(KDefine.AttackHash, value);
		}
	}

		/// <summary>
		/// Gets or sets the current speed.
		/// </summary>
		/// <value>The current speed.</value>
	public float currentSpeed {
		get {
			return m_currentSpeed;
		}
		
		set {
			m_currentSpeed = value;
		}
	}

		/// <summary>
		/// 更新距离
		/// </summary>
    void UpdateDistanceModifiers() {
		// A stage's increases are banked into the previous speeds once its distance is passed.
		// Requires distanceModifiers to hold at least one entry.
		float traveled = KGameManager.Instance.gameDist;
		float traveledSinceLastUpdate = traveled - m_previousDistance;
		if (traveledSinceLastUpdate > distanceModifiers[m_distanceModifierIndex].distance) {
			if (m_distanceModifierIndex < (distanceModifiers.Length - 1)) {
				DistanceModifier passed = distanceModifiers[m_distanceModifierIndex];
				// Carries the overshoot into the next stage. With traveled 5300, previous 0 and
				// distance 5000, the new baseline is 5000 and 300 counts toward the next stage.
				m_previousDistance = traveled - (traveledSinceLastUpdate - passed.distance);
				m_previousFarSpeed += passed.farSpeedIncrease;
                m_previousCloseSpeed += passed.closeSpeedIncrease;
				++m_distanceModifierIndex;
			}
			else {
				// On the last stage progress is capped at its distance, so lerp stays 1 and speeds
				// stop rising.
				traveledSinceLastUpdate = distanceModifiers[m_distanceModifierIndex].distance;
			}
		}
		
		DistanceModifier modifier = distanceModifiers[m_distanceModifierIndex];
		// A stage distance of zero or less gives lerp 0 instead of dividing by zero.
		float lerp = modifier.distance > 0.0f ? Mathf.Clamp01(traveledSinceLastUpdate / modifier.distance) : 0.0f;
		
		m_currentFarSpeed = m_previousFarSpeed + (lerp * modifier.farSpeedIncrease);
        m_currentCloseSpeed = m_previousCloseSpeed + (lerp * modifier.closeSpeedIncrease);
	}

		/// <summary>
		/// Updates the movement.
		/// </summary>
	void UpdateMovement() {
		Vector3 position = transform.position;
		Transform target = KPlayerMajor.Instance ? KPlayerMajor.Instance.transform : KGameCamera.Instance.transform;
		KTerrain terrain = KTerrain.GetTerrainForLayer(terrainLayer);
        // Once ahead of the target by more than lockDistance, uses a fixed reduced speed (20 ×
        // 0.75 = 15 by default) instead of the ramped ones.
        if (position.x > (target.position.x + lockDistance))
        {
            m_currentSpeed = closeSpeed * caveHelperSpeedRatio;
        }
        else
        {
            // The further the target is ahead, the closer the speed gets to the far value. A
            // 50-unit gap with farDistance 100 gives the midpoint; if the boss is ahead, the gap
            // clamps to 0 and it uses the close value.
            float lerp = Mathf.Clamp01((target.position.x - transform.position.x) / farDistance);
            m_currentSpeed = Mathf.Lerp(m_currentCloseSpeed, m_currentFarSpeed, lerp);
        }
        // Moves along the orientation's right axis, which follows the terrain slope.
        Vector3 localVelocity = m_rotation * Vector3.right * m_currentSpeed;
		float terrainHeight = 0.0f;
		Vector3 normal;
		Vector3 npos = position + localVelocity * Time.deltaTime;
		if (terrain.IsPositionInBounds(npos.x) && terrain.GetHeightAndNormal(npos, out terrainHeight, out normal)) {
			// Sits radius above the ground and tilts to the terrain normal.
			npos.y = terrainHeight + radius;
			m_rotation = Quaternion.LookRotation(Vector3.forward, normal);
				
		}
		else if (KPlayerMajor.Instance) {
			// Off the terrain the predicted position is kept and the travel axis is aimed at the
			// player. With no player, the rotation is left unchanged.
			Vector3 toTarget = KPlayerMajor.Instance.transform.position - transform.position;
			Vector3 up = Vector3.Cross(Vector3.forward, toTarget);
			m_rotation = Quaternion.LookRotation(Vector3.forward, up);
			terrainHeight = npos.y;
		}
		transform.position = npos;
		m_lastTerrainHeight = terrainHeight;
		debugSpeed = m_currentSpeed;
    }

		/// <summary>
		/// Updates the effects.
		/// </summary>
   void UpdateEffects() {
   }

		/// <summary>
		/// Updates the audio.
		/// </summary>
    void UpdateAudio() {
	}

		/// <summary>
		/// Awake this instance.
		/// </summary>
	void Awake() {
		m_animatorObj = GetComponentInChildren<Animator>();
		PartialAwake();
	}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
	void OnEnable() {
		// Only the boss on the game layer, which chases the player, becomes the shared Instance that
		// BossDestroyable checks.
		if (terrainLayer == KTerrainLayer.kGame)
		Instance = this;

		// Restarts the speed ramp from the base speeds, with stage progress measured from gameDist
		// 0.
		m_currentCloseSpeed = closeSpeed;
		m_currentFarSpeed = farSpeed;
		m_distanceModifierIndex = 0;
		m_previousDistance = 0.0f;
		m_previousCloseSpeed = m_currentCloseSpeed;
		m_previousFarSpeed = m_currentFarSpeed;

		m_readyAttackTimer = 0.0f;
	}

		/// <summary>
		/// Start this instance.
		/// </summary>
	void Start() {
	}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
    void OnDestroy() {
	}

		/// <summary>
		/// Update this instance.
		/// </summary>
    void Update() {
		PartialUpdate();
        // After a fatal hit the boss stops moving; only the end-screen delay keeps running.
        if (this.attackStatu == attackEnum.hasAttack)
        {
            return;
        }
		UpdateDistanceModifiers();
		UpdateMovement();
    }

		/// <summary>
		/// Raises the "fixed update" event.
		/// </summary>
	void FixedUpdate() {
		if (KPlayerMajor.Instance) {
				float distance = Vector2.Distance(transform.position, KPlayerMajor.Instance.transform.position);
			// Beyond closeDistance the boss leaves ready. Inside it, the boss becomes ready only
			// within attackRadius and stays ready until it leaves closeDistance.
			if (distance > closeDistance) {
				if (m_readyAttackTimer > 0.0f) {
					// The charge decays rather than resets, so a quick return keeps part of it.
					m_readyAttackTimer -= Time.deltaTime;
				}

				ready = false;
					if (attackEffect!=null && attackEffect.isPlaying) {
					attackEffect.Stop();
				}
			} else {
				if (!ready && distance < attackRadius) {
					ready = true;
				}
				
				if (ready) {
					if (attackEffect!=null && !attackEffect.isPlaying) {
						attackEffect.Play();
					}
					// PartialUpdate starts the attack once this charge exceeds readyAttackTime.
					m_readyAttackTimer += Time.deltaTime;
						if (this.attackStatu == attackEnum.idle)
                    {
                        this.attackStatu = attackEnum.readyAttack;
                    }
				}
			}
		}
	}
		/// <summary>
		/// Raises the "late update" event.
		/// </summary>
		void LateUpdate() {
	}
    void PartialAwake()
    {
        this.attackStatu = attackEnum.idle;
            // This child path must exist in the boss model, or Awake throws.
            GameObject attactPos = gameObject.transform.Find("boss1/zong_ctrl/center/chest/should_L/arm_L_01/arm_L_02/hand_L_01/tower/boss1PreAttack").gameObject;
            attackEffect = attactPos.GetComponent<ParticleSystem>();
    }
    void PartialUpdate()
    {
        // Flow: idle → readyAttack (set in FixedUpdate) → attack → hit → detectionSaveLife (back
        // to idle) or hasAttack (end screen).
        switch (this.attackStatu)
        {
            case attackEnum.readyAttack:
                if (m_readyAttackTimer > readyAttackTime)
                {
                    this.attackStatu = attackEnum.attack;
					this.attactTS = Time.time;
                    this.attack = true;
                }
                break;
            case attackEnum.attack:
                if (Time.time - this.attactTS >= attactDelay) //delay effect show
                {
					TransformUtils.Instantiate(attactEffect, KGameCamera.Instance.transform,true,false);
                    this.hitTS = Time.time;
					this.attackStatu = attackEnum.hit;
                    // Without the save-life flag, the player is effectively stopped as the effect
                    // appears.
                    if (!SkillSaveLife.instance.flag)
                    {
                        KPlayerMajor.Instance.speedMax = 0.01f;
                    }
                }
                break;
            case attackEnum.hit:
			if (Time.time - this.hitTS >= hitDelay) { //delay screen shake
				KGameCamera.Instance.Shake(1.5f, 1.0f);
				
				// The flag is read again after hitDelay, and this second read decides between
				// survival and death.
				if (SkillSaveLife.instance.flag) {
					attackStatu = attackEnum.detectionSaveLife;
					detectionSaveLifeTS = Time.time;
				}
				else {
					deathTS = Time.time;
					attackStatu = attackEnum.hasAttack;
				}
			}
                break;
            case attackEnum.detectionSaveLife:
                // m_readyAttackTimer is not reset, so if the boss is still in range the next
                // attack starts as soon as the timer exceeds readyAttackTime.
                SkillSaveLife.instance.SaveLife();
                this.attack = false;
                this.attackStatu = attackEnum.idle;
                break;
            case attackEnum.hasAttack:
			// Show is called every frame once the delay has passed.
			if (Time.time - this.deathTS >= deathDelay) {//delay Fade
				EndWidget.instance.Show();
			}
                break;
        }
    }
}
