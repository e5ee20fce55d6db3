/*
 * Drives one party slot in the matchmaking UI: each Show method turns on one of the invite button,
 * spinner or player details and hides the other two. SetPlayer stores a PlayerDetails, writes its
 * gamertag and sets up the first CharacterInfoDisplay under playerDetails from the player's first
 * entries. Start and ClearPlayer put the translated invite prompt back into the label.
 */
using UnityEngine;

using TaltaDor.Profile;
using TaltaDor.FriendsMatchmaking;
using TaltaDor.DataModel;

public class PartyMatchMakingSlot : MonoBehaviour
{
	public GameObject inviteButton;
	public GameObject spinner;
	public GameObject playerDetails;
	public UILabel gamertag;

	PlayerDetails _player;

	#region Unity Messages

	void Start()
	{
		ClearGamerTag();
	}

	#endregion

	/// <summary>
	/// Zero when the slot holds no player.
	/// </summary>
	public long playerId			{ get { return (_player == null) ? 0 : _player.PlayerId; } }

	#region Public methods

	public void ShowInviteButton()
	{
		if(inviteButton != null) inviteButton.SetActive( true );
		HideSpinner();
		HidePlayerDetails();
	}

	void HideInviteButton()
	{
		if(inviteButton != null) inviteButton.SetActive( false );
	}

	public void ShowSpinner()
	{
		if(spinner != null) spinner.SetActive( true );
		HideInviteButton();
		HidePlayerDetails();
	}

	void HideSpinner()
	{
		if(spinner != null) spinner.SetActive( false );
	}

	public void ShowPlayerDetails()
	{
		if(playerDetails != null) playerDetails.SetActive( true );
		HideInviteButton();
		HideSpinner();
	}

	void HidePlayerDetails()
	{
		if(playerDetails != null) playerDetails.SetActive( false );
	}

	/// <summary>
	/// A null player clears the slot instead.
	/// </summary>
	public void SetPlayer( PlayerDetails player )
	{
		if( player == null )
		{
			ClearPlayer();
			return;
		}
		_player = player;

		if(gamertag != null)
		{
			gamertag.text = _player.GamerTag;
		}

		// The true argument includes inactive children, so this finds the display while the
		// details object is hidden.
		CharacterInfoDisplay[] info_displays = playerDetails.GetComponentsInChildren<CharacterInfoDisplay>(true);
		if( info_displays.Length > 0 )
		{
			CharacterInfoDisplay character_info = info_displays[0];
			Rarity rarity = Rarity.R1;
			int level = 0;
			
			// Only the first entry of each player array is used.
			rarity = _player.MaxSkinRarities[0];
			
			CharacterState state = TaltaDor.Profile.CharacterState.Alloc( (CharacterId)_player.Squad[0] );
			state.Experience = _player.Experience[0];
			// Level comes from the experience; it is then capped by the rarity's MaxLevel, so
			// level 35 with MaxLevel 30 shows 30. A rarity missing from the data model leaves it
			// uncapped.
			level = state.Level;
			
			RarityEntry rarity_data;
			if( Singleton<SessionManager>.Instance.DataModel.Rarity.TryGetValue(_player.MaxSkinRarities[0], out rarity_data))
			{
				if (level > rarity_data.MaxLevel)
				{
					level = rarity_data.MaxLevel;
				}
			}
			character_info.SetMatchmakingCharacter( (CharacterSuitId)_player.ActiveSkinIds[0], rarity, level );
		}
	}

	public void ClearPlayer()
	{
		// An empty slot returns early, so the label is not reset again.
		if( _player == null ) return;
		_player = null;
		ClearGamerTag();
	}

	#endregion Public methods

	#region Private methods

	void ClearGamerTag()
	{
		if(gamertag != null)
		{
			gamertag.text = PerSceneSingleton<TranslateScene>.Instance.Get("party_invite_friends");
		}
	}

	#endregion Private methods
}
