/*
 * Shows how many of a character's class XP items are left, along with the level bar and label, and
 * spends one item per level-up press. SetCharacter finds the item, reads its count and subscribes
 * once each to the manager's Updated and Spend events, which OnDestroy removes. OnLevelupButton
 * lowers the count at once, sends ApplyXpItem, counts the pending request and animates the bar.
 * OnXpItemSpendResult settles that request and, on failure, restores the count and reloads XP from
 * the profile.
 */
using TaltaDor.Common;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaltaDor.XpRewards;

public class CharacterXpItemDisplay : MonoBehaviour
{
    public GameObject xpAvailableDisplay;
    public UISpriteProxy xpItemIconOn;  //colorized
    public UISpriteProxy xpItemIconOff; //grey
    public UILabel itemLeftLabel;
    public UILabel levelLabel;          //Lvl {0}/{1}
    private string levelText = "LVL {0}/{1}";
    public UIProgressBar xpBar;

    private CharacterId curcharacterId;
    private string itemId;
    private int curXp;
    private int itemLeft;
    private int curLevel;
    private int maxLevel;

    private bool handleUpdateEvent;
    private bool handleSpendEvent;

    /// <summary>
    /// Number of spend requests sent but not yet answered; while it is non-zero, manager updates do
    /// not overwrite itemLeft.
    /// </summary>
    private int applyItemRequest = 0;

    public CharacterXpItem curItem { get; private set; }
    private bool animationDone = true;

    void Start()
    {
    }

    public void SetCharacter(CharacterId characterId)
    {
        // GetXpItemForCharacterId returns null when no item matches the character's class.
        curItem = GetXpItemForCharacterId(characterId);
        curcharacterId = characterId;
        // With no matching item the count is zero and no events are subscribed, so only
        // availability and the level display are refreshed.
        if (curItem == null)
        {
            itemLeft = 0;
            if (xpBar != null && levelLabel != null)
                SetXpAndLevel(curcharacterId);
            OnXpItemMapUpdate();
            return;
        }
        itemId = curItem.XpItemId;
        if (CharacterXpItemManager.Instance.playerXpItemMap != null)
            CharacterXpItemManager.Instance.playerXpItemMap.TryGetValue(curItem.XpItemId, out itemLeft);

        if (xpItemIconOn != null)
            xpItemIconOn.ChangeAsset(curItem.IconSprite);
        if (xpItemIconOff != null)
            xpItemIconOff.ChangeAsset(curItem.IconSpriteGrey);

        if (itemLeftLabel != null)
            itemLeftLabel.text = itemLeft.ToString();

        if (xpBar != null && levelLabel != null)
            SetXpAndLevel(curcharacterId);

        OnXpItemMapUpdate();

        if (!handleUpdateEvent)
        {
            CharacterXpItemManager.Instance.Updated += OnXpItemMapUpdate;
            handleUpdateEvent = true;
        }

        if (!handleSpendEvent)
        {
            CharacterXpItemManager.Instance.Spend += OnXpItemSpendResult;
            handleSpendEvent = true;
        }
    }

    void OnDestroy()
    {
        if (handleUpdateEvent)
        {
            CharacterXpItemManager.Instance.Updated -= OnXpItemMapUpdate;
        }
        if (handleSpendEvent)
        {
            CharacterXpItemManager.Instance.Spend -= OnXpItemSpendResult;
        }
    }

    private void SetXpAndLevel(CharacterId characterId)
    {
        CharacterState state;
        // Leaves XP, level and max level unchanged when the profile has no such character.
        if (Singleton<SessionManager>.Instance.UserProfile.Characters.TryGetValue(characterId.Value, out state))
        {
            curXp = state.Experience;
            maxLevel = state.MaxLevel;
            curLevel = state.Level;

            if (xpBar != null)
            {
                xpBar.value = state.LevelProgress;
            }

            if (levelLabel != null)
            {
                levelLabel.text = string.Format(levelText, curLevel, maxLevel);
            }
        }
    }

    public void OnXpItemMapUpdate(Dictionary<string, int> xpItemMap = null)
    {
        // Availability is refreshed on every update and controls both the marker and the collider
        // that receives button presses.
        bool isAvailable = CharacterXpItemManager.Instance.CanCharacterUseItem(curcharacterId);

        if (xpAvailableDisplay != null)
        {
            xpAvailableDisplay.SetActive(isAvailable);
        }

        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
            box.enabled = isAvailable;

        if (applyItemRequest != 0) //dont want to decrease itemLeft when sending requests
        {
            return;
        }

        if (xpItemMap != null && curItem != null)
        {
            if (!xpItemMap.TryGetValue(curItem.XpItemId, out itemLeft))
            {
                itemLeft = 0;
            }
        }

        if (itemLeftLabel != null)
            itemLeftLabel.text = itemLeft.ToString();
    }

    public void OnXpItemSpendResult(XpCharItemsSpendResult result = null)
    {
        applyItemRequest--;
        if (result != null)
        {
            if (!result.Success)
            {
                SetXpAndLevel(curcharacterId);

                // Undoes the local decrement made by OnLevelupButton.
                itemLeft++;   //points back
                if (itemLeftLabel != null)
                    itemLeftLabel.text = itemLeft.ToString();

                PopupManager.Show(Modals.One("xp_item_spend_fail"));
            }
        }
    }

    private CharacterXpItem GetXpItemForCharacterId(CharacterId characterId)
    {
        var xpItemMap = Model.Instance.CharacterXpItems;
        var charMap = Model.Instance.Characters;
        Character curChar;
        CharacterXpItem item = null;

        if (charMap.TryGetValue(characterId.Value, out curChar))
        {
            foreach (CharacterXpItem xpItem in xpItemMap.Values)
            {
                // Takes the first item in the catalog's enumeration order whose class matches;
                // null if none matches or the character is unknown.
                if (xpItem.CharacterClass.CompareTo(curChar.CharacterClass) == 0)
                {
                    item = xpItem;
                    break;
                }
            } //foreach
        }


        return item;
    }

    public void OnLevelupButton()
    {
        // A press needs an item left, a level below max and the previous bar animation finished.
        if (itemLeft <= 0) 
        { 
            return; 
        }

        if (curLevel >= maxLevel)
        {
            return;
        }

        if (!animationDone)
        {
            return;
        }

        itemLeft--;
        itemLeftLabel.text = itemLeft.ToString();
        CharacterXpItemManager.Instance.ApplyXpItem(itemId, curcharacterId);

        applyItemRequest++;    //request acks

        animationDone = false;

        StartCoroutine(xpBarProgress(curItem.Amt, .2f));
    }

    IEnumerator xpBarProgress(int diff, float time)
    {
        // Spreads the gain over about time seconds at the current frame rate. For example, 100 XP
        // over 0.2 s at 0.02 s per frame gives 10 frames of 10 XP each.
        float t = time / Time.deltaTime;
        float delta = diff / t;
        float tempXp = curXp;

        int nextXp = curXp + diff;

        while (curXp < nextXp)
        {
            tempXp += delta;
            curXp = Mathf.RoundToInt(tempXp);

            //...rounding issue workaround
            if (curXp > nextXp)
                curXp = nextXp;

            xpBar.value = Model.Instance.LevelProgress(curXp);
            curLevel = Model.Instance.LevelForXp(curXp);
            levelLabel.text = string.Format(levelText, curLevel, maxLevel);

            yield return 0;
        }

        animationDone = true;
    }
}
