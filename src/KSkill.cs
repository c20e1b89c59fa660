/*
 * Base MonoBehaviour for skills: setting active stores the flag and calls the virtual SetActive
 * hook, and subclasses override Load, Recast, SetActive, OnEnable and OnDisable, which are all
 * empty here.
 */
using UnityEngine;

public class KSkill : MonoBehaviour
{
    public enum SkillType
    {
        Active,
        Passive,
    }

    public string skillName;

    public string requireKey;

    public SkillType skillType;

    private bool _active = false;
    /// <summary>
    /// Every assignment calls SetActive, even when the value does not change.
    /// </summary>
    public bool active
    {
        get { return _active; }
        set
        {
            _active = value;
            SetActive(value);
        }
    }

    /// <summary>
    /// castCount and skillLevel are never changed in this class and stay 0.
    /// </summary>
    private int _castCount = 0;
    public int castCount
    {
        get { return _castCount; }
    }

	private int _skillLevel = 0;

	public int skillLevel
	{
		get { return _skillLevel;}
	}

    public virtual void Load()
    {
    }

    public virtual void Recast()
    {
    }

    public virtual void SetActive(bool active)
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
}
