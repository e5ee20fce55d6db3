/*
 * Shows a new-suit reward: it looks up the skin and its character, then shows the character with
 * the skin active, a skill, a translated situation line and a flair chosen by rarity. When any
 * "old" display is assigned, it finds the character's state before this reward and shows it
 * beside, or diffed against, the new state. That state comes from the latest earlier reward for
 * the same character, else from the cached profile. doAutoContinue, indexed by situation, decides
 * whether OnReadyToContinue continues by itself or waits for AllowContinue.
 */
using UnityEngine;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using TaltaDor.Profile;

public class RevealNewSuit : RevealSubcontroller {
  [Tooltip("New stats")]
  public CharacterInfoDisplay charDisplay;
  [Tooltip("New stats")]
  public SkillInfoDisplay skillDisplay;
  public CharacterInfoDisplay oldCharDisplay;
  public SkillInfoDisplay oldSkillDisplay;
  
  public CharacterInfoDisplay newAdvertChar;
  public CharacterInfoDisplay oldAdvertChar;
  
  public CharacterDiffDisplay charDiffDisplay;
  public UILabel situation;
  public bool waitForUser;
  
  public GameObject[] flair;
  private GameObject curFlair;
  
  public SwitchGameObjects situationStart;
  /// <summary>
  /// Indexed by (int)MainSituation; a true entry lets the page continue without the user.
  /// </summary>
  public bool[] doAutoContinue;
  public GameObject[] hideOnContinue;
  
  /// <summary>
  /// Hides every flair and resets the situation switches before the base class clears the flip
  /// items.
  /// </summary>
  public override void Reset () {
    foreach ( var it in flair ) {
      it.SetActive(false);
    }
    situationStart.DisableAllEnables();
    situationStart.DisableAllDisables();
    
    base.Reset ();
  }

