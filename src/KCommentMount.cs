/*
 * Shows the messages paired by index with the mounted player's name when the major player mounts.
 * It does not stop at the first match, so a repeated name shows each paired message.
 */
using UnityEngine;

public class KCommentMount : KComment {
	
	public string[] categorys;

	protected void OnMount (KPlayerMajor sender, PlayerEventArgs args) {
		KPlayer player = args.data as KPlayer;
		string category = player.playerName;
		for (int i = 0, imax = categorys.Length; i < imax; i++) {
			if (categorys[i] == category) {
				ShowMessage(messages[i]);
			}
		}
	}

	void OnEnable() {
		KPlayerMajor.PlayerMountEvent += OnMount;
	}
	
	void OnDisable() {
		KPlayerMajor.PlayerMountEvent -= OnMount;
	}
}
