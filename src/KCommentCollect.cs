/*
 * Shows every message and then completes, which destroys this comment through the manager, when a
 * listed category is collected.
 */
using UnityEngine;
using System;

public class KCommentCollect : KComment {

	public string[] categories;

	protected void OnCollect (string category, int count, int collcetCount) {
		if (Array.Exists(categories, c => c == category)) {
			ShowMessagesAndComplete();
		}
	}

	void OnEnable () {
		KCollection.CollectedEvent += OnCollect;
	}

	void OnDisable () {
		KCollection.CollectedEvent -= OnCollect;
	}
}
