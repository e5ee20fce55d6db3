/*
 * Fills a fixed set of UI slots with planets to pick from, and sends the player to the chosen
 * planet. Start pushes this screen's nav entry if needed. Once startup finishes, it loads planets
 * and subscribes to data-model updates; OnEnable re-subscribes, and OnDisable and OnDestroy
 * unsubscribe. SetPlanets builds the list from the active season and tops it up from the default
 * planets. If that is still too short, it falls back to every planet in the model, sorted by name.
 * It also schedules a one-shot coroutine that re-runs it at the next season boundary. Each slot
 * gets its index written into a ReferenceKey, which OnChoosePlanet parses back.
 */
using UnityEngine;
using System.Collections;
using TaltaDor.DataModel;
using System.Collections.Generic;

public class ChoosePlanetOld : ChoosePlanetController
{
	/// <summary>
	/// Model last passed to SetPlanets; WaitForRefresh reuses it when its timer fires.
	/// </summary>
	Model database = null;
	PlanetId[] list = null;
	/// <summary>
	/// Pending season-boundary timer. SetPlanets stops it before scheduling a new one, so at most
	/// one is kept here.
	/// </summary>
	System.Collections.IEnumerator refreshCoroutine = null;
	/// <summary>
	/// Set once the startup callback has run. Until then OnEnable neither reads the model nor
	/// subscribes, because the callback does both itself.
	/// </summary>
	bool ready = false;
    /// <summary>
    /// Blocks repeat taps while the energy popup is open. It is set back to true only by the
    /// popup's second callback.
    /// </summary>
    bool firstClick = true;
	
	public override IEnumerator Start()
	{
		if(!(NavStack.current is ChoosePlanetController.NavEntry))
			NavStack.RequestPush(new ChoosePlanetController.NavEntry());


		StartupManager.Instance.Callback(() => {
			// it VERY well could have been called prior to us starting up, so just call it here
			// and have a handler for when datamodel changes.
			SetPlanets(Model.Instance); 
			// Paired with the removals in OnDisable and OnDestroy.
			SessionManager.Instance.DatamodedUpdated += SetPlanets;
			ready = true;
		});
		// don't update the view just yet.
		yield return 0;
	}

	// We're using OnDestroy() for this one because of the StandardPopup weirdness, it's sometimes holding menus open past lifecycle events
	public override void OnDestroy()
	{
		SessionManager.Instance.DatamodedUpdated -= SetPlanets;
		base.OnDestroy();
	}

	void OnDisable()
	{
		SessionManager.Instance.DatamodedUpdated -= SetPlanets;
	}

	void OnEnable()
	{
		if(ready)
		{
			SetPlanets(Model.Instance);
			SessionManager.Instance.DatamodedUpdated += SetPlanets;
		}
		HomeController.ShowSubscreenTitle(HomeController.SubscreenName.MissionSelect);
		RateUsController.ShowRateUsPopup();
	}

	IEnumerator WaitForRefresh(float secondsUntilRefresh)
	{
		// if this scene isn't loaded, it will never get initialized, therefore no refresh.
		yield return new WaitForSeconds(secondsUntilRefresh);
		// Rebuilds from the stored model, so no data-model update event is needed for the refresh.
		SetPlanets(database);
	}

