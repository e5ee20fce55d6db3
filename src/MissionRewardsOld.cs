/*
 * Plays the post-mission rewards sequence. For each squad member, it compares the cached profile
 * from before the mission with the current one and animates XP gained and any level-ups. Start's
 * startup callback must run before Display, since Display reads the two profiles it stores.
 * Display first prepares one scroll target per squad slot and resets that slot's displays, tweens
 * and fade. It then walks the slots in order, scrolling to each and animating only characters
 * whose experience went up. Each target holds two CharacterInfoDisplay components, told apart by
 * whether modelProxy is set, and an XP label found by its Animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using TaltaDor.Profile;

public class MissionRewardsOld : MissionRewardsController
{
	public ScrubMover mover;
	public ScrubMover.PrepareSettings scroller;
	Profile oldProfile;
	Profile newProfile;
    /// <summary>
    /// Names of the sound prefabs, saved before the fields are replaced by instances; playback goes
    /// by these ids.
    /// </summary>
    string levelUpSoundId;
    string infoSoundId;

	public Animation levelUpAnim;
    public DynamicSoundGroupCreator levelUpSound;
    public DynamicSoundGroupCreator infoSound;
	/// <summary>
	/// Used both for scrolling to a character and for fading its info in and out.
	/// </summary>
	public float moveToCharSecs = 0.5f;
	public float waitToCharSecs = 0.4f;
	public float waitXpToast = -1;
	public float moveXpBarSecs = 0.3f;
	public float waitXpBarSecs = 0.3f;
	public float waitLevelUpAnim = -1;
	public float waitForLevelUp = 3;

	public override void Start()
	{
		if(levelUpAnim != null)
			levelUpAnim.GotoStart();

		StartupManager.Instance.Callback(() => {
			oldProfile = SessionManager.Instance.GetCachedProfile();
			newProfile = SessionManager.Instance.UserProfile;
            if (levelUpSound != null)
            {
                levelUpSoundId = levelUpSound.name;
                // The field is overwritten with the created instance, so the name is read first.
                levelUpSound = AudioManager.CreateInstance(levelUpSound, transform);
            }
            if (infoSound != null)
            {
                infoSoundId = infoSound.name;
                infoSound = AudioManager.CreateInstance(infoSound, transform);
            }
		});
	}

	public override IEnumerator Display(Model situation, bool missionSuccessStatus)
	{
		// Squad membership comes from the old profile, and both profiles are then looked up by
		// those ids.
		var squadIds = oldProfile.Squad;

		var go = mover.PrepareTargets(scroller, squadIds.Count);
		// One list per squad slot, kept even for skipped slots so it stays indexed by slot. Each
		// list holds the tweened objects that are replayed after that slot's XP animation.
		var modelDisplays = new List<List<GameObject>>();
		for(int i = 0; i < squadIds.Count; ++i)
		{
			var oldChar = OldDisplayFor(go[i]);
			var newChar = NewDisplayFor(go[i]);
			var animators = new List<GameObject>();
			modelDisplays.Add(animators);
			// Slots lacking either display are skipped here and in the second pass; they keep an
			// empty entry so modelDisplays stays indexed by squad slot.
			if(oldChar == null || newChar == null)
				continue;
			
			newChar.SetCharacter(squadIds[i], newProfile);
			oldChar.SetCharacter(squadIds[i], oldProfile);
			// The new display's bar starts at the pre-mission progress, so the tween animates up
			// from there.
			newChar.levelProgress.value = oldChar.levelProgress.value;

			var xpLabel = XpIncreaseLabelFor(go[i]);
			if(xpLabel != null)
				xpLabel.animation.GotoStart();

			var animations = go[i].GetComponentsInChildren<UITweener>();
			for(int j = 0; j < animations.Length; ++j)
			{
				var anim = animations[j];
				animators.Add(anim.gameObject);
				// Hidden until the loop after the level-ups re-enables and replays it.
				anim.gameObject.SetActive(false); // reset
			}
			var characterWidgetTransform = oldChar.characterName.transform.parent;
			UIWidget characterWidget = characterWidgetTransform.GetComponent<UIWidget>();
			// Character info starts invisible and is faded in only for characters that gained XP.
			characterWidget.alpha = 0;
		}
		HideSubscreenOnLoad.Show(this.gameObject);

		for(int i = 0; i < squadIds.Count; ++i)
		{
			var oldChar = OldDisplayFor(go[i]);
			var newChar = NewDisplayFor(go[i]);
			if(oldChar == null || newChar == null)
				continue;

			var cs1 = oldProfile.CharacterForId(squadIds[i]);
			var cs2 = newProfile.CharacterForId(squadIds[i]);
			Log.Debug("MissionRewardsController situation for character {0}, experience was {1}, now {2}",
				squadIds[i], cs1.Experience, cs2.Experience);


			// move the scrub to the index.
			HOTween.To(mover, moveToCharSecs, new TweenParms()
				.Prop("value", mover.pageAt * i)
			);

			// ... if there's an XP change
			if(cs2.Experience > cs1.Experience)
			{
				// move the character infos into view
				var characterFader = oldChar.characterName.transform.parent.GetComponent<UIWidget>();
				// The fade is not awaited; only waitToCharSecs paces the sequence, so the scroll
				// and fade run during that wait.
				HOTween.To(characterFader, moveToCharSecs, new TweenParms().Prop("alpha", 1));
				yield return new WaitForSeconds(waitToCharSecs);

				var XpLabel = XpIncreaseLabelFor(go[i]);
				if(XpLabel != null)
				{
					// Gain shown with no decimals; for example, 120 to 245 shows 125.
					XpLabel.SetLocalizationParameters(new object[]{(cs2.Experience - cs1.Experience).ToString("0")});
					Animation a = XpLabel.animation;
					yield return StartCoroutine(AnimPlaybackHandler.Play(this,a,a.clip,this.waitXpToast).WaitForContinue());
				}

				// One pass per level from old to new inclusive. Passes below the new level fill
				// the bar and play the level-up; the last pass tweens to the final progress.
				// Example: level 2 to 4 gives passes at 2 and 3 that fill the bar and show 3 and
				// 4, then a pass at 4 that tweens to cs2.LevelProgress.
				int oldLevel = cs1.Level, level = cs2.Level;
				while(oldLevel <= level)
				{
					bool leveled = oldLevel != level;
					float progress = leveled ? 1 : cs2.LevelProgress;

					// Animate the xp bar progress
                    HOTween.To(newChar.levelProgress, moveXpBarSecs, new TweenParms().Prop("value", progress));
					yield return new WaitForSeconds(waitXpBarSecs);

					// Animate when leveled up
					if(leveled)
					{
						newChar.levelText.text = (oldLevel+1).ToString();
						if(levelUpAnim != null)
						{
                            if (levelUpSound != null && AudioManager.Instance != null)
                                AudioManager.Instance.PlaySoundPositional(levelUpSoundId, null);
							yield return StartCoroutine(AnimPlaybackHandler.Play(this,levelUpAnim, levelUpAnim.clip,this.waitLevelUpAnim).WaitForContinue());
						}
						// Both bars are emptied so the next pass fills from zero.
						newChar.levelProgress.value = 0;
						oldChar.levelProgress.value = 0;
					}
					++oldLevel;
				}
				// Replays from the start the tweens hidden during setup.
				foreach(var go2 in modelDisplays[i])
				{
					go2.SetActive(true);
					var animations = go2.GetComponentsInChildren<UITweener>();
					for(int j = 0; j < animations.Length; ++j)
					{
						var anim = animations[j];
						anim.ResetToBeginning();
						anim.PlayForward();
					}
				}
				yield return new WaitForSeconds(waitForLevelUp);

				// move character infos back out
				HOTween.To(characterFader, moveToCharSecs, new TweenParms().Prop("alpha", 0));
			}
		}
		yield return 0;
	}
	
	/// <summary>
	/// The old display is the first one with a modelProxy; NewDisplayFor takes the first without.
	/// If either finds nothing, the slot is skipped in Display.
	/// </summary>
	CharacterInfoDisplay OldDisplayFor(GameObject go)
	{
		foreach(var disp in go.GetComponentsInChildren<CharacterInfoDisplay>())
		{
			if(disp.modelProxy != null)
				return disp;
		}
		return null;
	}

	CharacterInfoDisplay NewDisplayFor(GameObject go)
	{
		foreach(var disp in go.GetComponentsInChildren<CharacterInfoDisplay>())
		{
			if(disp.modelProxy == null)
				return disp;
		}
		return null;
	}

	/// <summary>
	/// The XP label is the first child UILabel with an Animation component.
	/// </summary>
	UILabel XpIncreaseLabelFor(GameObject go)
	{
		foreach(var label in go.GetComponentsInChildren<UILabel>())
		{
			if(label.animation != null)
				return label;
		}
		return null;
	}

    public void OnContinue()
	{
		SceneHelper.PushToScene(SceneRegistry.Scene.Default);
	}

    //This is invoked by the animation once per character that appears
    public void OnStatAppear()
    {
        // Plays by the id saved in Start; the field check only tests that a sound was set.
        if(infoSound != null && AudioManager.Instance != null)
            AudioManager.Instance.PlaySoundPositional(infoSoundId, null);
    }
}
