/*
 * Base MonoBehaviour for a second kind of skill: EnableSkill and DisableSkill toggle skillEnable,
 * RepeatSkill and the Awake, OnEnable and OnDisable hooks are empty for subclasses, and level and
 * weight always return 0.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    public enum SkillType
    {
        Active,
        Passive,
    }

    public string skillName;

    public SkillType skillType;

    public int level
    {
        get { return 0; }
    }

    /// <summary>
    /// Plain auto-property; nothing in this class reads or sets it.
    /// </summary>
    public bool active
    {
        get;
        set;
    }

    public bool skillEnable
    {
        get;
        set;
    }

    public int weight
    { 
        get { return 0; } 
    }

    public virtual void EnableSkill()
    {
        skillEnable = true;
    }

    public virtual void DisableSkill()
    {
        skillEnable = false;
    }

    public virtual void RepeatSkill()
    { 
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
}