	void SetPlanets(Model datamodel)
	{
		database = datamodel;
		// Any rebuild cancels the old timer, since a new one is worked out below from the current
		// season.
		if(refreshCoroutine != null)
		{
			StopCoroutine(refreshCoroutine);
			refreshCoroutine = null;
		}
		var defaultPlanets = database.GetStringArraySetting(Model.Setting.defaultPlanets);
		Log.Debug("ChoosePlanetController.SetPlanets: default planets: {0}", string.Join(", ", defaultPlanets));
		var planetsList = new List<PlanetId>();
		var currentSeason = Season.Current;
		long serverTs = TimeUtility.ServerTs;
		// Season planets are used only when the season is not "default", has planet ids, and
		// server time is within [StartTime, EndTime).
		if(currentSeason.SeasonId != "default" && currentSeason.PlanetIds != null 
			&& currentSeason.StartTime <= serverTs && currentSeason.EndTime > serverTs)
		{
			Log.Debug("ChoosePlanetController.SetPlanets: current season {0} planetIds: {1}", 
				currentSeason.SeasonId, string.Join(", ", currentSeason.PlanetIds.ToArray()));
			foreach(string seasonPlanetId in currentSeason.PlanetIds)
			{
				planetsList.Add(seasonPlanetId);
			}
			float secondsUntilRefresh = Season.SecondsToNext();
			if(secondsUntilRefresh > 0)
			{
				refreshCoroutine = WaitForRefresh(secondsUntilRefresh+1); // add a second for good measure
				StartCoroutine(refreshCoroutine);
				Log.Debug("ChoosePlanetController.SetPlanets: will refresh due to season {0} end in {1}s", currentSeason.SeasonId, secondsUntilRefresh);
			}
		}
		else
		{
			float secondsUntilRefresh = Season.SecondsToNextStart();
			Log.Debug("ChoosePlanetController.SetPlanets: Seconds to next season start: {0}", secondsUntilRefresh);
			if(secondsUntilRefresh > 0)
			{
				refreshCoroutine = WaitForRefresh(secondsUntilRefresh+1); // add a second for good measure
				StartCoroutine(refreshCoroutine);
				Log.Debug("ChoosePlanetController.SetPlanets: will refresh due to season {0} start in {1}s", currentSeason.SeasonId, secondsUntilRefresh);
			}
		}
		// Tops up to three from the defaults in order. For example, one season planet plus
		// defaults A, B, C gives the season planet, A and B. A season with more than three planets
		// is kept whole.
		if(planetsList.Count < 3)
		{
			for(int i = 0; i < defaultPlanets.Length && planetsList.Count < 3; i++)
			{
				planetsList.Add(defaultPlanets[i]);
			}
		}
		// Still under three means the fallback: every planet key in the model, sorted by name.
		if(planetsList.Count < 3)
		{
			Log.Error("Not enough planets in current season {0}, and not enough defaultPlanets found in datamodel!", currentSeason.SeasonId);
			var planetList = new List<PlanetId>();
			foreach(KeyValuePair<string, Planet> kvp in database.Planets)
			{
				planetList.Add(kvp.Key);
			}
			list = planetList.ToArray();
			Sort();
		}
		else
		{
			list = planetsList.ToArray();
			UpdateVisibleElements();
		}
	}

	int SortByName(PlanetId a, PlanetId b)
	{
		// Culture-sensitive comparison of the planet id strings.
		return string.Compare(a.Value, b.Value);
	}

	void Sort()
	{
		System.Array.Sort(list, SortByName);
		UpdateVisibleElements();
	}

	void UpdateVisibleElements()
	{
		// Slot i shows list[i]. Indices past the slot count get null from FindTransform and are
		// skipped, so extra planets are not shown.
		for(int i = 0; i < list.Length; ++i)
		{
			var target = FindTransform(i);
			if(target == null)
				continue;
			target.gameObject.SetActive(true);

			var key = target.GetComponentInChildren<ReferenceKey>();
			var display = target.GetComponentInChildren<PlanetInfoDisplay>();
			if(key == null || display == null)
				continue;

			var planet = list[i];
			// The index is stored as text; OnChoosePlanet parses it back to index into list.
			key.key = i.ToString();
			display.SetPlanet(planet);
		}
		// Hides slots past the list length; for example, three planets and five slots hides slots
		// 3 and 4.
		for(int i = list.Length; i < slots.Length; ++i)
		{
			if(slots[i] != null)
				slots[i].gameObject.SetActive(false);
		}
	}

	Transform FindTransform(int index)
	{
		if(index >= slots.Length)
			return null;
		return slots[index];
	}

	void OnChoosePlanet(GameObject sender)
	{
        if(firstClick)
        {
            firstClick = false;
            // The first callback goes to the planet. The second only re-enables clicking.
            BattleEnergyChoice.ShowingNotEnoughPopup(1, () =>
            {
                // sender must carry the ReferenceKey written by UpdateVisibleElements.
                var key = sender.GetComponent<ReferenceKey>();
                int index = int.Parse(key.key);
                Log.Debug("User selected index {0}", index);
                var planet = list[index];
                MinigameSceneController.GotoPlanet(planet);

                Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.Play);
                RateUsController.SetRateUsPlayCount();
            }, () =>
            {
                firstClick = true;
            });
        }
	}
}
