/*
 * Shows the message paired by index with the caught player's name whenever the major player
 * attaches to or follows another player.
 */
using UnityEngine;

public class KCommentCatch : KComment {
	
	public string[] categorys;
	
	protected void OnCatch (KPlayerMajor sender, PlayerEventArgs args) {
		string category = ((KPlayer)args.data).playerName;
		// categorys[i] pairs with messages[i]; only the first match is shown, and the comment is
		// not completed.
		for (int i = 0, imax = categorys.Length; i < imax; i++) {
			if (categorys[i] == category) {
				ShowMessage(messages[i]);
				return;
			}
		}
	}
	
	void OnEnable() {
		KPlayerMajor.PlayerAttachEvent += OnCatch;
		KPlayerMajor.PlayerFollowEvent += OnCatch;
	}
	
	void OnDisable() {
		KPlayerMajor.PlayerAttachEvent -= OnCatch;
		KPlayerMajor.PlayerFollowEvent -= OnCatch;
	}
}
