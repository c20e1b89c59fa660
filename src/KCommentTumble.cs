/*
 * Shows the message paired with the tumbling player's own name whenever a major player tumbles.
 * Only the first matching entry is shown.
 */
using UnityEngine;

public class KCommentTumble : KComment {
	
	public string[] categorys;

	protected void OnTumble (KPlayerMajor sender, PlayerEventArgs args) {
		string category = sender.playerName;
		for (int i = 0, imax = categorys.Length; i < imax; i++) {
			if (categorys[i] == category) {
				ShowMessage(messages[i]);
				return;
			}
		}
	}

	void OnEnable () {
		KPlayerMajor.PlayerTumbleEvent += OnTumble;
	}

	void OnDisable() {
		KPlayerMajor.PlayerTumbleEvent -= OnTumble;
	}
}
