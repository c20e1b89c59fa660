/*
 * Holds a cage that jails villagers spawned from pooled prefabs when it is enabled, and breaks
 * open when the player overlaps it. State 0 is intact, 1 is broken vertically and 2 is broken
 * horizontally. The State setter shows the matching object and spawns that break's hit effect.
 * Breaking frees every jailed villager and empties the list, so a later break frees no one.
 */
using UnityEngine;

public class KCage : MonoBehaviour {
  public float radius = 1.0f;
  public Vector3 center;
  public GameObject gameObjNormal;
  public GameObject gameObjVertical;
  public GameObject gameObjHorizontal;

  public int maxHumanCount = 0;
  public Villager[] humanPrefabs;
  System.Collections.Generic.List<Villager> m_jailHumans = new System.Collections.Generic.List<Villager>();
  Vector3 m_center;
  int m_state = 0;
  public Vector3 verticalOffset;
  public GameObject hitEffectPrefabVertical;
  public Vector3 horizontalOffset;
  public GameObject hitEffectPrefabHorizontal;

  /// <summary>
  /// Values other than 0, 1 or 2 are stored but change no objects.
  /// </summary>
  public int State {
    get { return m_state; }
    set {
      m_state = value;
      switch (value) {
        case 0: {
          gameObjNormal.SetActive(true);
          gameObjVertical.SetActive(false);
          gameObjHorizontal.SetActive(false);
          break;
        }
        case 1: {
          gameObjNormal.SetActive(false);
          gameObjVertical.SetActive(true);
          gameObjHorizontal.SetActive(false);
          if (hitEffectPrefabVertical)
          {
            Instantiate(hitEffectPrefabVertical, transform.position + verticalOffset, transform.rotation);
          }
          break;
        }
        case 2: {
          gameObjNormal.SetActive(false);
          gameObjVertical.SetActive(false);
          gameObjHorizontal.SetActive(true);
          if (hitEffectPrefabHorizontal)
          {
            Instantiate(hitEffectPrefabHorizontal, transform.position + horizontalOffset, transform.rotation);
          }
          break;
        }
      }
    }
  }

  public void OnHitByPlayer(KPlayer player) {
    if (hitEffectPrefabVertical) {
      TransformUtils.Instantiate(hitEffectPrefabVertical, transform, false, true);
    }
    State = 1;
    foreach (var human in m_jailHumans) {
      human.Free();
    }
    m_jailHumans.Clear();
  }

  private void Awake() {
  }

  private void OnEnable() {
    State = 0;
    // The cage center is stored in world space once per enable, so moving the cage afterward does
    // not move the overlap test.
    m_center = transform.TransformPoint(center);
    if (humanPrefabs.Length > 0) {
      for (int i = 0; i < maxHumanCount; ++i) {
        Vector3 position = transform.position;
        position.z = 0f;
        Villager villager = KSpawnPool.Spawn(
            ListUtils.AnyObject<Villager>(humanPrefabs), position, Quaternion.identity);
        m_jailHumans.Add(villager);
        // Each villager paces within radius minus 1.5 of its spawn point, so a radius of 4 gives a
        // run of 2.5 each way.
        villager.Jail(radius - 1.5f);
      }
    }
  }

  private void OnDisable() {
  }

  private void FixedUpdate() {
    if (KPlayerMajor.Instance && m_state == 0) {
      // Converting to Vector2 drops depth, so only the x and y distance counts.
      Vector2 delta = m_center - KPlayerMajor.Instance.position;
      float radius = this.radius + KPlayerMajor.Instance.radius;
      radius *= radius;
      if (delta.sqrMagnitude < radius) {
        // A mostly vertical approach, such as a delta of (1, 3), picks the vertical break; ties go
        // to the horizontal break.
        if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) {
          State = 1;
        } else {
          State = 2;
        }
        foreach (var human in m_jailHumans) {
          human.Free();
        }
        m_jailHumans.Clear();
      }
    }
  }
}
