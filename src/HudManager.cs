using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaFen;
using UnityEngine;
using TaltaDor.Game;
using TaltaDor.Matchmaking;
using TaltaDor.Profile;
using TaltaDor.DataModel;

/// <summary>
/// Builds and tears down the HUD for one match by listening to game, session, entity and input
/// events; every subscription made here or later is undone in OnDestroy.
/// </summary>
public class HudManager : MonoBehaviour
{
	// this entire thing assumes everything is network controlled with no assumptions
	// about the state of the character, whether they're dead, etc.




	//--------------------------------private members-------------------------------

	private GUIGameInterface gameInterface;

	/// <summary>
	/// Entity id of the hero the player controls; compared against hero buttons to find the active
	/// one.
	/// </summary>
	private short currentHeroId;
	private bool gameLive;
	/// <summary>
	/// Set on the local player's Dead status so that the next Playing status is handled as a revive
	/// that reuses the existing hero buttons.
	/// </summary>
	private bool bLocalPlayerDead;
	private bool lateMessageDisplayed;
	private Mission missionDef;

	private List<GUIHeroInterface> heroInterfaces = new List<GUIHeroInterface>(3);
	/// <summary>
	/// One skill-button dictionary per hero slot, indexed the same way as heroInterfaces;
	/// CreateHeroSkillButtons appends, so slots must be created in order 0, 1, 2.
	/// </summary>
	private List<Dictionary<string, GUISkillInterface>> heroSkillInterfaces = new List<Dictionary<string, GUISkillInterface>>(3);
	/// <summary>
	/// Points at the active slot's dictionary in heroSkillInterfaces; stays null until the first
	/// SetActiveHeroSkills call.
	/// </summary>
	private Dictionary<string, GUISkillInterface> skillInterfaces;

	private Dictionary<short, GUIEntityInterface> entityInterfaces = new Dictionary<short, GUIEntityInterface>();

	private List<CharacterState> squad = new List<CharacterState>(3);

	/// <summary>
	/// Seconds remaining at or below which the one-time "time almost up" status line is shown.
	/// </summary>
	private int lateMessageTimeLeft = 10;

	//--------------------------------private methods-------------------------------

	// Use this for initialization
	public void Start ()
	{
		gameInterface = GUIGameImp.Instance;

		if (gameInterface == null) 
		{
			Log.Error("HudManager.Start: GUIGameInterface not found!");
			return;
		}

		// If the game is already playing, the GameStarted event has passed and will not fire
		// again, so the mission updates are started directly.
		if (GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.Playing) 
		{
			Log.Debug("HudManager starting after GameStarted event");
			OnGameStart ();
		}
		else
			GameManager.Instance.GameStarted += OnGameStart;

		SessionManager.Instance.gameResponseProcessor.MissionEnded += OnMissionEnd;

		// Entities created before this subscription would never raise EntityCreated, so the ones
		// already active get their UI now.
		foreach(IntentEntity entity in EntityManager.Instance.GetAllActiveEntities())
		{
			SetupNewEntity(entity.entityId, entity);
		}

		EntityManager.Instance.EntityCreated += SetupNewEntity;
		EntityManager.Instance.EntityDestroyed += DestroyEntityUI;

		InputManager.Instance.AimCancel += OnHeroSkillUseCancelled;

		GameManager.Instance.KeyMissionWaveUpdate += OnKeyMissionWaveUpdate;

		StartCoroutine(SetupGUI());
	}

