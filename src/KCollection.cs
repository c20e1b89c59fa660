/*
 * Handles a pickup that is collected when the player comes close enough, with the reach widened by
 * any magnet's attract radius. If a magnet reaches it, the magnet takes the item via Attract;
 * otherwise Collected runs at once. Collected plays the effect, raises CollectedEvent and applies
 * category rewards. Quest items then go to the magnet's UI attraction instead of despawning.
 */
using UnityEngine;

public class KCollection : MonoBehaviour {
  public static KCollection instance;

  public string category;
  public KFx collectFxPrefab;
  public int count = 1;
  public float radius = 1.0f;
  public GameObject modelPrefab;
  public int soundFxIndex = -1;
  public bool affectedByMagnet = true;

  /// <summary>
  /// This is set once the pickup is in range, so it is handled only once per enable; OnEnable
  /// clears it for pooled reuse.
  /// </summary>
  private bool _collected;
  private int _questIndex;
  private Transform _transform;

  public static event System.Action<string, int, int> CollectedEvent;
  public static event System.Action<string, int> SecondCollectedEvent;

  public static System.Action<KCollection> CollectedHandler;

  public int questIndex {
    get { return _questIndex; }
  }

  public virtual void Collected() {
    OnCollected();
  }

  public void SecondCollected() {
    if (SecondCollectedEvent != null) {
      SecondCollectedEvent(category, _questIndex);
    }
    Despawn();
  }

  private void OnCollected() {
    // play collect fx
    if (collectFxPrefab) {
      KFx fx = collectFxPrefab.Spawn(_transform.position, _transform.rotation);
      if (soundFxIndex >= 0) {
        fx.soundFxIndex = soundFxIndex;
      }
    }

    // notify event
    if (CollectedEvent != null) {
      CollectedEvent(category, _questIndex, count);
    }

    if (KGameMode.Instance && KGameMode.Instance.modeType == KGameMode.ModeType.EndLess) {
      // In endless mode an hp pickup restores 30 and a feather pickup raises the feather count;
      // red bags add a firecracker in any mode.
      if (category.Equals("hp")) {
        KGameMode.Instance.AddHp(30);
        if (EndlessWidget.instance) {
          EndlessWidget.instance.PlayAddFx();
        }
      }
      if (category.Equals("feather")) {
        KGameState.Feather++;
      }
    }
    if (category.Equals("redBag")) {
      KGameState.firecracker++;
    }

    // hide coin
    if (_questIndex != -1 && KFuncMagnet.Instance) {
      KFuncMagnet.Instance.AttractUi(this);
    } else {
      Despawn();
    }
  }

  public void Despawn() {
    KSpawnPool.Despawn(gameObject);
  }

  private void Awake() {
    instance = this;
    _transform = transform;
  }

  private void Start() {
    // The quest index is -1 when there is no game mode, and this value decides whether collection
    // ends in a despawn.
    _questIndex = KGameMode.Instance ? KGameMode.Instance.IsQuestItem(category) : -1;
  }

  private void OnEnable() {
    _collected = false;
  }

  private void FixedUpdate() {
    KPlayerMajor player = KPlayerMajor.Instance;
    if (player && !_collected) {
      // check if collected by player or magnet
      float magnetRadius = affectedByMagnet && KFuncMagnet.Instance ?
          KFuncMagnet.Instance.attractRadius : 0.0f;
      // Example: a radius of 1, a player radius of 0.5 and a magnet radius of 5 collect within 6.5
      // units on the x-y plane.
      float r = radius + player.radius + magnetRadius;
      Vector2 toPlayer = player.position - _transform.position;
      if (toPlayer.magnitude < r) {
        _collected = true;
        if (magnetRadius > 0) {
          KFuncMagnet.Instance.Attract(this);
        } else {
          Collected();
        }
      }
    }
  }
}
