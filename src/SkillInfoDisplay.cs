/*
 * Fills optional skill widgets from the model's skill entry, and checks each widget for null so
 * that a prefab can leave any of them out. An invalid skill id, or one missing from
 * Model.Instance.Skills, leaves the display unchanged. When both the upgrade block and the maxed
 * marker are present, the upgrade block either shows the cost and tags its button's ReferenceKey
 * with the skill id, or is replaced by the maxed marker.
 */
using UnityEngine;
using TaltaDor.Profile;
using TaltaDor.DataModel;

public class SkillInfoDisplay : MonoBehaviour {
	[System.Serializable]
	public class Upgrade {
		public GameObject parent;
		public UIProgressBar levelProgress;
		public UILabel levelText;
		public UISpriteProxy currency;
		public UILabel costLabel;
	}
	
	public UILabel nameLabel;
	public UILabel descLabel;
	public UISpriteProxy iconSprite;
	public UILabel multLabel;
	public UILabel cooldownLabel;
	public UILabel effectLabel;
	public UILabel durationLabel;
	public Upgrade upgrade; 
	
	public GameObject locked;
	public GameObject maxxed;
	
	public GameObject unselectedFrame;
	public GameObject selectedFrame;

	/// <summary>
	/// The player argument is ignored; this overload only forwards the skill id.
	/// </summary>
	public void SetSkill(SkillId skillId, Profile player) {
		SetSkill(skillId);
	}
	
	public void SetSkill(SkillId skillId) {
		if (!skillId.isValid) {
			return;
		}
		
		Skill skill;
		if (!Model.Instance.Skills.TryGetValue(skillId.Value, out skill)) {
			return;
		}
		
		if (nameLabel != null) {
			nameLabel.text = skill.name.ToUpper();
		}
		if (descLabel != null) {
			descLabel.text = skill.description;
		}
		if (iconSprite != null) {
			iconSprite.ChangeAsset(skill.IconSprite);
		}
		if (multLabel != null) {
			multLabel.text = skill.DamageMultiplier.ToString("0.00");
		}
		if (cooldownLabel != null) {
			// Times are stored in milliseconds: 2500 becomes "2.5s", with the s copied as a
			// literal.
			cooldownLabel.text = (skill.CooldownTime / 1000.0f).ToString("0.0s");
		}
		if (effectLabel != null) {
			effectLabel.text = TranslateScene.Instance.Get("skill_effect_type_" + skill.EffectType + "_name");
		}
		if (durationLabel != null) {
			durationLabel.text = (skill.EffectDuration / 1000.0f).ToString("0.0s");
		}
		
		if (locked != null)
		{
			locked.SetActive(false);
		}
		
		if (upgrade != null) {
			if (upgrade.levelText != null) {
				upgrade.levelText.text = string.Format("{0}/{1}", skill.level, skill.maxLevel);
			}
			if (upgrade.levelProgress != null) {
				// Maps level 1 to maxLevel onto 0 to 1. Example: level 3 of 5 gives 2 / 4 = 0.5.
				upgrade.levelProgress.value = (skill.level-1) / ((float)skill.maxLevel-1);
			}
		}
		
		if (upgrade != null && maxxed != null) {
			if (skill.canUpgrade) {
				maxxed.SetActive(false);
				upgrade.parent.SetActive(true);
				
				// The skill id goes into the first ReferenceKey under the upgrade block, so the
				// upgrade button can tell which skill it belongs to.
				ReferenceKey keyCarrier = upgrade.parent.GetComponentInChildren<ReferenceKey>();
				keyCarrier.key = skillId.Value;
				
				Currency c;
				// Every sprite proxy under the currency widget gets the Iso8 currency icon.
				if (upgrade.currency != null && Model.Instance.Currencies.TryGetValue(DataModelConstants.Iso8, out c)) {
					foreach (UISpriteProxy pr in upgrade.currency.GetComponentsInChildren<UISpriteProxy>()) {
						pr.ChangeAsset(c.Icon);
					}
				}
				if (upgrade.costLabel != null) {
					upgrade.costLabel.text = skill.costToUpgrade.ToString();
				}
			} else {
				upgrade.parent.SetActive(false);
				maxxed.SetActive(true);
			}
		}
	}
}
