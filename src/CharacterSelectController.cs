/*
 * Runs the team-editing subscreen, which moves between a team panel, a member picker and a
 * suit/skill panel. Start hides every panel and waits for StartupManager before ReallyStart loads
 * the profile and opens the team panel. Each panel switch goes through ActivateGroup, which
 * records the current panel in teamTab and sends it the profile messages. The pickers report back
 * through OnTeamChosen, OnSaveMember, OnSaveSuit and OnSaveSkills. These write into the shared
 * Profile, save it locally and send the change to the lobby server.
 */
using TaltaDor.DataModel;
using TaltaDor.Common;
using TaltaDor.Profile;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterSelectController : MySubscreen<CharacterSelectController>
{
    /// <summary>
    /// Navigation entry for this scene; a back request goes to the running instance's RequestPop.
    /// </summary>
    public class NavEntry : BaseNavEntry
    {
        public NavEntry()
        {
            myScene = SceneRegistry.Scene.CharacterSelect;
        }
        public override void RequestPop()
        {
            Instance.RequestPop();
        }
    }
    
    private const string kOnSetProfile = "OnSetProfile";
	private const string kOnReady = "OnReady";
	private const string kOnChangedProfile = "OnChangedProfile";

	private Profile player;
	private GameObject teamTab;

    public ChooseTeamController chooseTeam;
	public ChooseMemberController chooseMember;
	public ChooseSuitController chooseSkin;
    public ChooseSkillController chooseSkill;

    private ChooseTeamController.Result chosenChar;
	private int saveTime = 0;

    /// <summary>
    /// Hash codes of panels that have already received OnSetProfile, so each panel gets it only
    /// once until ReallyStart clears the set.
    /// </summary>
    private readonly Dictionary<int, bool> hasProfile = new Dictionary<int, bool>(6);

    private void Start()
    {
        Log.Debug("Character Select Starting!");
        chooseTeam.gameObject.SetActive(false);
        chooseMember.gameObject.SetActive(false);
        chooseSkin.gameObject.SetActive(false);
        chooseSkill.gameObject.SetActive(false);

        HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Team);

        StartupManager.Instance.Callback(ReallyStart);
    }
    private void ReallyStart()
    {
        player = SessionManager.Instance.UserProfile;
        // ReallyStart is subscribed to profile updates here, and OnDisable removes that
        // subscription.
        BroadcastMessage(kOnSetProfile, player, SendMessageOptions.DontRequireReceiver);

        hasProfile.Clear();
        ActivateGroup(chooseTeam.gameObject);

        SessionManager.Instance.AddProfileUpdatedProc(OnProfileChanged);
    }
    void OnReady()
    {
        Log.Debug("CharacterSelectController.OnReady()");
        // Runs the whole startup again, hiding every panel and reopening the team panel.
        Start();
    }

    void OnWillHide()
    {
        OnBackMemberButton();
    }

    void OnDisable()
    {
        SessionManager.Instance.ProfileUpdated -= OnProfileChanged;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnProfileChanged(Profile newProfile)
    {
        // Updates that arrive before any panel is active are dropped. After that only the current
        // panel hears about them.
        if(teamTab == null)
        {
            return;
        }

        Log.Debug("CharacterSelectController.OnProfileChanged()");
        teamTab.BroadcastMessage(kOnChangedProfile, newProfile, SendMessageOptions.DontRequireReceiver);
    }

	void ActivateGroup(GameObject group)
	{
		teamTab = group;
		group.SetActive(true);

		int hash = group.GetHashCode();
		if (!hasProfile.ContainsKey(hash))
		{
			hasProfile[hash] = true;
			teamTab.BroadcastMessage(kOnSetProfile, player, SendMessageOptions.DontRequireReceiver);
		}

        // Sent on every activation, after the one-time OnSetProfile, so a panel shown again sees
        // the latest profile.
        teamTab.BroadcastMessage(kOnChangedProfile, SessionManager.Instance.UserProfile, SendMessageOptions.DontRequireReceiver);
        teamTab.BroadcastMessage(kOnReady, SendMessageOptions.DontRequireReceiver);
	}

	void OnPlayButton_team()
	{
		HomeController.GotoPlanetSelect();
	}

	void OnPlayButton_lobby()
	{
		HomeController.GotoPlanetSelect();
	}

	public void OnTeamChosen(ChooseTeamController.Result result)
	{
		chooseTeam.gameObject.SetActive(false);

		chosenChar = result;
		// Char opens the member picker for the chosen squad slot. Skin opens the suit and skill
		// pickers for the character in that slot.
		switch (result.editNext)
		{
			case ChooseTeamController.Result.Desire.Char:
				chooseMember.SetModel(new ChooseMemberController.Model()
				{
					target = result.target,
					sharedDisplay = result.sharedDisplay,
				});
				ActivateGroup(chooseMember.gameObject);
				HomeController.ShowSubscreenTitle(HomeController.SubscreenName.MemberSelect);
				break;
			case ChooseTeamController.Result.Desire.Skin:
                chooseSkin.SetModel(new ChooseSuitController.Model()
                {
                    target = (CharacterId)player.Squad[result.target],
                    sharedDisplay = result.sharedDisplay
                });
                chooseSkill.SetModel(new ChooseSkillController.Model()
                {
                    target = (CharacterId)player.Squad[result.target]
                });
                ActivateGroup(chooseSkin.gameObject);
                HomeController.ShowSubscreenTitle(HomeController.SubscreenName.SuitSelect);
                break;
		}
	}

	public void OnBackMemberButton()
	{
		chooseMember.gameObject.SetActive(false);
		chooseSkin.gameObject.SetActive(false);

		chosenChar = null;

		ActivateGroup(chooseTeam.gameObject);
		HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Team);
	}

	public void OnNextMemberButton()
	{
		chooseMember.gameObject.SetActive(false);
		chosenChar.editNext = ChooseTeamController.Result.Desire.Skin;
		OnTeamChosen(chosenChar);
	}

	public void OnBackSkinButton()
	{
		chooseSkin.gameObject.SetActive(false);
		// Going back from suits reopens the member picker for the same slot, since chosenChar is
		// kept.
		chosenChar.editNext = ChooseTeamController.Result.Desire.Char;
		OnTeamChosen(chosenChar);
	}

	public void OnNextSkinButton()
	{
		chooseSkin.gameObject.SetActive(false);
		// After suit selection the flow returns to the team panel.
		OnBackMemberButton();
	}

	public void RequestPop()
	{
		// in the middle of an animation, we don't want to go to lobby select
		if (CinemaManager.Instance.isAnySequencerRunning)
		{
			return;
		}
		// Back steps one panel at a time: member picker to team, suit picker to member picker, and
		// from the team panel off this scene.
		if (teamTab == chooseMember.gameObject)
		{
			OnBackMemberButton();
		}
		else if (teamTab == chooseSkin.gameObject)
		{
			OnBackSkinButton();
		}
		else
		{
			NavStack.Pop();
		}
	}

	public void OnSaveMember(ChooseMemberController.Result result)
	{
		chosenChar.sharedDisplay = result.sharedDisplay;

		// Swaps rather than duplicates. If the chosen character already sits in another slot, that
		// slot receives the target's old character. For example, squad [A,B,C] with target 0 and
		// choice C finds source 2 and becomes [C,B,A].
		if ((CharacterId) player.Squad[result.target] != result.choice)
		{
			int target = result.target;
			int source = player.Squad.FindIndexExcept(it => ((CharacterId)it) == result.choice, target);
			if (source >= 0)
			{
				if ((CharacterId)player.Squad[target] == result.choice)
				{
					Log.Error("Duplicate character?");
					OnBackMemberButton();
					return;
				}
				player.Squad[source] = player.Squad[target];
			}
			player.Squad[target] = result.choice.Value;

			Log.Debug("Saving Squad changes");
			var request = new SetSquadRequest()
			{
				Squad = player.Squad
			};
			player.SaveLocalProfile();
			SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(request);
		}
		else
		{
			Log.Debug("No change to player squad");
		}
	}

    //for member skin update
    public void OnSaveSuit(ChooseSuitController.Result result)
	{
		chosenChar.sharedDisplay = result.sharedDisplay;

        var state = player.CharacterForId(result.target);
        state.ActiveSkinId = result.choice.Value;
		SaveCharacter(state);
	}

	//for member skill update
	public void OnSaveSkills(ChooseSkillController.Result result)
	{
		CharacterState state = player.CharacterForId(result.target);
        state.ActiveSkillIds = result.choices.ConvertAll(it => it.Value);
        SaveCharacter(state);
    }

	private void SaveCharacter(CharacterState state)
	{
		// Only even-numbered calls go on to save: the first call returns here, the second sends,
		// the third returns, and so on.
		++saveTime;
		if (saveTime % 2 != 0)
		{
			return;
		}

		Log.Debug("SaveCharacter char {0}, skin {1}, skills {2}",
				state.CharacterId, state.ActiveSkinId, string.Join(", ", state.ActiveSkillIds.ToArray()));

		var request = new UpdateCharacterRequest()
		{
			Characters = new List<CharacterState>()
			{
				state
			}
		};
		player.SaveLocalProfile();

        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(request);
    }
}
