/*
 * Runs a villager as a state machine of Idle, Jail, Fear and Repay. Jail disables the movement
 * controller and paces back and forth around the jail point until Free restores Idle. Idle
 * villagers that touch the player switch to Repay and spawn a random number of reward objects.
 * Those that touch a goblin from the shared goblin list switch to Fear for a second. Otherwise
 * they are despawned when far outside the camera's view. Enabled villagers are kept in a static
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Villager : MonoBehaviour {
  public enum State {
    Idle,
    Jail,
    Fear,
    Repay,
  }

  public float radius;
  public float jailSpeed;
  public int minRepayCount = 1;
  public int maxRepayCount = 1;
  public float minSpeed;
  public float maxSpeed;
  public Vector3 repayOffset;
  public GameObject repayObj;
  public float repayDelay = 0.3f;

  static List<Villager> g_allVillagers = new List<Villager>();
  static float cullBehindDistance = 10f;
  static float cullForwardDistance = 30f;

  public static List<Villager> allVillagers {
    get { return g_allVillagers; }
  }

  float m_jailSpeed;
  float m_stateTime;
  int m_repayCount;
  int m_maxRepayCount;
  float m_lastRepayTime;
  Vector3 m_center;
  Animator m_animatorObj;
  KPlayerController m_playerController;
  State m_state;
  float m_jailRadius;

  /// <summary>
  /// Each assignment restarts the state timer and pushes the state index to the animator.
  /// </summary>
  public State currentState {
    get { return m_state; }
    set {
      m_state = value;
      m_stateTime = Time.time;
      m_animatorObj.SetInteger(KDefine.StateHash, (int)value);
    }
  }

  public float jailRadius {
    get { return m_jailRadius; }
    set { m_jailRadius = value; }
  }

  public void Free() {
    currentState = State.Idle;
    m_playerController.enabled = true;
    m_animatorObj.transform.rotation = Quaternion.identity;
    // Freed villagers face right and take a random speed between minSpeed and maxSpeed.
    m_playerController.velocity = Vector3.right * Random.Range(minSpeed, maxSpeed);
  }

  public void Jail(float radius) {
    currentState = State.Jail;
    m_jailRadius = radius;

    // disable controller
    m_playerController.SnapToSurface();
    m_playerController.enabled = false;

    // get center info
    m_center = transform.position;

    // run back and forth
    m_jailSpeed = Mathf.Sign(Random.Range(-1, 2)) * jailSpeed;

    // face to right or left
    m_animatorObj.transform.rotation = (m_jailSpeed > 0) ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.up);
  }

  void MeetPlayer() {
    if (m_state == State.Idle && Time.time - m_stateTime > 1) {
      currentState = State.Repay;
      m_playerController.velocity = Vector3.right;
      m_animatorObj.transform.rotation = Quaternion.AngleAxis(180f, Vector3.up);
    }
  }

  void MeetGoblin() {
    if (m_state == State.Idle && Time.time - m_stateTime > 1) {
      currentState = State.Fear;
      m_playerController.velocity = Vector3.right;
    }
  }

  void RevertNormal() {
    if (Time.time - m_stateTime > 1f) {
      currentState = State.Idle;
      m_animatorObj.transform.rotation = Quaternion.identity;
    }
  }

  public bool ContainPoint(Vector3 point, float radius) {
    float r = this.radius + radius;
    Vector2 that = transform.position - point;
    return that.sqrMagnitude < r * r;
  }

  public void Despawn() {
    KSpawnPool.Despawn(this);
  }

  public void UpdateCulling() {
    var cam = KGameCamera.Instance.camera;

    float distToCenter = Mathf.Abs(transform.position.z - cam.transform.position.z);
    // The camera's left and right viewport edges at the villager's depth are widened by 10 units
    // behind and 30 ahead.
    float backwardPos = cam.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, distToCenter)).x - cullBehindDistance;
    float forwardPos  = cam.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, distToCenter)).x + cullForwardDistance;

    float xpos = transform.position.x;
    if (xpos < backwardPos || xpos > forwardPos) {
      KSpawnPool.Despawn(gameObject);
    }
  }

  private void Awake() {
    m_animatorObj = GetComponentInChildren<Animator>();
    m_playerController = GetComponent<KPlayerController>();
  }

  private void OnEnable() {
    g_allVillagers.Add(this);
    currentState = State.Idle;
  }

  private void OnDisable() {
    g_allVillagers.Remove(this);
  }

  private void Update() {
    if (m_state == State.Idle) {
      // A freshly idle villager ignores everything for one second, which also keeps a freed or
      // repaid villager from retriggering at once.
      if (Time.time - m_stateTime < 1.0f) {
        return;
      }
  
      Vector3 v = transform.position;
      if (KPlayerMajor.Instance) {
        float r = radius + KPlayerMajor.Instance.radius;
        Vector2 dir = KPlayerMajor.Instance.transform.position - v;
        if (Mathf.Abs(dir.x) <= r && dir.sqrMagnitude <= r * r) {
          currentState = State.Repay;
          // Zeroing the last repay time lets the first reward spawn right away once Repay runs.
          m_lastRepayTime = 0.0f;
          m_repayCount = 0;
          // The integer overload excludes the maximum unless both values are equal; with the
          // defaults of 1 and 1 it gives 1.
          m_maxRepayCount = UnityEngine.Random.Range(minRepayCount, maxRepayCount);
          return;
        }
      }

      // check collide with goblins
      foreach (var goblin in KGoblin.allMonsters) {
        float r = radius + goblin.goblinRadius;
        Vector2 dir = goblin.transform.position - v;
        if (Mathf.Abs(dir.x) < r && dir.sqrMagnitude <= r * r) {
          currentState = State.Fear;
          m_playerController.velocity = Vector3.zero;
          return;
        }
      }

      UpdateCulling();
    } else if (m_state == State.Jail) {
      Vector3 point = transform.position;
      point += Vector3.right * m_jailSpeed * Time.deltaTime;

      // check for run out of center
      float delta = m_center.x - point.x;
      transform.position = point;
      if (Mathf.Abs(delta) > m_jailRadius) {
        if (delta > 0) {
          m_jailSpeed = Mathf.Abs(m_jailSpeed);
          m_animatorObj.transform.rotation = Quaternion.identity;
        } else {
          m_jailSpeed = -Mathf.Abs(m_jailSpeed);
          m_animatorObj.transform.rotation = Quaternion.AngleAxis(180f, Vector3.up);
        }
      }
    } else if (m_state == State.Fear) {
      if (Time.time - m_stateTime > 1f) {
        currentState = State.Idle;
      } else {
        // During the second of fear, the controller velocity is forced straight down each frame.
        m_playerController.velocity = new Vector3(0, -10, 0);
      }
    }
    else if (m_state == State.Repay) {
      // Rewards are spaced by repayDelay, and the villager returns to Idle after the last one.
      if ((m_repayCount < m_maxRepayCount) && ( Time.time - m_lastRepayTime > repayDelay)) {
        m_repayCount++;
        m_lastRepayTime = Time.time;
        if (repayObj) {
          repayObj.Spawn(transform.TransformPoint(repayOffset), Quaternion.identity);
        }
      }
      if (m_repayCount >= m_maxRepayCount) {
        currentState = State.Idle;
      }
    }
  }
}
