/*
 * Shows a received party invite and lets the player accept or decline it. Initialize stores the
 * invite and fills the localized labels. It reads the player's own progress on the invited mission
 * for the mastery and EP bonus, and takes the leader's tag and portrait from friend details. The
 * join and decline taps block input, subscribe a handler to the matchmaking manager's result
 * event, then send the response. Each handler unsubscribes and unblocks input; acceptance also
 * opens the party matchmaking screen.
 */
using UnityEngine;

using System.Collections.Generic;

using TaltaDor;

public class PartyInviteInfoDisplay : MonoBehaviour
{

  //required fields
  public UILabel missionTitle;
  public UILabel missionDescription;
  public UILabel masteryLevel;
  public UISpriteProxy recommendedClass;
  public UILabel epBonus;
  public UILabel leaderName;
  public UILabel leaderDescription;
  public GameObject leaderPortrait;
  public UILabel joinButtonLabel;

  private PartyMatchMakingManager.PartyInviteInfo _invite;

  /// <summary>
  /// Each display has its own blocker, so its block and unblock calls pair up.
  /// </summary>
  private readonly InputBlockingManager _blocker = new InputBlockingManager();

	public void Initialize(PartyMatchMakingManager.PartyInviteInfo invite) {
    Log.Debug("qqq {0} initializing with invite from #{1}, mission {2}", name, invite.leaderId, invite.missionId);
    _invite = invite;

    TranslateScene translator = TranslateScene.Instance;

    if (leaderDescription != null) {
      leaderDescription.text = translator.Get("party_leader_description");
    }

    if (joinButtonLabel != null) {
      joinButtonLabel.text = translator.Get("party_invite_join_button");
    }
    
    Dictionary<string, TaltaDor.Profile.MissionProgress> missions = SessionManager.Instance.UserProfile.MissionProgress;
    TaltaDor.Profile.MissionProgress mission;
    // A missing entry leaves mission null; the labels below then show mastery 0 and a 1.0x bonus.
    if (!missions.TryGetValue(_invite.missionId, out mission)) {
      //we have 0 MP and all that
    }
    
    TaltaDor.DataModel.Planet planet;
    if (SessionManager.Instance.DataModel.Planets.TryGetValue(_invite.missionId, out planet)) {
      if (missionTitle != null) {
        missionTitle.text = translator.Get(planet.Name);
      }

      if (missionDescription != null) {
        missionDescription.text = translator.Get(planet.Description);
      }

      if (recommendedClass != null) {
        recommendedClass.ChangeAsset(TaltaDor.DataModel.Character.ClassIconFor(planet.PreferCharacterClass));
      }
    }

    if (masteryLevel != null) {
      if (mission != null) {
        masteryLevel.text = mission.MasteryLevel.ToString();
      }
      else {
        masteryLevel.text = "0";
      }
    }

    if (epBonus != null) {
      if (mission != null) {
        // Shows one plus the multiplier to one decimal, so an EpMultiplier of 0.5 displays 1.5x.
        epBonus.text = string.Format("{0:0.0}x", (1.0 + mission.EpMultiplier));
      }
      else {
        epBonus.text = "1.0x";
      }
    }


    TaltaDor.Profile.PlayerDetails details = FriendsManager.Instance.GetPlayerDetails(invite.leaderId);
    if (details != null) {
      if (leaderName != null) {
        leaderName.text = details.GamerTag;
      }

      if (leaderPortrait != null) {
        UISpriteProxy leaderPortraitIcon = leaderPortrait.GetComponent<UISpriteProxy>();
        // The portrait changes only when the leader has a squad and at least one active skin; the
        // first active skin id picks the icon.
        if (leaderPortraitIcon != null && details.Squad.Count > 0 && details.ActiveSkinIds.Count > 0) {
          TaltaDor.DataModel.CharacterSuitId suitId = (TaltaDor.DataModel.CharacterSuitId)details.ActiveSkinIds[0];
          TaltaDor.DataModel.CharacterSkin suit;
          if (TaltaDor.DataModel.Model.Instance.Skins.TryGetValue(suitId.Value, out suit)) {
            leaderPortraitIcon.ChangeAsset(suit.Icon);
          }
        }
      }
    }
  }

  /// <summary>
  /// Input is blocked only after the energy check succeeds and is released when the accept event
  /// comes back, which opens the party screen; the cancel path unblocks instead.
  /// </summary>
  public void JoinPartyTap() {
    Log.Debug("qqq YOU WANNA JOIN A PARTY! =D");
    //launch battle with multi
    BattleEnergyChoice.ShowingNotEnoughPopup(1, () => {
      _blocker.BlockInput();
      // Subscribes before sending, so the accept result reaches the handler.
      PartyMatchMakingManager.Instance.AcceptedPartyInvite += HandleAcceptedPartyInvite;
      PartyMatchMakingManager.Instance.AcceptPartyInvite(_invite.missionId, _invite.leaderId);
    }, () => {
      _blocker.UnblockInput();
    });
  }

  public void DeclinePartyTap() {
    Log.Debug("qqq YOU DON'T WANNA JOIN A PARTY. :_(");
    _blocker.BlockInput();
    PartyMatchMakingManager.Instance.DeclinedPartyInvite += HandleDeclinedPartyInvite;
    PartyMatchMakingManager.Instance.DeclinePartyInvite(_invite.missionId, _invite.leaderId);
  }

  private void HandleAcceptedPartyInvite(long leaderId) {
    // Unsubscribes first, so the handler runs once for each accept it waited for.
    PartyMatchMakingManager.Instance.AcceptedPartyInvite -= HandleAcceptedPartyInvite;
    _blocker.UnblockInput();
    NavStack.RequestPush(new PartyMatchMakingController.NavEntry());
  }

  private void HandleDeclinedPartyInvite(long leaderId) {
    // Declining only releases input; no screen change follows.
    PartyMatchMakingManager.Instance.DeclinedPartyInvite -= HandleDeclinedPartyInvite;
    _blocker.UnblockInput();
  }

}
