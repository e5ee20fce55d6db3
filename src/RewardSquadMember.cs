/*
 * Animates one squad member's reward. SetMember picks the character at a squad index from the old
 * and new profiles, creates sound instances, and shows the old state on both displays.
 * StartAnimation shows the XP gained, then fills the XP bar one level at a time; each level gained
 * plays the level-up animation and sound and counts the changed stats up. The bar finally settles
 * on the new level's progress.
 */
using UnityEngine;
using System.Collections;
using System;

using TaltaDor.DataModel;
using TaltaDor.Game;
using TaltaDor.Profile;
using Holoville.HOTween;
using TaltaDor.Common;

public class RewardSquadMember : MonoBehaviour {
	public GameObject rightBorder;
	public CharacterInfoDisplay oldDisplay;
	public CharacterInfoDisplay newDisplay;
	public UILabel xpIncrease;
	public UIProgressBar xpProgress;
	public UILabel levelLabel;
	public Animation levelUpAnim;
	public DynamicSoundGroupCreator levelUpSound;
	/// <summary>
	/// Stores the prefab's name before the field is replaced by its instance; the sound is later
	/// played by this id.
	/// </summary>
	string levelUpSoundId;
	public DynamicSoundGroupCreator infoSound;
	string infoSoundId;
	public float delayBarIncrease = 0.3f;
	public float moveXpBarSecs = 0.3f;
	public float waitXpBarSecs = 0.3f;
	public float waitLevelUpAnim = -1.0f;
	public Color statsColor;
	public float moveStatsSecs = 0.5f;
	
	private CharacterState oldState, newState;
	private Model database;
	
	public void SetMember(int index, TaltaDor.Profile.Profile oldProfile, TaltaDor.Profile.Profile newProfile, Rewards rewards) {
		database = Model.Instance;
		// The border is drawn only between items, so the last squad index hides it.
		rightBorder.SetActive(index + 1 < oldProfile.Squad.Count);
		oldState = oldProfile.CharacterForId((CharacterId)oldProfile.Squad[index]);
		newState = newProfile.CharacterForId((CharacterId)newProfile.Squad[index]);
		
		if (levelUpAnim != null) {
			levelUpAnim.GotoStart();
		}
		if (levelUpSound != null) {
			levelUpSoundId = levelUpSound.name;
			levelUpSound = AudioManager.CreateInstance(levelUpSound, transform);
		}
		if (infoSound != null) {
			infoSoundId = infoSound.name;
			infoSound = AudioManager.CreateInstance(infoSound, transform);
		}
		
		oldDisplay.SetCharacter(oldState);
		// Both displays start from the old state; the new state is not applied to either display
		// here.
		newDisplay.SetCharacter(oldState);
		
		xpIncrease.gameObject.SetActive(false);
	}
	
	public IEnumerator StartAnimation() {
		xpIncrease.SetLocalizationParameters(
			new object[]{(newState.Experience - oldState.Experience).ToString("0")}
		);
		xpIncrease.animation.GotoStart();
		xpIncrease.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(delayBarIncrease);
		int oldLevel = oldState.Level;
		int newLevel = newState.Level;
		// Makes one pass per level from the old level to the new level, inclusive. Passes below
		// the new level fill the bar to 1 and count as a level-up, and the last pass moves the bar
		// to newState.LevelProgress. Going from level 3 to 5 gives fill, fill, then progress. With
		// no level change, there is a single pass to the progress value.
		while(oldLevel <= newLevel) {
			bool levelUp = oldLevel != newLevel;
			float toSpot = levelUp ? 1.0f : newState.LevelProgress;
			HOTween.To(xpProgress, moveXpBarSecs, new TweenParms().Prop("value", toSpot));
			// Waits waitXpBarSecs rather than moveXpBarSecs, so the tween may still be running
			// when the loop goes on.
			yield return new WaitForSeconds(waitXpBarSecs);
			
			if(levelUp) {
				levelLabel.SetLocalizationParameters(
					new object[]{ (oldLevel + 1).ToString()}
				);
				AnimPlaybackState levelPlayer = null;
				if(levelUpAnim != null) {
					if ((levelUpSound != null) && (AudioManager.Instance != null)) {
						AudioManager.Instance.PlaySoundPositional(levelUpSoundId, null);
					}
					levelPlayer = AnimPlaybackHandler.Play(this, levelUpAnim, levelUpAnim.clip, waitLevelUpAnim);
					yield return StartCoroutine(levelPlayer.WaitForContinue());
				}
				
				// Show stats changes
				CharacterInfoDisplay realDisplay = oldDisplay;
				// Walks the childDisplay chain until it finds the first display that has stat
				// labels.
				while(realDisplay != null) {
					if(realDisplay.statsLabels != null && realDisplay.statsLabels.Length > 0) {
						break;
					}
					realDisplay = realDisplay.childDisplay;
				}
				if(realDisplay != null) {
					// Stamina
					UILabel label = LabelForStat(DisplayedCharacterStat.Stamina, realDisplay);
					// Every level-up pass tweens from the overall old value to the overall new
					// value, so a gain of several levels replays the same full change each time.
					if((oldState.Stamina != newState.Stamina) && label != null) {
						label.color = statsColor;
						HotweenLabel.To(label, moveStatsSecs, oldState.Stamina, newState.Stamina);
					}
					// Attack
					label = LabelForStat(DisplayedCharacterStat.Attack, realDisplay);
					if((oldState.Attack != newState.Attack) && label != null) {
						label.color = statsColor;
						HotweenLabel.To(label, moveStatsSecs, oldState.Attack, newState.Attack);
					}
					// Speed
					label = LabelForStat(DisplayedCharacterStat.Speed, realDisplay);
					if((oldState.Speed != newState.Speed) && label != null) {
						label.color = statsColor;
						HotweenLabel.To(label, moveStatsSecs, oldState.Speed, newState.Speed);
					}
				}
				
				if(levelPlayer != null) {
					yield return StartCoroutine(levelPlayer.WaitForCompletion());
				}
				// Empties the bar before the next level's fill.
				xpProgress.value = 0f;
			}
			++oldLevel;
		}
		
		// Restores normal time scale once all levels have played.
		Time.timeScale = 1f;
		yield return 0;
	}
	
	public UILabel LabelForStat(DisplayedCharacterStat which, CharacterInfoDisplay from) {
		if(from.statsLabels == null) {
			return null;
		}
		// Returns the label of the first entry for the requested stat, or null when there is no
		// such entry.
		var entry = Array.Find(from.statsLabels, it=>it.key == which);
		if(entry == null) {
			return null;
		}
		return entry.label;
	}

	public void OnStatAppear() {
		if ((infoSound != null) && (AudioManager.Instance != null)) {
			AudioManager.Instance.PlaySoundPositional(infoSoundId, null);
		}
	}
}
