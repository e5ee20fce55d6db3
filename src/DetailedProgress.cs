/*
 * Builds a horizontal row of progress bars for the current mission and refreshes them every frame
 * from the game manager's current game info. The first usable update starts the Create coroutine,
 * which waits for startup, picks the mission's waves by mode, clones the template once per wave
 * (or once for a timed survival bar when no waves apply), waits for each prefab to load and lays
 * the clones side by side in the container. Create fills the elements, info and waves collections
 * that SetProgress reads, so until it finishes SetProgress finds no entries and changes no bars.
 * SetCurrentWave can push the highlighted wave forward. When the local player's ally event
 * arrives, the bar icons switch to that player's skin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaltaDor.DataModel;
using TaltaDor.Game;
using UnityEngine;
using System.Linq;
using Time = UnityEngine.Time;

public class DetailedProgress : PerSceneSingleton<DetailedProgress>
{
    /// <summary>
    /// Parent whose width is split evenly among the slots; every clone is instantiated under it and
    /// later found here by name.
    /// </summary>
    public UIWidget		container;
    /// <summary>
    /// Prototype for each slot; hidden in Start, then cloned and activated per wave in Create.
    /// </summary>
    public GameObject	template;

    /// <summary>
    /// Format string taking a file name; used for both the slot prefab and a wave's icon atlas
    /// prefab.
    /// </summary>
    public string AssetPath = "Assets/Asset Bundles/Wave Progress/{0}";

    /// <summary>
    /// Slot parts keyed by wave id, or by "survival" when no waves are tracked. Null until the
    /// first SetProgress starts Create, and that null check is what keeps Create from starting
    /// twice.
    /// </summary>
    private Dictionary<string, Elements> elements;

    private Dictionary<string, Details> info;

    public bool blinkFirstWave = true;

    /// <summary>
    /// Child names looked up under each clone for the blink marker, the trailing divider and the
    /// enemy icon.
    /// </summary>
    public string blinkTransformName = "blink";
    public string dividerTransformName = "end";
    public string enemyIconName = "enemy";

    /// <summary>
    /// Wave ids in mission order after filtering by mode; maxIndex, messagedWave and lastWave are
    /// indexes into this list.
    /// </summary>
    private List<string> waves;

    private Dictionary<string, int> waveProgress;

    private List<GameObject> teardownObjects = new List<GameObject>();

    /// <summary>
    /// Set once the skin icon has been applied; while true, OnDisable skips its teardown.
    /// </summary>
    private bool setupComplete = false;

    /// <summary>
    /// Index from SetCurrentWave, -1 when unset or unknown; acts as a lower bound for the
    /// highlighted wave.
    /// </summary>
    private int messagedWave = -1;

    /// <summary>
    /// Highlight index from the previous SetProgress, so a blink fires only on the frame the
    /// highlight moves.
    /// </summary>
    private int lastWave = -1;

    /// <summary>
    /// Displayed on Sketchflow.
    /// </summary>
    public List<Elements> debugElements = new List<Elements>();

    [Serializable]
    public class Elements 
    {
        public GameObject		parentProgress		= null;
        public UIProgressBar	bar				    = null;
        public GameObject		blink			    = null;
    }

    /// <summary>
    /// Skin last applied to the bar icons; an ally event with the same skin id is ignored.
    /// </summary>
    private CharacterSkin suit = null;

    private void Start()
    {
        template.SetActive(false);
    }

    private void OnDisable()
    {
        if(setupComplete)
            return;

        foreach(var g in teardownObjects)
            Destroy(g);
        teardownObjects.Clear();

        Singleton<GameManager>.Instance.AllyChanged -= OnAllyChanged;

        // Clearing elements lets the next SetProgress start Create again.
        elements     = null;
    }

    private void Update()
    {
        SetProgress(Singleton<GameManager>.Instance.CurrentGameInfo);
    }

    public void SetCurrentWave(string waveId)
    {
        if(waves == null || waves.Count == 0) {
            messagedWave = -1;
            return;
        }
        // FindIndex gives -1 when the id is not in the list.
        messagedWave = waves.FindIndex(it => it == waveId);
    }

    public void SetProgress(GameInfo info)
    {
        if(info == null || info.WaveProgress == null)
            return;
        // StartCoroutine runs Create up to its first yield at once, so elements, info and waves
        // are already empty collections when the code below reads them.
        if(this.elements == null)
            StartCoroutine(Create(info));

        // No per-wave counts means a timed survival mission, shown as one bar filled by elapsed
        // time.
        if(info.WaveProgress.Count == 0) {
            Elements elements;
            if(!this.elements.TryGetValue("survival", out elements))
                return;

            var now = Singleton<SessionManager>.Instance.ServerTime.Now();

            if(now != 0) {
                // EndTime and StartTime are seconds and the server clock milliseconds: with
                // StartTime 100, EndTime 200 and now 150000, remainingMS is 50000, total 100, and
                // progress (100 - 50) / 100 = 0.5.
                var remainingMS		= info.EndTime * 1000 - now.Value; // these are long, need conversion as float for proper division
                var total			= (float) (info.EndTime - info.StartTime);
                var progress		= (total - (remainingMS / 1000f)) / total;

                elements.bar.value  = progress;
            }

            return;
        }

        // Highlight the furthest wave in mission order with any progress, else the first, raised
        // to messagedWave if that is further; progress {40, 0, 0} with messagedWave 1 gives
        // maxIndex 1.
        var maxIndex = waves.FindLastIndex(it => info.WaveProgress[it] > 0);
        if(maxIndex < 0)
            maxIndex = 0;

        if(maxIndex < messagedWave)
            maxIndex = messagedWave;

        if(lastWave != maxIndex) {
            Log.Debug("Max wave changed, now {0}", maxIndex);
        }
        
        foreach (var pair in info.WaveProgress)
        {
            Elements elements;
            if(!this.elements.TryGetValue(pair.Key, out elements))
                continue;

            Details definition;
            if(!this.info.TryGetValue(pair.Key, out definition))
                continue;

            var waveIndex = waves.FindIndex(it => it == pair.Key);
            // Waves past the highlight with no progress stay hidden, so slots appear one by one as
            // the mission advances.
            if(pair.Value <= 0 && waveIndex > maxIndex) {
                elements.parentProgress.SetActive(false);
                continue;
            } else {
                elements.parentProgress.SetActive(true);
            }

            var bar					= elements.bar;
            if (bar != null)
            {
                // Counts are out of definition.max, so 40 of 100 gives 0.4.
                bar.value				= ((float) pair.Value) / definition.max;
                if(bar.thumb != null) {
                    bar.thumb.gameObject.SetActive(waveIndex == maxIndex);
                }
            }

            // Blink is switched on only here, once per change of highlight; wave 0 is skipped when
            // blinkFirstWave is false.
            if(waveIndex == maxIndex) {
                if(lastWave != maxIndex) {
                    if(maxIndex > 0 || blinkFirstWave) {
                        if(elements.blink != null) {
                            elements.blink.SetActive(true);
                        }
                    }
                }
            }
        }

        lastWave = maxIndex;
    }

    private void OnAllyChanged(GameManager.Ally ally) 
    {
        if(ally.playerId != Singleton<SessionManager>.Instance.localPlayerId.ToString())
            return;

        // Same skin already applied: nothing to do, and the subscription stays.
        if(suit != null && ally.skinId == suit.SkinId) {
            Log.Warning("DetailedProgress: ally skinId is not suit skinId: {0} != {1}", ally.skinId, suit.SkinId);
            return;
        }

        // A failed TryGetValue leaves suit null, so a later event tries again.
        if(!Model.Instance.Skins.TryGetValue(ally.skinId.Value, out suit)) {
            Log.Warning("DetailedProgress: no suit for {0}", ally.skinId.Value);
            return;
        }

        // Swaps the first sprite proxy under each bar, the survival bar included, to the skin
        // icon.
        foreach(var MyPair in elements) {
            var iconSprite = MyPair.Value.bar.GetComponentInChildren<UISpriteProxy>();
            if(iconSprite != null) {
                iconSprite.allowAsync = BaseProxy<UIAtlas>.AllowAsync.Always;
                Log.Debug("DetailedProgress: suit icon ChangeAsset to {0}", suit.Icon);
                iconSprite.ChangeAsset(suit.Icon);
            }
        }

        // Applied once: stop listening and mark setup done.
        Singleton<GameManager>.Instance.AllyChanged -= OnAllyChanged;
        setupComplete = true;
    }

    protected IEnumerator Create(GameInfo gameInfo)
    {
        this.elements = new Dictionary<string, Elements>();
        this.info = new Dictionary<string, Details>();
        this.waves = new List<string>();

        var complete = false;
        // Polls each frame until the startup manager reports ready; model data is read only after
        // that.
        Singleton<StartupManager>.Instance.Callback(() => complete = true);
        while(!complete) yield return 0;

        var model = Model.Instance;

        Mission mission;
        if(!model.Missions.TryGetValue(gameInfo.MissionId, out mission)) {
            Log.Warning("Cannot find mission ID {0}", gameInfo.MissionId);
            yield break;
        }

        // This local shadows the waves field: from here, waves is the MissionWave list and
        // this.waves the id list.
        List<MissionWave> waves;
        if(!model.MissionWaves.TryGetValue(mission.WaveGroupId, out waves)) {
            Log.Warning("Cannot find wave group id {1} for mission ID {0}",gameInfo.MissionId, mission.WaveGroupId);
            yield break;
        }

        // Modes not listed get no tracked waves and fall through to the survival layout.
        switch (mission.Mode) {
        case MissionMode.BossBattle:
            // Boss battle are hero progress, not enemy wave
            waves = waves.FindAll(wave => wave.WaveType == WaveType.EnemyWave);
            break;
        case MissionMode.Defend:
            // outside repealer, destructible, interactive are enemy "waves". yes this sucks.
            waves = waves.FindAll(wave => wave.WaveType == WaveType.DestructibleWave || wave.WaveType == WaveType.InteractiveWave);
            break;
        case MissionMode.Assault:
            waves = waves.FindAll(wave => wave.WaveType == WaveType.DestructibleWave || wave.WaveType == WaveType.InteractiveWave);
            break;
        default:
            waves = new List<MissionWave>();
            break;
        }

        var waveIndex = 0;
        var waveCount = waves.Count;

        foreach(var wave in waves) {
            this.waves.Add(wave.WaveId);

            var info			= DetailsForWave(wave);
            this.info[wave.WaveId]	= info;

            GameObject		newTemplate		= null;
            // Clones are named item00, item01 and so on; the layout loop finds them by this same
            // format and order.
            var				newName		    = string.Format("item{0:00}", waveIndex++);
            // Parent of all children are in this container.
            newTemplate				= HierarchyExtensions.InstantiateAsChild(container.transform, template);

            newTemplate.name				= newName;
            newTemplate.SetActive(true);

            teardownObjects.Add(newTemplate);

            var prefabProxy			        = newTemplate.GetComponentInChildren<PrefabProxy>();
            if(prefabProxy == null) 
                continue;

            prefabProxy.allowAsync			= BaseProxy<GameObject>.AllowAsync.Always;
            // Every wave loads the numEnemies prefab, since DetailsForWave always returns that
            // code.
            prefabProxy.ChangeAsset(string.Format(AssetPath, info.code + ".prefab"));
        }

        // No tracked waves: one slot; waveCount 1 keeps the width division below from dividing by
        // zero.
        if(waveCount == 0) {
            waveCount = 1;

            GameObject		newTemplate		= null;
            var				newName		    = string.Format("item{0:00}", 0);

            newTemplate = HierarchyExtensions.InstantiateAsChild(container.transform, template);

            newTemplate.name				= newName;
            newTemplate.SetActive(true);

            teardownObjects.Add(newTemplate);

            var prefabProxy			        = newTemplate.GetComponentInChildren<PrefabProxy>();
            if(prefabProxy != null) {
                prefabProxy.allowAsync			= BaseProxy<GameObject>.AllowAsync.Always;
                prefabProxy.ChangeAsset(string.Format(AssetPath, "numEnemies.prefab"));
            }
        }
        // wait for all prefabs to instantiate

        foreach(var prefabProxy in container.GetComponentsInChildren<PrefabProxy>()) {
            // Layout reads the loaded prefab's first child, so each proxy must finish loading
            // first.
            yield return StartCoroutine(prefabProxy.WaitForLoad());
        }

        // Slots are equal width, left to right: a 600-wide container with 3 waves gives
        // widgetWidth 200 and x offsets 0, 200, 400.
        var xOffset = Vector3.zero;
        // Get the UIWidget of this progress element
        var widgetWidth = container.width / waveCount;
        // Starts with a 0th element
        waveIndex = 0;
        while(waveIndex < waves.Count)
        {
            var childName = string.Format("item{0:00}", waveIndex);
            // A slot skipped here does not advance xOffset, so the following slots move left into
            // its place.
            var newTemplate = container.transform.FindChild(childName);
            if(newTemplate == null) {
                Log.Error("Didn't create instance in DetailedProgress {0} ({1})??", childName, DetailsForWave(waves[waveIndex]).code);
                waveIndex++;
                continue;
            }

            if(newTemplate.childCount <= 0) {
                Log.Error("Didn't create child in DetailedProgress {0} ({1})??", childName, DetailsForWave(waves[waveIndex]).code);
                waveIndex++;
                continue;
            }

            // The bar widget is the first child of the loaded prefab instance, not the clone
            // itself.
            var widget				= newTemplate.GetComponentInChildren<PrefabProxy>().transform.GetChild(0).GetComponent<UIWidget>();
            if(widget == null) {
                Log.Error("No widget in DetailedProgress {0} ({1})??", childName, DetailsForWave(waves[waveIndex]).code);
                waveIndex++;
                continue;
            }

            var waveId				= waves[waveIndex].WaveId;

            var definition					= info[waveId];

            var wave = waves[waveIndex];

            var elements			        = new Elements();
            elements.parentProgress			= widget.gameObject;
            elements.bar					= widget.GetComponentInChildren<UIProgressBar>();
            this.elements[waveId]			    = elements;

            var blink					    = newTemplate.FindChild(blinkTransformName);
            if(blink != null)
            {
                elements.blink			= blink.gameObject;
                elements.blink.SetActive(false);
            }

            var enemyIcon				    = newTemplate.FindChild(enemyIconName);
            if(enemyIcon != null)
            {
                var hasIcon				    = false;
                // The icon shows only when the wave names both an atlas and an icon and the slot
                // has a sprite proxy.
                if(definition.hasEnemy)
                {
                    var sprite			    = enemyIcon.GetComponentInChildren<UISpriteProxy>();
                    if(sprite != null) 
                    {
                           enemyIcon.gameObject.SetActive(true);
                           hasIcon			    = true;
                           sprite.allowAsync   = BaseProxy<UIAtlas>.AllowAsync.Always;
                           sprite.ChangeAsset(wave.ProgressIcon, string.Format(AssetPath, wave.ProgressAtlas + ".prefab"));
                    }
                }

                enemyIcon.gameObject.SetActive(hasIcon);
            }

            if(elements.bar != null) {
                // With 100 steps the bar snaps to whole counts out of max.
                elements.bar.numberOfSteps		= definition.max;
            }

            // The inner prefab sits at the slot origin at full slot size, while the clone's own
            // widget is moved to xOffset.
            widget.transform.localPosition 		= Vector3.zero;
            widget.height						= container.height;
            widget.width						= widgetWidth;

            // Get the UIWidget of this progress element
            widget						= newTemplate.GetComponent<UIWidget>();
            widget.transform.localPosition		= xOffset;
            widget.height						= container.height;
            widget.width						= widgetWidth;

            // Hide the last end divider
            if(waveIndex == waves.Count -1) {
                // Only the last slot loses its trailing divider.
                var divider					= newTemplate.FindChild(dividerTransformName);
                if(divider != null) 
                {
                    divider.gameObject.SetActive(false);
                }
            }

            debugElements.Add(elements);

            xOffset.x += widgetWidth;
            waveIndex++;
        }

        // Survival layout: item00 is keyed "survival", spans the whole container, and has no icon
        // or divider.
        if(waves.Count == 0) {
            // display survive for one wave

            var childName = string.Format("item{0:00}", 0);
            var newTemplate = container.transform.FindChild(childName);
            if(newTemplate == null) {
                Log.Error("Didn't create instance in DetailedProgress {0} ({1})??", childName, "numEnemies");
                yield break;
            }

            if(newTemplate.childCount <= 0) {
                Log.Error("Didn't create child in DetailedProgress {0} ({1})??", childName, "numEnemies");
                yield break;
            }

            var widget				= newTemplate.GetComponentInChildren<PrefabProxy>().transform.GetChild(0).GetComponent<UIWidget>();
            if(widget == null) {
                Log.Error("No widget in DetailedProgress {0} ({1})??", childName, "numEnemies");
                yield break;
            }

            const string waveId		= "survival";

            var elements			        = new Elements();
            elements.parentProgress			= widget.gameObject;
            elements.bar					= widget.GetComponentInChildren<UIProgressBar>();
            this.elements[waveId]			= elements;

            var blink					    = newTemplate.FindChild(blinkTransformName);
            if(blink != null)
            {
                elements.blink			= blink.gameObject;
                elements.blink.SetActive(false);
            }

            var enemyIcon				    = newTemplate.FindChild(enemyIconName);
            if(enemyIcon != null)
            {
                enemyIcon.gameObject.SetActive(false);
            }

            widget.transform.localPosition = Vector3.zero;
            widget.height = container.height;
            widget.width = container.width;

            // Get the UIWidget of this progress element
            widget					= newTemplate.GetComponent<UIWidget>();
            widget.transform.localPosition		= Vector3.zero;
            widget.height						= container.height;
            widget.width						= container.width;

            // Hide the last end divider
            var divider					= newTemplate.FindChild(dividerTransformName);
            if(divider != null) {
                divider.gameObject.SetActive(false);
            }
        }

        // Subscribed only once the elements exist, since OnAllyChanged walks them; then the bars
        // are drawn once from the info Create started with.
        Singleton<GameManager>.Instance.AllyChanged += OnAllyChanged;
        SetProgress(gameInfo);
    }

    /// <summary>
    /// Display settings for one slot: prefab code, the count that fills the bar, and whether an
    /// enemy icon applies.
    /// </summary>
    private struct Details 
    {
        public string			code;
        public int				max;
        public bool				hasEnemy;
    }

    /// <summary>
    /// Max is always 100 and code always numEnemies; hasEnemy is true only when both ProgressAtlas
    /// and ProgressIcon are non-empty.
    /// </summary>
    private Details DetailsForWave(MissionWave wave) 
    {
        return new Details() {
            max         = 100,
            code		= "numEnemies",
            hasEnemy	= !string.IsNullOrEmpty(wave.ProgressAtlas) && !string.IsNullOrEmpty(wave.ProgressIcon),
        };
    }
}
