/*
 * Collecting a coin also adds its count to the game manager's coin total.
 */
using UnityEngine;

public class KCoin : KCollection {
  public override void Collected() {
    base.Collected();

    if (KGameManager.Instance) {
      KGameManager.Instance.AddCoin(count);
    }
  }
}
