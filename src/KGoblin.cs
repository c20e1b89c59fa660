/*
 * Runs a goblin enemy as a major-state machine of Idle, Scare, Walk, Damage and Died, with a float
 * minor state that varies the idle animation. Each boolean property enters its state only when not
 * already in it and runs that state's entry work. majorState stamps the time and pushes the value
 * to the animator. Update advances the states on timers: Idle turns to Scare when the player comes
 * close, Scare to Walk, Damage back to Walk, and Died to despawn. Enabled goblins are kept in a
 * static list that villagers read for collisions.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGoblin : MonoBehaviour {
  private enum State {
    None = -1,
    Idle = 0,
    Scare,
    Walk,
    Damage,
    Died
  }

  // externally settable
  public int hp;
  public int energy;
  public float goblinRadius = 1.0f;
  public float scareRadius = 600;
  public float kickAngle = 20.0f;
  public float kickSpeed = 10.0f;
  public float speedMax = 10f;
  public float speedMin = 20f;
  public float damageDuration;
  public float diedDuration;
  public float scareDuration;
  public float damageSpeedImpact;
  public float diedSpeedImpact = 2.0f;
  public float idleMinorStateMax;

  public GameObject critFxPrefab;
  public GameObject damageFxPrefab;
  public GameObject diedFxPrefab;
  public GameObject soulFxPrefab;
  public GameObject spawnPrefab;

  /// <summary>
  /// Filled in OnEnable and emptied in OnDisable, so it holds only enabled goblins.
  /// </summary>
  private static List<KGoblin> g_allGoblins = new List<KGoblin>(64);

  private int _currentHp;
  private float _idleStateDuration;
  private float _majorStateTime;
  private float _minorStateTime;
  private float _goblinMinorState;
  private State _goblinMajorState;
  private Animator _animatorObj;
  private KGoblinStatusBar _goblinStatusBar;
  private KPlayerController _playerController;

  public static System.Action<KGoblin, int> GoblinDiedEvent;

  /// <summary>
  /// Setting idle while already idle rerolls the minor state once the random 5 to 15 second hold
  /// has elapsed, and Update calls it every idle frame for that purpose. Entering idle stops the
  /// controller and snaps it to the surface.
  /// </summary>
  public bool idle {
    get { return _goblinMajorState == State.Idle; }
    set {
      if (_goblinMajorState != State.Idle) {
        majorState = State.Idle;
        _playerController.enabled = false;
        _playerController.SnapToSurface();
      } else {
        if (Time.time - _minorStateTime > _idleStateDuration) {
          _idleStateDuration = Random.Range(5.0f, 15.0f);
          minorState = Random.Range(0, idleMinorStateMax);
        }
      }
    }
  }

  public bool scare {
    get { return _goblinMajorState == State.Scare; }
    set {
      if (_goblinMajorState != State.Scare) {
        majorState = State.Scare;
        if (_goblinStatusBar) {
          _goblinStatusBar.ShowExclamationMark();
        }
      }
    }
  }

  public bool walk {
    get { return _goblinMajorState == State.Walk; }
    set {
      if (_goblinMajorState != State.Walk) {
        majorState = State.Walk;
        _playerController.enabled = true;
      }
    }
  }

  public bool damage {
    get { return _goblinMajorState == State.Damage; }
    set {
      if (_goblinMajorState != State.Damage) {
        majorState = State.Damage;
        OnDamage();
      }
    }
  }

  public bool died {
    get { return _goblinMajorState == State.Died; }
    set {
      if (_goblinMajorState != State.Died) {
        majorState = State.Died;
        OnDied();
      }
    }
  }

  private State majorState {
    set {
      _goblinMajorState = value;
      _majorStateTime = Time.time;
      _animatorObj.SetInteger(KDefine.MajorStateHash, (int)value);
    }
  }

  private float minorState {
    set {
      _goblinMinorState = value;
      _minorStateTime = Time.time;
      _animatorObj.SetFloat(KDefine.MinorStateHash, value);
    }
  }

  public bool ContainPoint(Vector3 point, float radius) {
    float r = this.goblinRadius + radius;
    Vector2 that = transform.position - point;
    return that.sqrMagnitude < r * r;
  }

  public void Despawn() {
    KSpawnPool.Despawn(gameObject);
  }

  public bool TakeCritDamage(int damage) {
    if (critFxPrefab) {
      TransformUtils.Instantiate(critFxPrefab, transform, true, true);
    }
    // Only None, Idle, Scare and Walk take damage; during Damage or Died, hits are ignored and
    // report false.
    if (_goblinMajorState < State.Damage) {
      _currentHp -= damage;
      if (_currentHp <= 0) {
        died = true;
        return true;
      }
      this.damage = true;
      // Example: hp 3 and a hit of 1 leave 2, so the bar is set to about 0.67.
      _goblinStatusBar.ChangeHealthValue(damage, (float)_currentHp / hp);
      return false;
    }
    return false;
  }
 
  public bool TakeDamage(int damage) {
    if (_goblinMajorState < State.Damage) {
      _currentHp -= damage;
      if (_currentHp <= 0) {
        died = true;
        return true;
      }
      this.damage = true;
      _goblinStatusBar.ChangeHealthValue(damage, (float)_currentHp / hp);
      return false;
    }
    return false;
  }

  private void OnDamage() {
    var v = _playerController.velocity;
    var s = v.magnitude;
    var d = s < 1e-5 ? transform.right : v / s;
    if (KPlayerMajor.Instance) {
      // With the player present, the knockback keeps the current direction but takes the player's
      // speed plus damageSpeedImpact.
      s = KPlayerMajor.Instance.speed + damageSpeedImpact;
    } else {
      s = Mathf.Max(0, s + kickSpeed * 0.3f);
    }
    _playerController.velocity = d * s;
    _playerController.speedMax = s;

    // play fx
    if (damageFxPrefab) {
      TransformUtils.Instantiate(damageFxPrefab, transform, true, true);
    }
    iTween.PunchPosition(_animatorObj.gameObject, new Vector3(1.5f, 0, 0), damageDuration);
  }

  private void OnDied() {
    // kick back
    var v = _playerController.velocity;
    var s = v.magnitude;
    var d = s < 1e-5 ? transform.right : v / s;
    var q = Quaternion.AngleAxis(kickAngle, Vector3.forward);
    // The direction is turned upward by kickAngle about the z axis; a velocity of (10, 0) with
    // angle 20 and kickSpeed 10 becomes about (18.8, 6.8).
    d = q * d;
    s = Mathf.Max(0, s + kickSpeed);
    _playerController.velocity = d * s;
    _playerController.speedMax = s;

    // hide goblin status bar
    if (_goblinStatusBar) {
      _goblinStatusBar.HideHealthBar();
    }

    // notify event
    if (GoblinDiedEvent != null) {
      // Listeners receive this goblin's energy value along with the goblin.
      GoblinDiedEvent(this, energy);
    }

    // play fx
    if (diedFxPrefab) {
      TransformUtils.Instantiate(diedFxPrefab, transform, false, true);
    }
    EnergyDisplay.energyDisplayInstance.CreateEnergy(transform.position);
    if (spawnPrefab)
    {
      TransformUtils.Instantiate(spawnPrefab, transform, false, true);
    }
  }

  private void UpdateAI() {
  }

  private void Awake() {
    _animatorObj = GetComponentInChildren<Animator>();
    _goblinStatusBar = GetComponentInChildren<KGoblinStatusBar>();
    _playerController = GetComponentInChildren<KPlayerController>();
  }

  private void OnEnable() {
    _currentHp = hp;
    // Resetting to None makes the idle setter below take its entry branch, so a reused goblin
    // stops and snaps to the surface.
    _goblinMajorState = State.None;
    _goblinMinorState = 0.0f;
    idle = true;
    _playerController.velocity = Vector3.right * Random.Range(speedMin, speedMax);
    g_allGoblins.Add(this);
  }

  private void OnDisable() {
    g_allGoblins.Remove(this);
  }

  private void Update() {
    if (_goblinMajorState == State.Idle) {
      idle = true;
      if (KPlayerMajor.Instance) {
        Vector3 delta = KPlayerMajor.Instance.transform.position - transform.position;
        float r = scareRadius;
        if (KPlayerMajor.Instance) {
          // The radius is scaled by player speed and compared with the squared distance; at speed
          // 20 the threshold is 600, which a distance of about 24.5 meets.
          r *= KPlayerMajor.Instance.velocity.magnitude * 0.05f;
        }
        if (delta.sqrMagnitude < r) {
          scare = true;
        }
      }
    } else if (_goblinMajorState == State.Scare) {
      if (Time.time - _majorStateTime > scareDuration) {
        walk = true;
      }
    } else if (_goblinMajorState == State.Walk) {
      UpdateAI();
    } else if (_goblinMajorState == State.Damage) {
      if (Time.time - _majorStateTime > damageDuration) {
        walk = true;
        // Leaving Damage restores the controller's initial top speed that OnDamage overrode.
        _playerController.speedMax = _playerController.initialSpeedMax;
        if (_goblinStatusBar) {
          _goblinStatusBar.HideHealthBar();
        }
      }
    } else {
      // This is subtracted per frame, not per second, so the slowdown depends on frame rate.
      _playerController.speedMax -= diedSpeedImpact;
      if (Time.time - _majorStateTime > diedDuration) {
        Despawn();
      }
    }
  }

  public static List<KGoblin> allMonsters {
    get { return g_allGoblins; }
  }
}
