/*
 * Shows the end-of-mission results: one slot per combatant, filled from the mission's damage
 * table. Display binds player ids to slots and centres short rows. On success it runs one HOTween
 * sequence in which each bar rises and each counter ticks up in proportion to the top damage,
 * followed by a chain of enlarge, shrink, a spinning rank badge and then the event point labels.
 * On failure, rows jump to the range height and the failure text is shown. The leaderboard label
 * refreshes on display and on polled stats updates, and OnContinue opens the rewards screen.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using TaltaDor.DataModel;
using TaltaDor.Game;
using UnityEngine;

public class ResultController : MySubscreen<ResultController>
{
    /// <summary>
    /// One combatant's UI row. Setting playerId also sets up the row's add-friend button, so the
    /// value must parse as a long when assigned.
    /// </summary>
    [System.Serializable]
    public class Slot
    {
        public Transform parent;
        public UISpriteProxy PreviewProxy;
        public UILabel Name;
        public UILabel valueLabel;
        public UISprite rankSprite;
        public UILabel eP;
        public UILabel ePBase;

        /// <summary>
        /// The value label's x before shaking; RandomShake offsets around it on each update.
        /// </summary>
        public float oriPosX;
        /// <summary>
        /// The label scale captured when enlarging starts; Shrink tweens back to it.
        /// </summary>
        public Vector3 oriScale;

        /// <summary>
        /// Animated by HOTween up to the damage value, and printed by ChangeValue.
        /// </summary>
        [HideInInspector]
        public int value;
        private string _playerId;

        [HideInInspector]
        public string playerId {
            get { return _playerId; }
            set {
                _playerId = value;
                InitializeAddFriendButton();
            }
        }

        private void InitializeAddFriendButton()
        {
            // Includes inactive children, so the button is found even while the row is hidden.
            AddFriendButtonController[] controllers = parent.GetComponentsInChildren<AddFriendButtonController>(true);
            if (controllers!= null && controllers.Length > 0)
            {
                controllers[0].Initialize(long.Parse(_playerId));
            }
             
        }

        public void ChangeValue()
        {
            if (valueLabel == null)
            {
                return;
            }
            // The n0 format adds group separators and no decimals, e.g. 12345 shows as 12,345
            // under an English culture.
            valueLabel.text = value.ToString("n0");
            
        }

        public void RandomShake(TweenEvent e)
        {
            if (parent == null)
            {
                return;
            }
            // The first tween parameter is the shake range; with 6, the integer Random.Range puts
            // x anywhere from oriPosX-6 to oriPosX+5.
            int amt = int.Parse(e.parms[0].ToString());
            valueLabel.transform.localPosition = new Vector3(oriPosX + Random.Range(-amt, amt), valueLabel.transform.localPosition.y, valueLabel.transform.localPosition.z);
        }

        public void Enlarge(TweenEvent e)
        {
            // Parameters arrive as objects from OnComplete: the growth amount, the time and the
            // badge's starting scale.
            CustomEnlarge(
                float.Parse(e.parms[0].ToString()),
                float.Parse(e.parms[1].ToString()),
                int.Parse(e.parms[2].ToString())
                );
        }

        public void CustomEnlarge(float enlargeAmt, float time, int rankStartingScale)
        {
            if (valueLabel == null)
            {
                return;
            }

            oriScale = valueLabel.transform.localScale;
            // With an enlargeAmt of 1 and a current scale of 1, the target is (2, 2, 1).
            Vector3 enlargeScale = new Vector3(valueLabel.transform.localScale.x + enlargeAmt, valueLabel.transform.localScale.x + enlargeAmt, valueLabel.transform.localScale.x);

            HOTween.To(valueLabel.transform, time,
                new TweenParms()
                    .Prop("localScale", enlargeScale)
                    .Ease(EaseType.EaseInOutBounce)
                    .OnComplete(Shrink, time, rankStartingScale));
        }

        public void Shrink(TweenEvent e)
        {
            float shrinkSpeed = float.Parse(e.parms[0].ToString());

            HOTween.To(valueLabel.transform, shrinkSpeed,
                new TweenParms()
                    .Prop("localScale", oriScale)
                    .Ease(EaseType.EaseInOutBounce)
                    .OnComplete(RankAnim, shrinkSpeed, e.parms[1].ToString()));
        }

        public void RankAnim(TweenEvent e)
        {

            float time = float.Parse(e.parms[0].ToString());
            int startingScale = int.Parse(e.parms[1].ToString());

            rankSprite.gameObject.SetActive(true);

            // The badge's editor scale is the end value; it starts at startingScale, e.g. 10, and
            // shrinks down to that end value.
            Vector3 FinalScale = rankSprite.transform.localScale;
            rankSprite.transform.localScale = new Vector3(startingScale, startingScale, startingScale);

            HOTween.To(rankSprite.transform, time,
                new TweenParms()
                    .Prop("localScale", FinalScale)
                    .Ease(EaseType.EaseInOutBounce)
                    .OnComplete(EndSceneAnimation));

            // A second tween on the same transform spins the badge one relative turn around z
            // while it shrinks.
            HOTween.To(rankSprite.transform, time,
                new TweenParms()
                    .Prop("rotation", new Vector3(0f, 0f, 360f), true)
                    .Ease(EaseType.Linear));

        }

        /// <summary>
        /// The last step of the chain, so the event point labels appear only after the badge
        /// animation ends.
        /// </summary>
        public void EndSceneAnimation()
        {
            eP.gameObject.SetActive(true);
            if (ePBase != null)
            {
                ePBase.gameObject.SetActive(true);
            }

        }
    }

    public Slot[] slots;
    public UIWidget rangeArea;
    public UILabel title;
    public UILabel message;
    public UILabel leaderboardPosition;
    public UILabel leaderboardMessage;
    public GameObject promotionArrow;
    public GameObject demotionArrow;
    
    public float totalAminTime = 5f;
    public float enlargeTextAmt = 1;
    public float enlargeTextTime = 6f;
    public int randShakeAmt = 6;
    public int rankStartingScale = 10;

    public EaseType easeType = EaseType.EaseInSine;

    TaltaDor.Game.MissionEnds situation;

    public List<GameObject> hideObjIncompleteScn;
    public List<UISprite> rankSprites;
    public GameObject slotParent;

    public static System.Collections.IEnumerator Load()
    {
        return MySubscreen<ResultController>.Load(SceneRegistry.Scene.ResultSubscreen);
    }

    void Start()
    {
        leaderboardMessage.text = string.Empty;

        foreach(Slot slot in slots)
        {
            // A slot without a parent uses its name label's parent as the row root.
            if (slot.parent == null)
            {
                slot.parent = slot.Name.transform.parent;
            }
            // Rows start hidden; OnAllyChanged activates them, and Display skips any row that is
            // still inactive.
            slot.parent.gameObject.SetActive(false);
        }

        if (rangeArea == null)
        {
            // The default range area is the widget on the rows' shared parent, and its height sets
            // how far the bars travel.
            rangeArea = slots[0].parent.parent.GetComponent<UIWidget>();
        }
        // The first slot is reserved for the local player once startup completes.
        Singleton<StartupManager>.Instance.Callback(() => slots[0].playerId = SessionManager.Instance.UserProfile.PlayerId.ToString());
    }

    /// <summary>
    /// Detaches this screen's handlers from the long-lived singletons before it is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        Singleton<PolledStatsManager>.Instance.StatsUpdated -= SetLeaderboardLabel;
        Singleton<GameManager>.Instance.AllyChanged -= OnAllyChanged;

        base.OnDestroy();
    }

    public void OnAllyChanged(GameManager.Ally ally)
    {
        if (string.IsNullOrEmpty(ally.name))
        {
            return;
        }
        
        // Reuses the slot already bound to this ally, or else claims the first slot with no player
        // id.
        Slot slot = System.Array.Find(slots, it => it.playerId == ally.playerId);

        if (slot == null)
        {
            slot = System.Array.Find(slots, it => string.IsNullOrEmpty(it.playerId));
            if (slot == null)
            {
                Log.Debug("ResultController.OnAllyChanged has no room for ally {0} (they probably dropped during warmup, replaced by a bot)", ally.playerId);
                return;
            }
            slot.playerId = ally.playerId;
        }

        if (Model.Instance == null) return;

        slot.parent.gameObject.SetActive(true);

        if (slot.Name != null)
            slot.Name.text = ally.name.ToUpper();

        CharacterSkin skin;
        // Only a skin id found in the model changes the preview icon, and that icon may load
        // asynchronously.
        if (slot.PreviewProxy != null && Model.Instance.Skins.TryGetValue(ally.skinId.Value, out skin))
        {
            slot.PreviewProxy.allowAsync = UISpriteProxy.AllowAsync.Always;
            slot.PreviewProxy.ChangeAsset(skin.IconSprite, (AssetId) skin.IconAtlas);
        }
    }

    public void Display(TaltaDor.Game.MissionEnds situation)
    {
        this.situation = situation;
        gameObject.SetActive(true);

        SetLeaderboardLabel();

        Singleton<PolledStatsManager>.Instance.AddUpdatedProc(SetLeaderboardLabel);
        
        Log.Debug("ResultController has been given the following situation:{0}", situation.ToDebugString());

        HideSubscreenOnLoad hideOnLoad = GetComponentInChildren<HideSubscreenOnLoad>();
        if (hideOnLoad != null) hideOnLoad.Show();

        // Binds each combatant in the damage table to a slot; when slots run out, the remaining
        // combatants are logged and skipped.
        foreach (long rankedCombatantId in situation.DamageDone.Keys)
        {
            Slot slot = System.Array.Find(slots, it => it.playerId == rankedCombatantId.ToString());
            if (slot == null)
            {
                slot = System.Array.Find(slots, it => string.IsNullOrEmpty(it.playerId));
                if (slot == null)
                {
                    Log.Warning("ResultController has no slot available for ranked combatant {0}", rankedCombatantId);
                    string slotLog = "Slots: \n";
                    for (int i = 0; i < slots.Length; i++)
                        slotLog += string.Format("{0}: {1}\n", i, slots[i].playerId);
                    Log.Warning(slotLog);
                    break;
                }
                slot.playerId = rankedCombatantId.ToString();
            }
        }

        Singleton<GameManager>.Instance.AllyChanged += OnAllyChanged;
        
        Singleton<GameManager>.Instance.AllyChanged -= OnAllyChanged;

        // For one to three combatants the row is shifted to centre them: with a half-width of 300,
        // two players and a first row at x -200, startPix is 150 - (300 - 200) = 50.
        if (situation.DamageDone.Count < 4 && situation.DamageDone.Count > 0)
        {
            float panelWidth = slotParent.GetComponent<UIWidget>().width / 2;
           
            float startPix = (panelWidth /situation.DamageDone.Count) - (panelWidth + slots[0].parent.transform.localPosition.x);
            slotParent.transform.localPosition = new Vector3(startPix, slotParent.transform.localPosition.y, slotParent.transform.localPosition.z);
        }

        if (situation.Success)
        {
            string labelText;
            if (!PerSceneSingleton<TranslateScene>.Instance.TryGet("mission_success_title", out labelText)) labelText = "Mission Completed!";
            title.text = labelText.ToUpper();

            if (!PerSceneSingleton<TranslateScene>.Instance.TryGet("mission_success_message", out labelText)) labelText = "Event Points earned per player";
            message.text = labelText;
			
			// Sorted ascending, so the largest damage is last and the indexes map to rank sprites
			// in reverse.
			List<int> rankVals = new List<int>();
			foreach (KeyValuePair<long, int> v in situation.DamageDone)
			{
				rankVals.Add(v.Value);
			}
				
			rankVals.Sort();

            // A lowest damage under 10 is zeroed; a slot holding that original value then matches
            // no entry, is set to 0 below and gets no bar.
            if (rankVals[0] < 10)
            {
                rankVals[0] = 0;
            }


            Sequence sequence = new Sequence();
            
            Vector3[] Locations = new Vector3[2];

            // Every slot's tweens start after the same delay, a tenth of the total time, e.g. 0.5
            // s with the default of 5.
            float rankDelay = totalAminTime * 0.1f;

            string eP = "EP";

            if (PerSceneSingleton<TranslateScene>.Instance != null)
            {
                eP = PerSceneSingleton<TranslateScene>.Instance.Get("event_points_abbre", eP);
            }


            for (int i = 0; i < slots.Length; ++i) 
            {
                Slot slot = slots[i];
                if (!slot.parent.gameObject.activeSelf) continue;
                
                // Bars rise from one full range height below zero to at most y = 0.
                Locations[0] = Locations[1] = slot.parent.localPosition;
                Locations[1].y = 0;
                Locations[0].y = -rangeArea.height;

                float dur = 0;
                int value1;
                if (situation.DamageDone.TryGetValue(long.Parse(slot.playerId), out value1)) slot.value = value1;
                else Debug.LogError("Couldnt find rewards");
                if (rankVals.IndexOf(slot.value) < 0) slot.value = 0;
                
                slot.rankSprite.gameObject.SetActive(false);

                slot.eP.gameObject.SetActive(false);
                if (slot.ePBase != null)
                {
                    slot.ePBase.gameObject.SetActive(false);
                }

                // The sprite index counts down from the top: with values sorted as [40, 70, 100],
                // the slot with 100 gets rankSprites[0] and the slot with 40 gets rankSprites[2].
                // Equal damages share the first matching index.
                slot.rankSprite.spriteName = rankSprites[(rankVals.Count - 1) - (rankVals.IndexOf(slot.value))].spriteName;

                Rewards rewards;
                if (situation.MissionRewards.TryGetValue(long.Parse(slot.playerId), out rewards))
                {
                    slot.eP.text = rewards.EventPoints.ToString("n0") + " " + eP;
                    if (slot.ePBase != null)
                    {
                        slot.ePBase.text = rewards.BaseEventPoints.ToString("n0");
                    }
                }
                else
                {
                    MissionRewardBracket lastBracket = Singleton<GameManager>.Instance.lastMissionBracket;
                    if (lastBracket != null)
                    {
                        // Without server rewards for this player, the event points come from the
                        // last mission bracket's table for the same rank.
                        slot.eP.text = lastBracket.RankEP[(rankVals.Count - 1) - (rankVals.IndexOf(slot.value))].ToString() + " " + eP;
                    }
                }

                if (slot.value != 0)
                {
                    // Height and duration scale with damage against the top value: with 70 of 100,
                    // a range height of 400 and a total time of 5, the bar rises 280 to y -120
                    // over 3.5 s.
                    float ratio = (float)slot.value / (float)rankVals[rankVals.Count - 1];
                    dur = totalAminTime * ratio;
                    float locationAmt = (Locations[1].y - Locations[0].y) * ratio;
                    Locations[1].y = Locations[0].y + locationAmt;
                    slot.oriPosX = slot.valueLabel.transform.localPosition.x;
                }
                else
                {
                    dur = 0;
                    Locations[1] = Locations[0];
                }

                sequence.Insert(rankDelay,
                    HOTween.To(slot.parent, dur,
                        new TweenParms()
                            .Prop("localPosition", Locations[1])
                            .Ease(easeType)
                            .OnUpdate(slot.RandomShake, randShakeAmt)
                        ));

                // Tweens the slot's value field up to the damage and prints it on each update; on
                // completion it starts the enlarge, shrink and badge chain.
                sequence.Insert(rankDelay,
                    HOTween.To(slot, dur,
                        new TweenParms()
                            .Prop("value", slot.value)
                            .Ease(easeType)
                            .OnUpdate(slot.ChangeValue)
                            .OnComplete(slot.Enlarge, enlargeTextAmt, enlargeTextTime, rankStartingScale)
                        ));

                // The damage is already stored as the tween's target, so the field is reset to 0
                // for the counter to count up from.
                slot.value = 0;
            }

            sequence.Play();

        }
        else 
        {
            foreach (GameObject obj in hideObjIncompleteScn)
                obj.SetActive(false);

            for (int i = 0; i < slots.Length; ++i)
            {
                Slot slot = slots[i];
                if (!slot.parent.gameObject.activeSelf) continue;

                // Rows are placed at a y equal to the range height, without animation.
                Vector3 Location =
                    new Vector3(slot.parent.transform.localPosition.x, rangeArea.height, slot.parent.transform.localPosition.y);
                
                slot.parent.gameObject.transform.localPosition = Location;
            }



            string labelText;
            if (!PerSceneSingleton<TranslateScene>.Instance.TryGet("mission_failure_title", out labelText)) labelText = "Mission Incomplete";
            title.text = labelText.ToUpper();

            if (!PerSceneSingleton<TranslateScene>.Instance.TryGet("mission_failure_message", out labelText)) labelText = "So sad, I must say.";
            message.text = labelText;
        }
    }

    /// <summary>
    /// Runs on display and on each polled stats update. It does nothing until the player's
    /// leaderboard position is known, then shows at most one arrow and puts the rank into the
    /// translated message.
    /// </summary>
    public void SetLeaderboardLabel()
    {
        TranslateScene translate = PerSceneSingleton<TranslateScene>.Instance;
        PolledStatsManager stats = Singleton<PolledStatsManager>.Instance;

        if (stats.myLeaderboardPos == null)
        {
            return;
        }

        if (stats.myLeaderboardPos.PromotionStatus == TaltaDor.Division.PromotionStatus.Promote)
        {
            promotionArrow.SetActive(true);
            demotionArrow.SetActive(false);
        }
        else if (stats.myLeaderboardPos.PromotionStatus == TaltaDor.Division.PromotionStatus.Demote)
        {
            promotionArrow.SetActive(false);
            demotionArrow.SetActive(true);
        }
        else
        {
            promotionArrow.SetActive(false);
            demotionArrow.SetActive(false);
        }

        leaderboardMessage.text = string.Format(translate.Get("mission_complete_leaderboard_message"), stats.myLeaderboardPos.Rank.ToString());
    }

    /// <summary>
    /// Destroys this screen only after the rewards screen has loaded and its display has been
    /// started, because this coroutine runs on this object.
    /// </summary>
    public IEnumerator OnContinue()
    {
        yield return StartCoroutine(MissionRewardsController.Load());
        MissionRewardsController controller = Subscreen<MissionRewardsController>.Instance;
        MissionRewardsController.Model model = new MissionRewardsController.Model();
        if (controller != null) controller.StartCoroutine(controller.Display(model, situation.Success));
        
        Destroy(gameObject);
    }

    protected override bool ShouldDestroyOnTransitionOut()
    {
        return true;
    }
}
