/*
 * Lets the player choose which of a character's skills fill each equip slot. OnReady places one
 * card per owned skill from a hidden template, fills the slots with the character's active skills
 * and then unused ones, and lets the player swap skills between cards and slots. OnSetProfile and
 * SetModel must both have run before OnReady builds anything. Skill upgrades go to the server, and
 * a loading popup stays up until OnChangedProfile has handled one profile change per pending
 * request. Saving, or disabling the object, sends the non-empty choices once through SendMessage
 * to target.functionName.
 */
#define ASSERT

using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using TaltaDor.Profile;
using TaltaDor.DataModel;

using ICSharpCode.SharpZipLib.Zip;

using DataModel=TaltaDor.DataModel;

public class ChooseSkillController : MonoBehaviour
{
    /// <summary>
    /// Input that names the character whose skills are being chosen.
    /// </summary>
    public class Model
    {
        public CharacterId target;
    }

    /// <summary>
    /// Sent to the receiver on save; choices holds the equipped skills in slot order, with empty
    /// slots removed.
    /// </summary>
    public class Result : Model
    {
        public List<SkillId> choices;
        public bool moveToNext;
    }

    /// <summary>
    /// Serializable so slots can be filled in the inspector; icon shows the equipped skill and
    /// selected is the highlight shown for the slot being edited.
    /// </summary>
    [Serializable]
    public class Slot
    {
        public UISpriteProxy icon;
        public GameObject selected;
    }

    public delegate void SkillEquippedDelegate (int slotIndex, SkillId skillId);

    private Profile player;
    private Model model;
    private DataModel.Model database;
    private CharacterState pCharacter;

    /// <summary>
    /// The capacity of 3 is only a starting size; OnReady fills this to at least slots.Length, one
    /// entry per slot, and empty strings mark unfilled slots.
    /// </summary>
    private List<SkillId> selected = new List<SkillId>(3);

    /// <summary>
    /// target and functionName name the object and method that receive the Result through
    /// SendMessage.
    /// </summary>
    public GameObject target;
    public string functionName;
    public GameObject template;

    public CamScrollerUtils scroller;
    public UITexture backFill;
    public UIWidget panelBounds;

    public Slot[] slots;

    /// <summary>
    /// Sorted array of the character's skills; card i shows list[i], and its ReferenceKey holds i
    /// so a click can be mapped back.
    /// </summary>
    private SkillId[] list;
    /// <summary>
    /// The slot that a skill chosen with OnChooseSkill will be placed into.
    /// </summary>
    private int slotIndex;
    public UILabel notEnoughSkills;
    public Vector3 notEnoughOffset = new Vector3(30f, 0f, 0f);

    /// <summary>
    /// Starts with an empty handler so invoking it with no subscribers cannot hit a null delegate.
    /// </summary>
    public event SkillEquippedDelegate SkillEquipped = (a, b) => {};

    /// <summary>
    /// Number of upgrade requests still waiting for a profile change; waitingPopup holds the handle
    /// returned by LoadingPopupManager.Block.
    /// </summary>
    private int waitingForServer;
    private int waitingPopup;

    private enum State
    {
        Owned,
        Trial,
        Locked,
    }

    private CharacterInfoDisplay cachedDisplay;

