/*
 * Fills a character card (names, 3D model, preview sprites, level, class, rarity, stat labels and
 * a class background) from a CharacterState. The state comes either from the player's profile or
 * is built from catalog data by FakeSuitState or SetMatchmakingCharacter. Each public setter first
 * forwards the same call to childDisplay, then sets the rarity and advertising flags, and finally
 * calls SetValues to read the skin and character from Model.Instance and update every assigned
 * widget. SetSharedDisplay must come before a SetValues call for that call to take over the other
 * display's model, because SetValues clears the link when it finishes.
 */
using System;
using System.Linq;
using TaltaDor.Common;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class CharacterInfoDisplay : MonoBehaviour
{
    public UILabel characterName;
    public UILabel skinName;
    public UILabel charAndSkinName;

    public PrefabProxy modelProxy;
    public UISpriteProxy previewProxy;
    public UISpriteProxy previewIconProxy;

    [Tooltip("Do not use for advertising")]
	public UILabel levelText;
	[Tooltip("Do not use for advertising, use statsLabels")]
	public UILabel levelMaxText;
    [Tooltip("Do not use for advertising")]
	public UIProgressBar levelProgress;

    public Transform section2d;
    public Transform section3d;
    public float sharedAnimTime = 1.0f;
    public float sharedAnimDelay;

    public bool uppercaseNames = true;

    public UISpriteProxy affinityIcon;
    public UISpriteProxy classIcon;
    public UILabel classLabel;

    [Tooltip("use statsLabels instead")]
	public UILabel staminaLabel;
	[Tooltip("use statsLabels instead")]
	public UILabel attackLabel;
	[Tooltip("use statsLabels instead")]
	public UILabel movementLabel;

	public RarityIcons suitRarityIcons;
	public RarityColor suitRarityLabel;

	[Serializable]
	public class StatEntry
	{
		public UILabel label;
		public DisplayedCharacterStat key;
		public DisplayedCharacterStat max = 0;
	}

	public StatEntry[] statsLabels;

	public UIWidget background;
	public CharacterClassLookup backgroundTemplate;
	private CharacterClass backgroundClass;

	[HideInInspector] public CharacterSuitId suitId;
	[HideInInspector] public CharacterState theChar;
	[HideInInspector] public Character charInfo;
	[HideInInspector] public CharacterSkin theSkin;

	public CharacterInfoDisplay childDisplay;
	private CharacterInfoDisplay sharedDisplay;

	/// <summary>
	/// These flags are not reset by SetSuit or SetSharedDisplay, so a value set by an earlier call
	/// carries over. Only SetCharacter clears useAdvertStats.
	/// </summary>
	private bool useCharacterRarity;
	private Rarity characterRarity;
	private bool useAdvertStats;

	public void SetCharacter(CharacterId characterId, Profile player)
	{
		CharacterState aChar;
		if (!player.Characters.TryGetValue(characterId.Value, out aChar))
		{
			Log.Error("Character Display was given bad character {0} for player {1}", characterId.Value, player.PlayerId);
			return;
		}
		SetCharacter(aChar);
	}

	public void SetCharacter(CharacterState aChar)
	{
		if (childDisplay != null)
		{
			childDisplay.SetCharacter(aChar);
		}

		// The profile character's own rarity replaces the skin's rarity in the rarity icons and
		// label.
		characterRarity = aChar.Rarity;
		useCharacterRarity = true;
		useAdvertStats = false;

		SetValues(aChar);
	}

	private void SetValues(CharacterState aChar)
	{
		// FakeSuitState returns null when a catalog lookup fails, so this also catches unknown
		// suits.
		if (aChar == null)
		{
			Log.Error("Character Display was given null character state");
			return;
		}

		suitId = (CharacterSuitId)aChar.ActiveSkinId;
		theChar = aChar;

		Model model = Model.Instance;
		// On an unknown skin the method returns here, after theChar has already been replaced, and
		// leaves every widget showing the previous character.
		if (!model.Skins.TryGetValue(suitId.Value, out theSkin))
		{
			Log.Error("Character Display was given bad skin ID {0}", suitId.Value);
			return;
		}

		charInfo = model.Characters[theSkin.CharacterId];

        // set model
        SetText(characterName, uppercaseNames ? charInfo.name.ToUpper() : charInfo.name);
        SetText(skinName, uppercaseNames ? theSkin.name.ToUpper() : theSkin.name);

        if(charAndSkinName != null)
        {
            // A label whose text has no placeholder is reset to "{0}", so the localization
            // parameter has somewhere to go.
            if(!charAndSkinName.text.HasFormatSpecifier())
            {
                charAndSkinName.text = "{0}";
            }

            charAndSkinName.SetLocalizationParameters(
                uppercaseNames ? charInfo.name.ToUpper() : charInfo.name,
                uppercaseNames ? theSkin.name.ToUpper() : theSkin.name);
        }

        if (modelProxy != null)
		{
			CharacterInterfaceLook.SwitchCharacterShaderToInterfaceLook(modelProxy.gameObject, theSkin);

			// transfer of model works by actual hierarchy transfer, so we cannot share
            //  between 2d and 3d sections, or by different characters

            if (sharedDisplay != null && sharedDisplay.modelProxy != null
                && sharedDisplay.suitId == suitId)
            {
                Log.Debug("Transferring from shared display {0}", sharedDisplay.gameObject.PathName());
                modelProxy.ChangeAsset(sharedDisplay.modelProxy);
                // After handing over its model, the shared display no longer refers to this
                // character or skin.
                sharedDisplay.theChar = null;
                sharedDisplay.theSkin = null;
            }
            else
            {
                modelProxy.ChangeAsset(theSkin.GameModelPath);
            }
		}

		// set stats
		SetText(levelText, theChar.Level.ToString());
		SetText(levelMaxText, theChar.MaxLevel.ToString());
		if (levelProgress != null)
		{
			levelProgress.value = theChar.LevelProgress;
		}

		if (affinityIcon != null)
			affinityIcon.ChangeAsset(charInfo.AffinityIcon);
		if (classIcon != null)
			classIcon.ChangeAsset(charInfo.ClassIcon);

		SetText(classLabel, charInfo.ClassName);

		// suit
		if (suitRarityIcons != null)
		{
			// Shows the override rarity when one is set, otherwise the skin's own rarity.
			suitRarityIcons.SetRarity(useCharacterRarity ? characterRarity : theSkin.Rarity);
		}
		if (suitRarityLabel != null)
		{
			suitRarityLabel.SetRarity(useCharacterRarity ? characterRarity : theSkin.Rarity);
		}

		if (previewProxy != null)
		{
			previewProxy.ChangeAsset(theSkin.PreviewSprite, theSkin.PreviewAtlas);
		}

		if (previewIconProxy != null)
		{
			previewIconProxy.ChangeAsset(theSkin.IconSprite, theSkin.IconAtlas);
		}

        TranslateScene scene = TranslateScene.Instance;
        SuitAdvertisingStats advertStats = null;
        // Advertising stats are used only when the flag is set and the catalog has an entry for
        // this suit. Otherwise advertStats stays null and every entry reads from theChar.
        if (useAdvertStats && model.SuitAdvertisingStats != null)
        {
            model.SuitAdvertisingStats.TryGetValue(suitId.Value, out advertStats);
        }

		if (statsLabels != null)
		{
			foreach (StatEntry entry in statsLabels)
			{
                if (entry.label == null)
                    continue;

				float stat = 0, max = 0;
                bool haveVal;

                if (advertStats != null)
                {
                    haveVal = advertStats.TryGetStat(entry.key, out stat);
                }
                else
                {
                    haveVal = theChar.TryGetStat(entry.key, out stat);
                }

				// Zero means no max stat. When one is set, both lookups must succeed for the line
				// to show.
				if (entry.max != 0)
				{
                    if (advertStats != null)
                    {
                        haveVal &= advertStats.TryGetStat(entry.max, out max);
                    }
                    else
                    {
                        haveVal &= theChar.TryGetStat(entry.max, out max);
                    }
				}

				// A stat that cannot be found hides its label instead of showing zero.
				if (!haveVal)
				{
					entry.label.gameObject.SetActive(false);
					continue;
				}
				entry.label.gameObject.SetActive(true);

                string format;
                // The format string is the translation stored under "stat_" plus the key name
                // passed through CamelCaseToUnderscore. Without that entry only the stat value is
                // shown, as "{0}".
                if (!scene.TryGet(string.Format("stat_{0}", entry.key.ToString().CamelCaseToUnderscore()), out format))
                {
                    format = "{0}";
                }

				SetText(entry.label, string.Format(format, stat, max));
			}
		}

		SetText(staminaLabel, theChar.Stamina.ToString("0"));
		SetText(attackLabel, theChar.Damage.ToString("0"));
		SetText(movementLabel, theChar.Speed.ToString("0"));

		// Labels may have just been shown or hidden, so every child table is laid out again.
		foreach (var t in GetComponentsInChildren<UITable>())
			t.Reposition();

		if (background != null && backgroundTemplate)
		{
			// The background is rebuilt only when it has no child yet or the character class
			// differs from the one cached in backgroundClass. Showing another character of the
			// same class keeps the existing instance.
			if (background.transform.childCount == 0 || backgroundClass != charInfo.CharacterClass)
			{
				backgroundClass = charInfo.CharacterClass;
				var parent = background.transform;
				parent.DestroyChildren();
				var newObject = parent.InstantiateAsChild(backgroundTemplate.TemplateFor(backgroundClass));
				var widget = newObject.GetComponent<UIWidget>();
				if (widget != null)
				{
					widget.SetAnchor(background.gameObject);
				}
			}
		}

		// The shared link is used at most once: the next SetValues loads its own model unless
		// SetSharedDisplay is called again.
		sharedDisplay = null;
	}

	public void SetRarityOverride(Rarity newRarity)
	{
		if (childDisplay != null)
		{
			childDisplay.SetRarityOverride(newRarity);
		}

		useCharacterRarity = true;
		characterRarity = newRarity;
	}

	public void SetSuit(CharacterSuitId suitId)
	{
		if (childDisplay != null)
		{
			childDisplay.SetSuit(suitId);
		}

		SetValues(FakeSuitState(suitId));
	}

    public void SetAdvertisingSuit(CharacterSuitId suitId)
    {
        if (childDisplay != null)
        {
            childDisplay.SetAdvertisingSuit(suitId);
        }

        useAdvertStats = true;

        SetValues(FakeSuitState(suitId));
    }

    private CharacterState FakeSuitState(CharacterSuitId suitId)
    {
        CharacterSkin skin;
        RarityEntry raritye;
        if (Model.Instance.Skins.TryGetValue(suitId.Value, out skin) &&
            Model.Instance.Rarity.TryGetValue(skin.Rarity, out raritye))
        {
            var fake = CharacterState.Alloc((CharacterId)skin.CharacterId);
            fake.ActiveSkinId = skin.SkinId;
            fake.MaxLevel = raritye.MaxLevel;
            return fake;
        }

        return null;
    }

	public void SetMatchmakingCharacter(CharacterSuitId suitId, Rarity rarity, int level = 0)
	{
		if (childDisplay != null)
		{
			childDisplay.SetMatchmakingCharacter(suitId, rarity);
		}

		CharacterSkin skin;
		RarityEntry raritye;
		if (Model.Instance.Skins.TryGetValue(suitId.Value, out skin) &&
			Model.Instance.Rarity.TryGetValue(rarity, out raritye))
		{
			var fake = CharacterState.Alloc((CharacterId)skin.CharacterId);
			fake.ActiveSkinId = skin.SkinId;
			fake.MaxLevel = raritye.MaxLevel;
			if (level > 0)
			{
				fake.MaxLevel = level;
			}

			useCharacterRarity = true;
			characterRarity = rarity;

			SetValues(fake);
		}
	}

	public void SetSharedDisplay(CharacterInfoDisplay other)
	{
		if (other == this)
			return;

		sharedDisplay = other;

		if (childDisplay != null)
		{
			childDisplay.SetSharedDisplay(other);
		}
	}

	void SetText(UILabel target, params object[] text)
	{
		if (target == null)
			return;

        if(!target.text.HasFormatSpecifier())
        {
            target.text = "{0}";
        }
		target.SetLocalizationParameters(text);
	}
}
