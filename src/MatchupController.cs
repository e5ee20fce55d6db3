/*
 * Runs the matchup subscreen that shows the local player and allies as they join. Each slot gets a
 * name, its lead character, an event boost value based on season boost skins, and a strip of class
 * boost gradients comparing each squad character with the class the mission's planet prefers.
 * Slots are bound to players by playerId: OnReady claims slot 0 for the local player, and each new
 * ally takes the first empty slot. Enabling the screen shows a loading popup that disabling hides,
 * and the Change methods switch between the matchup, loading and slow loading displays.
 */
using System;
using System.Collections;
using UnityEngine;
using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class MatchupController : MySubscreen<MatchupController> {
	public ClassBoostSprites ClassOptions;

	[Serializable]
	public class ClassBoostSprites {
		public UIAtlas atlas;
		public string positive = "gradient_green";
		public string neutral = "gradient_grey";
		public string negative = "gradient_red";
	}
	
	[Serializable]
	public class Slot {
		public CharacterInfoDisplay charDisplay;
		public UILabel name;
		
		public UISprite classBoostTemplate;
		
		public GameObject eventBoostNone;
		public UILabel eventBoostLabel;
		
		[HideInInspector]
		public string playerId;
		
		/// <summary>
		/// A negative value hides both widgets (used for the reset in Start), and 0 or 1 shows the
		/// "none" marker. Anything above 1 shows the label with that number as its parameter, so 3
		/// shows the label filled with 3.
		/// </summary>
		public void ShowEventBoostValue(int numBoost) {
			if(numBoost < 0) {
				eventBoostNone.SetActive(false);
				eventBoostLabel.transform.parent.gameObject.SetActive(false);
			} else if(numBoost <= 1) {
				eventBoostNone.SetActive(true);
				eventBoostLabel.transform.parent.gameObject.SetActive(false);
			} else {
				eventBoostNone.SetActive(false);
				eventBoostLabel.transform.parent.gameObject.SetActive(true);
				eventBoostLabel.SetLocalizationParameters(new object[]{ numBoost });
			}
		}
		
		public void ShowClassBoosts(string[] images, UIAtlas atlas) {
			int i = 0;
			// One item is made per image name, and i walks the images array alongside the created
			// items.
			GameObject[] list = classBoostTemplate.gameObject.CreateOrInstantiateAsTemplate(images.Length, "item{0:00}");
			foreach(GameObject item in list) {
				UISprite sprite = item.GetComponent<UISprite>();
				sprite.atlas = atlas;
				sprite.spriteName = images[i];
				++i;
			}
		}
	}
	
	public Slot[] slots;
	public GameObject matchupDisplay;
	public GameObject loadingDisplay;
	public GameObject slowLoadingDisplay;

	/// <summary>
	/// Stays Any until SetMissionId finds the mission's planet. A failed lookup leaves the previous
	/// class in place.
	/// </summary>
	protected CharacterClass missionClass = CharacterClass.Any;
	
	private int loadingId = -1;
	
	public static IEnumerator Load() {
		return Load(SceneRegistry.Scene.MatchupSubscreen);
	}
	
	public void SetMissionId(string missionId) {
		if(Model.Instance == null) {
			return;
		}
		Mission mis;
		if(!Model.Instance.Missions.TryGetValue(missionId, out mis)) {
			return;
		}
		Planet planet;
		if(!Model.Instance.Planets.TryGetValue(mis.PlanetId, out planet)) {
			return;
		}
		SetMissionPreferredClass(planet.PreferCharacterClass);
	}
	
	protected void SetMissionPreferredClass(CharacterClass missionClass) {
		this.missionClass = missionClass;
	}
	
	private void Start() {
		if(matchupDisplay != null) {
			matchupDisplay.SetActive(true);
		}
		if(loadingDisplay != null) {
			loadingDisplay.SetActive(false);
		}
		if(slowLoadingDisplay != null) {
			slowLoadingDisplay.SetActive(false);
		}
		
		for (int i = 0; i < slots.Length; i++) {
			Slot at = slots[i];
			
			if (at.name != null) {
				at.name.text = string.Empty;
			}
			
			at.ShowEventBoostValue(-1);
			
			at.classBoostTemplate.gameObject.SetActive(false);
			// The template's grandparent holds the whole boost strip, which stays hidden until
			// ally data arrives.
			at.classBoostTemplate.transform.parent.parent.gameObject.SetActive(false);
			at.charDisplay.previewIconProxy.gameObject.SetActive(false);
		}
	}
	
	private void OnEnable() {
		// The popup id is kept so OnDisable can hide this popup; -1 means none is shown.
		loadingId = LoadingPopupManager.Show(0f, string.Empty);
	}

	public void OnReady() {
		StartupManager.Instance.Callback(() => {
			// Slot 0 is reserved inside the same startup callback that subscribes to ally events,
			// so the local player's own event matches slot 0.
			slots[0].playerId = SessionManager.Instance.localPlayerId.ToString();
			GameManager.Instance.AllyChanged += OnAllyChanged;
		});
	}

	public override void OnDestroy() {
		GameManager.Instance.AllyChanged -= OnAllyChanged;
		base.OnDestroy();
	}

	private void OnDisable() {
		if(loadingId >= 0) {
			LoadingPopupManager.Hide(loadingId);
		}
		loadingId = -1;
	}
	
	public void OnAllyChanged(GameManager.Ally ally) {
		// Matching an existing slot first lets repeated events for the same ally update it in
		// place. Otherwise the ally takes the first slot with an empty playerId, and is dropped if
		// every slot is taken.
		Slot at = Array.Find(slots, it=>it.playerId == ally.playerId);
		if(at == null) {
			at = Array.Find(slots, it=>string.IsNullOrEmpty(it.playerId));
			if(at == null) {
				return;
			}
			at.playerId = ally.playerId;
		}
		
		// The slot stays claimed even when the method returns here.
		if(Model.Instance == null) {
			return;
		}
		
		if(at.name != null) {
			at.name.text = ally.name;
		}
		
		if(at.charDisplay != null && ally.squad != null && ally.squad.Count > 0 && ally.squad[0] != null) {
			at.charDisplay.previewIconProxy.gameObject.SetActive(true);
			at.charDisplay.SetCharacter(ally.squad[0]);
		}
		
		if(ally.squad != null && ally.squad.Count > 0) {
			int skinsMatchingSeasonBoost = 0;
			var boostSkins = Season.Current.BoostSkins;
			var classBoosts = new System.Collections.Generic.List<string>();
			foreach(CharacterState state in ally.squad) {
				if(boostSkins.Contains(state.ActiveSkinId)) {
					++skinsMatchingSeasonBoost;
				}
				classBoosts.Add(GuessBoostForCharacter(state.CharacterId));
			}
			Log.Debug("Found {0} skins on {1} matching the current season boost.", skinsMatchingSeasonBoost, ally.name);
			
			var boostThresholds = Model.Instance.GetStringArraySetting(Model.Setting.eventSuitBoost);
			// The count of matching skins indexes the threshold setting and is clamped to its last
			// entry. With 4 entries and 6 matching skins, index 3 is used, and that string is
			// parsed as the boost number.
			if(skinsMatchingSeasonBoost >= boostThresholds.Length) {
				skinsMatchingSeasonBoost = boostThresholds.Length - 1;
			}
			at.ShowEventBoostValue(int.Parse(boostThresholds[skinsMatchingSeasonBoost]));
			
			at.classBoostTemplate.transform.parent.parent.gameObject.SetActive(true);
			
			at.ShowClassBoosts(classBoosts.ToArray(), ClassOptions.atlas);
		}
	}
	
	private string GuessBoostForCharacter(string charId) {
		Character ch;
		if(!Model.Instance.Characters.TryGetValue(charId, out ch)) {
			return ClassOptions.neutral;
		}
		// Checked before affinities, so a same-class character is always shown as positive.
		if(ch.CharacterClass == missionClass) {
			return ClassOptions.positive;
		}
		var model = Model.Instance;
		if(!model.AffinityRelationships.ContainsKey(ch.CharacterClass)) {
			return ClassOptions.neutral;
		}
		var relationships = model.AffinityRelationships[ch.CharacterClass];
		foreach(AffinityRelationship each in relationships) {
			// Only a multiplier below 1.0 against the mission class counts as negative; a
			// multiplier of 1 or more falls through to neutral.
			if(each.TargetAffinity == missionClass && each.DamageMultiplier < 1.0) {
				return ClassOptions.negative;
			}
		}
		return ClassOptions.neutral;
	}
	
	public void ChangeToLoadingDisplay() {
		if(matchupDisplay != null) {
			matchupDisplay.SetActive(false);
		}
		if(loadingDisplay != null) {
			loadingDisplay.SetActive(true);
		}
		if(slowLoadingDisplay != null) {
			slowLoadingDisplay.SetActive(false);
		}
	}
	
	public void ChangeToSlowLoadingDisplay() {
		if(matchupDisplay != null) {
			matchupDisplay.SetActive(false);
		}
		if(loadingDisplay != null) {
			loadingDisplay.SetActive(false);
		}
		if(slowLoadingDisplay != null) {
			slowLoadingDisplay.SetActive(true);
		}
	}
}