    /// <summary>
    /// The template stays hidden so only its clones show, and the hint label stays hidden until an
    /// empty slot is clicked.
    /// </summary>
    private void Awake()
    {
        template.SetActive(false);
        notEnoughSkills.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clearing list makes OnChangedProfile ignore changes until OnReady has rebuilt the cards.
    /// </summary>
    private void OnSetProfile(Profile player)
    {
        this.player = player;
        database = DataModel.Model.Instance;

        list = null;
    }

    public void SetModel(Model model)
    {
        this.model = model;
        list = null;
    }

    private void OnReady()
    {
        Log.Debug("ChooseSkillController.OnReady with player {0} and model {1}",
            player != null ? "valid" : "null",
            model  != null ? "valid" : "null");
        // Returns without building anything unless both the profile and the model are present.
        if (player == null)
        {
            return;
        }

        if (model == null)
        {
            return;
        }

        pCharacter = player.CharacterForId(model.target);

        var allSkills = pCharacter.Skills.ConvertAll(it => new SkillId { Value = it });

        var parent = template.transform.parent.gameObject;

        var count = allSkills.Count;
        // Makes count clones named item00, item01 and so on; FindTransform looks children up by
        // this same name format.
        template.CreateOrInstantiateAsTemplate(count, "item{0:00}");

        // The grid is repositioned first so the scroller syncs its bounds to the new card layout.
        var grid = parent.GetComponentInChildren<InstantGrid>();
        grid.Reposition();
        scroller.SyncBounds();

        // Sizes the backing fill around the scroll area; for example, with a panelBounds height of
        // 50 the padding is 100, the fill moves 20 left and 100 down from the scroller bounds, its
        // width is the panel width plus 40, and its height is the scroller height plus 200.
        if (backFill != null)
        {
            BridaFen.Assert.NotNull(panelBounds);
            const float kTopLayerInset = 20f;
            const float kBottomSpaceFill = 20f;
            var currentPadding = panelBounds.height * 2;
            backFill.transform.position = scroller.scrollerBounds.transform.position;
            backFill.transform.localPosition += new Vector3(-kTopLayerInset, -currentPadding, 0f);
            backFill.width = Mathf.CeilToInt(panelBounds.width + kTopLayerInset + kBottomSpaceFill);
            backFill.height = Mathf.CeilToInt(scroller.scrollerBounds.height + currentPadding + currentPadding);
        }

        list = allSkills.ToArray();

        // Active skills come first, in the order the character holds them.
        selected.Clear();
        foreach (var it in pCharacter.ActiveSkillIds)
        {
            selected.Add(it);
        }

        // Tops up the slots with skills not yet chosen, in the character's skill order since Sort
        // has not run yet; with 3 slots, active [A] and skills [A,B,C,D] the result is [A,B,C].
        // Array.Find yields a default SkillId when nothing is left, and its isValid ends the loop.
        while (selected.Count < slots.Length)
        {
            var first = Array.Find(list, it => !selected.Contains(it));
            if (!first.isValid)
            {
                break;
            }

            selected.Add(first);
        }

        // Remaining slots get an empty SkillId so selected can be indexed by any slot number.
        while (selected.Count < slots.Length)
        {
            selected.Add(string.Empty);
        }

        // Sorting happens after the selection is filled, so it reorders the cards but not the
        // slots.
        Sort();

        RefreshButtonIcons();

        for (var i = 0; i < slots.Length; ++i)
        {
            slots[i].selected.SetActive(false);
        }

        // Starts with slot 0; if that slot is empty the not-enough-skills hint is shown instead of
        // a highlight.
        OnChooseSlot (slots[0].icon.transform.parent.gameObject);
    }

    /// <summary>
    /// Runs only once OnReady has built the cards; each selected skill is replaced by the new
    /// profile's skill with the same feederId, or by an empty id when none exists, so the slots
    /// survive a skill's id changing.
    /// </summary>
    private void OnChangedProfile(Profile profile)
    {
        if (pCharacter == null)
        {
            return;
        }

        if (model == null)
        {
            return;
        }

        if (list == null)
        {
            return;
        }

        Log.Debug("ChooseSkillController.OnChangedProfile()");

        var newCharacterState = profile.CharacterForId(model.target);
        BridaFen.Assert.NotNull(newCharacterState, "How did we lose a character?");

        // Index-aligned with selected; entries are null for ids missing from the database, and
        // those slots are left untouched below.
        var wasList = selected.ConvertAll(it =>{
            Skill result;
            database.Skills.TryGetValue(it.Value, out result);
            return result;
        });

        var newList = newCharacterState.Skills.ConvertAll(it =>{
            Skill result;
            database.Skills.TryGetValue(it, out result);
            return result;
        });

        for (var i = 0; i < selected.Count; ++i)
        {
            if (wasList[i] == null)
            {
                continue;
            }

            var newSkill = newList.Find(it => it.feederId == wasList[i].feederId);
            selected[i] = newSkill == null ? string.Empty : newSkill.SkillId;
        }

        Log.Debug("Updated selected skills now {0}", string.Join(", ", selected.ConvertAll(it => it.ToString()).ToArray()));

        player = profile;
        pCharacter = newCharacterState;

        // The card list is rebuilt from the new character state, then re-sorted and the current
        // slot re-highlighted.
        var allSkills = pCharacter.Skills.ConvertAll(it => new SkillId { Value = it });
        list = allSkills.ToArray();

        Sort();

        RefreshButtonIcons();

        OnChooseSlot(slots[slotIndex].icon.transform.parent.gameObject);

        // Each handled profile change counts one pending upgrade off; after two upgrades the
        // counter goes 2, 1, 0, and only at 0 is the popup unblocked and both fields reset.
        if (waitingForServer > 0)
        {
            -- waitingForServer;
            if (waitingForServer <= 0)
            {
                LoadingPopupManager.Unblock(waitingPopup);
                BridaFen.Assert.True(waitingForServer == 0,
                    "unbalanced waitingForServer by " + waitingForServer);
                waitingForServer = 0;
                waitingPopup = 0;
            }
        }
    }

    /// <summary>
    /// Only the first pending request opens the blocking popup; later ones just raise the count.
    /// </summary>
    private void StartWaitingForServer()
    {
        if (waitingForServer == 0)
        {
            waitingPopup = LoadingPopupManager.Block();
        }

        ++ waitingForServer;
    }

    /// <summary>
    /// Despite its name, orders by DisplayOrder with the larger value first, so 5 sorts before 2;
    /// ids missing from the database compare as equal.
    /// </summary>
    private int SortByName (SkillId a, SkillId b)
    {
        Skill ta;
        if (!database.Skills.TryGetValue(a.Value, out ta))
        {
            return 0;
        }

        Skill tb;
        if (!database.Skills.TryGetValue(b.Value, out tb))
        {
            return 0;
        }

        return tb.DisplayOrder.CompareTo (ta.DisplayOrder);
    }

    /// <summary>
    /// Rewrites each card after sorting so the card at position i shows list[i] and its key holds
    /// "i".
    /// </summary>
    private void Sort()
    {
        BridaFen.Assert.NotNull(list, "available skill list should be valid by now");

        Array.Sort(list, SortByName);

        for (var i = 0; i < list.Length; ++i)
        {
            var child = FindTransform(i);

            var btn = child.GetComponentInChildren<ButtonController>();
            if (btn == null)
            {
                continue;
            }
            var key = btn.GetComponentInChildren<ReferenceKey>();

            var display = child.GetComponentInChildren<SkillInfoDisplay>();
            // Cards lacking a button, key or info display are skipped and keep their old content.
            if (display == null || key == null)
            {
                continue;
            }

            var cell = list[i];

            key.key = i.ToString();

            display.SetSkill(cell, player);

            // スキルアイコンのレアリティ装飾を指示。
            var rarityIcons = child.GetComponentInChildren<RarityIcons>();
            if (rarityIcons != null) {
              var skill = TaltaDor.DataModel.Model.Instance.Skills[cell.Value];
              rarityIcons.SetRarity (skill.rarity);
            }
        }
    }

    /// <summary>
    /// Slot i shows the icon of selected[i], or the no-skill icon when that slot is empty or its
    /// skill is not in the database.
    /// </summary>
    private void RefreshButtonIcons()
    {
        for (var i = 0; i < slots.Length; ++i)
        {
            Skill skill = null;
            if (i < selected.Count)
            {
                database.Skills.TryGetValue(selected[i].Value, out skill);
            }
            slots[i].icon.ChangeAsset(skill != null ? skill.IconSprite : Skill.NoSkillIconSprite);
        }
    }

    /// <summary>
    /// Returns Owned for every id.
    /// </summary>
    private State GetStateFor (SkillId id)
    {
        return State.Owned;
    }

    /// <summary>
    /// Returns null when no child with that name exists.
    /// </summary>
    private Transform FindTransform (int index)
    {
        var name = string.Format("item{0:00}", index);
        return template.transform.parent.FindChild(name);
    }

    /// <summary>
    /// The sender is the parent of a slot's icon; when the slot's skill is not in list, slotIndex
    /// is kept and the not-enough-skills hint is shown beside that slot.
    /// </summary>
    private void OnChooseSlot (GameObject sender)
    {
        var slotIndex = Array.FindIndex(slots, it => sender == it.icon.transform.parent.gameObject);

        Log.Debug ("User selected slot index {0}", slotIndex);

        var index = Array.FindIndex (list, it => it.Value == selected [slotIndex]);
        if (index < 0)
        {
            Log.Debug ("No skill in slot {0}", slotIndex);
            ShowNotEnoughSkills (sender);
            return;
        }

        this.slotIndex = slotIndex;

        HighlightSkillCardInfo (index);

        for (var i = 0; i < slots.Length; ++i)
        {
            slots[i].selected.SetActive(i == slotIndex);
        }
    }

    /// <summary>
    /// A skill already in another slot is swapped rather than duplicated: with [A,B,C], slotIndex 0
    /// and C picked, oldIndex is 2, slot 2 gets A and slot 0 gets C, giving [C,B,A].
    /// </summary>
    private void OnChooseSkill (GameObject sender)
    {
        var key = sender.GetComponent<ReferenceKey>();
        var newIndex = int.Parse(key.key);

        Log.Debug("User selected index {0}", newIndex);

        if (selected[slotIndex] == list[newIndex])
        {
            // もう既に選ばれている
            return;
        }

        var newId = list[newIndex];
        var oldIndex = selected.FindIndex(it => it == newId);
        if (oldIndex >= 0)
        {
            selected[oldIndex] = selected[slotIndex];

            {
                // アイコンを差し替え。
                Skill skill;
                if (database.Skills.TryGetValue(selected[oldIndex].Value, out skill))
                {
                    slots[oldIndex].icon.ChangeAsset(skill.IconSprite);
                }
            }
        }


        selected[slotIndex] = newId;

        HighlightSkillCardInfo(newIndex);

        {
            // アイコンを差し替え。
            Skill skill;
            if (database.Skills.TryGetValue(newId.Value, out skill))
            {
                slots[slotIndex].icon.ChangeAsset(skill.IconSprite);
            }
            else
            {
                Log.Error(@"Skill {0} cannot be found in database by ChooseSkillController.", newId.Value);
            }
        }

        // Fired only for the slot being edited, not for a slot changed by a swap.
        SkillEquipped(slotIndex, newId);
    }

    /// <summary>
    /// スキルの情報UIを点灯表示。
    /// </summary>
    private void HighlightSkillCardInfo(int cardIndex)
    {
        // An out-of-range index only logs a warning; otherwise every card toggles between its
        // selected and unselected frame.
        if(cardIndex < 0 || cardIndex >= list.Length)
        {
            Log.Warning("{0}: card index '{1}' is out of range",  GetType().Name, cardIndex);
            return;
        }
        for(int i = 0; i < list.Length; ++i)
        {
            Transform child = FindTransform(i);

            SkillInfoDisplay display = child.GetComponentInChildren<SkillInfoDisplay>();
            if(display != null)
            {
                if(display.selectedFrame != null)
                {
                    display.selectedFrame.SetActive(cardIndex == i);
                }

                if(display.unselectedFrame != null)
                {
                    display.unselectedFrame.SetActive(cardIndex != i);
                }
            }
            else
            {
                Log.Warning("{0}: {1} component not found at index '{2}'",  GetType().Name, typeof(SkillInfoDisplay).Name, cardIndex);
            }
        }
    }

    private void ShowNotEnoughSkills(GameObject sender)
    {
        notEnoughSkills.gameObject.SetActive(true);
        // The hint text is given how many skills the character owns.
        notEnoughSkills.SetLocalizationParameters(list.Length);
        notEnoughSkills.UpdateAnchors();

        // 診断の吹き出しを置く位置を算定。
        // 選択しようとしたスロットの右辺のすぐ右。
        var button = sender.GetComponent<UIWidget>();
        // For a 100-wide button with a centered pivot, the left pivot (0, 0.5) minus (0.5, 0.5) is
        // (-0.5, 0), which scaled by (-100, -height) gives (50, 0), the middle of the right edge
        // in the button's local space.
        var position = NGUIMath.GetPivotOffset(UIWidget.Pivot.Left) - button.pivotOffset;
        position.Scale(new Vector2(-button.width, -button.height));
        // The point is moved to world space and then into the label parent's space so
        // notEnoughOffset applies there.
        var final = button.transform.TransformPoint(position);
        final = notEnoughSkills.transform.parent.InverseTransformPoint(final);
        final += notEnoughOffset;

        // 吹き出しの右辺をpivotにする。
        position = NGUIMath.GetPivotOffset(UIWidget.Pivot.Right) - notEnoughSkills.pivotOffset;
        position.Scale(new Vector2(-notEnoughSkills.width, -notEnoughSkills.height));
        final += (Vector3)position;

        notEnoughSkills.transform.localPosition = final;
    }

    /// <summary>
    /// Checks the player's Iso-8 against the upgrade cost: with a cost of 50 and 30 held, the
    /// message asks for 20 more; otherwise a cancel/ok popup runs ConfirmUpgradeSkill on ok.
    /// Translated strings replace the English defaults when a TranslateScene instance exists.
    /// </summary>
    private void OnUpgradeSkill(GameObject sender)
    {
        Skill theSkill;
        var skillId = (SkillId)sender.GetComponentInChildren<ReferenceKey>().key;
        if(!database.Skills.TryGetValue(skillId.Value, out theSkill))
        {
            Log.Warning("{0} Skill not found: '{1}'", GetType().Name, skillId.Value);
            return;
        }

        var iso8Count = Singleton<SessionManager>.Instance.UserProfile.GetCurrency(DataModelConstants.Iso8);
        var upgradeCost = theSkill.costToUpgrade;

        Log.Debug("{0} Cost to upgrade from {1} to {2} is {3}/{4} iso-8",
        GetType().Name, theSkill.level, theSkill.level + 1, upgradeCost, iso8Count);

        if(iso8Count < upgradeCost)
        {
            var title = "Not Enough Iso-8";
            var message = string.Format("You need {0} more Iso-8 to upgrade {1}.", upgradeCost - iso8Count, theSkill.name);
            var okString = "Ok";

            if(TranslateScene.FindInstance() != null)
            {
                title = TranslateScene.Instance.Get("not_enough_iso8_error_title");
                message = string.Format(TranslateScene.Instance.Get("not_enough_iso8_error_message"),
                                        upgradeCost - iso8Count,
                                        theSkill.name);
                okString = TranslateScene.Instance.Get("not_enough_iso8_error_ok");
            }

            PopupManager.Show(
                Modals.One(title, message, okString, null)
            );
            return;
        }

        var upgradeTitle = "USE ISO-8?";
        var upgradeMessage = string.Format("Upgrade this skill for {0} ISO-8?\n You have {1} ISO-8 left.", upgradeCost, iso8Count);

        if(TranslateScene.FindInstance() != null)
        {
            upgradeTitle = TranslateScene.Instance.Get("confirm_skill_upgrade_title");
            upgradeMessage = string.Format(TranslateScene.Instance.Get("confirm_skill_upgrade_message"), upgradeCost, iso8Count);
        }
        PopupManager.Show(
                StandardPopupDataModel.CancelOk(
                    upgradeTitle, upgradeMessage,
                    () => ConfirmUpgradeSkill(theSkill))
            );
    }

    /// <summary>
    /// Sends the upgrade request by character id and feederId, records the cost for analytics as a
    /// manual upgrade, and counts one pending server response.
    /// </summary>
    private void ConfirmUpgradeSkill(Skill theSkill)
    {
        var request = new PurchaseCharacterSkillLevelRequest {
            CharacterId = theSkill.ValidCharacterId,
            SkillId = theSkill.feederId
        };

        Singleton<AnalyticsReporting>.Instance.SaveUpcomingSkillUpgradeInformation ("manual",
            theSkill.costToUpgrade);
        Singleton<SessionManager>.Instance.LobbyServerConnection
            .SendServerMessageAsync(request);

        StartWaitingForServer();
    }

    /// <summary>
    /// Saving on disable uses false for moveToNext.
    /// </summary>
    private void OnDisable ()
    {
        if (model == null)
        {
            // Ignore OnDisable being called at startup and how this can send
            // an empty selection when entering the chooseskill screen.
            return;
        }

        OnSave(false);
    }

    /// <summary>
    /// choices is the same list as selected, so RemoveAll also strips empty slots from selected.
    /// Clearing model and list makes later OnSave and OnDisable calls return early and stops
    /// OnChangedProfile from updating.
    /// </summary>
    private void OnSave (bool moveToNextScreen)
    {
        if (model == null)
        {
            // Clicking on save again.
            return;
        }

        Log.Debug<ChooseSkillController>("Saving skill choices");
        var result = new Result {
            target = model.target,
            choices = selected,
            moveToNext = moveToNextScreen
        };

        result.choices.RemoveAll(it => string.IsNullOrEmpty(it.Value));

        model = null;
        list = null;

        // With DontRequireReceiver, no error is raised when the target has no such method.
        if (target != null && !string.IsNullOrEmpty (functionName))
        {
            target.SendMessage (functionName, result, SendMessageOptions.DontRequireReceiver);
        }
    }
}
