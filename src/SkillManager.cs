/*
 * Static lookups of a character's auto-attack skills, dodge skill and auto-aim rule, reading
 * characters from the session's data model and skills from the global Model. Auto-attack skills
 * form an ordered list where a phase is an index into it, so phase and skill id convert both ways.
 */
using UnityEngine;

using System;

using TaltaDor.DataModel;

using Enum = System.Enum;

public sealed class SkillManager
{
    static public bool IsAutoAttack( string characterId, string skillId )
	{
		BridaFen.Assert.NotNullOrEmpty( characterId );
		var character = GetCharacter( characterId );
		var isAuto = false;
		BridaFen.Assert.NotNullOrEmpty( skillId );
		isAuto = character.AutoAttackSkills.Contains(skillId);
		return isAuto;
	}
	
    static public string GetAutoAttackSkillId( string characterId, int autoAttackPhase )
	{
		BridaFen.Assert.NotNullOrEmpty( characterId );
		Character character = GetCharacter( characterId );
		
		string skillId = string.Empty;
		
        // If execution continues past the assert, an out-of-range phase, e.g. 3 with three skills,
        // returns an empty string instead of indexing past the list.
        BridaFen.Assert.True( autoAttackPhase < character.AutoAttackSkills.Count, 
            string.Format( "{0} auto attack phase out of range: got {1}, must be 0-{2}",
						  characterId, autoAttackPhase, character.AutoAttackSkills.Count-1 ) );
		if (autoAttackPhase < character.AutoAttackSkills.Count)
		{
			skillId = character.AutoAttackSkills[autoAttackPhase];
		}
		
		return skillId;
	}
	
	static public int GetAutoAttackPhase( string characterId, string skillId )
	{
		BridaFen.Assert.NotNullOrEmpty( characterId );
		Character character = GetCharacter( characterId );
		
		BridaFen.Assert.NotNullOrEmpty( skillId );
        BridaFen.Assert.True( character.AutoAttackSkills.Contains( skillId ),
            string.Format( "Skill '{0}' not found for '{1}'", skillId, characterId ) );
		
		// IndexOf gives -1 when the skill is absent and the assert lets execution continue.
		return character.AutoAttackSkills.IndexOf( skillId );
	}
	
	
	static public string GetLastAutoAttackSkillId( string characterId )
	{
		BridaFen.Assert.NotNullOrEmpty( characterId );
		var character = GetCharacter( characterId );
		// An empty auto-attack list makes this index -1, so the character needs at least one
		// auto-attack skill.
		return character.AutoAttackSkills[character.AutoAttackSkills.Count-1];
	}

	static public string GetDodgeSkillId( string characterId )
	{
		BridaFen.Assert.NotNullOrEmpty( characterId );
		Character character = GetCharacter( characterId );
		return character.DodgeSkill;
	}
	
	static public bool IsAutoAiming( string skillId )
	{
		Skill skill = Model.Instance.Skills[skillId];
		// A skill auto-aims when ForceAutoAim is set, or when its effect offset, effect distance
		// and step-in distance are all zero.
		return ( false == string.IsNullOrEmpty(skill.ForceAutoAim) || ( skill.EffectOffset == 0 && skill.EffectDistance == 0 && skill.StepInDistance == 0 ) );
	}

    // HELPERS

    static Character GetCharacter(string characterId)
    {
        return Singleton<SessionManager>.Instance.DataModel.Characters[characterId];
    }
}
