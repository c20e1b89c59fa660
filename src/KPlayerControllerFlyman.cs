/*
 * Steers a flying player each physics step through UpdateState. On the ground it ramps suction and
 * drag, keeps a minimum slope speed, aligns to the surface and jumps. In the air it pitches the
 * body from lift, height and gravity, damps sinking, keeps a minimum rightward speed and decides
 * whether it is gliding. Surface effects are switched by collision surface type and placed each
 * frame in LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
public sealed class KPlayerControllerFlyman : KPlayerController {
  public float jumpImpulseMin = 10f;
  public float jumpImpulseMax = 20f;
  public float minAirTimeForGlide = 0.1f;
  public float minForwardSpeedForGlide = 20f;
  public float maxLateralSpeedForGlide = 5f;
  public float minHeightAboveTerrainForInput;
  public float maxHeightAboveTerrainForInput;
  public KSurfaceType defaultSurfaceType;
  public KFxSurface[] surfaceFxPrefabs;
  public bool alwaysGravityRotation;
  public bool applyJumpInLocalSpace;
  public bool rotateTowardsVelocity;
  public bool rotateTowardsVelocityOnCollision = true;
  bool rotateTowardsVelocityWhenJumping;
  bool inputRotationIsRelativeToVelocity;
  float jumpSnapRotation;
  float inputRotationSpeedRampDuration = 0.5f;
  float maxTimeOffGroundForSurfaceFx = 0.02f;
  float timeBetweenAirJumps = -1f;
  bool _gliding;
  float _airTimer;
  float _airInputTimer;
  float _airJumpTimer;
  float _groundTimer;
  float _jumpInput;
  float _liftInput;
  KFxSurface _surfaceFxObj;
  List<KFxSurface> _surfaceFxObjs = new List<KFxSurface>();
  public override bool gliding {
    get {
      return _gliding;
    }
  }
  public override float liftInput {
    get {
      return _liftInput;
    }
    set {
      // A positive value while the previous lift was below 1 raises a jump request. UpdateState
      // clears the request at the end of the next step, whether or not it jumped.
      if (value > 0f && _liftInput < 1f) {
        _jumpInput = 1f;
      }
      _liftInput = value;
    }
  }
  void SetSurfaceType(KSurfaceType surfaceType) {
    KFxSurface objSurface = _surfaceFxObjs.Find(s => {return s.surfaceType == surfaceType; });
    if (_surfaceFxObj != objSurface) {
      bool activeFx = false;
      if (_surfaceFxObj) {
        // The outgoing effect's on/off state passes to the incoming one, so an effect that is
        // showing keeps showing when the surface type changes.
        activeFx = _surfaceFxObj.active;
        _surfaceFxObj.active = false;
      }
      _surfaceFxObj = objSurface;
      if (_surfaceFxObj) {
        _surfaceFxObj.active = activeFx;
      }
    }
  }
  void OnCollision() {
    SetSurfaceType(KCollision.defaultCollision.surfaceType);
    if (rotateTowardsVelocityOnCollision) {
      Vector3 vecRight = Vector3.Cross(Vector3.forward, velocity);
      Quaternion q = Quaternion.LookRotation(Vector3.forward, vecRight);
      // After each contact, turns transform right toward the velocity, blended by
      // groundRotationFilter per step.
      _transform.rotation = Quaternion.Lerp(_transform.rotation, q, groundRotationFilter * Time.deltaTime);
    }
  }
  void Jump(float speedRatio) {
    // Faster bodies jump harder. With the defaults of 10 and 20, a speed ratio of 0.5 gives an
    // impulse of 15.
    float impulse = Mathf.Lerp(jumpImpulseMin, jumpImpulseMax, speedRatio);
    ApplyJumpImpulse((applyJumpInLocalSpace ? _transform.up : Vector3.up) * impulse);
    if (visible) {
      if (_surfaceFxObj) {
        _surfaceFxObj.Jump();
      }
      if (OnJumpHandler != null) {
        OnJumpHandler();
      }
    }
  }
  void UpdateSurfaceFx() {
    if (_surfaceFxObj) {
      if (active && _airTimer < maxTimeOffGroundForSurfaceFx) {
        _surfaceFxObj.position = downPosition;
        // The trail shrinks linearly over the first 0.02 seconds off the ground; after 0.01
        // seconds in the air the scale is 0.5.
        _surfaceFxObj.trailScale = 1f - _airTimer / maxTimeOffGroundForSurfaceFx;
        _surfaceFxObj.active = true;
      }
      else {
        _surfaceFxObj.active = false;
      }
    }
  }
  protected override void UpdateState(float deltaTime) {
    // Air settings also apply while jumping from the ground, so suction does not pull against the
    // jump.
    if (!onGround || (jumpImpulseMax > 0f && liftInput > 0f)) {
      suction = 0f;
      drag = airDrag;
    }
    else {
      // Ground suction and drag ramp in over a quarter second of contact; after 0.1 seconds they
      // are at 40 percent.
      float groundFactor = Mathf.Min(1f, _groundTimer * 4f);
      suction = Mathf.Lerp(0f, groundSuction, groundFactor);
      drag = Mathf.Lerp(0f, groundDrag, groundFactor);
    }
    float vecRightSpeed = rightSpeed;
    float vecRightSpeedScale = Mathf.Clamp01(vecRightSpeed / speedMax);
    if (onGround) {
      // This is the slope tangent: a flat normal (0,1,0) crossed with forward gives (1,0,0).
      Vector3 vecRightProj = Vector3.Cross(groundContactNormal, Vector3.forward).normalized;
      float currentGroundSpeed = Vector3.Dot(vecRightProj, velocity);
      if (groundSpeedMin > 0f && currentGroundSpeed < groundSpeedMin) {
        // Raises the tangent speed to groundSpeedMin; a speed of 12 against a minimum of 20 adds
        // 8.
        float addSpeed = groundSpeedMin - currentGroundSpeed;
        velocity += vecRightProj * addSpeed;
        currentGroundSpeed = groundSpeedMin;
      }
      if (currentGroundSpeed < groundAccelerationUntilSpeedMax) {
        velocity += vecRightProj * groundAcceleration * deltaTime;
      }
      if (Vector3.Dot(groundContactNormal, Vector3.up) >= 0f) {
        Quaternion q = Quaternion.LookRotation(Vector3.forward, groundContactNormal);
        _transform.rotation = Quaternion.Lerp(_transform.rotation, q, groundRotationFilter * deltaTime);
      }
      if (visible) {
        // A positive air timer marks the first grounded step after flight. Land receives the
        // impact as a positive downward speed.
        if (_airTimer > 0f) {
          if (OnLandHandler != null) {
            OnLandHandler();
          }
          if (_surfaceFxObj) {
            _surfaceFxObj.Land(-groundContactNormalSpeed);
          }
        }
      }
      if (_jumpInput > 0f) {
        Jump(vecRightSpeedScale);
      }
      _gliding = false;
      _airTimer = 0f;
      _airJumpTimer = 0f;
      _airInputTimer = 0f;
      _jumpInput = 0f;
      _groundTimer += deltaTime;
    }
    else {
      if (rotateTowardsVelocity) {
        // For a velocity of (vx, vy) this gives (-vy, vx). Using that as up makes transform right
        // point along the velocity.
        Vector3 velRight = Vector3.Cross(Vector3.forward, velocity);
        Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, velRight);
        _transform.rotation = Quaternion.Lerp(_transform.rotation, targetRotation, airRotationFilter * deltaTime);
      }
      else {
        float rotSpeed = 0f;
        if (_liftInput > float.Epsilon) {
          _airInputTimer = Mathf.Min(inputRotationSpeedRampDuration, _airInputTimer + deltaTime);
          float maxAngle = inputRotationMax;
          if (inputRotationIsRelativeToVelocity) {
            Vector3 velocityDir = velocity;
            float velocityAngle = Mathf.Atan2(velocityDir.y, velocityDir.x) * Mathf.Rad2Deg;
            // When descending, the pitch cap drops by the velocity angle; a cap of 60 and a path
            // 30 degrees down give 30.
            maxAngle = Mathf.Min(inputRotationMax, inputRotationMax + velocityAngle);
          }
          float rotAngle = _transform.rotation.eulerAngles.z;
          // An euler z between maxAngle and 180 means the body is already pitched past the cap.
          // Lift then adds no rotation, or turns the body back when the cap follows the velocity.
          if (rotAngle < 180f && rotAngle >= maxAngle) {
              if (inputRotationIsRelativeToVelocity) {
              rotSpeed = -inputRotationSpeedMax;
            }
          }
          else {
            float ratio = _airInputTimer / inputRotationSpeedRampDuration;
            rotSpeed = Mathf.Lerp(inputRotationSpeedMin, inputRotationSpeedMax, ratio);
          }
          if (maxHeightAboveTerrainForInput > 0f) {
            float terrainHeight = 0f;
            Vector3 terrainNormal = Vector3.up;
            if (KTerrain.GetTerrainForLayer(terrainLayer).GetHeightAndNormal(_transform.position, out terrainHeight, out terrainNormal)) {
              float heightAboveTerrain = _transform.position.y - terrainHeight;
              if (heightAboveTerrain > minHeightAboveTerrainForInput) {
                float t = Mathf.Min(1f, (heightAboveTerrain - minHeightAboveTerrainForInput) / (maxHeightAboveTerrainForInput - minHeightAboveTerrainForInput));
                // The sign is negative when right points toward world right, so rotation turns
                // right downward for either facing. Above minHeightAboveTerrainForInput the push
                // grows linearly, up to 1.5 times inputRotationSpeedMax at
                // maxHeightAboveTerrainForInput.
                float directionSign = -Mathf.Sign(Vector3.Dot(_transform.right, Vector3.right));
                rotSpeed += inputRotationSpeedMax * 1.5f * directionSign * t;
              }
            }
          }
        }
        if (alwaysGravityRotation || _liftInput <= float.Epsilon) {
          _airInputTimer = 0f;
          float directionSign = -Mathf.Sign(Vector3.Dot(_transform.right, Vector3.right));
          // Gravity pitch is fastest at low speed. With the defaults of 90 and 30, a speed ratio
          // of 0.5 gives 60 degrees per second.
          rotSpeed += Mathf.Lerp(gravityRotationSpeedMax, gravityRotationSpeedMin, vecRightSpeedScale) * directionSign;
        }
        float rotDelta = rotSpeed * deltaTime;
        // A NaN rotation is skipped so it cannot spread into the transform rotation.
        if (!float.IsNaN(rotDelta)) {
          _transform.rotation *= Quaternion.AngleAxis(rotDelta, Vector3.forward);
        }
      }
      float vecUpSpeed = Vector3.Dot(_transform.up, velocity);
      float actualLateralDrag = Mathf.Lerp(lateralDragMin, lateralDragMax, vecRightSpeedScale);
      if (vecUpSpeed <= 0f) {
        // Only sinking along the body's up counts, scaled by how far right faces world right.
        // Facing left or straight up removes none of it.
        vecUpSpeed *= Mathf.Max(0f, Vector3.Dot(_transform.right, Vector3.right));
        // Adds back up to lateralDrag*dt along up, never more than the sinking speed. Sinking at
        // -10 while facing right, with drag 50 and dt 0.02, adds 1.
        velocity += _transform.up * Mathf.Min(-vecUpSpeed, actualLateralDrag * deltaTime);
      }
      Vector3 vecRight = Vector3.right;
      float currentAirSpeed = Vector3.Dot(velocity, vecRight);
      if (airSpeedMin > 0f && currentAirSpeed < airSpeedMin) {
        float addSpeed = airSpeedMin - currentAirSpeed;
        velocity += vecRight * addSpeed;
        currentAirSpeed = airSpeedMin;
      }
      if (currentAirSpeed < airAccelerationUntilSpeedMax) {
        velocity += vecRight * airAcceleration * deltaTime;
      }
      _gliding = _airTimer > minAirTimeForGlide && vecRightSpeed > minForwardSpeedForGlide && Mathf.Abs(vecUpSpeed) < maxLateralSpeedForGlide;
      // An air jump needs a positive interval, plus a request made after that interval has passed
      // since the last air jump.
      if (timeBetweenAirJumps > 0f) {
        _airJumpTimer += deltaTime;
        if (_jumpInput > 0f && _airJumpTimer > timeBetweenAirJumps) {
          Jump(vecRightSpeedScale);
          _airJumpTimer = 0f;
        }
      }
      // Touching a ceiling holds the air timer at zero, which also keeps the surface effects
      // showing.
      if (onCeiling) {
        _airTimer = 0f;
      }
      else {
        _airTimer += deltaTime;
      }
      _groundTimer = 0f;
      _jumpInput = 0f;
    }
  }
  void Start() {
    OnCollisionHandler += OnCollision;
    for (int i = 0; i < surfaceFxPrefabs.Length; ++i) {
      _surfaceFxObjs.Add(TransformUtils.Instantiate(surfaceFxPrefabs[i], _transform));
    }
    SetSurfaceType(defaultSurfaceType);
  }
  protected override void OnEnable() {
    base.OnEnable();
    _gliding = false;
    _airTimer = 0f;
    _airJumpTimer = 0f;
    _airInputTimer = 0f;
    _groundTimer = 0f;
    _liftInput = 0f;
    _jumpInput = 0f;
    // Unity runs OnEnable before Start, so on the first enable the list is still empty and Start
    // makes the selection.
    SetSurfaceType(defaultSurfaceType);
  }
  void LateUpdate() {
    UpdateSurfaceFx();
  }
}