	void OnDestroy()
	{
		// Unsubscribing works even when Start called OnGameStart directly and never added this
		// handler.
		GameManager.Instance.GameStarted -= OnGameStart;
		SessionManager.Instance.gameResponseProcessor.MissionEnded -= OnMissionEnd;

		// An EntityManager destroyed first takes its events, and these handlers, with it.
		if (EntityManager.Instance != null)
		{
			EntityManager.Instance.EntityCreated -= SetupNewEntity;
			EntityManager.Instance.EntityDestroyed -= DestroyEntityUI;
		}

		// Added at the end of SetupSquadButtons, which may not have run yet; removing a handler
		// that was never added does nothing.
		GameManager.Instance.NewPlayerStatus -= UpdateSquadButtons;

		GameManager.Instance.KeyMissionWaveUpdate -= OnKeyMissionWaveUpdate;

		InputManager.Instance.AimCancel -= OnHeroSkillUseCancelled;

		foreach(GUIHeroInterface heroInterface in heroInterfaces)
		{
			heroInterface.HeroChosen -= OnHeroChange;
		}
		heroInterfaces.Clear();

		if (skillInterfaces != null) 
		{
			foreach (KeyValuePair<string, GUISkillInterface> button in skillInterfaces) 
			{
				button.Value.SkillChosen -= OnSkillUse;
			}
		}

		// Only the dictionaries are cleared; the skill button objects themselves are removed by
		// ClearSkills below.
		foreach (Dictionary<string, GUISkillInterface> list in heroSkillInterfaces) 
		{
			list.Clear();
		}

		//NOTE: this is here because there might not be a MissionEnded event before anything is destroyed by eg. a server crash.
		if (gameInterface != null) 
			gameInterface.ClearSkills();

		foreach(GUIEntityInterface entityInterface in entityInterfaces.Values)
		{
			Destroy(entityInterface.gameObject);
		}
		entityInterfaces.Clear();
	}

	/// <summary>
	/// Waits for the profile to fill the squad from the player's owned characters, then waits for
	/// game info to look up the mission definition; missionDef stays null if the mission id is
	/// unknown.
	/// </summary>
	private IEnumerator SetupGUI()
	{
		squad.Clear();
		while (SessionManager.Instance.UserProfile == null)
		{
			yield return 0;
		}

		Profile player = SessionManager.Instance.UserProfile;
		foreach (string charId in player.Squad)
		{
			CharacterState charState;
			// A squad id with no matching owned character is skipped, so the squad can hold fewer
			// entries than player.Squad.
			if (!player.Characters.TryGetValue(charId, out charState))
			{
				// don't add it to the squad?
				// if the player doesn't have a character in the squad?
				continue;
			}
			squad.Add(charState);
		}

		StartCoroutine(SetupSquadButtons());

		while (GameManager.Instance.CurrentGameInfo == null)
			yield return 0;
		TaltaDor.DataModel.Model.Instance.Missions.TryGetValue(GameManager.Instance.CurrentGameInfo.MissionId, out missionDef);
	}

	/// <summary>
	/// Waits for the match token and a ready GUI, then builds buttons only for the local player's
	/// squad entry.
	/// </summary>
	private IEnumerator SetupSquadButtons()
	{
		// We want to ignore other teams
		while (SessionManager.Instance.CurrGameTokenResponse == null || !GUIGameImp.Instance.ready)
		{
			yield return 0;
		}
		MatchResult matchResult = SessionManager.Instance.CurrGameTokenResponse;

		if (matchResult.Squads != null)
		{
			foreach (KeyValuePair<long, List<CharacterState>> entry in matchResult.Squads)
			{
				if (entry.Key == SessionManager.Instance.UserProfile.PlayerId)
				{
					for(int i = 0; i < entry.Value.Count; i++)
					{
						// Overwrites by index, so the match squad must not hold more entries than
						// the profile squad filled in, or this throws.
						squad[i] = entry.Value[i];
						// Entity id -1 marks a button with no entity yet; SetupNewEntity or
						// UpdateSquadButtons assigns the real id later.
						CreateHeroButton(i, -1, squad[i].ActiveSkinId, (int)squad[i].Stamina);
						CreateHeroSkillButtons(i);
					}

					SetActiveHeroSkills(0);
					gameInterface.ForceHero(heroInterfaces[0]);
				}
			}
		}

		// Register for all post-init updates on the magical buttons
		GameManager.Instance.NewPlayerStatus += UpdateSquadButtons;
	}

