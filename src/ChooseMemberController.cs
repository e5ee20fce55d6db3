/*
 * Builds and runs a grid for choosing a squad member. After startup it collects the playable
 * character ids from the data model, sizes the grid to the scroller frame and creates padded
 * placeholder cells. OnReady waits for that list, then selects the squad member at model.target,
 * sorts the list by name and fills in the cells of owned characters. Cells are looked up by the
 * name "itemNN", where NN is the index into the sorted list. Clicking a cell updates the selection
 * and the info and XP displays. Disabling the component sends a Result to target through
 * SendMessage with functionName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class ChooseMemberController : MonoBehaviour
{
	public class Model
	{
		/// <summary>
		/// Index into the player's Squad that this choice is for.
		/// </summary>
		public int target;
		public CharacterInfoDisplay sharedDisplay;
	}

	public class Result : Model
	{
		public CharacterId choice;
		/// <summary>
		/// Set to false when the save comes from OnDisable.
		/// </summary>
		public bool moveToNext;
	}

	private Profile player;
	private Model model;
	private TaltaDor.DataModel.Model database;

	public GameObject target;
	public string functionName;

	public GameObject template;
	private UISprite templateSprite;

	public CamScroller scroller;
	public Transform highlight;
	public Transform sampleHighlight;
	public UIWidget frameOfScroller;
	/// <summary>
	/// Number of extra full rows of empty cells added below the characters.
	/// </summary>
	public int fillSpaces = 2;

	public CharacterInfoDisplay charInfo;
    public CharacterXpItemDisplay charXpItem;

	/// <summary>
	/// Stays null until OnPrepare has finished building the grid. OnReady polls it to know when to
	/// continue.
	/// </summary>
	private CharacterId[] list;
	private CharacterId selected;

	public bool forceToGridMaxPerLine;
	public Color lockedCharShade = Color.gray;

	private void Awake()
	{
		templateSprite = template.GetComponentInChildren<UISprite>();
		template.SetActive(false);
		Singleton<StartupManager>.Instance.Callback(() =>
		{
			StartCoroutine(OnPrepare());
		});
	}

	private IEnumerator OnPrepare()
	{
		database = TaltaDor.DataModel.Model.Instance;
		list = null;

		var characterList = new List<CharacterId>();
		foreach (var charEntry in database.Characters)
		{
            if (charEntry.Value.CharacterType == CharacterType.Playable)
            {
                characterList.Add((CharacterId)charEntry.Key);
            }
		}

		while (!scroller.validSize)
		{
			yield return 0;
		}

		var theGrid = template.transform.parent.gameObject;
		var listing = theGrid.GetComponentInChildren<InstantGrid>();
		// The frame gets one extra cell width minus the template width, so the last cell's spacing
		// does not cost a column. For example, a frame of 500, a cell of 110 and a template of 100
		// give 510 / 110, which floors to 4 per line.
		var tweakedWidth = frameOfScroller.width + listing.cellWidth - template.GetComponent<UIWidget>().width;

		if (!forceToGridMaxPerLine)
		{
			listing.maxPerLine = Mathf.FloorToInt(tweakedWidth / listing.cellWidth);
		}
		// Takes the whole rows that fit in the frame, minus one row. For example, a height of 450
		// with cells of 100 gives floor(4.5) * 100 - 100 = 300.
		scroller.pageAt = Mathf.Floor(frameOfScroller.height / listing.cellHeight) * listing.cellHeight - listing.cellHeight;
		Log.Debug("Calculated {0} per row with cam size {1} tweaked to {2} and cell width {3}", listing.maxPerLine, scroller.camSize, tweakedWidth, listing.cellWidth);

		// Drops the anchor so the explicit width and height set below are kept.
		frameOfScroller.SetAnchor((Transform)null);
		frameOfScroller.width = Mathf.RoundToInt(listing.maxPerLine * listing.cellWidth);
		frameOfScroller.height = Mathf.RoundToInt(scroller.pageAt);

		// Reports the resize and waits a frame before creating cells.
		UICamera.onScreenResize.Invoke();
		yield return 0;

		// Rounds the count up to full rows, then adds fillSpaces rows. For example, 10 characters
		// at 4 per line: 10 % 4 = 2, padding 4 - 2 = 2, total 2 + (4*2 + 10) = 20.
		var total = characterList.Count;
		total = total % listing.maxPerLine;
		total = total > 0 ? listing.maxPerLine - total : 0;
		total = total + (listing.maxPerLine * fillSpaces + characterList.Count);

		for (var i = 0; i < total; i++)
		{
			var item = theGrid.InstantiateAsChild(template);
			// This name format must match FindTransform's.
			item.name = string.Format("item{0:00}", i);
			item.SetActive(true);
		}
		listing.Reposition();

		// The sample highlight goes to the first cell and a copy to the last, before SyncBounds
		// runs.
		sampleHighlight.localPosition = listing.LocalPositionOf(0);
		var withExtra = sampleHighlight.parent.InstantiateAsChild(sampleHighlight);
		withExtra.localPosition = listing.LocalPositionOf(total - 1);
		scroller.SyncBounds();
		// Assigned last, so OnReady continues only once the grid is complete.
		list = characterList.ToArray();
	}

	private void OnSetProfile(Profile record)
	{
		player = record;
	}

	private void OnChangedProfile(Profile record)
	{
		player = record;
	}

	public void SetModel(Model model)
	{
		this.model = model;
		charInfo.SetSharedDisplay(model.sharedDisplay);
	}

	/// <summary>
	/// Needs player and model to be set, since it reads player.Squad[model.target].
	/// </summary>
	private IEnumerator OnReady()
	{
		while (list == null)
		{
			yield return 0;
		}

		selected = (CharacterId)player.Squad[model.target];
		Sort();
		charInfo.SetCharacter(selected, player);
		scroller.SetPage(0);
		charXpItem.SetCharacter(selected);
	}

	/// <summary>
	/// A character with no record compares as equal to anything.
	/// </summary>
	private int SortByCharName(CharacterId a, CharacterId b)
	{
		Character arec;
		if (!database.Characters.TryGetValue(a.Value, out arec))
		{
			return 0;
		}

		Character brec;
		if (!database.Characters.TryGetValue(b.Value, out brec))
		{
			return 0;
		}

		return string.Compare(arec.name, brec.name);
	}

	/// <summary>
	/// Cell i matches list[i] only after this sort. That is why the grid is reset and refilled
	/// right after it. If the selected character is not in the list, the highlight falls back to
	/// cell 0.
	/// </summary>
	private void Sort()
	{
		Array.Sort(list, SortByCharName);
		InitializeGrid();
		InitializeCharacterUnlocks();

		var found = Array.FindIndex(list, it => it == selected);
		if (found < 0)
		{
			found = 0;
		}

		highlight.position = FindTransform(found).position;
		Log.Debug("Selected {0}, index {1}, at {2}", selected, found, highlight.position);
	}

	/// <summary>
	/// Every cell with a sprite proxy loses its collider, and an empty sprite takes the template's
	/// sprite. Padding cells and unowned characters therefore stay unclickable placeholders unless
	/// InitializeCharacterUnlocks enables them.
	/// </summary>
	private void InitializeGrid()
	{
		var numItems = template.transform.parent.childCount;
		for (var i = 0; i < numItems; i++)
		{
			var found = FindTransform(i);
			if (found == null)
			{
				continue;
			}

			var proxy = found.GetComponentInChildren<UISpriteProxy>();
			if (proxy == null)
			{
				continue;
			}

			var collider = found.GetComponentInChildren<Collider>();
			if (collider != null)
			{
				collider.enabled = false;
			}

			var sprite = proxy.GetComponent<UISprite>();
			if (sprite.atlas == null)
			{
				sprite.atlas = templateSprite.atlas;
				sprite.spriteName = templateSprite.spriteName;
			}
		}		
	}

	/// <summary>
	/// Only characters present in the player's profile get an enabled collider, an index key and an
	/// icon from their active skin. Hitting a missing RarityIcons returns at once and leaves the
	/// remaining cells unset.
	/// </summary>
	private void InitializeCharacterUnlocks()
	{
		for (var i = 0; i < list.Length; i++)
		{
			var characterId = list[i];
			CharacterState state;
			if (!player.Characters.TryGetValue(characterId.Value, out state))
			{
				continue;
			}

			var found = FindTransform(i);
			var key = found.GetComponentInChildren<ReferenceKey>();
			var proxy = found.GetComponentInChildren<UISpriteProxy>();
			var xpdisplay = found.GetComponentInChildren<CharacterXpItemDisplay>();
			if (key == null || proxy == null)
			{
				continue;
			}

			var collider = found.GetComponentInChildren<Collider>();
			if (collider != null)
			{
				collider.enabled = true;
			}

			// OnChooseMember parses this index to get back list[i].
			key.key = i.ToString();
			
			var suitId = (CharacterSuitId)state.ActiveSkinId;
			var skinInfo = database.Skins[suitId.Value];
			Log.Debug("{0} suit={1}, skin={2}, icon={3}, atlas={4}", GetType().Name, suitId.Value, skinInfo.CharacterId, skinInfo.IconSprite, skinInfo.IconAtlas);
			proxy.ChangeAsset(skinInfo.IconSprite, (AssetId)skinInfo.IconAtlas);

			var rarityIcons = found.GetComponentInChildren<RarityIcons>();
			if (rarityIcons == null)
			{
				Log.Error("{0} found no {1} for {2}", name, typeof(RarityIcons).Name, found.name);
				return;
			}
			rarityIcons.SetRarity(player.GetRarityForCharacter((CharacterId)skinInfo.CharacterId));
			xpdisplay.SetCharacter((CharacterId)state.CharacterId);
		}
	}

	private Transform FindTransform(int index)
	{
		var path = string.Format("item{0:00}", index);
		return template.transform.parent.FindChild(path);
	}

	/// <summary>
	/// A character the profile does not own gets a "locked" popup, and the previous selection
	/// stays.
	/// </summary>
	private void OnChooseMember(GameObject sender)
	{
		var refer = sender.GetComponent<ReferenceKey>();
		var index = int.Parse(refer.key);

		Log.Debug("User selected index {0}", index);

		var choice = list[index];
		if (!player.Characters.ContainsKey(choice.Value))
		{
			PopupManager.Show(Modals.One(
				database.Characters[choice.Value].name,
				PerSceneSingleton<TranslateScene>.Instance.Get("hero_locked"),
				"default_ok_label",
				null));
			return;
		}

		selected = choice;
		charInfo.SetCharacter(selected, player);
		highlight.position = FindTransform(index).position;
        charXpItem.SetCharacter(selected);
	}

    private void OnEnable()
    {
        // Subscribes only while enabled, so the info panel refreshes after an XP item is spent.
        Singleton<CharacterXpItemManager>.Instance.Spend += HandleCharacterXpItemApply;
    }

    private void OnDisable()
    {
        Singleton<CharacterXpItemManager>.Instance.Spend -= HandleCharacterXpItemApply;

        if (this.model == null)
            return;

        // Leaving the screen saves the current choice without asking to move on.
        OnSave(false);
    }

    private void OnSave(bool moveToNextScreen)
    {
        if (this.model == null)
            return;

        Log.Debug<ChooseMemberController>("Saving member choice");

        // Clearing model means the result is sent once. Later calls to OnSave or OnDisable do
        // nothing until SetModel is called again.
        var result = new Result { target = model.target, choice = selected, sharedDisplay = charInfo, moveToNext = moveToNextScreen };
		model = null;
		if (target != null && string.IsNullOrEmpty(functionName) == false)
		{
			target.SendMessage(functionName, result, SendMessageOptions.DontRequireReceiver);
		}
    }

    public void OnXpItem(GameObject obj)
    {
        string section = "xp_item_popup";
        var strOkLabel = PerSceneSingleton<TranslateScene>.Instance.Get("default_cancel_label");
        var strLeftLabel = PerSceneSingleton<TranslateScene>.Instance.Get(section + "_left_label");
        var strTitle = PerSceneSingleton<TranslateScene>.Instance.Get(section + "_title");
        string strBottomText = " ";

        // The popup shows the icon of the item currently in charXpItem, with a cancel button and a
        // left button.
        ImagePopupController.Model popupModel = ImagePopupController.Full(strTitle, strBottomText, strOkLabel, null, strLeftLabel, null,charXpItem.curItem.IconSprite);
        popupModel.scene = SceneRegistry.Scene.XpItemPopupScene;
        // Points the popup's own XP display at the character selected at the moment the popup is
        // set up.
        popupModel.extraSetup += delegate (StandardPopupController parent, StandardPopupDataModel theModel)
        {
            CharacterXpItemDisplay xpItemDisplay = parent.FindComponent<CharacterXpItemDisplay>();
            if (xpItemDisplay != null)
            {
                xpItemDisplay.SetCharacter(selected);
            }
        };

        PopupManager.Show(popupModel);
    }

    /// <summary>
    /// Refreshes the info panel whether or not the spend succeeded.
    /// </summary>
    private void HandleCharacterXpItemApply(TaltaDor.XpRewards.XpCharItemsSpendResult r)
    {
        Profile record = player;
        if (record == null)
        {
            return;
        }
        charInfo.SetCharacter(selected, record);
    }
}
