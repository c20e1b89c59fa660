/*
 * Owns one instance of each skill prefab, keyed by skillName, and switches between them when an
 * item is collected. The collected item's category selects the skill. Collecting the running skill
 * again refreshes it through RepeatSkill, while a different category disables the current skill
 * before the new one is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : MonoBehaviour
{

    public static SkillManager Instance;
    public Skill[] skillPrefabs;

    Skill m_currentSkill;
    Dictionary<string, Skill> m_skillInstances = new Dictionary<string, Skill>();

    public void OnCollected(string category, int count, int collcetCount)
    {
        string cat = category;
        if (string.IsNullOrEmpty(cat))
        {
            return;
        }

        Skill skill;
        if (m_skillInstances.TryGetValue(cat, out skill))
        {
            if (m_currentSkill && m_currentSkill.skillEnable)
            {
                // EnableSkill is still called below after RepeatSkill.
                if(m_currentSkill == skill)
                {
                    m_currentSkill.RepeatSkill();
                }
                else
                {
                    m_currentSkill.DisableSkill();
                }
            }
            m_currentSkill = skill;
            m_currentSkill.EnableSkill();
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        KCollection.CollectedEvent += OnCollected;

        foreach (var item in skillPrefabs)
        {
            Skill skill = (Skill)Instantiate(item);
            if (skill != null)
            {
                skill.transform.parent = transform;
                // Dictionary.Add throws if two prefabs share a skillName.
                m_skillInstances.Add(skill.skillName, skill);
            }
        }
    }

    void OnDisable()
    {
        KCollection.CollectedEvent -= OnCollected;

        foreach (var item in m_skillInstances.Values)
        {
            Destroy(item.gameObject);
        }
        // Cleared so the next OnEnable can rebuild the instances without duplicate keys.
        m_skillInstances.Clear();
    }
}