	private void UpdateSquadButtons(PlayerStatus playerStatus)
	{
		// gameLive gates the mission timer and progress updates in StartMissionUpdates.
		gameLive = GameManager.Instance.numLivingPlayers > 0;

		if(EntityManager.Instance.IsLocalPlayer(playerStatus.PlayerId))
		{
			switch(playerStatus.State)
			{
			case PlayerState.Dead:
				bLocalPlayerDead = true;
				break;
			case PlayerState.Playing:
				if (bLocalPlayerDead)
				{
					// this is a revival, probably
					//  but don't make this assertion in the future!
					Assert.True(playerStatus.Squad.Count == heroInterfaces.Count, "PlayerStatus squad size does not match previous after revive: "+playerStatus.Squad.Count+" != "+heroInterfaces.Count);
					for (int i = 0; i < playerStatus.Squad.Count; i++)
					{ 
						Entity entity = playerStatus.Squad[i];
						Assert.True((CharacterSuitId)entity.SkinId == heroInterfaces[i].GetSkinId(),
						            "PlayerStatus squad skin does not match previous after revive: "+entity.SkinId+" != "+heroInterfaces[i].GetSkinId());
						// also can assert a bunch of other things that don't change after inital setup
						heroInterfaces[i].SetEntityId(entity.Id);
						heroInterfaces[i].SetEnabled(true);
						// After a revive, health is shown as full, using the entity's stamina as
						// both current and maximum.
						heroInterfaces[i].SetHealth(entity.Stamina, entity.Stamina);
					}
					bLocalPlayerDead = false;
				}
				else if (heroInterfaces.Count == 0)
				{
					// create from whole cloth
					for (int i = 0; i < playerStatus.Squad.Count; i++)
					{
						Entity entity = playerStatus.Squad[i];
						CreateHeroButton(i, entity.Id, entity.SkinId, entity.Stamina);
						CreateHeroSkillButtons(i);
					}
					
					gameInterface.ForceHero(heroInterfaces[0]);
					currentHeroId = playerStatus.Squad[0].Id;
					SetActiveHeroSkills(0);
				}
				else
				{
					// updating here is pointless?
					Assert.True(heroInterfaces.Count == 3);
					// Refreshes only entity ids; indexes playerStatus.Squad by
					// heroInterfaces.Count, so a shorter status squad would throw.
					for (int i = 0; i < heroInterfaces.Count; i++)
					{ 
						Entity entity = playerStatus.Squad[i];
						heroInterfaces[i].SetEntityId(entity.Id);
						// also can assert a bunch of other things that don't change after inital setup
					}
				}
				break;
			}
		}
	}

	private void CreateHeroButton(int index, short entityId, string skinId, int stamina)
	{
		GUIHeroInterface hero = gameInterface.AddHero();
		hero.SetEntityId(entityId);
		hero.SetSkinId((CharacterSuitId)skinId);
		hero.HeroChosen += OnHeroChange;
		hero.StartPlay();
		hero.SetHealth(stamina, stamina);
		heroInterfaces.Add(hero);
	}

	/// <summary>
	/// Unhooks and hides the previous hero's buttons before showing this slot's, so OnSkillUse is
	/// attached only to visible buttons.
	/// </summary>
	private void SetActiveHeroSkills(int heroSlot)
	{
		// turn off existing skill buttons
		if (skillInterfaces != null) 
		{
			foreach (KeyValuePair<string, GUISkillInterface> button in skillInterfaces) 
			{
				button.Value.SkillChosen -= OnSkillUse;
				button.Value.gameObject.SetActive(false);
			}
		}

		// turn on new skill buttons
		Assert.True(heroSlot < heroSkillInterfaces.Count, "invalid heroSlot in SetActiveHeroSkills");
		skillInterfaces = heroSkillInterfaces[heroSlot];
		foreach (KeyValuePair<string, GUISkillInterface> button in skillInterfaces) 
		{
			button.Value.SkillChosen += OnSkillUse;
			button.Value.gameObject.SetActive(true);
			// The buttons sit in a UIGrid, which has to re-lay out once buttons are shown or
			// hidden.
			button.Value.transform.parent.GetComponent<UIGrid>().Reposition();
		}
	}

	private void CreateHeroSkillButtons(int heroSlot)
	{

		heroSkillInterfaces.Add (new Dictionary<string, GUISkillInterface>());
		foreach (string skillId in squad[heroSlot].ActiveSkillIds)
		{
			heroSkillInterfaces[heroSlot][skillId] = gameInterface.AddSkill();
			heroSkillInterfaces[heroSlot][skillId].SetSkillId(skillId);
			heroSkillInterfaces[heroSlot][skillId].StartPlay();
			// Created hidden; SetActiveHeroSkills shows the set for the selected hero.
			heroSkillInterfaces[heroSlot][skillId].gameObject.SetActive(false);
		}
	}

