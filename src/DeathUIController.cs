/*
 * Runs the death subscreen: it counts down, ranks the allies by damage done, and turns the local
 * player's choice into an answer on a promise. OnReady stores the promise, shows the choice
 * panels, fills the EP labels from the last mission bracket, clears old ally displays, binds the
 * local player view, subscribes to ally updates and starts the countdown. Each ally update claims
 * or refreshes a rank slot and re-sorts the slots by damage. Revive, spectate, quit and timeout
 * all end in response.Succeed followed by Close, and OnDisable removes the ally subscription.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolmeLia;
using TaltaDor.Profile;
using TaltaDor.DataModel;

public class DeathUIController : MySubscreen<DeathUIController>
{
	static public IEnumerator Load()
	{
		return Load(SceneRegistry.Scene.DeathSubscreen);
    }

    [Serializable]
    public class RankSlot
    {
        public UILabel ep;
        public UILabel gamerTag;
        [HideInInspector]
        public bool self = false;
        [HideInInspector]
        public string playerId = null;
        [HideInInspector]
        public int dmg = 0;

        /// <summary>
        /// Only the name text, player id and damage move; each slot's ep label stays put, so every
        /// position keeps its own EP reward text while players move between positions.
        /// </summary>
        public void SwapSlots(RankSlot otherSlot)
        {
            var tempName = this.gamerTag.text;
            var tempPlayerId = this.playerId;
            var tempDmg = this.dmg;

            this.gamerTag.text = otherSlot.gamerTag.text;
            this.playerId = otherSlot.playerId;
            this.dmg = otherSlot.dmg;

            otherSlot.gamerTag.text = tempName;
            otherSlot.playerId = tempPlayerId;
            otherSlot.dmg = tempDmg;
        }
    }

    public GameObject allyTemplate;
    /// <summary>
    /// Keyed by an int id, with an initial capacity of 4.
    /// </summary>
    protected Dictionary<int, GameObject> allyDisplays = new Dictionary<int, GameObject>(4); // 4 == max number of players for PvE

    public GameObject beChoice; // the panel with the BE-related dialog
    public GameObject rejoinChoice; // the panel with the rejoin related dialog

    public float timerWarning = 5.0f;
    public UILabel timerMessage;
    private Color warnColor;

    public GUIEntityImp localPlayer;
    public UISpriteProxy localPlayerPic;

    protected int nextId;
    
    protected Promise<GUIGameInterface.LocalPlayerAnswer> response;

    public BattleEnergyChoice beController;


    public List<RankSlot> rankSlots;
    public bool updatingPosition = false;

    void Start()
    {
        // The label's color from the scene is saved here; RunCountdown shows white first and
        // switches back to this color for the last timerWarning seconds.
        warnColor = timerMessage.color;
        
        if (allyTemplate != null)
          allyTemplate.SetActive(false);      

        StartupManager.Instance.Callback(() => {});
    }

    public void OnReady(Promise<GUIGameInterface.LocalPlayerAnswer> response, float defaultWaitSeconds, float maxWaitSeconds)
    {
        this.response = response;

        rejoinChoice.SetActive(true);
        beChoice.SetActive(true);
        beController.gameObject.SetActive(true);

        StartupManager.Instance.Callback(() => {
            if (GameManager.Instance.lastMissionBracket != null)
            {
                // Slots are matched to RankEP in list order, so RankEP must have at least
                // rankSlots.Count entries or the indexing throws.
                var index = 0;
                foreach(var slot in rankSlots)
                {
                    slot.ep.text = GameManager.Instance.lastMissionBracket.RankEP[index] + " EP";
                    index++;
                }
            }
        });

        // remove all old displays
        if (allyTemplate != null)
		{
			Transform parent = allyTemplate.transform.parent;
			// detach the template so it doesn't get destroyed along with the other children
			allyTemplate.transform.parent = null;
			parent.DestroyChildren();
			// re-attach the template
			allyTemplate.transform.parent = parent;
			// start clean
			allyDisplays.Clear();
		}

        if (localPlayer != null)
        {
            localPlayer.SetTarget(EntityManager.Instance.GetPlayerEntity());
            localPlayer.StartPlay();
        }
        // Paired with the removal in OnDisable.
        GameManager.Instance.AllyChanged += AllyChanged;

        StartCoroutine(RunCountdown(defaultWaitSeconds, maxWaitSeconds));
    }

    void OnDisable ()
	{
		// The handler is only removed when a GameManager instance can be found.
		if (Singleton<GameManager>.FindInstance() != null)
        {
			GameManager.Instance.AllyChanged -= AllyChanged;
        }
	}

    void Close() 
    {
        // The BE controller is cancelled before the screen is hidden.
        beController.OnCancel();
        gameObject.SetActive(
            false
        );
    }

    string NextId()
    {
        // The counter is raised before formatting, so the first id is GUI001 and the second
        // GUI002.
        nextId++;
        return string.Format("GUI{0:000}", nextId);
    }

    void AllyChanged(GameManager.Ally ally)
    {
        // When the update is for the local player, the portrait is switched to the preview sprite
        // of that ally's skin, if the skin exists in the model.
        if (ally.playerId == Singleton<SessionManager>.Instance.UserProfile.PlayerId.ToString() && localPlayerPic != null)
        {
            CharacterSkin skin;
            if (Model.Instance.Skins.TryGetValue(ally.skinId.Value, out skin))
            {
                localPlayerPic.allowAsync = UISpriteProxy.AllowAsync.Always;
                localPlayerPic.ChangeAsset(skin.PreviewSprite, skin.PreviewAtlas);
            }
        }

        // Update rank slots information
        var rankSlot = rankSlots.Find(it => it.playerId == ally.playerId);
        // An ally with no slot yet claims the first slot with an empty playerId; when every slot
        // is taken by other players, the update is dropped.
        if (rankSlot == null)
        {
            rankSlot = rankSlots.Find(it => string.IsNullOrEmpty(it.playerId));
            if (rankSlot == null)
            {
                return;
            }
            rankSlot.playerId = ally.playerId;
            if (ally.playerId == Singleton<SessionManager>.Instance.UserProfile.PlayerId.ToString())
            {
                rankSlot.gamerTag.text = "You";
                rankSlot.self = true;
            }
            else
            {
                rankSlot.gamerTag.text = ally.name;
                rankSlot.self = false;
            }
        }

        // With no Model instance, a newly claimed slot keeps its name but gets no damage value and
        // no re-sort.
        if (Model.Instance == null)
        {
            return;
        }

        // The damage is stored before the re-sort, so the new value decides the slot's position.
        rankSlot.dmg = ally.damageDone;

        UpdateRankPosition();
    }

    /// <summary>
    /// Bubble sort in descending damage order. Ties are not swapped because the test is a strict
    /// less-than. Example: damage [10, 30, 20] becomes [30, 10, 20] and then [30, 20, 10] within
    /// the first pass.
    /// </summary>
    void UpdateRankPosition()
    {
        for (var i = 0; i < rankSlots.Count; i++)
        {
            for (var j = 0; j < rankSlots.Count - 1; j++)
            {
                if (rankSlots[j].dmg < rankSlots[j + 1].dmg)
                    rankSlots[j].SwapSlots(rankSlots[j + 1]);
            }
        }
    }

    /// <summary>
    /// The label timer runs on its own coroutine while this one only handles the color change, the
    /// optional extension and the final timeout answer.
    /// </summary>
    public IEnumerator RunCountdown(float secondsLeft, float maxWaitSeconds)
    {
        StartCoroutine(TimeFormatUtils.CountdownTimer(
            secondsLeft: secondsLeft,
            outputLabel: timerMessage,
            style: TimeFormatUtils.Style.Trim,
            refreshRate: .1f
        ));

        // yeild until timerWarning seconds from end
        timerMessage.color = Color.white;
        // From here on, secondsLeft holds the time before the warning phase. Example: 15 seconds
        // with a 5 second warning gives 10 seconds in white and then 5 seconds in the warning
        // color.
        secondsLeft -= timerWarning;
        
        yield return new WaitForSeconds(secondsLeft);

        timerMessage.color = warnColor;

        yield return new WaitForSeconds(timerWarning);

        if (beController.allowTimeExtension) {
            // The extension uses the reduced secondsLeft. Example: maxWaitSeconds 30 and
            // secondsLeft 10 give a 20 second delay; a maximum below secondsLeft gives no delay.
            var delay = Mathf.Max(maxWaitSeconds - secondsLeft, 0.0f);
            yield return new WaitForSeconds(delay);
        }

        // automatically spectate
        DoSpectate(wasTimeout:true);
    }

    public void OnBEChoice(int choice)
    {
        // A null promise means OnReady has not run.
        if (response == null)
        {
            Log.Debug("Got choice {0}. Doing nothing since running outside normal scene mode.", choice);
            return;
        }

        // Choices are 1-based. For example, choice 2 yields Revive1BE + 1.
        Action onChoice = () => {
            // Choices are 1-based and map onto consecutive enum values starting at Revive1BE,
            // so choice 2 yields Revive1BE + 1.
            response.Succeed(GUIGameInterface.LocalPlayerAnswer.Revive1BE + (choice-1));
            Close();
        };
        // The answer is only sent through onChoice, which is passed together with the choice to
        // BattleEnergyChoice.ShowingNotEnoughPopup.
        BattleEnergyChoice.ShowingNotEnoughPopup(choice, onChoice);
    }

    public void OnSpectate()
    {
        Action onSpectate = () => {
            DoSpectate(wasTimeout:false);
        };

        // Confirmation popup: cancel does nothing, and confirm spectates as a player choice, not
        // as a timeout.
        string yesCopy = TranslateScene.Instance.Get("askCoreSpectate#spectate");

        PopupManager.Show(StandardPopupDataModel.Full(
            TranslateScene.Instance.Get("askCoreSpectate#title"),
            TranslateScene.Instance.Get("askCoreSpectate#message"),
            TranslateScene.Instance.Get("askCoreSpectate#cancel"), () => {},
            yesCopy, onSpectate
        ));
    }

    public void OnQuit()
    {
        // Same confirmation pattern as OnSpectate, answering Quit instead.
        Action onQuit = () => {
            response.Succeed(GUIGameInterface.LocalPlayerAnswer.Quit);
            Close();
        };

        string yesCopy = TranslateScene.Instance.Get("askCoreQuit#quit");

        PopupManager.Show(StandardPopupDataModel.Full(
            TranslateScene.Instance.Get("askCoreQuit#title"),
            TranslateScene.Instance.Get("askCoreQuit#message"),
            TranslateScene.Instance.Get("askCoreQuit#cancel"), () => {},
            yesCopy, onQuit
        ));
    }

    // ignore possible race condition with the countdown timer
    public void DoSpectate(bool wasTimeout = false)
    {
        Log.Info("DoSpectate( wasTimeout:{0} )", wasTimeout);
        // A timeout answers Timeout; a spectate the player chose answers Observe.
        response.Succeed(wasTimeout ? GUIGameInterface.LocalPlayerAnswer.Timeout : GUIGameInterface.LocalPlayerAnswer.Observe);
        Close ();
    }
}
