/*
 * Base for scoring components; it forwards points to the KStuntManager singleton. The combo
 * overload first adds this component's clothes bonus, clamped to 0–1, and character skill bonuses.
 */
using UnityEngine;

public class KStunt : MonoBehaviour
{
    public float clothScoreCombo=0;
	public void AddScore(float score, string description)
	{
		KStuntManager.Instance.AddScore(score, description);
	}
	
	public void AddScore(float score, float combo, string description)
	{
            // The clamp also writes the value back to the field.
            clothScoreCombo = Mathf.Max(0.0f, clothScoreCombo);
            clothScoreCombo = Mathf.Min(1.0f, clothScoreCombo);
            if (KGameMode.Instance.product != null)
            {
                // For example, combo 1, clothScoreCombo 0.2 and extraScore 0.1 give 1.3, plus the
                // skill value at index 3 of the next item level when a product is set.
                combo = combo + clothScoreCombo + KFuncCharacterSkill.Instance.extraScore + KGameMode.Instance.product.GetSkillInfoByLevel(KGameMode.Instance.product.currentItemLevel + 1)[3].skillValue;
            }
            else {
                combo = combo + clothScoreCombo + KFuncCharacterSkill.Instance.extraScore;
            }


            KStuntManager.Instance.AddScore(score, combo, description);
		
	}
        public virtual void OnReset() { }
        protected virtual void OnEnable()
	{

	}
	
	protected virtual void OnDisable()
	{

	}
}
