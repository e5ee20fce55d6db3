/*
 * Shows one reward entry: an event-points label, a claimed marker, currency title, description and
 * icon, and suit previews with stats and a skill. The getters return the scene references and log
 * a warning when one is unassigned; GetCharStats returns null without a warning. SetReward picks
 * the currency icon by reward type, falling back to a default icon. SetSuit looks up a skin and
 * sends it to the preview, icon, advertising-suit, character-stats and skill displays, skipping
 * any that are unassigned.
 */
using UnityEngine;
using TaltaDor.Profile;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using LCD.Bank;

public class RewardsEntry : MonoBehaviour
{
	public                  UILabel              eventPoints;

    public                  UISprite             claimedReward;

	public                  UILabel              currencyTitle;
	
	public                  UILabel              currencyDesc;
	
	public                  UISpriteProxy        currencyIcon;
	
	public                  UISpriteProxy        suitPreview;

    public                  UISpriteProxy        suitIconPreview;

    public                  CharacterInfoDisplay charDisplayForSuit;

    public                  SkillInfoDisplay     skillDisplay;
    
    public                  CharacterInfoDisplay charStats;

	public UILabel GetEventPoints()
	{
		if (null != eventPoints)
		{
			return eventPoints;
		}

		Log.Warning("eventPoints object not set in GalleryScene");
		return null;
	}

    public UISprite GetClaimedReward()
    {
        if (null != claimedReward)
        {
            return claimedReward;
        }

        Log.Warning("claimedReward object not set in GalleryScene");
        return null;
    }

	public UILabel GetCurrencyTitle()
	{
		if (null != currencyTitle)
		{
			return currencyTitle;
		}

        Log.Warning("currencyTitle object not set in GalleryScene");
        return null;
	}

	public UILabel GetCurrencyDesc()
	{
		if (null != currencyDesc)
		{
			return currencyDesc;
		}
		
        Log.Warning("currencyDesc object not set in GalleryScene");
        return null;
	}

    /// <summary>
    /// Returns without changes if the translator or the data model is missing. Reward types without
    /// a case here leave the icon unchanged.
    /// </summary>
    public void SetReward(string rewardId, RewardType type)
    {
        TranslateScene translator = PerSceneSingleton<TranslateScene>.Instance;
        if (translator == null)
            return;

        TaltaDor.DataModel.Model        model = TaltaDor.DataModel.Model.Instance;
        if (model == null)
            return;

        switch (type)
        {
            case RewardType.Currency:
                Currency c;
                if (model.Currencies.TryGetValue(rewardId, out c))
                    currencyIcon.ChangeAsset(c.Icon);
                else
                    currencyIcon.ChangeAsset(Currency.DefaultIcon);
                break;
            case RewardType.CurrencyItem:
                CurrencyItem i;
                if (model.CurrencyItems.TryGetValue(rewardId, out i))
                    currencyIcon.ChangeAsset(i.Icon);
                else
                    currencyIcon.ChangeAsset(CurrencyItem.DefaultIcon);
                break;
            case RewardType.XpCharacterItem:
                CharacterXpItem xpItem;
                if (model.CharacterXpItems.TryGetValue(rewardId, out xpItem))
                    currencyIcon.ChangeAsset(xpItem.IconSprite);
                else
                    currencyIcon.ChangeAsset(CurrencyItem.DefaultIcon);
                break;
        }
    }

    public UISpriteProxy GetSuitPreview()
    {
        if (null != suitPreview)
        {
            return suitPreview;
        }

        Log.Warning("suitPreview object not set : GetSuitPreview");
        return null;
    }

    public UISpriteProxy GetSuitIconPreview()
    {
        if (null != suitIconPreview)
        {
            return suitIconPreview;
        }

        Log.Warning("suitIconPreview object not set : GetSuitPreview");
        return null;
    }

    public CharacterInfoDisplay GetCharDisplayForSuit()
    {
        if (null != charDisplayForSuit)
        {
            return charDisplayForSuit;
        }

        Log.Warning("suitPreview object not set : GetCharDisplayForSuit");
        return null;
    }

    public CharacterInfoDisplay GetCharStats()
    {
        if (null != charStats)
        {
            return charStats;
        }

        return null;
    }

    public SkillInfoDisplay GetSkillDisplay()
    {
        if (null != skillDisplay)
        {
            return skillDisplay;
        }

        Log.Warning("suitPreview object not set : GetSkillDisplay");
        return null;
    }

    public void SetSuit(TaltaDor.Profile.Profile player, CharacterSuitId suitId)
    {
        TaltaDor.DataModel.Model        model = TaltaDor.DataModel.Model.Instance;
        if (model == null)
            return;

        CharacterSkin cSkin;
        // An unknown suit id returns before any display is touched.
        if (!model.Skins.TryGetValue(suitId.Value, out cSkin))
        {
            return;
        }

        UISpriteProxy preview = GetSuitPreview();
        if (null != preview)
        {
            preview.ChangeAsset(cSkin.Preview);
        }
         
        UISpriteProxy icon = GetSuitIconPreview();
        if (null != icon)
        {
            icon.ChangeAsset(cSkin.IconSprite, cSkin.IconAtlas);
        }

        CharacterInfoDisplay infoDisplayForSuit = GetCharDisplayForSuit ();
        if (infoDisplayForSuit != null)
        {
            infoDisplayForSuit.SetAdvertisingSuit(suitId);
        }

        CharacterInfoDisplay charInfo = GetCharStats ();
        if (charInfo != null)
        {
            charInfo.SetCharacter((CharacterId)cSkin.CharacterId, player);
        }

        // The first skill id is read before the skill display is checked, so the skin needs at
        // least one skill id even when no skill display is assigned.
        string firstSkillId = cSkin.SkillIds[0];
        SkillInfoDisplay skillInfo = GetSkillDisplay ();
        if(skillInfo != null)
            skillInfo.SetSkill ((SkillId) firstSkillId, player);

    }
}
