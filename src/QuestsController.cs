/*
 * Builds the achievements tab by cloning one card from a template for each distinct tracked stat
 * across every achievement group, then lays out the grid that holds the template and resyncs the
 * scroller bounds. Cards are cached by stat id, so a repeat call skips stats already cached, and
 * those cards are neither recreated nor refreshed; only the layout runs again.
 */
using System.Collections.Generic;
using TaltaDor.DataModel;
using UnityEngine;

public class QuestsController : HamburgerSubscreen<QuestsController>
{
    public GameObject achievementsTab;
    public GameObject achievementCardTemplate;
    public CamScroller achievementScroller;

    private readonly Dictionary<string, GameObject> _cards = new Dictionary<string, GameObject>();

    public void OnReady()
    {
        OnAchievementsTab();
    }

    public void OnAchievementsTab()
    {
        achievementsTab.SetActive(true);
        InitializeCards();
        InitializeGrid();
    }

    private void InitializeCards()
    {
        if (achievementCardTemplate == null)
        {
            Log.Error("{0} has no card template to use", GetType().Name);
            return;
        }
        foreach (KeyValuePair<string, List<AchievementDefinition>> group in SessionManager.Instance.DataModel.Achievements)
        {
            foreach (AchievementDefinition definition in group.Value)
            {
                string statId = definition.TrackedStat;
                // Several tiers in a group can share one stat, and only the first of them creates
                // a card.
                if (_cards.ContainsKey(statId))
                    continue;
                GameObject card = achievementCardTemplate.CreateOrInstantiateAsTemplate(1, statId)[0];
                _cards[statId] = card;
                card.SetActive(true);
                AchievementInfo info = card.GetComponentInChildren<AchievementInfo>();
                if (info != null)
                {
                    info.SetTrackedStatId(statId);
                    info.Refresh();
                }
                else
                {
                    Log.Error("{0} card has no {1} component", card.name, typeof (AchievementInfo).Name);
                }
            }
        }
    }

    private void InitializeGrid()
    {
        if (achievementCardTemplate == null)
            return;
        // Reposition runs on the grid found under the template's parent after every card exists,
        // so all new cards are laid out in one pass.
        GameObject parent = achievementCardTemplate.transform.parent.gameObject;
        InstantGrid grid = parent.GetComponentInChildren<InstantGrid>();
        grid.Reposition();
        if (achievementScroller != null) achievementScroller.SyncBounds();
    }
}
