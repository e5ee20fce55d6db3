/*
 * Fills up to three squad slots under a template with character displays and turns a chosen slot
 * into a Result message sent to a configurable target object. The profile and shared display
 * arrive through the OnSetProfile and OnSetCharacterDisplay messages; Sort hands the shared
 * display to every filled slot and then drops it, so it has to be set before OnReady. OnChooseTeam
 * stores the clicked slot, and MakeResult reads back the slot index that Sort wrote into that
 * slot's ReferenceKey. OnChooseCharacter and OnChooseSkin differ only in the editNext value they
 * send.
 */
using UnityEngine;
using System.Collections.Generic;
using TaltaDor.Profile;
using TaltaDor.DataModel;

public class ChooseTeamController : MonoBehaviour {
	/// <summary>
	/// Only children named sub0 to sub2 are looked at, so further squad members get no display.
	/// </summary>
	private const int kNumDisplays = 3; // hardcoded to 3 active slots
	
	Profile player;
	CharacterInfoDisplay sharedDisplay;
	
	public GameObject target;
	public string functionName;
	public GameObject template;
	
	public float CenteringOffset = 0.5f;
	
	GameObject selection;

	public class Result {
		public enum Desire {
			Char,
			Skin,
		}
		
		public Desire editNext = Desire.Char;
		public int target;
		public CharacterInfoDisplay sharedDisplay;
	}

	void Awake() {
	}

	void OnSetProfile(Profile record) {
		player = record;
	}

	void OnSetCharacterDisplay(CharacterInfoDisplay shared) {
		sharedDisplay = shared;
	}
	
	void OnReady() {
		Sort();
		selection = null;
	}
	
	void OnChangedProfile(Profile record) {
		player = record;
		Sort();
	}
	
	void OnSquadOrderUpdated() {
		Sort();
		OnCancelTeam();
	}
	
	void Sort() {
		Log.Debug("Team.Sort()");
		
		// Slots are found by name: the format "sub{0:0}" gives sub0, sub1 and sub2 for i = 0, 1,
		// 2.
		Transform listParent = template.transform;
		
		List<string> squad = player.Squad;

		for (int i = 0; i < kNumDisplays; ++i) {
			Transform subForm = listParent.FindChild(string.Format("sub{0:0}", i));
			if (subForm == null)
				continue;

			// Slots past the squad size are skipped, so they keep whatever they showed before.
			if (squad.Count <= i) {
				continue;
			}
			
			ReferenceKey keyCarrier = subForm.GetComponent<ReferenceKey>();
			// The slot index is stored as text so that MakeResult can parse it back into
			// Result.target.
			keyCarrier.key = i.ToString();

			CharacterInfoDisplay info = subForm.FindComponent<CharacterInfoDisplay>();
			info.SetSharedDisplay(sharedDisplay);
			info.SetCharacter(squad[i], player);
		}
		// Later calls such as OnChangedProfile pass null to SetSharedDisplay unless
		// OnSetCharacterDisplay has sent a new display in between.
		sharedDisplay = null;
	}
	
	public void OnChooseTeam(GameObject sender) {
		if (sender == selection)
			return;
		
		Log.Debug("OnChooseTeam()");
		
		// The slot object that carries the ReferenceKey is the parent of the clicked sender, not
		// the sender itself.
		selection = sender.transform.parent.gameObject;
		
		OnChooseCharacter();
	}
	
	public void OnCancelTeam() {
		selection = null;
	}
	
	public Result MakeResult(GameObject selection) {
		if (selection == null)
			return null; 

		Result r = new Result();
		ReferenceKey keyCarrier = selection.GetComponent<ReferenceKey>();
		// int.Parse throws if the key is not numeric; Sort writes keys 0 to 2.
		r.target = int.Parse(keyCarrier.key);
		// The shared display is looked up by walking up from the slot itself, so the result does
		// not depend on the sharedDisplay field that Sort cleared.
		r.sharedDisplay = NGUITools.FindInParents<CharacterInfoDisplay>(selection.transform);
		return r;
	}
	
	public void OnChooseCharacter() {
		Log.Debug("OnChooseCharacter");
		
		Result r = MakeResult(selection);
		if (r == null)
			return;

		r.editNext = Result.Desire.Char;
		if (target != null && !string.IsNullOrEmpty(functionName)) {
			target.SendMessage(functionName, r, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnChooseSkin() {
		Log.Debug("OnChooseSkin");

		Result r = MakeResult(selection);
		if (r == null)
			return;

		r.editNext = Result.Desire.Skin;
		if (target != null && !string.IsNullOrEmpty(functionName)) {
			target.SendMessage(functionName, r, SendMessageOptions.DontRequireReceiver);
		}
	}
}
