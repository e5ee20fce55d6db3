/*
 * Keeps the player's XP item counts, keyed by item id, up to date from lobby server responses and
 * profile updates, and passes spend results on to listeners. Once startup has finished, it
 * registers handlers for two lobby message types and a profile callback, then asks the server for
 * the map. Both the server response and a profile change replace playerXpItemMap outright and
 * raise Updated. ApplyXpItem sends a spend request only when CanCharacterUseItem passes. The
 * outcome arrives later in HandleXpCharItemsSpendResult, which logs it and raises Spend.
 */
using System;
using System.Collections.Generic;
using TaltaDor.XpRewards;
using TaltaDor.DataModel;
using MessageType = TaltaDor.XpRewards.MessageType;

public class CharacterXpItemManager : Singleton<CharacterXpItemManager>
{
    public event CharacterXpItemsMapUpdated Updated;
    public event CharacterXpItemSpendResult Spend;

	/// <summary>
	/// Null until the first response or profile update arrives. Each update assigns a new
	/// dictionary, so listeners receive the replacement reference and nothing is merged.
	/// </summary>
	public Dictionary<string, int> playerXpItemMap { get; private set; }

    private void Start()
    {
        // Registration waits for startup to finish. The request is sent last, so the response
        // handler already exists when the reply comes in.
        Singleton<StartupManager>.Instance.Callback(() =>
        {
            Singleton<SessionManager>.Instance.lobbyResponseProcessor.AddHandler(XpRewardsConstants.moduleId, MessageType.XpCharItemsResponse, HandleXpCharItemsResponse);
            Singleton<SessionManager>.Instance.lobbyResponseProcessor.AddHandler(XpRewardsConstants.moduleId, MessageType.XpCharItemsSpendResult, HandleXpCharItemsSpendResult);
            Singleton<SessionManager>.Instance.AddProfileUpdatedProc(OnChangedProfile);
            UpdateXpItemMap();
        });
    }

    private void OnDestroy()
    {
        Singleton<SessionManager>.Instance.lobbyResponseProcessor.RemoveHandler(XpRewardsConstants.moduleId, MessageType.XpCharItemsResponse, HandleXpCharItemsResponse);
        Singleton<SessionManager>.Instance.lobbyResponseProcessor.RemoveHandler(XpRewardsConstants.moduleId, MessageType.XpCharItemsSpendResult, HandleXpCharItemsSpendResult);
        Singleton<SessionManager>.Instance.ProfileUpdated -= OnChangedProfile;
    }

    public void UpdateXpItemMap()
    {
        // The call does not wait for a reply. The map changes only when HandleXpCharItemsResponse
        // runs.
        Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync(new XpCharItemsRequest());
    }

    public void ApplyXpItem(string itemId, CharacterId characterId)
    {
        // When the check fails, nothing is sent and no Spend event is raised, so a caller waiting
        // on Spend hears nothing.
        if (CanCharacterUseItem(characterId))
        {
            Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync(new XpCharItemsSpend { CharacterId = characterId.Value, XpItemId = itemId });
        }
    }

    private void HandleXpCharItemsResponse(MessageRegistry.Message m)
    {
        var body = m.body as XpCharItemsResponse;
		playerXpItemMap = body.XpItems;

        if (this.Updated != null)
        {
            this.Updated(playerXpItemMap);
        }
    }

    private void OnChangedProfile(TaltaDor.Profile.Profile record)
	{
		playerXpItemMap = record.XpCharItems;

        if (this.Updated != null)
        {
            this.Updated(playerXpItemMap);
        }
	}

    /// <summary>
    /// Spend is raised for both outcomes, so subscribers must read Success themselves.
    /// </summary>
    private void HandleXpCharItemsSpendResult(MessageRegistry.Message m)
    {
        var body = m.body as XpCharItemsSpendResult;
        if (body.Success)
        {
            UnityEngine.Debug.LogWarningFormat("Xp item apply succesed: {0}", body.XpRewarded);
        }
        else
        {
            UnityEngine.Debug.LogWarningFormat("Xp item apply fail: {0}", body.Error);
        }

        if (this.Spend != null)
        {
            this.Spend(body);
        }
    }

    /// <summary>
    /// Returns true only when the profile owns the character, the character is below MaxLevel, and
    /// some item with a positive count shares the character's CharacterClass in the data model. For
    /// example, a character at Level 10 with MaxLevel 10 returns false before the map is even
    /// looked at.
    /// </summary>
    public bool CanCharacterUseItem(CharacterId characterId)
    {
        var model = Model.Instance.CharacterXpItems;
        var charModel = Model.Instance.Characters;

        TaltaDor.Profile.CharacterState playerChar;
        if (!Singleton<SessionManager>.Instance.UserProfile.Characters.TryGetValue(characterId.Value, out playerChar))
        {
            return false;
        }
        if (playerChar.Level >= playerChar.MaxLevel)
        {
            return false;
        }
        if (playerXpItemMap == null)
        {
            return false;
        }

        CharacterXpItem item;
        Character character;
        foreach (var pair in playerXpItemMap)
        {
            // An entry with a zero or negative count is skipped; a later entry may still match.
            if (pair.Value <= 0)
            {
                continue;
            }
            // Item ids missing from CharacterXpItems never match. A character missing from the
            // Characters model makes every entry fail.
            if (model.TryGetValue(pair.Key, out item) && charModel.TryGetValue(characterId.Value, out character)
                && item.CharacterClass.CompareTo(character.CharacterClass) == 0)
            {
                return true;
            }
        }
        return false;
    }

    public delegate void CharacterXpItemsMapUpdated(Dictionary<string, int> playerXpItemMap);
    public delegate void CharacterXpItemSpendResult(XpCharItemsSpendResult result);
}