	private void SetupNewEntity(short entityId, IntentEntity intentEntity)
	{
		if (!intentEntity.needsHud)
		{
			return;
		}

		// if the local player spawns in, him/someone else are/has been changed
		//   (and the character bars should have already been initialized)
		if (intentEntity.isLocalPlayer)
		{
			CharacterEntity localChar = (CharacterEntity)intentEntity;
			intentEntity.StaminaChanged += OnHeroStaminaChange;
			localChar.SkillUseConfirmed += OnHeroSkillUseConfirmed;


			// A local-player entity spawning means the controlled hero changed, so the selection
			// follows the server.
			currentHeroId = entityId;

			// search for the proper thing in heroInterfaces
			for (int i = 0; i < heroInterfaces.Count; i++)
			{
				GUIHeroInterface heroInterface = heroInterfaces[i];
				if (heroInterface.GetEntityId() == currentHeroId)
				{
					heroInterface.SetEnabled(true);
					// Cancels any switch cooldown on this button because the server has already
					// made the change.
					heroInterface.AbortTimer();

					gameInterface.ForceHero(heroInterface);
					SetActiveHeroSkills(i);
					break;
				}
			}
		}

		Assert.True(!entityInterfaces.ContainsKey(entityId), "entityInterfaces already has an entry for this id, can't create a new one for it");
		GUIEntityInterface newOne = gameInterface.AddEntity(intentEntity);

		// AddEntity can return null for entities that get no health bar; those are not tracked.
		if (newOne != null)
		{
			entityInterfaces[entityId] = newOne;
			entityInterfaces[entityId].StartPlay();
		}
        
        // Sent after the UI exists so the new bar and the stamina handler receive the first health
        // value.
        intentEntity.SendInitialHealthUpdate();
 
	}

	private void DestroyEntityUI(short entityId, IntentEntity entity)
	{
		if (entity.isLocalPlayer)
		{
			CharacterEntity localChar = (CharacterEntity)entity;
			localChar.SkillUseConfirmed -= OnHeroSkillUseConfirmed;
		}

		GUIEntityInterface target;
		if (entityInterfaces.TryGetValue(entityId, out target))
		{
			Assert.NotNull (target.gameObject);
			gameInterface.RemoveEntity(entity, target.gameObject);
			entityInterfaces.Remove(entityId);
		}
	}

	private IEnumerator StartMissionUpdates()
	{
		WaitForSeconds wait = new WaitForSeconds(1);
		while (true)
		{
			GameInfo gameInfo = GameManager.Instance.CurrentGameInfo;
			if (gameLive && gameInfo != null)
			{
				Timestamp serverTime = SessionManager.Instance.ServerTime.Now();
				if (serverTime != (Timestamp)0L)
				{
					// Server time is in milliseconds and EndTime in seconds. Example: EndTime
					// 1000, server time 940000 ms gives 60 s left.
					long timeRemaining = gameInfo.EndTime - serverTime.Value / 1000;
					// A negative remaining time ends the coroutine, so the timer and progress stop
					// updating for the rest of the match.
					if (timeRemaining < 0)
					{
						break;
					}
					gameInterface.SetMissionTimeLeft(timeRemaining);
					if (missionDef != null && timeRemaining <= lateMessageTimeLeft && !lateMessageDisplayed)
					{
						lateMessageDisplayed = true;
						gameInterface.SetStatusLine(TranslateScene.Instance.Get(missionDef.Mode.ToString() + "_time_almost_up"));
					}
					
				}
				// ProgressPercent runs 0–100 and is passed as a 0–1 proportion, e.g. 45 becomes
				// 0.45.
				gameInterface.SetMissionProgress(gameInfo.ProgressPercent / 100.0f);
			}
			yield return wait;
		}
	}

