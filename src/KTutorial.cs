/*
 * Tracks tutorial progress as an integer stored in KGameState under the object's name plus
 * "_tuKey". A missing key means new, State.New means started and State.Done means finished. Each
 * frame, Update lists the spawner's children and asks NewbieGuide to show the widget GetWidgetType
 * matches for any object name not yet seen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class KTutorial : MonoBehaviour
{
	enum State
	{
		None = 0, New, Done,
	}

	public GameObject spawnerObj;

	[Serializable]
	public class TutorialInfo
	{
		public NewbieGuide.widget widgetType;
		public string containKey;
	}

	public TutorialInfo[] tutorialInfos;

	private List<string> _itemNameList = new List<string>();
	private List<GameObject> _itemList = new List<GameObject>();

	public virtual bool isComplete { get { return (false); } }

	public enum TutorialFlags
	{
		None = 0,
	}

	public bool isDone
	{
		// Only Done (2) counts as done. Setting false lowers Done to New but leaves a missing key
		// missing.
		get { return (KGameState.GetInt(uniqueKey) > (int)State.New); }
		set
		{
			if (value)
			{
				KGameState.SetInt(uniqueKey, (int)State.Done);
			}
			else if (isDone)
			{
				KGameState.SetInt(uniqueKey, (int)State.New);
			}
		}
	}

	public bool isNew
	{
		get { return (!KGameState.HasKey(uniqueKey)); }
		set
		{   // isNew==true无差别调用to这delete
			if (value)
			{
				KGameState.DeleteKey(uniqueKey);
			}
			else if (isNew)
			{
				KGameState.SetInt(uniqueKey, (int)State.New);
			}
		}
	}

	public string uniqueKey
	{
		// 记录新手引导到哪了，检测下一步
		get { return (name + "_tuKey"); }
	}

	public void Reset()
	{
		KGameState.DeleteKey(uniqueKey);
	}

	public void Load()
	{
		OnLoad();
	}

	public void Save()
	{
		isNew = false;
		OnSave();
	}
	
	public virtual void Complete()
	{
		OnComplete();
		Save();
		gameObject.SetActive(false);
	}

	public NewbieGuide.widget GetWidgetType(string itemName)
	{
		foreach (var iter in tutorialInfos)
		{
			// Unity appends "(Clone)" to instantiated objects, so only spawned copies named after
			// containKey match. Anything else gets nothing.
			if (itemName == iter.containKey + "(Clone)")
				return (iter.widgetType);
		}

		return (NewbieGuide.widget.nothing);
	}

	public virtual void MigrateToArchive(KArchive archive)
	{
	}

	protected virtual void OnComplete()
	{
	}

	protected virtual void OnLoad()
	{
	}

	protected virtual void OnSave()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void Update()
	{
		if (spawnerObj == null)
			return;

		_itemList.Clear();
		
		foreach (Transform child in spawnerObj.transform)
			_itemList.Add(child.gameObject);

		foreach (var go in _itemList)
		{
			// Names are remembered for the component's lifetime, so a later object with the same
			// name gets no guide.
			if (_itemNameList.Contains(go.name) == false)
			{
				_itemNameList.Add(go.name);

				NewbieGuide.instance.Show(GetWidgetType(go.name), go);
			}
		}
	}
}
