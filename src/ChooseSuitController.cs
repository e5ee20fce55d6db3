/*
 * Lets the player pick a suit for one character on a paged scroller. OnReady builds one copy of
 * the character state per owned skin, each with that skin active, places a card for each from a
 * hidden template, sorts them by skin name and scrolls to the active suit. Each page change
 * through OnScrollerMoved updates suitInfo and selected, fires SuitChanged and caches that page's
 * display. OnChangedProfile and SetModel must both have run before OnReady builds anything.
 * Saving, or disabling the object, sends the chosen suit and cached display once through
 * SendMessage to target.functionName.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using TaltaDor.Profile;
using TaltaDor.DataModel;

using DataModel=TaltaDor.DataModel;

public class ChooseSuitController : MonoBehaviour
{
    public class Model
    {
        public CharacterId target;
        public CharacterInfoDisplay sharedDisplay;
    }

    public class Result : Model
    {
        public CharacterSuitId choice;
        public bool moveToNext;
    }

    public delegate void SuitChangedDelegate (ChooseSuitController sender, CharacterSuitId suitId);

    private Profile player;
    private Model model;
    private DataModel.Model database;
    private CharacterSuitId selected;
    private Character dbCharacter;
    private CharacterState pCharacter;
    /// <summary>
    /// The page last handled; -1 makes the next scroller update apply even if the page is
    /// unchanged.
    /// </summary>
    private int lastIndex = -1;

    public GameObject target;
    public string functionName;
    public MoveScroller mover;
    public GameObject template;
    /// <summary>
    /// Extra cards beyond the owned skins; they get no display and no page.
    /// </summary>
    public int fillSpaces;

    public CharacterInfoDisplay suitInfo;

    public event SuitChangedDelegate SuitChanged = (a, b) => {};

    private CharacterState[] list;

    private enum State
    {
        Owned,
        Trial,
        Locked,
    }

    private CharacterInfoDisplay cachedDisplay;

    private void Awake ()
    {
        template.SetActive (false);
        // Subscribed here and removed in OnDestroy.
        mover.valueChanged +=  OnScrollerMoved;
    }

    private void OnDestroy ()
    {
        mover.valueChanged -= OnScrollerMoved;
    }

    private void OnChangedProfile (Profile record)
    {
        player = record;
        database = DataModel.Model.Instance;
    }

    public void SetModel (Model model)
    {
        this.model = model;
        list = null;
    }

    private void OnReady ()
    {
        if (player == null)
        {
            return;
        }

        if (model == null)
        {
            return;
        }


        var characterId = model.target;

        {
            // Stops quietly for a character missing from the database and logs an error for one
            // the player does not own.
            if (!database.Characters.TryGetValue(characterId.Value, out dbCharacter))
            {
                return;
            }

            if (!player.Characters.TryGetValue(characterId.Value, out pCharacter))
            {
                Log.Error("Attempting to show suit selection for locked character: " + characterId.Value);
                return;
            }
        }

        var list = new List<CharacterState>();
        // Each copy shares the same Skins list and differs only in ActiveSkinId.
        foreach (var it in pCharacter.Skins)
        {
            var cstate = CharacterState.Alloc(characterId);
            cstate.Skins = pCharacter.Skins;
            cstate.ActiveSkinId = it;

            list.Add(cstate);
        }

        selected = pCharacter.ActiveSkinId;
        Log.Debug("Starting with suit {0}", selected.Value);

        var count = list.Count;
        // With 3 skins and fillSpaces 2 this makes item00 to item04, but Sort only fills the first
        // 3.
        count += fillSpaces;
        template.CreateOrInstantiateAsTemplate(count, "item{0:00}");
        var grid = NGUITools.FindInParents<UIGrid>(template.gameObject);
        if (grid != null)
        {
            grid.Reposition();
        }

        this.list = list.ToArray();

        Sort();
    }

    /// <summary>
    /// Orders by skin name ascending; skins missing from the database compare as equal.
    /// </summary>
    private int SortByName (CharacterState a, CharacterState b)
    {
        CharacterSkin ta;
        if (!database.Skins.TryGetValue(a.ActiveSkinId, out ta))
        {
            return 0;
        }

        CharacterSkin tb;
        if (!database.Skins.TryGetValue(b.ActiveSkinId, out tb))
        {
            return 0;
        }

        return string.Compare(ta.name, tb.name);
    }

    private void Sort()
    {
        Array.Sort(list, SortByName);

        for (var i = 0; i < list.Length; ++i)
        {
            var child = FindTransform(i);

            var display = child.FindComponent<CharacterInfoDisplay>();

            if (display == null)
            {
                continue;
            }

            var cell = list[i];

            display.SetSharedDisplay(model.sharedDisplay);
            display.SetRarityOverride(cell.Rarity);
            display.SetSuit(cell.ActiveSkinId);
        }

        // Falls back to the first page when the current suit is not among the cards.
        var position = Array.FindIndex(list, it => it.ActiveSkinId == selected.Value);
        BridaFen.Assert.True(position >= 0, "Can't find suit " + selected.Value + " in character " + model.target.Value);

        if (position < 0)
        {
            position = 0;
        }

        // Page i sits at -pageAt times i; with pageAt 100 and 4 suits minValue is -300, and a
        // selected suit at index 2 sets value to -200.
        mover.minValue = -mover.pageAt * (list.Length - 1);
        mover.value = -mover.pageAt * position;

        lastIndex = -1;
        OnScrollerMoved(mover);
    }

    private State GetStateFor (CharacterSuitId id)
    {
        return State.Owned;
    }

    private void OnScrollerMoved(BaseScroller scroller)
    {
        if (list == null)
        {
            return;
        }

        // Rounds to the nearest page: value -190 with pageAt 100 gives 1.9, so page 2. Pages
        // outside list are ignored.
        var index = Mathf.RoundToInt(-scroller.value / scroller.pageAt);
        if (index == lastIndex)
        {
            return;
        }

        if (index < 0 || index >= list.Length)
        {
            return;
        }

        lastIndex = index;

        var it = list[index];
        Log.Debug("OnSwitchedScroll({0} {1})", index, it.ActiveSkinId);
        suitInfo.SetRarityOverride(it.Rarity);
        suitInfo.SetSuit(it.ActiveSkinId);
        selected = it.ActiveSkinId;

        SuitChanged(this, selected);

        var child = FindTransform(index);
        cachedDisplay = child.FindComponent<CharacterInfoDisplay>();
    }

    private Transform FindTransform(int index)
    {
        var name = string.Format("item{0:00}", index);
        return template.transform.parent.FindChild(name);
    }

    private void OnDisable ()
    {
        if (model == null)
        {
            // Ignore OnDisable being called at startup and how this can send
            // an empty selection when entering the suit selection screen.
            return;
        }

        OnSave(false);
    }

    /// <summary>
    /// Clearing model makes a second call return early; sharedDisplay is the display of the last
    /// page shown.
    /// </summary>
    private void OnSave (bool moveToNextScreen)
    {
        if (model == null)
        {
            // Clicking on save again.
            return;
        }

        Log.Debug<ChooseSuitController>("Saving suit choice {0}", selected.Value);
        var result = new Result {
            target = model.target,
            sharedDisplay = cachedDisplay,
            choice = selected,
            moveToNext = moveToNextScreen
        };
        model = null;
        if (target != null && !string.IsNullOrEmpty (functionName))
        {
            target.SendMessage (functionName, result, SendMessageOptions.DontRequireReceiver);
        }
    }
}
