/*
 * Runs the party matchmaking screen: it fills a fixed array of slots from party events raised by
 * PartyMatchMakingManager, and lets the player invite friends, start the match or leave. Event
 * handlers are attached only once StartupManager's callback fires in Start, and are detached in
 * OnDestroy. OnReady sets the screen up for a leader or a member, and it handles outcomes whose
 * events arrived before the screen was ready. A slot is free when its playerId is 0: membership
 * changes fill free slots, and departures turn slots back into invite buttons. Starting a match
 * blocks input until the manager reports that the match is starting.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using TaltaDor;
using TaltaDor.Profile;
using TaltaDor.DataModel;
using UnityEngine;

public class PartyMatchMakingController : MySubscreen<PartyMatchMakingController> {

  public class NavEntry : BaseNavEntry {
    private Boolean partyDisbandedByLeader = false;

    public NavEntry() {
      myScene = SceneRegistry.Scene.PartyMatchMakingScene;
    }

    /// <summary>
    /// There are three cases. An empty party pops at once. A leader who is alone leaves without
    /// being asked. Anyone else must confirm in a No/Yes popup, and only Yes leaves.
    /// </summary>
    public override void RequestPop() {
      if ( PartyMatchMakingManager.Instance.isPartyEmpty ) {
        NavStack.Pop();
        return;
      }

      if ( PartyMatchMakingManager.Instance.isLocalPlayerPartyLeader &&
        PartyMatchMakingManager.Instance.memberCount == 1 ) {
        LeavePartyAndExit();
        return;
      }

      string title = string.Empty;
      string message = string.Empty;

      if ( PartyMatchMakingManager.Instance.isLocalPlayerPartyLeader ) {
        title = PerSceneSingleton<TranslateScene>.Instance.Get("party_disband_confirm_title", null);
        message = PerSceneSingleton<TranslateScene>.Instance.Get("party_disband_confirm_message", null);
        // This is set before the popup is shown, so that LeavePartyAndExit passes true to
        // LeaveParty when the leader picks Yes.
        partyDisbandedByLeader = true;
      } else {
        title = PerSceneSingleton<TranslateScene>.Instance.Get("party_leave_confirm_title", null);
        message = PerSceneSingleton<TranslateScene>.Instance.Get("party_leave_confirm_message", null);
      }

      PopupManager.Show(
        StandardPopupDataModel.NoYes(title,
                                     message,
                                     LeavePartyAndExit,
                                     null));
    }

    private void LeavePartyAndExit() {
      PartyMatchMakingManager.Instance.LeaveParty(partyDisbandedByLeader);
      NavStack.Pop();
    }

  }

  public enum PartyStatus {
    Empty,
    WaitingForInvites
  }

  [Serializable]
  public class ClassBoostSprites {
    public UIAtlas atlas;
    public String negative = "gradient_red";
    public String neutral = "gradient_grey";
    public String positive = "gradient_green";
  }

  public ClassBoostSprites ClassOptions;

  public PartyMatchMakingSlot[] slots;
  public GameObject screenSubtitle;
  public GameObject playNowButton;

  /// <summary>
  /// Blocked in PlayNowTap and unblocked only in HandlePartyMatchStarting.
  /// </summary>
  private readonly InputBlockingManager _blocker = new InputBlockingManager();

  /// <summary>
  /// Becomes WaitingForInvites in InviteAllFriendsTap, where it stops a second round of invites. It
  /// goes back to Empty only in InitializeMissionId, when the manager reports an empty party.
  /// </summary>
  private PartyStatus _partyStatus = PartyStatus.Empty;
  /// <summary>
  /// Stops PlayNowTap from calling StartGameNow twice; it is cleared when the match-starting event
  /// is handled.
  /// </summary>
  private Boolean _isMatchStarting;

  private void Start() {
    Singleton<StartupManager>.Instance.Callback(delegate() {
      if ( screenSubtitle != null ) {
        screenSubtitle.SetActive(true);
      }
      PartyMatchMakingManager.Instance.PartyMembershipChanged += HandlePartyMembershipChanged;
      PartyMatchMakingManager.Instance.MemberLeft += HandleMemberLeft;
      PartyMatchMakingManager.Instance.PartyMatchStarting += HandlePartyMatchStarting;
      PartyMatchMakingManager.Instance.PartyDisbanded += HandlePartyDisbanded;
      PartyMatchMakingManager.Instance.AcceptPartyInviteFailed += HandleAcceptPartyInviteFailed;
    });
  }

  public override void OnDestroy() {
    PartyMatchMakingManager.Instance.PartyMembershipChanged -= HandlePartyMembershipChanged;
    PartyMatchMakingManager.Instance.MemberLeft -= HandleMemberLeft;
    PartyMatchMakingManager.Instance.PartyMatchStarting -= HandlePartyMatchStarting;
    PartyMatchMakingManager.Instance.PartyDisbanded -= HandlePartyDisbanded;
    PartyMatchMakingManager.Instance.AcceptPartyInviteFailed -= HandleAcceptPartyInviteFailed;
    base.OnDestroy();
  }

  /// <summary>
  /// Each time the screen is enabled, every slot is emptied and shows its invite button; membership
  /// events then fill the slots again.
  /// </summary>
  public void OnEnable() {
    ResetAllSlots();
  }

  public void OnReady() {
    Singleton<StartupManager>.Instance.Callback(delegate() {
      InitializeMissionId(PartyMatchMakingManager.Instance.missionId);
      HomeController.ShowSubscreenTitle(HomeController.SubscreenName.PartyMatchMaking);
      if ( !String.IsNullOrEmpty(PartyMatchMakingManager.Instance.missionId) ) {
        PartyMatchMakingManager.Instance.RefreshPartyInfo();
      }

      // A member who is not the leader cannot start the match, so the button is hidden and every
      // slot shows a spinner.
      if ( playNowButton != null && !PartyMatchMakingManager.Instance.isLocalPlayerPartyLeader ) {
        playNowButton.SetActive(false);
        foreach ( var slot in slots ) {
          slot.ShowSpinner();
        }
      } else if ( playNowButton != null ) {
        playNowButton.SetActive(true);
      }

      // If the match began, or the party was refused or disbanded, before this screen was ready,
      // it is handled here because the event was missed.
      if ( PartyMatchMakingManager.Instance.didGameStart ) {
        HandlePartyMatchStarting();
      } else if ( String.IsNullOrEmpty(PartyMatchMakingManager.Instance.missionId) ) {
        HandleAcceptPartyInviteFailed();
      }
    });
  }

  public void InviteAllFriendsTap() {
    if ( _partyStatus == PartyStatus.WaitingForInvites ) {
      Log.Warning("Party invites already in progress");
      return;
    }

    // The checks run in order: an invite round already running, a full party, then no friends.
    // Only the last of these tells the user, through an OK popup.
    if ( PartyMatchMakingManager.Instance.isPartyFull ) {
      Log.Warning("Party is already full, can't invite");
      return;
    }

    if ( FriendsManager.Instance.friends.Count == 0 ) {
      string title = PerSceneSingleton<TranslateScene>.Instance.Get("party_need_friends_to_invite_title", null);
      string message = PerSceneSingleton<TranslateScene>.Instance.Get("party_need_friends_to_invite", null);
      PopupManager.Show(StandardPopupDataModel.Ok(title, message));
      return;
    }

    _partyStatus = PartyStatus.WaitingForInvites;
    foreach ( var slot in slots ) {
      // Occupied slots keep their details; only the free slots show a spinner.
      if ( slot.playerId == 0 ) {
        slot.ShowSpinner();
      }
    }

    PartyMatchMakingManager.Instance.InviteAllOnlineFriends();
  }

  public void PlayNowTap() {
    if ( !PartyMatchMakingManager.Instance.isLocalPlayerPartyLeader ) {
      Log.Warning("Nope. You aren't the party leader (#{0} is).",
                  PartyMatchMakingManager.Instance.leaderId);
      return;
    }

    if ( _isMatchStarting ) {
      Log.Warning("Mission is already starting - can't start from Play Now button");
      return;
    }

    _isMatchStarting = true;
    _blocker.BlockInput();

    PartyMatchMakingManager.Instance.StartGameNow();
  }

  /// <summary>
  /// A player who already has a slot is left as they are. Otherwise the first free slot is used:
  /// for slots holding ids [7, 0, 0], a new player goes into index 1.
  /// </summary>
  private void RefreshPlayerSlot(PlayerDetails player) {
    var slot = FindSlot(player.PlayerId);
    if ( slot == null ) {
      slot = Array.Find<PartyMatchMakingSlot>(slots, it => it.playerId == 0);
      if ( slot == null ) {
        Log.Warning("Couldn't place '{0}' into any slot (all full!)", player.GamerTag);
        return;
      }

      slot.SetPlayer(player);
      slot.ShowPlayerDetails();
    }

    if ( Model.Instance == null ) {
      return;
    }
  }

  private void ResetAllSlots() {
    foreach ( var slot in slots ) {
      slot.ClearPlayer();
      slot.ShowInviteButton();
    }
  }

  /// <summary>
  /// An id that matches no slot is ignored, so a departure reported twice does no harm.
  /// </summary>
  private void ClearSlot(Int64 playerId) {
    var slot = FindSlot(playerId);
    if ( slot == null ) {
      return;
    }

    slot.ClearPlayer();
    slot.ShowInviteButton();
  }

  /// <summary>
  /// This is a linear search that returns the first match, so calling it with 0 returns the first
  /// free slot.
  /// </summary>
  private PartyMatchMakingSlot FindSlot(Int64 playerId) {
    foreach ( var it in slots ) {
      if ( it.playerId == playerId ) {
        return it;
      }
    }
    return null;
  }

  public void InitializeMissionId(String missionId) {
    if ( PartyMatchMakingManager.Instance.isPartyEmpty ) {
      _partyStatus = PartyStatus.Empty;
    }

    // A missing mission or planet only logs a warning; the lookups change no state here.
    if ( Model.Instance == null || String.IsNullOrEmpty(missionId) ) {
      return;
    }

    Mission mission;
    if ( !Model.Instance.Missions.TryGetValue(missionId, out mission) ) {
      Log.Warning("Couldn't init mission id '{0}': mission not found", missionId);
      return;
    }

    Planet planet;
    if ( !Model.Instance.Planets.TryGetValue(mission.PlanetId, out planet) ) {
      Log.Warning("Couldn't init mission id '{0}': planet '{1}' not found",
                  missionId, mission.PlanetId);
      return;
    }
  }

  private void HandlePartyMatchStarting() {
    // close any popup, eg. the "disbanded" popup
    while ( PopupManager.CurrentPopupDM != null ) {
      PopupManager.Hide(PopupManager.CurrentPopupDM);
    }

    _isMatchStarting = false;
    _blocker.UnblockInput();
    // The mission id string is cast straight to a PlanetId for navigation.
    MinigameSceneController.GotoPlanet((PlanetId)PartyMatchMakingManager.Instance.missionId);
  }

  private void HandlePartyDisbanded(Int64 leaderId, Boolean wasDisbandedByLeader) {
    // The screen is only shown when its GameObject is active in the hierarchy; if it is not, the
    // event is dropped.
    if ( !gameObject.activeInHierarchy ) {
      return;
    }

    // ignore this event if we just clicked 'disband" ourselves
    if ( !wasDisbandedByLeader || leaderId == Singleton<SessionManager>.Instance.localPlayerId ) {
      return;
    }

    var title = PerSceneSingleton<TranslateScene>.Instance.Get("party_disbanded_title", null);
    var message = PerSceneSingleton<TranslateScene>.Instance.Get("party_disbanded_by_leader", null);
    PopupManager.Show(
      StandardPopupDataModel.Ok(title,
                                message,
                                () => NavStack.Pop()));
  }

  /// <summary>
  /// A refused accept goes back as the disband popup's OK does, once going back is allowed: input
  /// is blocked while this screen loads and shows its title.
  /// </summary>
  private void HandleAcceptPartyInviteFailed() {
    StartCoroutine(GoBackWhenAllowed());
  }

  /// <summary>
  /// Checks every frame until NavStack allows a pop, then pops once.
  /// </summary>
  private IEnumerator GoBackWhenAllowed() {
    while ( !NavStack.IsPopValid() ) {
      yield return 0;
    }
    NavStack.Pop();
  }

  /// <summary>
  /// Only members present in the list are placed; players who left are cleared separately by
  /// HandleMemberLeft.
  /// </summary>
  private void HandlePartyMembershipChanged(ReadOnlyCollection<PlayerDetails> members) {
    foreach ( var it in members ) {
      RefreshPlayerSlot(it);
    }
  }

  private void HandleMemberLeft(PlayerDetails player) {
    ClearSlot(player.PlayerId);
  }
}
