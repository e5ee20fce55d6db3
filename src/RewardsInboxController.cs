/*
 * Runs the rewards inbox subscreen: on start it resets the content panel and animations, then,
 * once the startup manager calls back, it takes the cached and current profiles and starts the
 * display coroutine. Level-up and message templates are filled from those profiles or from given
 * text, and the panel helpers fade contents out and hide them, or restack them and fade in a new
 * group.
 */
using TaltaDor.DataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DebugExtension;
using TaltaDor;
using TaltaDor.Game;
using TaltaDor.Profile;
using TaltaDor.Utils;
using Holoville.HOTween;

public partial class RewardsInboxController : Subscreen<RewardsInboxController> {
	public ScrubMover mover;
	public ScrubMover.PrepareSettings scroller;
	public CamScrollerUtils display;

	/// <summary>
	/// The cached profile is the one before the rewards and the current profile the one after; both
	/// are set in the Start callback, so they are null until it runs.
	/// </summary>
	private TaltaDor.Profile.Profile oldProfile;
	private TaltaDor.Profile.Profile newProfile;
	
	public UILabel xpIncrease;
	
	public UnityEngine.Animation levelUpAnim;
	
	public LevelUp levelUp;
	
	[Serializable]
	public class LevelUp {
		[Serializable]
		public class RowEntry {
			public UILabel oldValue;
			public UILabel newValue;
		}
		
		public GameObject parent;
		
		public UILabel charName;
		
		public RowEntry stamina;
		public RowEntry attack;
		public RowEntry movement;
		
		public UIWidget BuildLevelUp(string charId, CamScrollerUtils display, TaltaDor.Profile.Profile oldProfile, TaltaDor.Profile.Profile newProfile) {
			parent.SetActive(true);
			
			var dataModel = TaltaDor.DataModel.Model.Instance;
			
			// The same id is looked up in both profiles, so the character must exist in each.
			var oldCharacter = oldProfile.CharacterForId((CharacterId)charId);
			var newCharacter = newProfile.CharacterForId((CharacterId)charId);
			
			var character = dataModel.Characters[oldCharacter.CharacterId];
			
			charName.SetLocalizationParameters(character.name);
			
			
			// The "0" format rounds to a whole number, so 12.6 shows as 13.
			stamina.oldValue.text = oldCharacter.Stamina.ToString("0");
			stamina.newValue.text = newCharacter.Stamina.ToString("0");
			
			
			attack.oldValue.text = oldCharacter.Attack.ToString("0");
			attack.newValue.text = newCharacter.Attack.ToString("0");
			
			
			movement.oldValue.text = oldCharacter.Speed.ToString("0");
			movement.newValue.text = newCharacter.Speed.ToString("0");
			
			return parent.GetComponent<UIWidget>();
		}
	}

	[Serializable]
	public class GenericMessage {
		public GameObject parent;

		public UILabel title;
		public UILabel message;
		public UISpriteProxy image;

		/// <summary>
		/// Clones the template under its own parent and finds the copy's parts by the names of the
		/// template's children, so those names must be unique among the clone's direct children.
		/// </summary>
		public UIWidget BuildMessage(string title, string message, UISpriteProxy.SpriteId image) {
			var g = new GenericMessage();
			g.parent = parent.transform.parent.InstantiateAsChild(parent);
			g.parent.SetActive(true);

			var t = g.parent.transform;
			g.title = t.FindChild(
				this.title.gameObject.name
			).GetComponent<UILabel>();
			g.message = t.FindChild(
				this.message.gameObject.name
			).GetComponent<UILabel>();
			g.image = t.FindChild(
				this.image.gameObject.name
			).GetComponent<UISpriteProxy>();
			
			g.title.text = title;
			g.message.text = message;
			g.image.ChangeAsset(image);

			return g.parent.GetComponent<UIWidget>();
		}
	}

	public GenericMessage message;
	
	/// <summary>
	/// Durations are in seconds; fadeOutPanelSecs times both the panel fade-out and the restack and
	/// fade-in.
	/// </summary>
	public float moveToCharSecs = 0.5f;
	public float waitToCharSecs = 0.4f;
	
	public float waitXpToast = -1f;
	
	public float moveXpBarSecs = 0.3f;
	public float waitXpBarSecs = 0.3f;
	
	public float waitLevelUpAnim = -1f;
	
	public float waitForLevelUp = 3f;
	
	public float waitForNextReward = 2f;
	
	public float fadeOutPanelSecs = 0.3f;
	
	public class Model {
		public Rewards rewards;
	}
	
	public static System.Collections.IEnumerator Load() {
		return Subscreen<RewardsInboxController>.Load(SceneRegistry.Scene.RewardsInboxSubscreen);
	}

	void Start() {
		ClearPanel();
		
		if (xpIncrease != null) {
			var anim = xpIncrease.animation;
			if (anim != null) {
				anim.GotoStart();
			}
		}
		if (levelUpAnim != null) {
			levelUpAnim.GotoStart();
		}
				
		Singleton<StartupManager>.Instance.Callback(() => {
			oldProfile = Singleton<SessionManager>.Instance.GetCachedProfile();
			newProfile = Singleton<SessionManager>.Instance.UserProfile;
						
			Model situation = new Model();
			StartCoroutine(Display(situation));
			return;
		});
	}
	
	
	/// <summary>
	/// Fades every content widget to zero alpha and waits the same time, then hides them all,
	/// restores their alpha to 1 and scrolls back to the top left.
	/// </summary>
	private IEnumerator FadeOutPanel() {
		foreach (var t in display.contents) {
			var w = t.GetComponent<UIWidget>();
			if (w != null) {
				HOTween.To(w, fadeOutPanelSecs, new TweenParms().Prop("alpha", 0));
			}
		}
		
		yield return new WaitForSeconds(fadeOutPanelSecs);
		
		ClearPanel();
		
		display.JumpToTopLeft();
	}
	
	private void ClearPanel() {
		foreach (var t in display.contents) {
			t.gameObject.SetActive(false);
			
			var w = t.GetComponent<UIWidget>();
			if (w != null) {
				w.alpha = 1;
			}
		}
	}
	
	
	private void FadeInGroup(UIWidget parent) {
		parent.transform.localPosition = new Vector3(0, 10, 0);

		var originals = display.contents.ToList();
		// Sorting by descending y keeps the on-screen order from top to bottom.
		originals.Sort((a, b) => { return b.localPosition.y.CompareTo(a.localPosition.y); });
		
		var pos = Vector3.zero;
		foreach (var t in originals) {
			if (!t.gameObject.activeSelf) {
				continue;
			}
			
			HOTween.To(t, fadeOutPanelSecs, new TweenParms().Prop("localPosition", pos));
			
			var w = t.GetComponent<UIWidget>();
			if (w != null) {
				// Each active widget moves the next one down by its height: heights 40 and 60 put
				// three items at 0, -40 and -100, and a child without a widget shares the next
				// one's slot.
				pos.y -= w.height;
			}
		}
		
		// Any running tween on the group's transform is stopped before the group is placed at the
		// origin and faded in from alpha 0; bounds are synced only once the fade ends.
		HOTween.Kill(parent.transform);
		parent.transform.localPosition = Vector3.zero;
		parent.alpha = 0;
		
		HOTween.To(parent, fadeOutPanelSecs, new TweenParms().Prop("alpha", 1).OnComplete(delegate {
			display.SyncBounds();
		}));
	}

	public void OnContinue() {
		SceneHelper.PushToScene(SceneRegistry.Scene.Default);

		Destroy(gameObject);
	}
}
