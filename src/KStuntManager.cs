/*
 * Keeps a live copy of each KStunt prefab found in Resources under Prefabs/System/Stunt, parented
 * to this object, from OnEnable until OnDisable destroys them; scores reported through AddScore go
 * straight to KGameManager, with a combo of 1 when none is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class KStuntManager : MonoBehaviour
{
	public static KStuntManager Instance;

	private List<KStunt> _stuntObjs = new List<KStunt>( 8 );

	public void AddScore( float points, string description )
	{
		KGameManager.Instance.AddScore( points, 1, description );
	}

	public void AddScore( float points, float combo, string description )
	{
		KGameManager.Instance.AddScore( points, combo, description );
	}

    void Awake()
    {
        Instance = this;
    }

	void OnEnable()
	{
        foreach (KStunt go in Resources.LoadAll("Prefabs/System/Stunt", typeof(KStunt)))
        {
            _stuntObjs.Add(TransformUtils.Instantiate<KStunt>(go, transform));
        }
	}

	void OnDisable()
	{
		foreach( KStunt st in _stuntObjs )
		{
			Destroy( st.gameObject );
		}
		_stuntObjs.Clear();
	}
}
