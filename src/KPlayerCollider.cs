/*
 * Moves a circular body through 2D terrain in fixed steps and smooths where it is drawn between
 * those steps. Each active FixedUpdate runs UpdateSpeedMaxLimit, ApplyForces, MoveAndCollide and
 * then the UpdateState hook, and advances _nextPosition. Update lerps the transform from
 * _prevPosition to _nextPosition. Collisions record ground or ceiling contact times, and onGround
 * and onCeiling read those with a grace window.
 */
using UnityEngine;
using System;
public class KPlayerCollider : MonoBehaviour {
  const int MaxCollisionIterations = 2;
  /// <summary>
  /// Seconds a contact stays reported after the last touch; KickSpeed also multiplies kickSpeed by
  /// it.
  /// </summary>
  const float ContactTime = 0.3f;
  public KPlayerLayer playerLayer = KPlayerLayer.Player;
  public Action OnJumpHandler;
  public Action OnLandHandler;
  public Action OnCollisionHandler;
  /// <summary>
  /// Called on each collision after KCollision.defaultCollision is filled. Returning false ends the
  /// response for that step, so the body's position and velocity are not changed by the hit.
  /// </summary>
  public Func<bool> PreCollisonHandler;
  public KTerrainLayer terrainLayer;
  public float initialRadius = 1f;
  public float initialGravity = -10f;
  public float initialSpeedMax = 20f;
  public Vector3 initialVelocity = Vector3.right;
  public float initialSpeedMaxLimit;
  public float initialSpeedMaxLimitDuration;
  float _radius;
  float _sqrRadius;
  float _speed;
  float _speedMax;
  float _bounce;
  float _suction;
  float _drag;
  Vector3 _force;
  Vector3 _gravity;
  Vector3 _velocity;
  float _speedMaxLimitTimer;
  float _lastFixedTime;
  float _groundContactTime;
  float _ceilingContactTime;
  Vector3 _nextPosition;
  Vector3 _prevPosition;
  KCollision _collision;
  KCollision _groundCollision;
  KCollision _ceilingCollision;
  bool _active;
  public float bounce {
    get {
      return _bounce;
    }
    set {
      _bounce = value;
    }
  }
  public float drag {
    get {
      return _drag;
    }
    set {
      _drag = value;
    }
  }
  public float suction {
    get {
      return _suction;
    }
    set {
      _suction = value;
    }
  }
  public float radius {
    get {
      return _radius;
    }
    set {
      _radius = value;
      // The squared radius is cached and kept in step with the radius, so set radius through this
      // property.
      _sqrRadius = value * value;
    }
  }
  public float sqrRadius {
    get {
      return _sqrRadius;
    }
  }
  public float gravity {
    get {
      return _gravity.y;
    }
    set {
      _gravity.y = value;
    }
  }
  public float speed {
    get {
      return _speed;
    }
  }
  public float speedMax {
    get {
      return _speedMax;
    }
    set {
      // Clamped to at least float.Epsilon, so dividing by speedMax stays finite when it is set
      // through here.
      _speedMax = value > float.Epsilon ? value : float.Epsilon;
    }
  }
  public Vector3 force {
    get {
      return _force;
    }
    set {
      _force = value;
    }
  }
  public Vector3 velocity {
    get {
      return _velocity;
    }
    set {
      _velocity = value;
      _speed = value.magnitude;
    }
  }
  public bool active {
    get {
      return _active;
    }
    set {
      _active = value;
    }
  }
  public bool visible {
    get {
      return _collision.visible;
    }
  }
  public bool onGround {
    get {
      return Time.time - _groundContactTime < ContactTime;
    }
  }
  public bool onCeiling {
    get {
      return Time.time - _ceilingContactTime < ContactTime;
    }
  }
  public float groundContactNormalSpeed {
    get {
      return _groundCollision.normalSpeed;
    }
  }
  public float ceilingContactNormalSpeed {
    get {
      return _ceilingCollision.normalSpeed;
    }
  }
  public Vector3 groundContactNormal {
    get {
      return _groundCollision.normal;
    }
  }
  public Vector3 ceilingContactNormal {
    get {
      return _ceilingCollision.normal;
    }
  }
  public float upSpeed {
    get {
      return Vector3.Dot(_velocity, _transform.up);
    }
  }
  public float rightSpeed {
    get {
      return Vector3.Dot(_velocity, _transform.right);
    }
  }
  public Vector3 up {
    get {
      return _transform.up;
    }
  }
  public Vector3 right {
    get {
      return _transform.right;
    }
  }
  public Vector3 position {
    get {
      return _transform.position;
    }
    set {
      // Setting the next and previous positions together teleports the body, so Update has no gap
      // to interpolate across.
      _nextPosition = value;
      _prevPosition = value;
      _transform.position = value;
    }
  }
  public Vector3 upPosition {
    get {
      return _transform.position + _transform.up * _radius;
    }
  }
  public Vector3 downPosition {
    get {
      return _transform.position - _transform.up * _radius;
    }
  }
  protected Transform _transform;
  public static KCollision helpCollision;
  public void ApplyForce(Vector3 force) {
    _force += force;
  }
  public void ApplyJumpImpulse(Vector3 impulse) {
    velocity += impulse;
    // Backdates the ground contact so onGround turns false at once and ApplyForces stops applying
    // suction during the jump.
    _groundContactTime = Time.time - ContactTime;
  }
  public void ImpactSpeed(float speedImpact) {
    // Takes speedImpact off the magnitude and keeps the direction. With speed 10, an impact of 4
    // leaves 6, and an impact of 12 stops the body.
    float speed = _speed - speedImpact;
    velocity = speed > float.Epsilon ? Vector3.ClampMagnitude(_velocity, speed) : Vector3.zero;
  }
  public void KickSpeed(float kickAngle, float kickSpeed) {
    // Turns the heading, or transform right when the body is nearly still, by kickAngle degrees
    // about z. It changes the speed by kickSpeed times ContactTime, floored at zero.
    Vector3 normal = _speed > float.Epsilon ? _velocity / _speed : _transform.right;
    normal = Quaternion.AngleAxis(kickAngle, Vector3.forward) * normal;
    float speed = Mathf.Max(0f, _speed + kickSpeed * ContactTime);
    velocity = normal * speed;
  }
  public void ManualUpdate() {
    // Runs one simulation step, then puts the transform at the result without Update's
    // interpolation.
    FixedUpdate();
    _prevPosition = _nextPosition;
    _transform.position = _nextPosition;
  }
  public void SnapToSurface() {
    KTerrain terrain = KTerrain.GetTerrainForLayer(terrainLayer);
    if (terrain) {
      _collision.Invalidate();
      // Projects down from the pending position. The body moves, through position, only when the
      // terrain reports a hit.
      if (terrain.SnapToSurface(_nextPosition, _radius, Vector3.down, ref _collision)) {
        position = _collision.position;
      }
    }
  }
  void Awake() {
    _transform = transform;
  }
  protected virtual void OnEnable() {
    radius = initialRadius;
    gravity = initialGravity;
    speedMax = initialSpeedMax;
    velocity = initialVelocity;
    _drag = 0f;
    _bounce = 0f;
    _suction = 0f;
    _force = Vector3.zero;
    _groundContactTime = 0f;
    _ceilingContactTime = 0f;
    _groundCollision.Invalidate();
    _ceilingCollision.Invalidate();
    _nextPosition = _transform.position;
    _prevPosition = _nextPosition;
    _lastFixedTime = Time.time;
    if (initialSpeedMaxLimitDuration > 0f) {
      _speedMax = initialSpeedMaxLimit;
      _speedMaxLimitTimer = initialSpeedMaxLimitDuration;
    }
    _active = true;
  }
  protected virtual void FixedUpdate() {
    // The window shifts first, so Update interpolates from the start of this step to its end.
    _prevPosition = _nextPosition;
    if (_active) {
      float deltaTime = Time.deltaTime;
      UpdateSpeedMaxLimit(deltaTime);
      ApplyForces(deltaTime);
      MoveAndCollide(deltaTime);
      UpdateState(deltaTime);
    }
    _lastFixedTime = Time.time;
  }
  protected virtual void Update() {
    // Fraction of the fixed step that has passed since the last step. Vector3.Lerp clamps it to
    // 0..1, so the transform waits at _nextPosition if frames run past.
    float t = (Time.time - _lastFixedTime) / Time.fixedDeltaTime;
    _transform.position = Vector3.Lerp(_prevPosition, _nextPosition, t);
  }
  void UpdateSpeedMaxLimit(float deltaTime) {
    if (_speedMaxLimitTimer > 0f) {
      _speedMaxLimitTimer -= deltaTime;
      if (_speedMaxLimitTimer <= 0f) {
        _speedMax = initialSpeedMax;
      }
    }
  }
  void ApplyForces(float deltaTime) {
    _velocity += (_force + _gravity) * deltaTime;
    _speed = _velocity.magnitude;
    if (_drag > 0f && _speed > 0f) {
      // Scales velocity down by drag/speed*dt, which removes about drag*dt of speed. With speed
      // 10, drag 20 and dt 0.02 the factor is 0.04, leaving speed 9.6.
      _velocity -= _velocity * Mathf.Min(_speed, _drag / _speed * deltaTime);
    }
    if (_suction > 0f && onGround) {
      // Suction pushes the body into the last ground surface while the contact window is open.
      _velocity -= _groundCollision.normal * (_suction * deltaTime);
    }
    _speed = _velocity.magnitude;
  }
  void MoveAndCollide(float deltaTime) {
    if (_speed <= 0.01f) {
      _velocity = Vector3.zero;
      _speed = 0f;
      return;
    }
    KTerrain terrain = KTerrain.GetTerrainForLayer(terrainLayer);
    if (terrain) {
      for (int i = 0; i < MaxCollisionIterations; ++i) {
        _collision.Invalidate();
        if (!terrain.TestCircleCollision(_nextPosition, _radius, _velocity, deltaTime, (int)playerLayer, ref _collision)) {
          break;
        }
        // Spends the time needed to reach the contact, so later passes and the final move use only
        // what is left of the step.
        deltaTime -= _collision.distance / _speed;
        _collision.speed = _speed;
        _collision.normalSpeed = Vector2.Dot(_velocity, _collision.normal);
        // Published before the handlers so that PreCollisonHandler and OnCollisionHandler can read
        // this contact.
        KCollision.defaultCollision = _collision;
        if (PreCollisonHandler != null && !PreCollisonHandler()) {
          break;
        }
        _nextPosition = _collision.position;
        float impact = _collision.normalSpeed * (_bounce + _collision.bounce + 1f);
        float friction = _collision.friction * deltaTime;
        Vector3 normal = _collision.normal;
        // Removes the normal velocity times (1 + bounce) and friction*dt along the tangent. With
        // normal (0,1), velocity (10,-5), no bounce and friction f, the result is (10-f, 0).
        _velocity -= new Vector3(normal.x * impact + normal.y * friction, normal.y * impact - normal.x * friction, 0f);
        // Any normal with an upward part counts as ground; walls and downward normals count as
        // ceiling.
        if (Vector3.Dot(_collision.normal, Vector3.up) > 0f) {
          _groundContactTime = Time.time;
          _groundCollision = _collision;
        }
        else {
          _ceilingContactTime = Time.time;
          _ceilingCollision = _collision;
        }
        if (OnCollisionHandler != null) {
          OnCollisionHandler();
        }
      }
    }
    // The speed cap applies after collision so a bounce cannot go past speedMax. The body then
    // moves for the time that remains.
    _velocity = Vector3.ClampMagnitude(_velocity, _speedMax);
    _speed = _velocity.magnitude;
    _nextPosition += _velocity * deltaTime;
  }
  /// <summary>
  /// Subclasses use this hook to apply control after each active step.
  /// </summary>
  protected virtual void UpdateState(float deltaTime) {
  }
}