	void OnKeyMissionWaveUpdate(int remaining)
	{
		if (missionDef != null && remaining > 0)
		{
			// XXX: hardcode
			if (remaining == 1)
				gameInterface.SetStatusLine(TranslateScene.Instance.Get(missionDef.Mode.ToString() + "_wave_progress_last"));
			else
				gameInterface.SetStatusLine(string.Format(TranslateScene.Instance.Get(missionDef.Mode.ToString() + "_wave_progress_remaining"), remaining));
		}
	}

	//--------------------------------event handlers-------------------------------


	// messages from InputManager to GUISkillInterfaces

	public void OnGameStart()
	{
		gameLive = true;
		StartCoroutine(StartMissionUpdates());
	}

	/// <summary>
	/// Only the entity bars are removed here; hero and skill buttons remain until OnDestroy.
	/// </summary>
	public void OnMissionEnd(bool success)
	{
        foreach(GUIEntityInterface entityInterface in entityInterfaces.Values)
        {
            // kill off all the GUI elements for the entities, locally, nothing more
            Destroy (entityInterface.gameObject);
        }

		entityInterfaces.Clear();
	}

	// see what changed
	void OnHeroStaminaChange(IntentEntity entity, float oldVal, float newVal, float maxValue)
	{
		foreach (GUIHeroInterface hero in heroInterfaces)
		{
			if (hero.GetEntityId() == entity.entityId)
			{
				hero.SetHealth(newVal, maxValue);
				// A hero at zero stamina gets its button disabled; if it is the controlled hero,
				// its skill buttons are disabled and their timers stopped as well.
				if (newVal <= 0)
				{
					hero.SetEnabled (false);
					if (entity.entityId == currentHeroId) 
					{
						// this is unnecessary if the client-server connection is working properly
						//  due to the fact that SetActiveHeroSkills should be called by the change to the new hero
						foreach (KeyValuePair<string, GUISkillInterface> button in skillInterfaces) 
						{
							button.Value.AbortTimer(false);
							button.Value.SetEnabled (false);
						}
					}
				}
				break;
			}
		}
	}

	void OnHeroSkillUseConfirmed(IntentEntity entity, string skillId)
	{
		if (skillInterfaces.ContainsKey (skillId)) 
		{
			skillInterfaces[skillId].SetEnabled (false);
			// Cooldown is stored in milliseconds; integer division gives whole seconds, e.g. 2500
			// becomes 2.
			skillInterfaces[skillId].StartTimer(Singleton<SessionManager>.Instance.DataModel.Skills[skillId].CooldownTime / 1000);
		}
	}

	void OnHeroSkillUseCancelled(string skillId)
	{
		if (skillInterfaces.ContainsKey (skillId)) 
		{
			skillInterfaces [skillId].SetEnabled (true);
		}
	}

	// Hero change chosen in the GUI, sent on to the server
	void OnHeroChange(GUIHeroInterface sender)
	{
		// Picking the hero that is already active sends no message and starts no cooldown.
		if(currentHeroId == sender.GetEntityId()) 
		{
			return;
		}

		currentHeroId = sender.GetEntityId();

		// if any non-running heroes become chosen when the timer times out,
		// start the timer on that guy and turn off the live button (to prevent spam)
		// note that skill usage is set in OnHeroSkillUseConfirmed, not here
		foreach (GUIHeroInterface hero in heroInterfaces) 
		{
			if (hero.GetEntityId() != currentHeroId && hero.IsEnabled()) 
			{
				// The other enabled heroes are locked for 10 s so repeated switch requests are not
				// sent.
				hero.StartTimer(10);
				hero.SetEnabled(false);
			}
		}

		int index = heroInterfaces.FindIndex( it => it.GetEntityId() == currentHeroId );
		Assert.True (index >= 0, "hero change not in heroInterfaces?");
		SetActiveHeroSkills (index);

		PlayerSelectEntity message = new PlayerSelectEntity();
		message.EntityId = currentHeroId;
		
		SessionManager.Instance.SendGameMessage (message);
	}

	// send the intent to the InputManager to take care of
	void OnSkillUse(GUISkillInterface sender)
	{
		InputManager.Instance.OnSkillButtonPressed(sender.GetSkillId());
	}

}
