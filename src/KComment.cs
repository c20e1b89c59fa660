/*
 * Defines a set of spoken messages whose replay is tracked by a PlayerPrefs integer keyed by
 * category. Complete stores a random countdown and hands the comment to KCommentManager to be
 * destroyed, IncrementRuns lowers that countdown by one, and used stays true while it is above
 * zero.
 */
using UnityEngine;
using System;

public class KComment : MonoBehaviour {
	public enum AvatarStyle {
		linzhiying,
		wangshiling,
		cindy,
		tiantian,
		shitou,
		wangyuelun,
		tianliang,
		zhangliang,
		guotao,
		kimi
	}
	
	public enum ExpressionStyle {
		negative,
		positive
	}
	
	public enum SubTextStyle {
		exciting,
		gogogo,
		happiness,
		happy,
		naive,
		relax,
		tangle
	}

	[Serializable]
	public class Message {
		public string						text;
		public KComment.AvatarStyle			avatarStyle;
		public KComment.ExpressionStyle		expressionStyle;
		public KComment.SubTextStyle		subTextStyle;
		public AudioClip					audioClip;
	}

	public string category;
	public Message[] messages;
	public int minRunsForReplay = 2;
	public int maxRunsForReplay = 10;
	public float probability = 0.5f;

	private int _runsForReplay;

	/// <summary>
	/// Setting true does nothing; setting false resets the stored countdown to 0.
	/// </summary>
	public bool used {
		get { return PlayerPrefs.GetInt(category) > 0; }
		set {
			if (value == false) {
				PlayerPrefs.SetInt(category, 0);
			}
		}
	}

	public void IncrementRuns () {
		// Lowers the count with no floor, so it can go negative; used is already false from 0
		// down.
		_runsForReplay = PlayerPrefs.GetInt(category) - 1;
		PlayerPrefs.SetInt(category, _runsForReplay);
	}

	public void ShowMessage (Message message) {
		KCommentManager.Instance.ShowMessage(message);
	}

	public void ShowMessagesAndComplete () {
		foreach (Message message in messages) {
			KCommentManager.Instance.ShowMessage(message);
		}
		Complete();
	}

	public void Complete () {
		// Random.Range on ints excludes the maximum, so the defaults store a countdown of 2 to 9.
		PlayerPrefs.SetInt(category, UnityEngine.Random.Range(minRunsForReplay, maxRunsForReplay));
		KCommentManager.Instance.OnComplete(this);
	}
}
