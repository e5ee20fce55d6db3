/*
 * Routes incoming server messages for a game session to the game's managers and GUI, and sends the
 * client's join, revive, spectate and resume requests. The constructor registers handlers by
 * module id for game, UDP handshake, clock and matchmaking messages, and the UDP ones go straight
 * to the session manager's UDP connection. Each event in an event list goes to the entity it
 * names; events with no local entity fall back to a second handler table, which here holds only a
 * Spawn handler. Mission end, pause state and wave announcements are also raised as events for
 * other listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using TaltaDor;
using TaltaDor.Clock;
using TaltaDor.UdpHandshake;
using BridaFen;
using TaltaDor.Game;
using TaltaDor.Matchmaking;
using MessageType = TaltaDor.Game.MessageType;
using Event = TaltaDor.Game.Event;
using EventType = TaltaDor.Game.EventType;

public class GameResponseProcessor : ResponseProcessor
{
	public delegate void MissionEndedDelegate(bool didWin);
	public event MissionEndedDelegate MissionEnded;
	
	public delegate void MissionPauseStatusDelegate(bool isPaused);
	/// <summary>
	/// MissionPauseStatus and WaveAnnounce start with an empty delegate, so they can be invoked
	/// without a null check. MissionEnded has none, so its callers test it for null first.
	/// </summary>
	public event MissionPauseStatusDelegate MissionPauseStatus = delegate { };
	
	public delegate void WaveAnnounceDelegate(WaveAnnounce status);
	public event WaveAnnounceDelegate WaveAnnounce = delegate { };

	SessionManager sessionMgr;
	ServerConnection serverConnection;
	/// <summary>
	/// A second-level dispatch table keyed by event type. It is consulted only for events whose
	/// entity does not exist locally.
	/// </summary>
	readonly ServerEventProcessor _eventProcessor = new ServerEventProcessor();
	/// <summary>
	/// Holds the last pause state that was raised, so MissionPauseStatus fires only on a real
	/// change between Waiting and Alive.
	/// </summary>
	private bool isMissionPaused = false;

	public GameResponseProcessor(SessionManager _sessionMgr, ServerConnection _serverConnection)
	{
		this.sessionMgr = _sessionMgr;
		this.serverConnection = _serverConnection;

		// Handlers are keyed by module id plus that module's message type, because each module has
		// its own MessageType enum.
		int gameModule = GameConstants.moduleId;
		AddHandler(gameModule, MessageType.GameInfo, HandleGameInfo);
		AddHandler(gameModule, MessageType.JoinGameResponse, HandleJoinGameResponse);
		AddHandler(gameModule, MessageType.Snapshot, HandleWorldSnapshot);
		AddHandler(gameModule, MessageType.EventList, HandleEventList);
		AddHandler(gameModule, MessageType.MissionEnds , HandleMissionEnds);
		AddHandler(gameModule, MessageType.PlayerStatus, HandlePlayerStatus);
		AddHandler(gameModule, MessageType.ReviveSquadResponse, HandleReviveSquad);
		AddHandler(gameModule, MessageType.SpectateGameResponse, HandleSpectate);
		AddHandler(gameModule, MessageType.ArenaReadyResponse, HandleArenaReady);
		AddHandler(gameModule, MessageType.WarmUpStarted, HandleWarmUpStarted);
		AddHandler(gameModule, MessageType.WarmUpEnded, HandleWarmUpEnded);
		AddHandler(gameModule, MessageType.WaveAnnounce, HandleWaveAnnounce);

		int syncModule = UdpHandshakeConstants.moduleId;
		// UDP handshake replies are handled by the session's UDP connection object, not by this
		// class.
		AddHandler (syncModule, TaltaDor.UdpHandshake.MessageType.UdpHello, this.sessionMgr.UdpGameServerConnection.HandleUdpHello);
		AddHandler (syncModule, TaltaDor.UdpHandshake.MessageType.UdpFail, this.sessionMgr.UdpGameServerConnection.HandleUdpFail);
		AddHandler (syncModule, TaltaDor.UdpHandshake.MessageType.UdpReceived, this.sessionMgr.UdpGameServerConnection.HandleUdpReceived);

		int clockModule = ClockConstants.moduleId;
		AddHandler (clockModule, TaltaDor.Clock.MessageType.HeartbeatResponse, this.HandleHeartbeatResponse);


		int matchmakingModule = MatchmakingConstants.moduleId;
		AddHandler (matchmakingModule, TaltaDor.Matchmaking.MessageType.MatchResult, this.HandleMatchResult);

		_eventProcessor.AddHandler( EventType.Spawn, HandleSpawnEvent );
	}
	
	void HandleGameInfo( MessageRegistry.Message m )
	{
		GameInfo gameInfo = m.body as GameInfo;
		sessionMgr.UpdateGameInfo( gameInfo );
	}
	
	void HandleJoinGameResponse( MessageRegistry.Message m )
	{
		JoinGameResponse response = m.body as JoinGameResponse;
		// On failure the game is quit and the client returns to the default scene, and neither the
		// heartbeat nor the UDP handshake starts.
		if( !response.Success ) 
		{
			GameManager.Instance.QuitGame();
			Log.Error("Failed Join Game Request");
			SceneTransitionManager.PopToScene( SceneRegistry.Scene.Default );
			return;
		}

		Log.Debug("MV2 Game - GameResponseProcessor Got HandleJoinGameResponse: " + response.ToString());
		// A successful join starts the clock heartbeats, tells the game manager, and then begins
		// the UDP handshake, in that order.
		this.sessionMgr.ServerTime.StartHeartbeat();
		GameManager.Instance.JoinedGame();
		sessionMgr.UdpGameServerConnection.StartUdpHandshake();
	}
	
	void HandleArenaReady( MessageRegistry.Message m )
	{
		ArenaReadyResponse response = m.body as ArenaReadyResponse;
		Log.Debug("MV2 Game - GameResponseProcessor Got HandleArenaReady: " + response.ToString());
	}
	
	void HandleWarmUpStarted( MessageRegistry.Message m )
	{
		Log.Debug("MV2 Game - GameResponseProcessor Got WarmUpStarted");

		GameManager.Instance.WarmupStarted();
	}
	
	void HandleWarmUpEnded( MessageRegistry.Message m )
	{
		Log.Debug("MV2 Game - GameResponseProcessor Got WarmUpEnded");

		GameManager.Instance.WarmupEnded();
	}

	void HandleWorldSnapshot( MessageRegistry.Message m )
	{
		Snapshot snapshot = m.body as Snapshot;
		Assert.True( snapshot != null, "Snapshot message is invalid" );

		// The first snapshot or event list that arrives after warm-up ends moves the game into
		// play. HandleEventList makes the same check.
		if( GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.WarmupEnded ) 
		{
			GameManager.Instance.StartGame();
		}

		EntityManager entityManager = EntityManager.Instance;
		foreach( TaltaDor.Game.Entity proto in snapshot.Entities ) 
		{
			IntentEntity entity = entityManager.GetEntity(proto.Id);
			// An entity in the snapshot that is unknown locally is created from its proto before
			// the snapshot is applied to it.
			if (entity == null) 
			{
				// Known causes for this are 1) a VERY laggy connection (worse than that's handled)
				// or 2) some unknown server error/bug.
				// We don't know why there is no object here. Regardless, create it
				entity = entityManager.CreateEntity(proto).GetComponent<IntentEntity>();
			}

			// Uses Unity's object truthiness, so a missing or destroyed IntentEntity skips this
			// entity.
			if (entity)
			{
				entity.OnWorldSnapShot(proto);
			}
		}
	}
	
	void HandleEventList( MessageRegistry.Message m )
	{
		EventList eventList = m.body as EventList;
		Assert.True( eventList != null, string.Format( "EventList payload is invalid: {0}", m.body ) );
		
		var events = eventList.Events ;
		Assert.True( events != null, string.Format( "EventList message has null event list: {0}", eventList ) );

		if( GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.WarmupEnded ) 
		{
			GameManager.Instance.StartGame();
		}

		// optional sequence number, if it wasn't sent, sn == null!
		SequenceNumber sn = null;
		// The receive time is stamped on the sequence number before that number is passed to every
		// entity event in this list.
		if(eventList.__isset.sequenceNumber) 
		{
			sn = (SequenceNumber) eventList.SequenceNumber;
			sn.receivedTimestamp = Time.time;
		}

		// process events in order of creation
		if( events != null && EntityManager.Instance != null ) 
		{
			// Events are applied in list order. An event for a known entity goes to that entity;
			// any other goes to the event processor, such as a Spawn for an entity not yet
			// created.
			foreach( var evt in events )
			{
				// try and get the corresponding game object for the event
				IntentEntity entity = EntityManager.Instance.GetEntity( evt.EntityId );
				if( entity != null )
				{
					entity.HandleEvent( evt, sn );
				}
				else
				{
					if( _eventProcessor.HasHandler(evt.Type) ) 
					{
						_eventProcessor.GetHandler( evt.Type )( evt );
					}
					else
					{					
						Log.Warning( "{0} got unhandled event: {1} (entity={2})", GetType().Name, evt, entity == null ? "null" : entity.name );
					}
				}
			}
		}
	}

	public void HandleHeartbeatResponse( MessageRegistry.Message m )
	{
		sessionMgr.ServerTime.HandleHeartbeatResponse( m );
	}
	
	void HandlePlayerStatus( MessageRegistry.Message m )
	{
		PlayerStatus playerStatus = m.body as PlayerStatus;
		Assert.True( playerStatus != null, string.Format( "PlayerStatus message payload is invalid: {0}", m.body ) );

		if( playerStatus != null ) 
		{
			GameManager.Instance.AddPlayerStatus( playerStatus );
		
			// Every player's status is recorded, but the death and pause handling below applies
			// only to the local player.
			if( playerStatus.PlayerId != sessionMgr.UserProfile.PlayerId ) 
			{
				return; // this was not status about us!
			}

			if( playerStatus.State == PlayerState.Dead ) 
			{
				// A death opens the GUI choice, and its answer arrives later through the future's
				// done callback in HandleSquadDeathChoice.
				Future<GUIGameInterface.LocalPlayerAnswer> whatNow = GUIGameImp.Instance.LocalPlayerDied(15f, 15f);
				whatNow.SetDoneProc (this.HandleSquadDeathChoice);
			}
			else if( playerStatus.State == PlayerState.Waiting ) 
			{
				// Waiting pauses and Alive resumes. A repeat of the current state raises nothing.
				if (isMissionPaused == false)
				{
					isMissionPaused = true;
					MissionPauseStatus(isMissionPaused);
				}
			}
			else if( playerStatus.State == PlayerState.Alive )
			{
				if (isMissionPaused)
				{
					isMissionPaused = false;
					MissionPauseStatus(isMissionPaused);
				}
			}
		}
	}

	void HandleWaveAnnounce( MessageRegistry.Message m )
	{
		WaveAnnounce status = m.body as WaveAnnounce;
		BridaFen.Assert.True( status != null, string.Format( "WaveAnnounce message payload is invalid: {0}", m.body ) );
		
		WaveMessageController waveMessageController = PerSceneSingleton<WaveMessageController>.FindInstance ();
		
		if (waveMessageController == null) 
		{
			// `EntityManager` will discard this message, too -- but we perform the test here so we don't
			// send the message to `GameResponseProcessor.WaveAnnounce`, which will in-turn call
			// `PhaseTimer.GotWaveAnnounce`.
			//
			// The way things work is the server sends a WaveAnnounce around 5 seconds (or so) before the
			// new wave, and a second, final WaveAnnounce when the new wave begins. If 
			// `PhaseTimer.GotWaveAnnounce` gets called before there is a valid `WaveMessageController`, we
			// will never receive a message about the wave's start.
			Log.Warning( "Dropping WaveAnnouce message because there is no WaveMessageController yet." );
			return;
		}

		// Listeners on WaveAnnounce are told before the controller handles the message.
		WaveAnnounce.Invoke( status );
		waveMessageController.OnWaveAnnounce ( status );
    }

	void HandleSquadDeathChoice( Future<GUIGameInterface.LocalPlayerAnswer> result )
	{
		// Observe, Quit and Timeout are handled here, and any other answer is treated as a revive
		// choice.
		switch( result.value ) {
			case GUIGameInterface.LocalPlayerAnswer.Observe:
				Log.Debug ("Spectate choice");
				RequestSpectate ();
				break;

			case GUIGameInterface.LocalPlayerAnswer.Quit:
				Log.Debug ("Quit choice");
				SceneHelper.PushToScene( SceneRegistry.Scene.Default );
				break;

			case GUIGameInterface.LocalPlayerAnswer.Timeout:
				Log.Debug ("Choice timeout");
				// On timeout the client leaves the game and shows a failed mission result. When no
				// game GUI exists it shows a popup that returns to the default scene instead.
				sessionMgr.RequestQuitGame ();

				GUIGameImp guiGameImp = GUIGameImp.Instance;
				if (guiGameImp != null)
				{
					// The failed result carries empty reward and damage dictionaries rather than
					// null ones.
					MissionEnds missionEnds = new MissionEnds (false);
					missionEnds.MissionRewards = new Dictionary<long, Rewards> ();
					missionEnds.DamageDone = new Dictionary<long, int> ();
					missionEnds.SkillDamageDone = new Dictionary<long, int> ();
					missionEnds.AutoDamageDone = new Dictionary<long, int> ();

					guiGameImp.ShowGameComplete( missionEnds );
					if (MissionEnded != null) 
					{
						MissionEnded ( false );
					}
				}
				else
				{
					PopupManager.Show( Modals.One( "mission_failure_title", "mission_failure_message", "default_ok_label",
					   () => { SceneTransitionManager.PopToScene( SceneRegistry.Scene.Default ); }
					) );
				}
				break;

			default:
				Log.Debug( "Revive with BE choice {0}", result.value.ToString() );	
				ReviveWithBattleEnergy( result.value );
				break;
		}
	}

	void ReviveWithBattleEnergy( GUIGameInterface.LocalPlayerAnswer beChoice )
	{
		// Any answer other than Revive2BE or Revive3BE revives with 1 battle energy; for example,
		// Revive3BE sends 3.
		int reviveWithBE = 1;
		
		switch (beChoice) 
		{
			case GUIGameInterface.LocalPlayerAnswer.Revive2BE:
				reviveWithBE = 2;
				break;

			case GUIGameInterface.LocalPlayerAnswer.Revive3BE:
				reviveWithBE = 3;
				break;
		}

		//log analytics event
		Singleton<AnalyticsReporting>.Instance.SquadReviveEvent( reviveWithBE );

		Log.Debug ("Reviving with {0} BE", reviveWithBE);
		// Send the server a message that we want to revive using reviveWithBE
		RequestRevive (reviveWithBE);
	}
	
	void HandleReviveSquad( MessageRegistry.Message m )
	{
		Log.Debug ("Server says: Revive the squad!");

		// Remove the hold on our squad...
		// Assume that the server sending this message MEANS that our squad has been sucessfully revived
		ReviveSquadResponse sr = m.body as ReviveSquadResponse;
		// A failed or unreadable response leaves the squad on hold.
		if (sr != null && sr.Success)
		{
			GUIGameImp.Instance.BeginPlay ();
		}
	}

	void HandleSpectate( MessageRegistry.Message m )
	{
		Log.Debug ("Server says: Spectate!");
	}

	void HandleMissionEnds( MessageRegistry.Message m )
	{
		Log.Debug ("MV2 Game - GameResponseProcessor Got MissionEnds");
		// The client asks to leave the game before either branch below runs.
		sessionMgr.RequestQuitGame ();

		// This relies on GameStatus ordering. Any status before Playing means the mission ended
		// before play started, so the player goes back to the default scene with a notice instead
		// of the results.
		if( GameManager.Instance.CurrentGameStatus < GameManager.GameStatus.Playing ) 
		{
			Log.Warning("Mission ended before player reached GameStatus.Playing!");
			GameManager.Instance.QuitGame ();
			SceneTransitionManager.PopToScene( SceneRegistry.Scene.Default );
			PopupManager.Show( Modals.One( "mission_already_ended", () => {} ) );
			return;
		}

		GUIGameImp guigameinterface = GUIGameImp.Instance;
		Assert.True (guigameinterface != null, string.Format ("No GUIGameInterface instance!"));

		if (guigameinterface != null) 
		{
			MissionEnds missionEnds = m.body as MissionEnds;
			Assert.True (missionEnds != null, string.Format ("MissionEnds message is not valid."));

			// Marks the mission complete, shows the results, then notifies listeners and reports
			// analytics with the server's result.
			GameManager.Instance.MissionComplete();

			guigameinterface.ShowGameComplete (missionEnds);
			
			if( MissionEnded != null ) 
			{
				MissionEnded( missionEnds.Success );
			}

			Singleton<AnalyticsReporting>.Instance.LevelEndEvent( missionEnds );
		}
	}
	
	void HandleSpawnEvent( Event evt )
	{
		Assert.True( evt.Type == EventType.Spawn, string.Format( "{0} tried to handle Spawn event, but the event is {1}", GetType().Name, evt ) );	
		
		if( evt.Type == EventType.Spawn ) 
		{
			// Creates the entity from the event's fields and places it at the decoded world
			// position.
			GameObject go = EntityManager.Instance.CreateEntity( evt.EntityId, evt.SkinId, evt.OwnerId, evt.Stamina, evt.MaxStamina );
			go.transform.position = NetworkStreamUtils.DecodeWorldPosition( evt.Position.X, evt.Position.Y );
		}
	}

	public void RequestJoinGame() 
	{
		// Reads the game id and token from the current game token response, so that response must
		// be set before this is called.
		Log.Debug("Attempting to join game " + sessionMgr.CurrGameTokenResponse.GameId );
		JoinGameRequest request = new JoinGameRequest();
		request.PlayerId = sessionMgr.UserProfile.PlayerId;
		request.GameId = sessionMgr.CurrGameTokenResponse.GameId;
		request.Token = sessionMgr.CurrGameTokenResponse.Token;
		serverConnection.SendServerMessageAsync( request );
	}

	public void RequestRevive( int beAmount ) 
	{
		Log.Debug ("Sending revive request using {0} BE", beAmount);
		ReviveSquadRequest request = new ReviveSquadRequest ();
		// The amount is narrowed to short for the request. Callers here pass 1 to 3.
		request.BattleEnergy = (short)beAmount;
		serverConnection.SendServerMessageAsync (request);
	}

	public void RequestSpectate() 
	{
		Log.Debug ("Sending spectate request");
		SpectateGameRequest request = new SpectateGameRequest ();
		serverConnection.SendServerMessageAsync (request);
	}

	public void RequestMissionResume() 
	{
		PlayerResumeRequest request = new PlayerResumeRequest();
		serverConnection.SendServerMessageAsync (request);
	}

	private void HandleMatchResult( MessageRegistry.Message m )
	{
		// The matchmaking result is passed on as is, or as null if the body is some other type.
		GameManager.Instance.ReceivedBotSquads( m.body as MatchResult );
	}
}
