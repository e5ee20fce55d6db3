/*
 * Tracks the local player's view of a friends party for one mission: whether one exists, who leads
 * it, its confirmed members and the party invites received from others. Public methods send lobby
 * messages through the session manager and update local state at once. Handlers registered in
 * Start take the lobby's replies, then adjust members, pending invites and the game-started flag
 * and raise the matching events. An empty or null missionId means no party, and DisbandLocalParty
 * resets it, leaderId and the member list together. CreateParty's callbacks are held until the
 * create response arrives, then called once and cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using TaltaDor.FriendsMatchmaking;
using TaltaDor.Profile;
using MessageType = TaltaDor.FriendsMatchmaking.MessageType;


public class PartyMatchMakingManager : MonoBehaviour
{
	/// <summary>
	/// Empty or null whenever no party is created or joined; most party requests and several guards
	/// test it before doing anything.
	/// </summary>
	[HideInInspector]
	public string missionId { get; private set; }
	/// <summary>
	/// Set to zero by a disband, and StartGameNow refuses to send while it is zero.
	/// </summary>
	[HideInInspector]
	public long leaderId { get; private set; }

	/// <summary>
	/// GetPendingPartyInvites compares this against Time.time: with 30, an invite that arrived at
	/// 100 s is dropped on the first call after 130 s.
	/// </summary>
	[Tooltip("How many seconds to wait before considering a party invite expired.")]
	public float partyInviteTimeout = 30.0f;

	/// <summary>
	/// isPartyFull compares the member count against this, so SendPartyInvite stops sending once
	/// four members are listed.
	/// </summary>
	public readonly int MaxMemberCount = 4;

	public struct PartyInviteInfo
	{
		public long leaderId;
		public string missionId;
		/// <summary>
		/// Time.time when the invite message was handled, in seconds since the game started.
		/// </summary>
		public float arrivalTime;
	}

	public delegate void PartyMembershipChangedDelegate( ReadOnlyCollection<PlayerDetails> members );
	public delegate void ReceivedPartyInviteDelegate( PartyInviteInfo invite );
	public delegate void AcceptedPartyInviteDelegate( long leaderId );
	public delegate void DeclinedPartyInviteDelegate( long leaderId );
	public delegate void MemberJoinedDelegate( PlayerDetails player );
	public delegate void MemberLeftDelegate( PlayerDetails player );
	public delegate void PartyMatchStartingDelegate();
	public delegate void PartyDisbandedDelegate( long leaderId, bool wasDisbandedByLeader );

	/// <summary>
	/// Each event starts with an empty delegate, so Invoke and direct calls need no null check even
	/// with no subscribers.
	/// </summary>
	public event PartyMembershipChangedDelegate PartyMembershipChanged = delegate{};
	public event ReceivedPartyInviteDelegate ReceivedPartyInvite = delegate{};
	public event AcceptedPartyInviteDelegate AcceptedPartyInvite = delegate{};
	public event Action AcceptPartyInviteFailed = delegate{};
	public event DeclinedPartyInviteDelegate DeclinedPartyInvite = delegate{};
	public event MemberJoinedDelegate MemberJoined = delegate{};
	public event MemberLeftDelegate MemberLeft = delegate{};
	public event PartyMatchStartingDelegate PartyMatchStarting = delegate{};
	public event PartyDisbandedDelegate PartyDisbanded = delegate{};

	/// <summary>
	/// Set by the first Awake; any later instance only logs an error and leaves this unchanged.
	/// </summary>
	public static PartyMatchMakingManager Instance { get; private set; }

	/// <summary>
	/// Rebuilt from each successful status by UpdatePartyMembership and also changed by AddMember
	/// and RemoveMember.
	/// </summary>
	readonly List<PlayerDetails> _members = new List<PlayerDetails>();

	/// <summary>
	/// Kept in arrival order; entries leave only by expiry in GetPendingPartyInvites or through
	/// RemovePartyInvite on accept or decline.
	/// </summary>
	List<PartyInviteInfo> _partyInvites = new List<PartyInviteInfo>();

	/// <summary>
	/// Set by CreateParty and consumed by the next CreatePartyResponse; a second CreateParty before
	/// that reply is refused because missionId is already set.
	/// </summary>
	Action _onSuccess;
	Action _onFail;

	int _blockerId;
	/// <summary>
	/// Set true on GameStarting; cleared by leaving, mission end, a destroyed party, and failed
	/// create or invite responses.
	/// </summary>
	bool _didGameStart;
	public bool didGameStart { get { return _didGameStart; } }

	#region Singleton Implementation

	void Awake()
	{
		if (Instance != null)
		{
			Log.Error("Too many {0} instances: {1} failed.", typeof(PartyMatchMakingManager).Name, this.name);
		}
		else
		{
			Instance = this;
		}
	}

	#endregion

	#region Unity Messages

	void Start()
	{
		// Registration waits for StartupManager's callback; the same eight lobby handlers and
		// MissionEnded are removed again in OnDestroy.
		Singleton<StartupManager>.Instance.Callback(() =>
		{
			var processor = Singleton<SessionManager>.Instance.lobbyResponseProcessor;
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.CreatePartyResponse, HandleCreateParty);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.InviteResponse, HandlePartyInviteReponse);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.Status, HandlePartyStatus);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.PartyInvite, HandleIncomingPartyInvite);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.AcceptInviteResponse, HandlePartyInviteAccepted);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.StartGameResponse, HandleStartGame);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.GameStarting, HandleGameStarting);
			processor.AddHandler(FriendsMatchmakingConstants.moduleId, MessageType.PartyDestroyed, HandlePartyDestroyed);
			Singleton<SessionManager>.Instance.gameResponseProcessor.MissionEnded += HandleMissionEnded;
		});
	}

	void OnDestroy()
	{
		var processor = Singleton<SessionManager>.Instance.lobbyResponseProcessor;
		// Each processor is checked for null so teardown still runs when the session has none.
		if (processor != null)
		{
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.CreatePartyResponse, HandleCreateParty);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.InviteResponse, HandlePartyInviteReponse);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.Status, HandlePartyStatus);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.PartyInvite, HandleIncomingPartyInvite);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.AcceptInviteResponse, HandlePartyInviteAccepted);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.StartGameResponse, HandleStartGame);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.GameStarting, HandleGameStarting);
			processor.RemoveHandler(FriendsMatchmakingConstants.moduleId, MessageType.PartyDestroyed, HandlePartyDestroyed);
		}

		var game = Singleton<SessionManager>.Instance.gameResponseProcessor;
		if (game != null)
		{
			game.MissionEnded -= HandleMissionEnded;
		}
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Calls onFail right away when a party is already recorded. Otherwise it stores the callbacks,
	/// sends the request and records the local player as leader and id as mission before any reply;
	/// a failed reply clears both again through DisbandLocalParty.
	/// </summary>
	public void CreateParty(string id, Action onSuccess, Action onFail)
	{
		if (!string.IsNullOrEmpty(missionId))
		{
			// Already a party, don't create another one
			Log.Error("A party already exists for mission '{0}'", missionId);
			if (onFail != null)
			{
				onFail();
			}

			return;
		}

		AssignCallbacks(onSuccess, onFail);

		SendCreatePartyRequest(id);
		leaderId = Singleton<SessionManager>.Instance.localPlayerId;
		missionId = id;
	}

	/// <summary>
	/// Resets only local state and sends nothing; PartyDisbanded gets the leader id from before the
	/// reset. With no party recorded it just warns, so the event is not raised a second time.
	/// </summary>
	void DisbandLocalParty( bool wasDisbandedByLeader )
	{
		if( string.IsNullOrEmpty( missionId ) )
		{
			Log.Warning( "No party exists to disband" );
			return;
		}
		Log.Debug( "qqq Disbanded local party for mission '{0}'", missionId );
		long previousLeaderId = leaderId;
		leaderId		= 0;
		missionId		= string.Empty;
		_members.Clear();
		PartyDisbanded.Invoke( previousLeaderId, wasDisbandedByLeader );
	}

	/// <summary>
	/// No duplicate or capacity check is made here.
	/// </summary>
	public void AddMember( PlayerDetails player )
	{
		_members.Add( player );
		Log.Debug( "qqq Party '{0}' added member {1} (total members: {2})",
				   missionId, player.GamerTag, _members.Count );
	}

	/// <summary>
	/// Removes only the first member with a matching id.
	/// </summary>
	public void RemoveMember( long playerId )
	{
		int index = _members.FindIndex( member => member.PlayerId == playerId );
		if( index < 0 )
		{
			Log.Warning( "No party member with id {0}", playerId );
			return;
		}
		_members.RemoveAt( index );
		Log.Debug( "qqq Removed member '{0}' from party '{1}' (total members: {2})",
				   playerId, missionId, _members.Count );
	}

	public bool isPartyEmpty		{ get { return _members.Count == 0; } }
	public bool isPartyFull			{ get { return _members.Count >= MaxMemberCount; } }
	/// <summary>
	/// True for whoever called CreateParty; after AcceptPartyInvite the inviter is the leader, so
	/// this is false.
	/// </summary>
	public bool isLocalPlayerPartyLeader { get { return leaderId == Singleton<SessionManager>.Instance.localPlayerId; } }

	public int memberCount			{ get { return _members.Count; } }

	public bool PartyContains( long playerId )
	{
		if( _members.Count == 0 ) return false;
		var index = _members.FindIndex( item =>
		{
			return item.PlayerId == playerId;
		} );
		return index > -1;
	}

	/// <summary>
	/// The GetStatus reply comes back through HandlePartyStatus, which rebuilds the member list.
	/// </summary>
	public void RefreshPartyInfo()
	{
		if( string.IsNullOrEmpty( missionId ) )
		{
			Log.Warning( "No party exists, can't get party info" );
			return;
		}

		var message = new GetStatus( missionId, leaderId );
		Singleton<SessionManager>.Instance.SendLobbyMessage( message );
	}

	/// <summary>
	/// A player id of zero skips the already-a-member check in SendPartyInvite and leaves the
	/// invite's PlayerId unset.
	/// </summary>
	public void InviteAllOnlineFriends()
	{
		SendPartyInvite( 0 );
	}

	/// <summary>
	/// Prunes expired invites first and returns a read-only view over the live list, so later
	/// additions and removals show through it.
	/// </summary>
	public ReadOnlyCollection<PartyInviteInfo> GetPendingPartyInvites()
	{
		float now = Time.time;
		float whenExpires = now - partyInviteTimeout;

		// first remove all expired invites
		Log.Debug( "qqq there are {0} pending party invites...", _partyInvites.Count );
		// Walks backwards so RemoveAt does not shift entries that are still to be checked.
		for( int i = _partyInvites.Count-1; i >= 0; i-- )
		{
			var invite = _partyInvites[i];
			if( invite.arrivalTime < whenExpires )
			{
				Log.Debug( "qqq Discarding expired invite from #{0}, mission {1}", invite.leaderId, invite.missionId );
				_partyInvites.RemoveAt(i);
			}
		}

		// then list the ones that remain
		foreach(var invite in _partyInvites)
		{
			var expires = invite.arrivalTime + partyInviteTimeout;
			Log.Debug( "qqq Current invite: #{0}, mission {1}, expires {2} secs",
					   invite.leaderId, invite.missionId, expires-Time.time );
		}
		return _partyInvites.AsReadOnly();
	}

	/// <summary>
	/// Sends LeaveParty and disbands locally without waiting for a reply; wasDisbandedByLeader is
	/// passed on to PartyDisbanded.
	/// </summary>
	public void LeaveParty( bool wasDisbandedByLeader )
	{
		if (string.IsNullOrEmpty(missionId))
		{
			Log.Warning( "Can't leave party--no mission id" );
			return;
		}

		var message = new LeaveParty( missionId, leaderId );
		Singleton<SessionManager>.Instance.SendLobbyMessage(message);

		DisbandLocalParty( wasDisbandedByLeader );
		_didGameStart = false;
	}

	/// <summary>
	/// Clears only the started flag; the party itself, its leader and members stay.
	/// </summary>
	public void MissionIsOver()
	{
		Log.Debug( "qqq {0} - mission is over", this.name );
		_didGameStart = false;
	}

	#endregion

	#region Private methods

	// Send and handle Create Party request

	void SendCreatePartyRequest(string missionId)
	{
		Log.Debug( "qqq Sending create party request for mission {0}", missionId );
		var message = new CreateParty(missionId);
		Singleton<SessionManager>.Instance.SendLobbyMessage(message);
	}

	// Send and handle Leave Party request

	void SendLeavePartyRequest()
	{
		if (string.IsNullOrEmpty(missionId))
		{
			Log.Warning( "Can't leave party--invalid mission id" );
			return;
		}
		var message = new LeaveParty(missionId, leaderId);
		Singleton<SessionManager>.Instance.SendLobbyMessage(message);
	}

	/// <summary>
	/// Guards run in order: no party, party full, then already a member for a nonzero id.
	/// </summary>
	void SendPartyInvite(long playerId)
	{
		if (string.IsNullOrEmpty(missionId))
		{
			Log.Warning("Can't invite player #{0} to party when there's no party", playerId);
			return;
		}

		if( isPartyFull )
		{
			Log.Warning( "Can't invite player #{0} to party: full!", playerId );
			return;
		}
		if( playerId != 0 && PartyContains(playerId) )
		{
			Log.Warning("Can't invite player #{0} to party: already a member", playerId);
			return;
		}
		// The invite carries the local profile's player id as leader; this local hides the
		// leaderId field.
		long leaderId = Singleton<SessionManager>.Instance.UserProfile.PlayerId;
		var message = new Invite();
		message.PlanetId = missionId;
		message.LeaderId = leaderId;
		// Only a positive id is written, so zero from InviteAllOnlineFriends leaves PlayerId at
		// its default.
		if (playerId > 0)
		{
			message.PlayerId = playerId;
		}

		Singleton<SessionManager>.Instance.SendLobbyMessage(message);
	}

	/// <summary>
	/// Records the party before the server answers; HandlePartyInviteAccepted then fills the
	/// members on success or disbands and raises AcceptPartyInviteFailed.
	/// </summary>
	public void AcceptPartyInvite( string missionId, long leaderId )
	{
		var msg = new AcceptInvite( missionId, leaderId );
		Singleton<SessionManager>.Instance.SendLobbyMessage( msg );
		this.leaderId = leaderId;
		this.missionId = missionId;
		// Removes every stored invite from this leader, including ones for other missions.
		RemovePartyInvite(leaderId);
		AcceptedPartyInvite.Invoke( leaderId );
	}

	/// <summary>
	/// Leaves missionId and leaderId untouched, so declining does not affect a party already held.
	/// </summary>
	public void DeclinePartyInvite( string missionId, long leaderId )
	{
		var msg = new DeclineInvite( missionId, leaderId );
		Singleton<SessionManager>.Instance.SendLobbyMessage( msg );
		RemovePartyInvite(leaderId);
		DeclinedPartyInvite.Invoke( leaderId );
	}

	/// <summary>
	/// Sends whether or not the local player leads; _didGameStart changes only when GameStarting
	/// arrives.
	/// </summary>
	public void StartGameNow()
	{
		if( string.IsNullOrEmpty( missionId ) )
		{
			Log.Warning( "There's no mission to start" );
			return;
		}
		if( leaderId == 0 )
		{
			Log.Warning( "There is no leader assigned for mission {0}", missionId );
			return;
		}

		Log.Debug( "qqq Sending game start request: mission={0}, leader={1} (local player is {2})",
				   missionId, leaderId,  Singleton<SessionManager>.Instance.localPlayerId );

		var msg = new StartGame( missionId, leaderId );
		Singleton<SessionManager>.Instance.SendLobbyMessage( msg );
	}

	/// <summary>
	/// Clears local party state without sending LeaveParty, and reports the disband as not done by
	/// the leader.
	/// </summary>
	public void MatchMakingComplete()
	{
		DisbandLocalParty( false );
	}

	// Handlers

	void HandleCreateParty( MessageRegistry.Message m )
	{
		var create_party_response = m.body as CreatePartyResponse;

		// Success asks for status so the member list comes from the server.
		if (create_party_response.Success)
		{
			Log.Debug( "qqq Party created for mission '{0}'", missionId );
			RefreshPartyInfo();
		}
		else if (!create_party_response.Success)
		{
			Log.Debug( "qqq Party create failed for {0}", missionId );
			DisbandLocalParty(false);
			_didGameStart = false;
		}

		// Callbacks run after local state is updated, so onFail sees no party recorded.
		InvokeCallback( create_party_response.Success );
	}

	void HandlePartyDestroyed( MessageRegistry.Message m )
	{
		var party_destroyed = m.body as PartyDestroyed;
		// A destroyed party led by anyone other than the stored leader is ignored.
		if( party_destroyed.LeaderId == leaderId )
		{
			DisbandLocalParty( true );
			_didGameStart = false;
			Log.Debug( "qqq Party was DISBANDED by leader" );
		}
	}

	void HandlePartyInviteReponse( MessageRegistry.Message m )
	{
		var party_invite_response = m.body as InviteResponse;

		// A failed invite response disbands the whole local party, not just the one invite.
		if( party_invite_response.Success )
		{
			Log.Debug( "qqq Party invite ACCEPTED" );
		}
		else
		{
			Log.Debug( "qqq Party invite accept - failed" );
			DisbandLocalParty(false);
			_didGameStart = false;
		}
	}

	void HandlePartyStatus( MessageRegistry.Message m )
	{
		var status = m.body as Status;
		// A failed status leaves the current members unchanged.
		if( status.Success )
		{
			UpdatePartyMembership( status.Party );
		}
	}

	void HandleIncomingPartyInvite( MessageRegistry.Message m )
	{
		var message = m.body as PartyInvite;
		var invite = new PartyInviteInfo();
		invite.leaderId = message.LeaderId;
		invite.missionId = message.PlanetId;
		invite.arrivalTime = Time.time;
		Log.Debug( "qqq Got a party invite from player #{0} to play mission '{1}'", message.LeaderId, message.PlanetId );
		// Appended without a duplicate check; repeated invites from one leader make separate
		// entries, all removed together by RemovePartyInvite.
		_partyInvites.Add( invite );

		ReceivedPartyInvite.Invoke( invite );
	}

	void HandlePartyInviteAccepted( MessageRegistry.Message m )
	{
		var message = m.body as AcceptInviteResponse;
		if( message.Success )
		{
			Log.Debug( "qqq Party invite accepted..." );
			UpdatePartyMembership( message.Status.Party );
		}
		else
		{
			DisbandLocalParty( false );
			AcceptPartyInviteFailed();
		}
	}

	void HandleStartGame( MessageRegistry.Message m )
	{
		Log.Debug( "qqq Game Start request successful" );
	}

	void HandleGameStarting( MessageRegistry.Message m )
	{
		_didGameStart = true;
		PartyMatchStarting();
	}

	/// <summary>
	/// didWin is not used; only the started flag is cleared.
	/// </summary>
	void HandleMissionEnded( bool didWin )
	{
		Log.Debug( "qqq {0} got Mission END", this.name );
		MissionIsOver();
	}

	#endregion Private methods

	#region Private methods

	/// <summary>
	/// Rebuilds members from confirmed entries and reports the difference by PlayerId. With old
	/// members A and B and confirmed B and C, it raises MemberJoined for C, MemberLeft for A, then
	/// PartyMembershipChanged with B and C. Unconfirmed entries count as neither member nor joined.
	/// </summary>
	void UpdatePartyMembership( List<FriendStatus> friends )
	{
		// The copy must be taken before Clear, since both loops compare against it.
		List<PlayerDetails> old_members = new List<PlayerDetails>( _members );
		_members.Clear();

		foreach( var entry in friends )
		{
			if( entry.Status != Status.StatusValue.CONFIRMED ) continue;

			// is this a new member?
			AddMember( entry.Player );
			int index = old_members.FindIndex( member => (member.PlayerId == entry.Player.PlayerId) );
			if( index < 0 )
			{
				Log.Debug( "qqq {0} [joined]", entry.Player.GamerTag );
				MemberJoined( entry.Player );
			}
		}
		foreach( var oldMember in old_members )
		{
			// is an old member still here?
			int index = _members.FindIndex( member => (member.PlayerId == oldMember.PlayerId) );
			if( index < 0 )
			{
				Log.Debug( "qqq {0} [left]", oldMember.GamerTag );
				MemberLeft( oldMember );
			}
		}
		PartyMembershipChanged( _members.AsReadOnly() );
	}

	void RemovePartyInvite( long leaderId )
	{
		Log.Debug( "qqq RemovePartyInvite (there are {0} invites)", _partyInvites.Count );
		for( int i = _partyInvites.Count-1; i >= 0; i-- )
		{
			var invite = _partyInvites[i];
			if( invite.leaderId == leaderId )
			{
				_partyInvites.RemoveAt(i);
				Log.Debug( "qqq Removing invite from player #{0} for mission '{1}'", invite.leaderId, invite.missionId );
			}
		}
	}

	/// <summary>
	/// Calls at most one callback, then clears both so a later response cannot call them again.
	/// </summary>
	void InvokeCallback( bool isSuccess )
	{
		if (isSuccess && _onSuccess != null)
		{
			_onSuccess();
		}
		else if (!isSuccess && _onFail != null)
		{
			_onFail();
		}

		ClearCallbacks();
	}

	void AssignCallbacks(Action onSuccess, Action onFail)
	{
		_onSuccess = onSuccess;
		_onFail = onFail;
	}

	void ClearCallbacks()
	{
		_onSuccess = null;
		_onFail = null;
	}

	#endregion
}
