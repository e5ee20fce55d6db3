/*
 * Populates the upsell screen for a match result and handles the battle energy boost choice.
 * OnReady draws the difficulty icons at once and defers the rest to a StartupManager callback.
 * That callback fills in the title, mode, event points, multiplier, blurb and preview from the
 * model and translations, starts the countdown and reveals the screen. The choice buttons hide
 * when the countdown ends or when a boost is picked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TaltaDor.DataModel;
using UnityEngine;

public class UpsellController : MySubscreen<UpsellController>
{
    public GameObject beChoiceParent;
    public UILabel missionType;

    public UILabel title;
    public UILabel message;
    public UISpriteProxy PreviewProxy;
    public UILabel countdownLabel;

	public UILabel difficultyText;
	public List<UILabel> rankEps;
	public UILabel epMultiplier;

	public GameObject template;
	public string onImage = "icon_difficulty_on";
	public string offImage = "icon_difficulty_off";
	public int numIcons = 5;
	
	public static IEnumerator Load()
	{
		return Load(SceneRegistry.Scene.UpsellSubscreen);
	}

	void Start ()
	{
		template.gameObject.SetActive(false);
		beChoiceParent.SetActive(true);
	}

	public void OnReady(TaltaDor.Matchmaking.MatchResult arena)
	{
		// Lights Stars + 1 icons, at least one. With Stars 2 and numIcons 5, five icons are
		// created and the first three are lit. More stars than numIcons add extra icons.
		int numStars = arena.Stars + 1;
		if(numStars<1)
		    numStars = 1;

        int maxcount = Mathf.Max(numIcons, numStars);

		int count = 0;
		foreach(var icon in template.CreateOrInstantiateAsTemplate(maxcount))
		{
			count++;
			var s = icon.GetComponentInChildren<UISprite>();
			if(s == null)
				continue;
		    s.spriteName = (count <= numStars) ? onImage : offImage;
		}

		var grid = template.transform.parent.GetComponent<UIGrid>();
		if(grid != null)
			grid.Reposition();
		
		//this is required because the entity may not be in existence yet.
		Singleton<StartupManager>.Instance.Callback(() =>
                                                    {
		    var model = TaltaDor.DataModel.Model.Instance;


		    Mission mission;
		    if(!model.Missions.TryGetValue(arena.MissionId, out mission))
		        mission = null;

		    string s;

		    // Each optional label is filled only when it is assigned. A missing translation leaves
		    // the label empty rather than showing the key.
		    if(title != null)
		    {
                if (!PerSceneSingleton<TranslateScene>.Instance.TryGet(string.Format("mission_{0}_title", arena.MissionId), out s))
                    s = String.Empty;

                title.text = s;
		    }

		    MissionRewardBracket bracket;
		    if(arena.BucketLevel != null)
            {
                if(model.MissionRewardBrackets.TryGetValue(arena.BucketLevel.ToString (), out bracket))
                {
                    //Create Eps Text
                    int index = 0;
                    foreach(var ep in rankEps)
                    {
                       string epAbreText = "EP";
                        if(PerSceneSingleton<TranslateScene>.Instance != null)
                            epAbreText = PerSceneSingleton<TranslateScene>.Instance.Get("event_points_abbre", epAbreText);
                                
                        // Label i takes bracket.RankEP[i], so RankEP needs at least as many
                        // entries as rankEps.
                        ep.text = bracket.RankEP[index].ToString() + epAbreText;
                        index++;
                    }
                }
            }

		    if(missionType != null && mission != null)
		    {
                if (!PerSceneSingleton<TranslateScene>.Instance.TryGet(string.Format("mission_mode_{0}", mission.Mode.ToString().ToLower()), out s))
                    s = String.Empty;

                missionType.text = s;
            }

		    if(epMultiplier != null && mission != null)
		    {
				var missionUnlock = TaltaDor.DataModel.Model.Instance.GetMissionUnlockFor(Season.Current, Singleton<SessionManager>.Instance.UserProfile.MissionMasteryLevel, (PlanetId)mission.PlanetId);
                // The shown multiplier is EpMultiplier plus one, so a value of 1 reads "2x".
                if(missionUnlock != null)
                    epMultiplier.text = (missionUnlock.EpMultiplier+1).ToString() + "x";

            }

		    if(message != null)
		    {
                if (!PerSceneSingleton<TranslateScene>.Instance.TryGet(string.Format("mission_{0}_blurb", arena.MissionId), out s))
                    s = String.Empty;

                message.text = s;
            }

            if (difficultyText != null)
            {
                if (!PerSceneSingleton<TranslateScene>.Instance.TryGet(string.Format("mission_difficulty_{0}", arena.Stars), out s))
                    s = String.Empty;

                difficultyText.text = s;
            }

		    if(PreviewProxy != null)
		    {
                Mission missionInfo;
                if (!model.Missions.TryGetValue(arena.MissionId, out missionInfo))
                {
                    Log.Error("MissionId not found: {0}", arena.MissionId);
                    // Returning here also skips the countdown and the reveal below.
                    return;
                }

                PreviewProxy.allowAsync = BaseProxy<UIAtlas>.AllowAsync.Always;
                PreviewProxy.ChangeAsset(missionInfo.Sprite, string.Format("Assets/Asset Bundles/{0}.prefab", missionInfo.Path));
            }

            // WarmupEndTime is used as a Time.realtimeSinceStartup value: the timer receives the
            // difference between the two.
            StartCoroutine(Countdown(Singleton<GameManager>.Instance.WarmupEndTime));
            var hideme = GetComponentInChildren<HideSubscreenOnLoad>();
            if(hideme != null)
                hideme.Show();
        });
	}

    IEnumerator Countdown(float endTime)
    {
        // The buttons hide only after the timer coroutine finishes.
        yield return StartCoroutine(TimeFormatUtils.CountdownTimer(endTime - Time.realtimeSinceStartup, countdownLabel, TimeFormatUtils.Style.Trim, 0.1f));
        HideButtons();
    }

    void OnBEChoice(int choice)
    {
        // The button value is shifted down by one before use, so button 3 passes boost 2 to the
        // popup check, the analytics call and the PlayerBoostRequest.
        choice--; //ZERO MEANS GO WITH CURRENT. Our cost is not zero.

        // The buttons hide at once, before the popup's outcome is known.
        beChoiceParent.SetActive(false);
        BattleEnergyChoice.ShowingNotEnoughPopup(choice, () => {

            Singleton<AnalyticsReporting>.Instance.SetBattleEnergyBoost(choice);

            var request = new TaltaDor.Game.PlayerBoostRequest((short)choice);
            Singleton<SessionManager>.Instance.SendGameMessage(request);
        }, null);
    }

    public void HideButtons()
    {
        beChoiceParent.SetActive (false);
    }
}
