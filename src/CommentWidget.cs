/*
 * Pops up a comment bubble with a colored, typed-out message, a speaker head and a stamped
 * sub-text sprite, then shrinks it away after a set time. Show is the entry point: it sets sprites
 * from the message's styles and starts the slide-in. iTween oncomplete callbacks then chain into
 * ShowSubText and a repeating loop of SubTextShake, SubTextShakeDone and SubTextDelay. Update
 * watches the time stamped by Show and, once showTime has passed, starts the shrink-and-tilt exit,
 * whose completion calls Hide. The showing and hiding flags make Show ignore calls while a comment
 * is up and keep the exit from starting twice.
 */
using UnityEngine;

using static KComment;

public class CommentWidget : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to whichever widget awoke last, so other code can reach it.
	/// </summary>
	public static CommentWidget		instance;

	public GameObject				widget;
	public UILabel					label;
	public UISprite					head;
	public UISprite					headBg;
	public UISprite					subText;

	public Color					boyColor;
	public Color					girlColor;
	public Color					dadColor;

	public Vector3					showPos;
	public float					showTime;
	public Vector3					hidePos;
	public float					hideTime;
	
	public float					headBgDelay;
	public float					headBgTime;
	
	public Vector3					headBgHideScale;
	public Vector3					headBgScale;
	
	public float					headDelay;
	public float					headTime;
	public Vector3					headHideScale;
	public Vector3					headScale;
	
	public Vector3					subTextShowPos;
	public float					subTextTime;
	public Vector3					subTextHidePos;
	public float					subTextDelay;
	public Vector3					subTextFloatPos;
	public float					subTextFloatTime;

	/// <summary>
	/// Characters per second given to the TypewriterEffect that each Show adds to the label.
	/// </summary>
	public int						typeWritterSpeed;

	/// <summary>
	/// Time.time when the current comment was shown; Update measures showTime from this stamp.
	/// </summary>
	private float					hideTS;
	private bool					showing;
	private bool					hiding;

	public void Show(Message msg)
	{
		// A call made while a comment is still up is dropped, not queued; only Hide clears
		// showing.
		if (!showing) {
			showing = true;
			hiding = false;
			hideTS = Time.time;

			// Each style picks a label color and one of three head backgrounds. A style with no
			// case here keeps the previous color and sprites.
			switch (msg.avatarStyle) {
			case AvatarStyle.cindy:
				label.color = girlColor;
				headBg.spriteName = "headBg1";
				ShowExpression(msg, "cindy");
				break;
			case AvatarStyle.guotao:
				label.color = dadColor;
				headBg.spriteName = "headBg3";
				ShowExpression(msg, "guotao");
				break;
			case AvatarStyle.kimi:
				label.color = boyColor;
				headBg.spriteName = "headBg2";
				ShowExpression(msg, "kimi");
				break;
			case AvatarStyle.linzhiying:
				label.color = dadColor;
				headBg.spriteName = "headBg3";
				ShowExpression(msg, "linzhiying");
				break;
			case AvatarStyle.shitou:
				label.color = boyColor;
				headBg.spriteName = "headBg2";
				ShowExpression(msg, "shitou");
				break;
			case AvatarStyle.tianliang:
				label.color = dadColor;
				headBg.spriteName = "headBg3";
				ShowExpression(msg, "tianliang");
				break;
			case AvatarStyle.tiantian:
				label.color = boyColor;
				headBg.spriteName = "headBg2";
				ShowExpression(msg, "tiantian");
				break;
			case AvatarStyle.wangshiling:
				label.color = girlColor;
				headBg.spriteName = "headBg1";
				ShowExpression(msg, "wangshiling");
				break;
			case AvatarStyle.wangyuelun:
				label.color = dadColor;
				headBg.spriteName = "headBg3";
				ShowExpression(msg, "wangyuelun");
				break;
			case AvatarStyle.zhangliang:
				label.color = dadColor;
				headBg.spriteName = "headBg3";
				ShowExpression(msg, "zhangliang");
				break;
			}

			// A style with no case keeps whatever sub-text sprite the last comment used.
			switch (msg.subTextStyle) {
			case SubTextStyle.exciting:
				subText.spriteName = "exciting";
				break;
			case SubTextStyle.gogogo:
				subText.spriteName = "gogogo";
				break;
			case SubTextStyle.happiness:
				subText.spriteName = "happiness";
				break;
			case SubTextStyle.happy:
				subText.spriteName = "happy";
				break;
			case SubTextStyle.naive:
				subText.spriteName = "naive";
				break;
			case SubTextStyle.relax:
				subText.spriteName = "relax";
				break;
			case SubTextStyle.tangle:
				subText.spriteName = "tangle";
				break;
			}
			// Resizes the sprite to the native pixel size of its new image.
			subText.MakePixelPerfect();

			// Stops every tween on the widget and its children, so a leftover exit or sub-text
			// loop does not fight the new entry.
			iTween.Stop(widget, true);
			label.text = msg.text;
			TypewriterEffect typeWritter = label.gameObject.AddComponent<TypewriterEffect>();
			typeWritter.charsPerSecond = typeWritterSpeed;

			// 进场动画: 整体移入
			widget.transform.localPosition = hidePos;
			widget.transform.localScale = Vector3.one;
			widget.transform.localRotation = Quaternion.identity;

			// Moves only x and y, for hideTime seconds. When it finishes, iTween calls ShowSubText
			// by name on this object, so renaming that method breaks the chain.
			iTween.MoveTo(widget, iTween.Hash("x", showPos.x, 
			                                  "y", showPos.y, 
			                                  "time", hideTime, 
			                                  "islocal", true, 
			                                  "easetype", iTween.EaseType.easeOutElastic, 
			                                  "oncomplete", "ShowSubText", 
			                                  "oncompletetarget", this.gameObject));

			// The sub-text stays hidden until the entry move ends and ShowSubText turns it on.
			subText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds the head sprite name from the prefix plus P for positive or N for negative. For
	/// example, prefix x with a negative expression gives xN. Any other expression keeps the old
	/// head sprite.
	/// </summary>
	private void ShowExpression(Message msg, string name)
	{
		switch (msg.expressionStyle) {
		case ExpressionStyle.positive:
			head.spriteName = name + "P";
			break;
		case ExpressionStyle.negative:
			head.spriteName = name + "N";
			break;
		}
		head.MakePixelPerfect();
	}

	/// <summary>
	/// Scale is reset to one before ScaleFrom, so the pop grows from zero to full size instead of
	/// from whatever scale a stopped tween left.
	/// </summary>
	public void ShowSubText()
	{
		subText.gameObject.SetActive(true);

		subText.gameObject.transform.localScale = Vector3.one;
		subText.gameObject.transform.localRotation = Quaternion.identity;

		iTween.ScaleFrom(subText.gameObject, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInExpo,
			"oncomplete", "SubTextShake",
			"oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// Shakes the rotation up to 25 degrees on z for 0.6 s, while a separate tween grows the sprite
	/// to 1.2 over 0.2 s. Only the shake's completion continues the chain.
	/// </summary>
	public void SubTextShake()
	{
		subText.gameObject.transform.localScale = Vector3.one;
		
		iTween.ShakeRotation(subText.gameObject, iTween.Hash(
			"z", 25,
			"time", 0.6f,
			"oncomplete", "SubTextShakeDone",
			"oncompletetarget", this.gameObject));
		
		iTween.ScaleTo(subText.gameObject, iTween.Hash(
			"x", 1.2f,
			"y", 1.2f,
			"time", 0.2f));
	}

	/// <summary>
	/// Snaps to scale one, then ScaleFrom 1.2 shrinks the sprite back from 1.2 to one over 0.2 s
	/// before SubTextDelay.
	/// </summary>
	public void SubTextShakeDone()
	{
		subText.gameObject.transform.localScale = Vector3.one;

		iTween.ScaleFrom(subText.gameObject, iTween.Hash(
			"x", 1.2f,
			"y", 1.2f,
			"time", 0.2f,
			"oncomplete", "SubTextDelay",
			"oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// ScaleFrom one while already at one shows no change, so this works as a 0.6 s pause before
	/// SubTextShake. The loop has no end condition of its own.
	/// </summary>
	public void SubTextDelay()
	{
		subText.gameObject.transform.localScale = Vector3.one;

		iTween.ScaleFrom(subText.gameObject, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.6f,
			"oncomplete", "SubTextShake",
			"oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// Bobs the sub-text back and forth between its position and subTextFloatPos endlessly, using
	/// pingPong looping.
	/// </summary>
	public void SubTextFloat()
	{
		iTween.MoveTo(subText.gameObject, iTween.Hash(
			"x", subTextFloatPos.x, 
			"y", subTextFloatPos.y, 
			"time", subTextFloatTime,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine, 
			"islocal", true));
	}

	/// <summary>
	/// Called by name when the exit shrink ends; clearing showing is what lets the next Show
	/// through.
	/// </summary>
	public void Hide()
	{
		showing = false;
	}

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		// Runs once per comment, because hiding is set below and is cleared only by the next Show.
		// For example, with showTime 3, a comment shown at 10 s starts leaving at 13 s.
		if (showing && !hiding && (Time.time - hideTS) >= showTime) {
			widget.transform.localScale = Vector3.one;
			widget.transform.localRotation = Quaternion.identity;
			// The shrink and the tilt both run for hideTime + 0.8 s, and only the shrink names
			// Hide as its callback.
			iTween.ScaleTo(widget.gameObject, iTween.Hash("x", 0f, "y", 0f, 
			                                              "time", hideTime + 0.8f, 
			                                              "islocal", true,
			                                              "oncomplete", "Hide", 
			                                              "oncompletetarget", this.gameObject));
			iTween.RotateBy(widget.gameObject, iTween.Hash("z", -5, "time", hideTime + 0.8f));

			hiding = true;
		}
	}
}
