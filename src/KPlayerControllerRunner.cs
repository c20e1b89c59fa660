using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kirin player controller.
/// </summary>
public sealed class KPlayerControllerRunner : KPlayerController
{

	public static KPlayerControllerRunner instance;

	/// <summary>Min jump impulse.</summary>
	public float jumpImpulseMin = 10f;

	/// <summary>Max jump impulse.</summary>
	public float jumpImpulseMax = 20f;

	/// <summary>Player must not be on the ground for at least this long
	/// to glide.</summary>
	public float minAirTimeForGlide = 0.1f;

	/// <summary>Player must have at least this forward speed to glide.</summary>
	public float minForwardSpeedForGlide = 20f;

	/// <summary>Player must not have more than this lateral speed to
	/// glide.</summary>
	public float maxLateralSpeedForGlide = 5f;

	/// <summary>If true, rotate towards the velocity when colliding with the
	/// ground.</summary>
	public bool rotateTowardsVelocityOnCollision = true;

	/// <summary>Minimum distance to terrain to activate input rotation.</summary>
	public float minHeightAboveTerrainForInput;

	/// <summary>Maximum distance to terrain to activate rotation increase.</summary>
	public float maxHeightAboveTerrainForInput;

	/// <summary>Default surface type.</summary>
	public KSurfaceType defaultSurfaceType;

	/// <summary>Surface FX prefabs.</summary>
	public KFxSurface[] surfaceFxPrefabs;

	/// <summary>If true always apply gravity rotation even when lift input is
	/// applied.</summary>
	public bool alwaysGravityRotation;

	/// <summary>Duration to ramp up input rotation speed.</summary>
	private float inputRotationSpeedRampDuration = 0.5f;

	/// <summary>If true apply the jump impulse along the local up axis.</summary>
	public bool applyJumpInLocalSpace;

    /// <summary>If true rotate towards the velocity.</summary>
    public bool rotateTowardsVelocity;

    private bool rotateTowardsVelocityWhenJumping;

    private bool inputRotationIsRelativeToVelocity;

	/// <summary>Maximum time off ground to play FX while moving.</summary>
	private float maxTimeOffGroundForSurfaceFx = 0.02f;

	public bool planeFlyOver;

	/// <summary>Time between air jumps; air jumps are disabled when not positive.</summary>
	private float timeBetweenAirJumps = -1f;

	/// <summary>Current gliding state.</summary>
	public override bool gliding { get { return _gliding; } }

	/// <summary>Current lift input.</summary>
	public override float liftInput { get { return _liftInput; } set {
			// A rising edge of lift input (from below 1 to positive) queues one jump; holding lift
			// does not queue more.
			if(value > 0f && _liftInput < 1f)
			{
				_jumpInput = 1f;
			}
			// Assigned after the check so the check compares against the previous frame's lift.
			_liftInput = value; 
		} }
	/// <summary>The stored jump snap rotation.</summary>
	private float jumpSnapRotation;
	/// <summary>The are gliding.</summary>
	private bool _gliding;
	/// <summary>The air timer.</summary>
	private float _airTimer;
	/// <summary>The air input timer.</summary>
	private float _airInputTimer;
	/// <summary>The air jump timer.</summary>
	private float _airJumpTimer;
	/// <summary>The ground timer.</summary>
	private float _groundTimer;
	/// <summary>The jump input.</summary>
	private float _jumpInput;
	/// <summary>The lift input.</summary>
	private float _liftInput;

    private float _startTime;
    /// <summary>
    /// 是否点燃
    /// </summary>
    private bool _hasIgnite;

    /// <summary>The surface FX object.</summary>
    private KFxSurface _surfaceFxObj;

	/// <summary>The surface fx objects.</summary>
	private System.Collections.Generic.List<KFxSurface> _surfaceFxObjs = new
																		 System.Collections.Generic.
																		 List<KFxSurface>();

	/// <summary>Set the surface type.</summary>
	/// <param name="surfaceType">Surface type.</param>
	private void SetSurfaceType(KSurfaceType surfaceType)
	{
		// Null when no instantiated FX matches the surface type; the null then turns the current
		// FX off.
		KFxSurface surfaceFxObj = _surfaceFxObjs.Find(s => s.surfaceType == surfaceType);

		if(_surfaceFxObj != surfaceFxObj)
		{
			// Toggle FX on when changing surface type.
			bool active = false;
			if(_surfaceFxObj)
			{
				// Carry the on/off state over to the new surface FX so a surface change mid-slide
				// keeps effects running.
				active = _surfaceFxObj.active;
				_surfaceFxObj.active = false;
			}

			_surfaceFxObj = surfaceFxObj;

			if(_surfaceFxObj)
			{
				_surfaceFxObj.active = active;
			}
		}
	}

