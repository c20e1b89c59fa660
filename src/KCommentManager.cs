/*
 * Singleton that loads comment prefabs from Resources in Awake and keeps at most one live instance
 * per category. It shows each message on the comment widget and plays its clip when audio is
 * enabled. Completed comments are removed from the list and destroyed. IncrementRuns lowers every
 * prefab's stored countdown, then reloads so that categories with no live instance are
 * instantiated again.
 */
using UnityEngine;
using System.Collections.Generic;

public class KCommentManager : MonoBehaviour {

	public static KCommentManager Instance;

	private AudioSource _audioSource;
	private KComment[] _commentPrefabs;
	private List<KComment> _activeComments = new List<KComment> ();

	public void ShowMessage (KComment.Message message) {
		if (CommentWidget.instance) {
			CommentWidget.instance.Show(message);
		}

		if (KSoundManager.AudioEnable && message.audioClip) {
			_audioSource.PlayOneShot(message.audioClip);
		}
	}

	public void OnComplete (KComment comment) {
		_activeComments.Remove(comment);
		GameObject.Destroy(comment.gameObject);
	}

	public KComment FindComment (string category) {
		return _activeComments.Find(c => c.category == category);
	}

	public void IncrementRuns () {
		foreach (KComment prefab in _commentPrefabs) {
			prefab.IncrementRuns();
		}
		
		LoadComments();
	}

	public void LoadComments () {
		if (_commentPrefabs == null || _commentPrefabs.Length == 0) {
			return;
		}
		
		foreach (KComment prefab in _commentPrefabs) {
			// Copied into a local so the lambda captures this iteration's prefab.
			KComment comment = prefab;
			if (!_activeComments.Exists(c => c.category == comment.category)) {
				_activeComments.Add(TransformUtils.Instantiate<KComment>(comment, transform));
			}
		}
	}

	void Awake () {
		Instance = this;

		_audioSource = gameObject.AddComponent<AudioSource>();		
		_commentPrefabs = Resources.LoadAll<KComment>("Prefabs/System/Comment");
		LoadComments();
	}
}
