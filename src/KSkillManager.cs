/*
 * Singleton that, in OnEnable, instantiates each KSkill prefab under the Resources path
 * skillPrefabsPath as a child, indexes them by skillName and subscribes to
 * KCollection.CollectedEvent. A collection whose category matches a skill name makes that skill
 * current and active, after switching off a different active skill. OnDisable unsubscribes,
 * destroys every instance and empties the table, so enabling again rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class KSkillManager : MonoBehaviour
{
    public static KSkillManager Instance;

    public static System.Action<KSkill> OnSkillCast;

    Dictionary<string, KSkill> _skillTable = new Dictionary<string, KSkill>();
    KSkill _currentSkill;
    public void OnCollect(string category, int count, int collcetCount)
    {
        KSkill skill;
        // Categories with no skill of that name are ignored.
        if (_skillTable.TryGetValue(category, out skill))
        {
            if (_currentSkill && _currentSkill.active)
            {
                // Collecting the active skill again calls Recast, and then active is set true
                // again, which also calls SetActive(true).
                if (_currentSkill == skill)
                {
                    _currentSkill.Recast();
                }
                else
                {
                    _currentSkill.active = false;
                }
            }
            _currentSkill = skill;
            _currentSkill.active = true;
        }
    }
    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        var skillPrefabs = Resources.LoadAll(skillPrefabsPath, typeof(KSkill));
        foreach (var skillPrefab in skillPrefabs)
        {
            var temp = Instantiate(skillPrefab) as KSkill;
            temp.transform.parent = transform;
            // Dictionary.Add throws on a repeated skillName, so the prefabs need unique names.
            _skillTable.Add(temp.skillName, temp);
        }
        KCollection.CollectedEvent += OnCollect;
    }

    void OnDisable()
    {
        KCollection.CollectedEvent -= OnCollect;
        foreach (var item in _skillTable.Values)
        {
            Destroy(item.gameObject);
        }
        _skillTable.Clear();
    }
	/// <summary>
	/// Static, so it must be set before this component is enabled to take effect.
	/// </summary>
	public static string skillPrefabsPath = "Prefabs/System/Skill";
}
