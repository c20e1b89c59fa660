/*
 * Drives a goblin's overhead display: an exclamation mark, a health bar and a floating damage
 * number, all found by child name in Awake. The mark pops from an enlarged size with a spring ease
 * and hides when the tween ends. Each damage number resets, rises and fades over 0.8 seconds
 * before hiding itself. ChangeHealthValue is the entry point that shows the bar, starts the number
 * animation and sizes the bar.
 */
using UnityEngine;

public class KGoblinStatusBar : MonoBehaviour {
  public float markPunchFactor;
  public float markPunchTime;

  private GameObject _exclamationMarkObj;
  private GameObject _healthBarBgObj;
  private GameObject _healthBarFgObj;
  private TextMesh _healthNumberObj;
  private Vector3 _healthNumberObjStartPosition;

  public bool active {
    set { gameObject.SetActive(value); }
  }

  public int healthNumber {
    set {
      _healthNumberObj.text = string.Format("-{0}", value);
      PlayShowNumberAnimation();
    }
  }

  /// <summary>
  /// Expects a fraction of full health; only the x scale changes, so 0.5 shows a half-width bar.
  /// </summary>
  public float healthValue {
    set {
      var temp = _healthBarFgObj.transform.localScale;
      temp.x = value;
      _healthBarFgObj.transform.localScale = temp;
    }
  }

  public GameObject healthNumberObj {
    get { return _healthNumberObj.gameObject; }
    set {
      _healthNumberObj   = value.GetComponent<TextMesh>();
      // The starting local position is kept so each new number starts from the same spot.
      _healthNumberObjStartPosition = value.transform.localPosition;
    }
  }

  public void ChangeHealthValue(int number, float value) {
    ShowHealthBar();
    healthNumber = number;
    healthValue = value;
  }

  public void HideHealthBar() {
    // Both bar objects are toggled only when the background was found; the foreground is expected
    // to exist alongside it.
    if (_healthBarBgObj) {
      _healthBarBgObj.SetActive(false);
      _healthBarFgObj.SetActive(false);
    }
  }

  public void ShowHealthBar() {
    if (_healthBarBgObj) {
      _healthBarBgObj.SetActive(true);
      _healthBarFgObj.SetActive(true);
    }
  }

  public void HideHealthNumber() {
    _healthNumberObj.gameObject.SetActive(false);
  }

  public void ShowHealthNumber() {
    _healthNumberObj.gameObject.SetActive(true);
  }

  public void ShowExclamationMark() {
    PlayShowMarkAnimation();
  }

  public void PlayHideMarkAnimation() {
    if (_exclamationMarkObj) {
      _exclamationMarkObj.SetActive(false);
    }
  }

  public void PlayShowMarkAnimation() {
    if (_exclamationMarkObj) {
      _exclamationMarkObj.SetActive(true);
      // Stopping running tweens first keeps a repeated alert from stacking on a half-finished one.
      iTween.Stop(_exclamationMarkObj);
      // With a markPunchFactor of 2, the mark starts at twice its scale and springs back to
      // normal.
      var scale = _exclamationMarkObj.transform.localScale * markPunchFactor;
      iTween.ScaleFrom(_exclamationMarkObj, iTween.Hash(
                "x", scale.x,
                "y", scale.y,
                "time", markPunchTime,
                "oncomplete", "PlayHideMarkAnimation",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.spring
          ));
    }
  }

  public void PlayShowNumberAnimation() {
    healthNumberObj.SetActive(true);
    // up
    healthNumberObj.transform.localPosition = _healthNumberObjStartPosition;
    iTween.Stop(healthNumberObj);
    var numberRenderer = healthNumberObj.GetComponent<Renderer>();
    var numberColor = numberRenderer.material.color;
    numberColor.a = 1.0f;
    numberRenderer.material.color = numberColor;
    iTween.MoveBy(healthNumberObj, new Vector3(1.0f, 1.0f, 0), 0.5f);

    // fade out in 0.8 second
    iTween.FadeTo(healthNumberObj, iTween.Hash(
          "alpha", 0.0f,
          "amount", 1.0f,
          "time", 0.8f,
          "oncomplete", "NumAnimComplete",
          "oncompletetarget", gameObject
      ));
  }

  public void NumAnimComplete() {
    healthNumberObj.SetActive(false);
  }

  private void Awake() {
    _exclamationMarkObj = transform.Find("markObj").gameObject;
    _healthBarBgObj = transform.Find("healthBarBgObj").gameObject;
    _healthBarFgObj = transform.Find("healthBarFgObj").gameObject;
    healthNumberObj = transform.Find("healthNumberObj").gameObject;
  }
}
