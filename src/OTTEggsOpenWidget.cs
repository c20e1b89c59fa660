using UnityEngine;

/// <summary>
/// Shows what a mystery egg just gave: one slot per reward in egg.lastOpenObjs, over the egg's
/// effects.
/// </summary>
public class OTTEggsOpenWidget : NGUIWidget
{
	public static OTTEggsOpenWidget instance;

	public GameObject[] itemArr;
	public UISprite[] itemSpriteArr;
	public UILabel[] nameLabelArr;
	public UILabel[] countLabelArr;
	public Transform fxParent;

	private GameObject[] _fx = new GameObject[2];

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Each message reads "name,icon,xN", with a second "name,icon,xN" when a prop was drawn too;
	/// every triple fills the next slot and the slots left over are hidden.
	/// </summary>
	public void Open(KItemUltraEgg egg)
	{
		Open();
		int n = 0;
		foreach (string msg in egg.lastOpenObjs ?? new string[0])
		{
			string[] p = msg.Split(',');
			for (int i = 0; i + 2 < p.Length && n < itemArr.Length; i += 3, n++)
			{
				itemArr[n].SetActive(true);
				nameLabelArr[n].text = p[i];
				NGUIUtils.SetIcon(ref itemSpriteArr[n], p[i + 1]);
				countLabelArr[n].text = p[i + 2];
			}
		}
		for (; n < itemArr.Length; n++)
		{
			itemArr[n].SetActive(false);
		}
		GameObject[] prefabs = { egg.mainFxPrefab, egg.openFxPrefab };
		for (int i = 0; i < _fx.Length; i++)
		{
			if (_fx[i])
			{
				Destroy(_fx[i]);
			}
			if (prefabs[i])
			{
				_fx[i] = TransformUtils.Instantiate(prefabs[i], fxParent);
				NGUIUtils.AdjustRenderQ(_fx[i]);
			}
		}
	}

	public override void Open()
	{
		base.Open();
		widget.SetActive(true);
	}

	public override void Close()
	{
		base.Close();
		widget.SetActive(false);
	}
}
