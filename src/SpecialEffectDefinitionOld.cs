using UnityEngine;
using System;

public class SpecialEffectDefinitionOld : MonoBehaviour
{
	/// <summary>
	/// Serializable so Unity can show and save these nested types in the inspector; field names and
	/// order shape that saved data.
	/// </summary>
	[Serializable]
	public class SpecialEffectItemOld
	{
		public EffectTypeOld type;
		
		/// <summary>
		/// Both in seconds as read by whatever plays the item; nothing here checks for negative
		/// values.
		/// </summary>
		public float delay;
		public float duration;
		public EffectPlacementOld placement;
		public EffectNodeNamesOld node;
		public string hiddenObjectName;
		
		public UnityEngine.Object assetReference;
		public string assetPath;
		public string soundEffectId;
	}

	[Serializable]
    public class SkillEffectDefinitionOld
	{
		public string 	skillId;
		public string	skillName;
		public SpecialEffectItemOld[] skillEffectItems;
		public SpecialEffectItemOld[] skillImpactEffectItems;
	}
	
	[Serializable]
    public class EventEffectDefinitionOld
	{
		public string	eventId;
		public string	eventName;
		public SpecialEffectItemOld[] eventEffectItems;
	}
	
	/// <summary>
	/// None is first so a fresh or unset field defaults to no node.
	/// </summary>
	public enum EffectNodeNamesOld
	{
		None,

		Hand_L,
		Hand_R,
		Chest,
		Foot_L,
		Foot_R,
	}
	
	/// <summary>
	/// Stored by ordinal in serialized data, so new entries belong at the end or saved assets shift
	/// meaning.
	/// </summary>
	public enum EffectPlacementOld
	{
		CharacterPosition,								//	Attached to a random bone on the character.  The character is who triggered the effect.
		CharacterPositionOnly,							//	Heals - Ground effect only
		CharacterNode,									//	Heals - Attached to a specific bone on the character.  The character is who triggered the effect.
		WorldPosition,									//  Renders at a random location within the bomb-target given a random_offset array
		SkillStartPosition,								//	No card targets - Put in the world at the position of the character that is about to use a skill
		SkillEndPosition,								//	Placed at the location of a spell target impact - enemy, hero or area
		SkillAreaRandom,
		SkillStartRandom,
		SkillEndRandom,
	}
	
	public enum EffectTypeOld
	{
		VisualEffect,
		SoundEffect,
		WeaponHide
	}
	
}
