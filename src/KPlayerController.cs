/*
 * Adds the tuning fields that player controllers share on top of the collider's physics. The glide
 * and lift hooks do nothing until a subclass overrides them.
 */
using UnityEngine;
public class KPlayerController : KPlayerCollider {
  public float airAcceleration;
  public float airDrag;
  public float groundAcceleration;
  public float groundDrag;
  public float groundSuction;
  public float lateralDragMin;
  public float airAccelerationUntilSpeedMax = 10f;
  public float airSpeedMin = 20f;
  public float airRotationFilter = 10f;
  public float groundAccelerationUntilSpeedMax = 30f;
  public float groundSpeedMin = 20f;
  public float groundRotationFilter = 5f;
  public float lateralDragMax = 50f;
  public float gravityRotationSpeedMin = 30f;
  public float gravityRotationSpeedMax = 90f;
  public float inputRotationMax = 60f;
  public float inputRotationSpeedMin = 90f;
  public float inputRotationSpeedMax = 180f;
  public virtual bool gliding {
    get {
      return false;
    }
  }
  /// <summary>
  /// The base setter discards lift input; subclasses store it and act on it.
  /// </summary>
  public virtual float liftInput {
    get {
      return 0f;
    }
    set {
    }
  }
}