  public override void SetReward(GachaRewards allRewards, Reward reward, bool onscreen) {
    var i18n = PerSceneSingleton<TranslateScene>.Instance;
    if ( i18n == null ) {
      return;
    }
    
    var model = Model.Instance;
    if (model == null) {
        return;
    }
  
    // since we don't know what kind of suit this is, be ready for anything
    CharacterSkin skin = null;
    // An unknown skin id leaves the page untouched.
    if (!model.Skins.TryGetValue(reward.RewardId, out skin)) {
      return;
    }
    Character character = skin.Character;
    if ( character == null ) {
      return;
    }

    var profile = Singleton<SessionManager>.Instance.UserProfile;
    CharacterState charState = reward.CharacterState;
    // With no state in the reward, a copy of the profile's state is used, so setting ActiveSkinId
    // does not change the profile's own state.
    if ( charState == null ) {
      charState = profile.CharacterForId(skin.CharacterId).Copy();
    }

    charState.ActiveSkinId = reward.RewardId;
    charDisplay.SetCharacter(charState);
    
    if ( newAdvertChar != null ) {
      // The advert display gets its own copy, so FakeMaxStats does not alter the state shown in
      // charDisplay.
      var copy = charState.Copy();
      copy.FakeMaxStats();
      newAdvertChar.SetCharacter(copy);
    }
    
    // Rarity 1 maps to flair[0]; higher values are capped at the last entry, e.g. rarity 5 with 3
    // flairs uses flair[2].
    int flairIndex = (int)skin.Rarity - 1;
    if ( flairIndex >= flair.Length ) flairIndex = flair.Length - 1;
    curFlair = flair[flairIndex];
    
    // if there's more than one, then pick one we know the user already has
    // if they only have one, then that one!
    string skillId = null;
    // Matching is by family substring: skin skill "slash_lv1" and a known "slash_lv3" give family
    // "slash", so slash_lv3 is shown.
    if ( skin.SkillIds.Count > 0 ) {
      skillId = skin.SkillIds[0];
      CharacterState userCharacter;
      if (profile.Characters.TryGetValue(character.CharacterId, out userCharacter)) {
        string family = SkillFamily(skillId);
        foreach ( string knownSkillId in userCharacter.Skills) {
          if ( knownSkillId.Contains(family) ) {
            skillId = knownSkillId;
            break;
          }
        }
      }
    }
  
    if ( !string.IsNullOrEmpty(skillId) ) {
      skillDisplay.SetSkill((SkillId)skillId, Singleton<SessionManager>.Instance.UserProfile );
    }
    else {
      skillDisplay.gameObject.SetActive(false);
    }
    
    string format = string.Format("gacha_reveal_{0}", reward.MainSituation.ToString().CamelCaseToUnderscore() );
    string translatedFormat;
    if ( i18n.TryGet(format, out translatedFormat) ) {
      // The translated format receives the character name as {0} and the skin name as {1}.
      situation.text = string.Format( translatedFormat, character.name, skin.name );
    }
    else {
      Log.Error("No translation for {0}!", format);
    }
    
    if ( onscreen ) {
      // Only the onscreen copy drives the situation switches.
      situationStart.value = (int)reward.MainSituation;
    }
    
    waitForUser = !doAutoContinue[(int)reward.MainSituation];
    
    // NOTE: we find the current character state w/ the known profile rather than any modified ones 
    // (e.g., those set by UIRenderTargetCharacter.SaveRenders) because we're in the reveal session
    // and the profile is wrong
    if ( oldCharDisplay != null || oldSkillDisplay != null || charDiffDisplay != null || oldAdvertChar != null ) {
      var backupProfile = Singleton<SessionManager>.Instance.GetCachedProfile();
  
      CharacterState oldCharacterState = null;
      // Scans rewards before this one and keeps the last with a state for the same character; e.g.
      // if rewards 0 and 2 both affect it and this is reward 3, reward 2's state wins. The object
      // cast makes the stop test a reference comparison.
      foreach ( var it in allRewards.Rewards ) {
        if ((object)it == reward) {
          break;
        }
        if ( it.CharacterState == null ) {
          continue;
        }
        
        CharacterSkin skin2 = null;
        if (!model.Skins.TryGetValue(it.RewardId, out skin2)) {
          // should never happen
          continue;
        }
        if ( skin2.CharacterId != skin.CharacterId ) {
          continue;
        }
          
        oldCharacterState = it.CharacterState;
      }
  
      if ( oldCharacterState == null ) {
        oldCharacterState = backupProfile.CharacterForId(skin.CharacterId);
      }
      
      if ( charDiffDisplay != null ) {
        charDiffDisplay.SetCharacter(skin.CharacterId, oldCharacterState, charState);
      }
      
      if ( oldAdvertChar != null ) {
        var copy = oldCharacterState.Copy();
        copy.FakeMaxStats();
        oldAdvertChar.SetCharacter(copy);
      }
      
      if (oldCharDisplay != null) {
        oldCharDisplay.SetCharacter(oldCharacterState);
      }
      
      if ( oldSkillDisplay != null ) {
        // The old skill is chosen by the same family rule, but from the old state; with no skin
        // skills the skillId found earlier is kept.
        if ( skin.SkillIds.Count > 0 ) {
          skillId = skin.SkillIds[0];
          string family = SkillFamily(skillId);
          foreach ( string knownSkillId in oldCharacterState.Skills) {
            if ( knownSkillId.Contains(family) ) {
              skillId = knownSkillId;
              break;
            }
          }
          
        }
        if ( !string.IsNullOrEmpty(skillId) ) {
          oldSkillDisplay.SetSkill((SkillId)skillId, backupProfile);
        }
        else {
          oldSkillDisplay.gameObject.SetActive(false);
        }
      }
    }
  }

  /// <summary>
  /// The flair appears only after the turn, just before the base class enables the flip-ended
  /// items.
  /// </summary>
  public override void OnPageFlipComplete () {
    if ( curFlair != null ) {
      curFlair.SetActive(true);
    }
    base.OnPageFlipComplete ();
  }

  /// <summary>
  /// The base class is not called, so when waitForUser is true the page waits until AllowContinue
  /// is called.
  /// </summary>
  public override void OnReadyToContinue () {
    if ( !waitForUser ) {
      allowContinue = true;
    }
  }
  
  /// <summary>
  /// The skill family: the id without its "_lv" suffix; a skill id without "_lv" is used whole as
  /// its family.
  /// </summary>
  static string SkillFamily(string skillId) {
    // The last "_lv" is used, e.g. "fire_lv_x_lv2" gives "fire_lv_x".
    int suffix = skillId.LastIndexOf("_lv");
    return suffix >= 0 ? skillId.Substring(0, suffix) : skillId;
  }

  /// <summary>
  /// Besides releasing the wait, it hides the listed objects, skipping null entries.
  /// </summary>
  public void AllowContinue() {
    allowContinue = true;
    
    foreach ( var it in hideOnContinue ) {
      if ( it != null ) {
        it.SetActive(false);
      }
    }
  }
}