	/// <summary>Occurs when doing an OnCollision.</summary>
	private void OnCollision()
	{
		SetSurfaceType(KCollision.defaultCollision.surfaceType);

        if (rotateTowardsVelocityOnCollision)
        {
            // Up is perpendicular to velocity in the XY plane, so the player's right axis lines up
            // with the direction of travel.
            Vector3 upVector = Vector3.Cross(Vector3.forward, velocity);
            Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, upVector);
            _transform.rotation = Quaternion.Lerp(_transform.rotation, targetRotation, groundRotationFilter * Time.deltaTime);
        }
	}

    /// <summary>Jump and set air timer to 0 to avoid input rotation.</summary>
    /// <param name="speedRatio">Speed used to compute jump force.</param>
    private void Jump(float speedRatio)
    {
        // speedRatio is expected in 0..1; a ratio of 0.5 with the defaults gives an impulse of 15.
        float jumpImpulse = Mathf.Lerp(jumpImpulseMin, jumpImpulseMax, speedRatio);

        // Local space tilts the jump with the player's rotation; otherwise it is always straight
        // up.
        ApplyJumpImpulse((applyJumpInLocalSpace ? _transform.up : Vector3.up) * jumpImpulse);

        // Jump FX and the jump event are raised only while visible; the impulse is applied either
        // way.
        if(visible)
        {
            if(_surfaceFxObj)
            {
                _surfaceFxObj.Jump();
            }

            if(OnJumpHandler != null)
            {
                OnJumpHandler();
            }
        }
      
    }

    /// <summary>Update the surface fx.</summary>
    private void UpdateSurfaceFx()
	{
		if(_surfaceFxObj)
		{
			// FX shows only in the first maxTimeOffGroundForSurfaceFx seconds off ground and fades
			// with air time.
			if(active && _airTimer < maxTimeOffGroundForSurfaceFx)
			{
				_surfaceFxObj.position = downPosition;
				// Trail scale is 1 on the ground and reaches 0 at the cutoff; at 0.01s in the air
				// it is 0.5.
				_surfaceFxObj.trailScale = 1f - _airTimer / maxTimeOffGroundForSurfaceFx;
				_surfaceFxObj.active = true;
			} 
			else
			{
				_surfaceFxObj.active = false;
			}
		}
	}

    /// <summary>Update the state using a delta time.</summary>
    /// <param name="deltaTime">Delta time.</param>
    protected override void UpdateState(float deltaTime)
    {
        // While riding the plane the player is pinned to a fixed offset from it and no physics
        // runs.
        if(KGameManager.Instance && KGameManager.Instance.isOnPlane && !KGameManager.Instance.shouldOutPlane)
        {
            position = PlanePlayers.instance.transform.position + new Vector3(-4,5,-2);       
        }
        else if (KConfig.Instance.isFlyMan)
        {
            planeFlyOver = true;
            if(!_hasIgnite)
            {
                _hasIgnite = true;
                KPlayerMajor.Instance.Ignite(0.6f,KFlamePowerUp.Level.L0);
            }
            // Fly mode keeps the player at a fixed height of 30 and moves it forward 2 units each
            // update.
            position = new Vector3(transform.localPosition.x + 2,30,transform.localPosition.z);

        }
        else
        {
            planeFlyOver = true;
            // Any jump-capable lift input drops ground suction so the jump is not held down.
            if(!onGround || (jumpImpulseMax > 0f && liftInput > 0f))
            {
                suction = 0f;
                drag = airDrag;
            } 
            else
            {
                // Ramp up suction and drag (increase downwards force and friction against the surface)
                float ramp = Mathf.Min(1f, _groundTimer * 4f);
                // Ramp reaches 1 after 0.25s on the ground (_groundTimer * 4), so suction and drag
                // build over that time.
                suction = Mathf.Lerp(0f, groundSuction, ramp);
                drag = Mathf.Lerp(0f, groundDrag, ramp);
            }

            // Compute speed ratio
            float horizontalSpeed = rightSpeed;
            // Clamped to 0..1; moving backwards gives 0, and beyond speedMax gives 1.
            float speedRatio = Mathf.Clamp01(horizontalSpeed / speedMax);

            // Check if on the ground
            if(onGround)
            {
                // Apply ground acceleration
                Vector3 tangent = Vector3.Cross(groundContactNormal, Vector3.forward).normalized;
                // Speed along the slope tangent; it is negative when moving against the slope
                // direction.
                float speed = Vector3.Dot(tangent, velocity);

                // Maintain min speed on slopes
                if(groundSpeedMin > 0f && speed < groundSpeedMin)
                {
                    float impulse = groundSpeedMin - speed;
                    // Adds only the shortfall, so speed along the tangent becomes exactly
                    // groundSpeedMin.
                    velocity += tangent * impulse;
                    speed = groundSpeedMin;
                }

                if(speed < groundAccelerationUntilSpeedMax)
                {
                    velocity += tangent * groundAcceleration * deltaTime;
                }

                // Rotate towards surface on ground transition
                if(Vector3.Dot(groundContactNormal, Vector3.up) >= 0)
                {
                    // Only surfaces facing upward are followed, so walls and ceilings do not flip
                    // the player.
                    Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, groundContactNormal);
                    _transform.rotation = Quaternion.Lerp(_transform.rotation, targetRotation, groundRotationFilter * deltaTime);
                }
                

                // Check if transitioning from air to ground
                if(visible && _airTimer > 0f)
                {
                    if (OnLandHandler != null)
                    {
                        OnLandHandler();
                    }
                    

                    /// Set landing FX.
                    if(_surfaceFxObj)
                    {
                        // Negated so a downward impact gives a positive landing strength.
                        _surfaceFxObj.Land(-groundContactNormalSpeed);
                    }
                }

                // Jump runs before the timers are reset, so a queued jump fires on the landing
                // frame.
                if(_jumpInput > 0f)
                {
                    Jump(speedRatio);
                }

                // No gliding on ground, reset timers
                _gliding = false;
                _airTimer = 0f;
                _airJumpTimer = 0f;
                _airInputTimer = 0f;
                // Input not used this frame is dropped, so jumps are never buffered across frames.
                _jumpInput = 0f;
                _groundTimer += deltaTime;
            } // On air
            else
            {
                if(rotateTowardsVelocity)
                {
                    Vector3 upVector = Vector3.Cross(Vector3.forward, velocity);
                    
                    Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward,upVector);
                    _transform.rotation = Quaternion.Lerp(_transform.rotation, targetRotation, airRotationFilter * deltaTime);
                }
                else
                {
                    // Add rotation relative to input
                    float rotationSpeed = 0f;
                    if(_liftInput > float.Epsilon)
                    {
                        _airInputTimer = Mathf.Min(inputRotationSpeedRampDuration, _airInputTimer + deltaTime);

                        float rotationMax = inputRotationMax;
                        if(inputRotationIsRelativeToVelocity)
                        {
                            Vector3 v = velocity;
                            float angleWithHorizontal = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
                            // When flying upward the limit stays at inputRotationMax; diving
                            // lowers it by the dive angle.
                            rotationMax = Mathf.Min(inputRotationMax, inputRotationMax + angleWithHorizontal);
                        }

                        float zRotation = _transform.rotation.eulerAngles.z;
                        // Euler z is 0..360, and values of 180 or more mean a downward tilt, so
                        // input can pitch up until rotationMax.
                        if( (zRotation >= 180f || zRotation < rotationMax) )
                        {
                            float ramp = _airInputTimer / inputRotationSpeedRampDuration;
                            rotationSpeed = Mathf.Lerp(inputRotationSpeedMin, inputRotationSpeedMax, ramp);
                        }
                        else if(inputRotationIsRelativeToVelocity )
                        {
                            rotationSpeed = - inputRotationSpeedMax;
                        }

                        // Rotate faster if we are above ground
                        if(maxHeightAboveTerrainForInput > 0f)
                        {
                            float terrainHeight = 0f;
                            Vector3 terrainContactNormal = Vector3.up;
                            
                            if(KTerrain.GetTerrainForLayer(terrainLayer).GetHeightAndNormal(_transform.position, out terrainHeight, out terrainContactNormal))
                            {
                                float heightAboveTerrain = _transform.position.y - terrainHeight;
                                if(heightAboveTerrain > minHeightAboveTerrainForInput)
                                {
                                    // Reaches full boost at maxHeightAboveTerrainForInput; min and
                                    // max must differ or the division is by zero.
                                    float ramp = Mathf.Min(1f, (heightAboveTerrain - minHeightAboveTerrainForInput) / (maxHeightAboveTerrainForInput - minHeightAboveTerrainForInput));
                                    // Sign flips with facing so the boost always rotates nose-down
                                    // relative to travel.
                                    float sign = - Mathf.Sign(Vector3.Dot(_transform.right, Vector3.right));
                                    rotationSpeed += inputRotationSpeedMax * 1.5f * sign * ramp;
                                }
                            }
                        }
                    }

                    // Add rotation in direction of gravity
                    if(alwaysGravityRotation || _liftInput <= float.Epsilon)
                    {
                        _airInputTimer = 0f;
                        float sign = - Mathf.Sign(Vector3.Dot(_transform.right, Vector3.right));
                        // Slow speed gives stronger gravity rotation; at full speed ratio it uses
                        // gravityRotationSpeedMin.
                        rotationSpeed += Mathf.Lerp(gravityRotationSpeedMax, gravityRotationSpeedMin, speedRatio) * sign;
                    }


                    float angle = rotationSpeed * deltaTime;
                    // Guards against NaN reaching the rotation, which would corrupt the transform.
                    if(!float.IsNaN(angle))
                    {
                        _transform.rotation *= Quaternion.AngleAxis(angle, Vector3.forward);
                    }
                }

                // Apply lateral drag
                float lateralSpeed = Vector3.Dot(_transform.up, velocity);

                float lateralDrag = Mathf.Lerp(lateralDragMin, lateralDragMax, speedRatio);
                if(lateralSpeed <= 0f)
                {
                    // Drag is scaled down as the player turns away from facing right, and is zero
                    // when facing left.
                    lateralSpeed *= Mathf.Max(0f, Vector3.Dot(_transform.right, Vector3.right));
                    // Min keeps drag from overshooting, so it never reverses the sideways motion.
                    velocity += _transform.up * Mathf.Min(-lateralSpeed, lateralDrag * deltaTime);
                }

                // Apply acceleration
                Vector3 forward = Vector3.right;
                float forwardSpeed = Vector3.Dot(velocity, forward);

                if(airSpeedMin > 0f && forwardSpeed < airSpeedMin)
                {
                    float impulse = airSpeedMin - forwardSpeed;
                    // Tops forward speed up to exactly airSpeedMin, like the ground minimum on
                    // slopes.
                    velocity += forward * impulse;
                    forwardSpeed = airSpeedMin;
                }

                if(forwardSpeed < airAccelerationUntilSpeedMax)
                {
                    velocity += forward * airAcceleration * deltaTime;
                }

                // Start gliding
                _gliding = (_airTimer > minAirTimeForGlide && horizontalSpeed > minForwardSpeedForGlide && Mathf.Abs(lateralSpeed) < maxLateralSpeedForGlide);

                // Air jump
                if(timeBetweenAirJumps > 0f)
                {
                    _airJumpTimer += deltaTime;
                    if(_jumpInput > 0f && _airJumpTimer > timeBetweenAirJumps)
                    {
                        Jump(speedRatio);
                        _airJumpTimer = 0f;
                    }
                }

                // Update air timer
                if(onCeiling)
                {
                    // Touching a ceiling counts as contact, so air-based effects such as gliding
                    // restart their timing.
                    _airTimer = 0f;
                }
                else
                {
                    _airTimer += deltaTime;
                }

                _groundTimer = 0f;
                _jumpInput = 0f;
            }
            
        }
 
    }

	/// <summary>Start this instance.</summary>
	private void Start()
	{
		instance = this;
		// Add event handler
		OnCollisionHandler += OnCollision;

		// Create surface FX objects
		foreach(KFxSurface surfaceFxPrefab in surfaceFxPrefabs)
		{
			// FX objects are parented to the player so they follow it.
			_surfaceFxObjs.Add(TransformUtils.Instantiate(surfaceFxPrefab, _transform));
		}

		SetSurfaceType(defaultSurfaceType);
        // _startTime is recorded here but not read in this class.
        _startTime = Time.time;

    }

	/// <summary>Raises the enable event.</summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		// Reset states
		_gliding = false;
		// Reset so a re-enabled player does not fire a landing or jump left over from before.
		_airTimer = 0f;
		_airJumpTimer = 0f;
		_airInputTimer = 0f;
		_groundTimer = 0f;
		_liftInput = 0f;
		_jumpInput = 0f;

		SetSurfaceType(defaultSurfaceType);
	}

	#region UNITY CALLBACKS

	/// <summary>Update the surface fx after the last one.</summary>
	private void LateUpdate()
	{
		// Runs after the physics update so the FX uses this frame's air timer and position.
		UpdateSurfaceFx();
	}

	#endregion

}
