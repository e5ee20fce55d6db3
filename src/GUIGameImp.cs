/*
 * Owns the in-game GUI root and creates one health display per game entity. Awake registers the
 * object as Instance, clears widget anchors and hides the five entity templates; the Start
 * coroutine then loads the overlay, death and result subscreens and builds one ObjectPool per
 * template before setting ready. AddEntity picks a template from the entity's type, MakeEntity
 * takes a pooled copy or instantiates one and shifts its widget depths, and RemoveEntity returns
 * it to the pool that matches the same type. HUD calls are forwarded to the overlay; mission end
 * and local death hide it and bring up the result or death screen over a darkened background.
 */
using UnityEngine;
using TaltaDor.DataModel;

using TaltaDor;
using GalleniaCommon;
using System;
using TaltaDor.Game;
using Holoville.HOTween;

public class GUIGameImp : GUIGameInterface
{
    /// <summary>
    /// Set in Awake and cleared in OnDisable; GUIEntityImp checks it for null before calling it.
    /// </summary>
    [HideInInspector]
    public static GUIGameImp Instance;

    [HideInInspector]
    public bool ready;

    public GameObject darkenOverlay;
    public GameObject movableUI;

    GUIOverlayController overlay;

    /// <summary>
    /// Counter behind NextId; it only increases, so names stay distinct for the life of this
    /// instance.
    /// </summary>
    int index;

    ObjectPool entityGuiPool;
    ObjectPool allyGuiPool;
    ObjectPool selfGuiPool;
    ObjectPool bossGuiPool;
    ObjectPool interactiveGuiPool;
    public GameObject entityTemplate;
    public GameObject allyEntityTemplate;
    public GameObject selfEntityTemplate;
    public GameObject bossEntityTemplate;
    public GameObject interactiveEntityTemplate;

    /// <summary>
    /// Depth offset added to the next entity's widgets; it starts at 0 and falls by the widget
    /// count of each entity made.
    /// </summary>
    int nextDepth;

    ResultController missionCompleteSplash;
    public AudioClip missionCompleteSound;

    public DeathUIController deathUI;

    /// <summary>
    /// When false, displays are instantiated and destroyed instead of pooled.
    /// </summary>
    bool usePooling = true;

    /// <summary>
    /// Every widget except the one named "Safe Area" loses its anchor. The templates are hidden so
    /// only copies appear, and the darken overlay stays up with the movable UI hidden until
    /// BeginPlay.
    /// </summary>
    void Awake()
    {
        Instance = this;

        var widgets = GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
        {
            if (widget.gameObject.name == "Safe Area")
                continue;
            widget.SetAnchor((Transform)null);
        }

        if (entityTemplate != null)
            entityTemplate.SetActive(false);

        if (allyEntityTemplate != null)
            allyEntityTemplate.SetActive(false);

        if (selfEntityTemplate != null)
            selfEntityTemplate.SetActive(false);

        if (bossEntityTemplate != null)
            bossEntityTemplate.SetActive(false);

        if (interactiveEntityTemplate != null)
            interactiveEntityTemplate.SetActive(false);

        if (darkenOverlay != null)
            darkenOverlay.SetActive(true);

        if (movableUI != null)
            movableUI.SetActive(false);
    }

    /// <summary>
    /// Each subscreen Load finishes before its Instance is read. If deathUI was assigned in the
    /// inspector its load is skipped, and either way it starts hidden.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
		yield return StartCoroutine(GUIOverlayController.Load());
		overlay = Subscreen<GUIOverlayController>.Instance;

        PerSceneSingleton<FontPrecache>.Instance.Add(gameObject, FontPrecache.Class.Ascii);

        if (deathUI == null)
        {
            yield return StartCoroutine(DeathUIController.Load());
            deathUI = Subscreen<DeathUIController>.Instance;
        }
        if (deathUI != null)
            deathUI.gameObject.SetActive(false);

        yield return StartCoroutine(ResultController.Load());
        // already automatically put in the transform, so no setting parent
        missionCompleteSplash = Subscreen<ResultController>.Instance;
        missionCompleteSplash.gameObject.SetActive(false);

        // precache
        if (usePooling)
        {
            // All five pools get the same flags; only the template and precache count differ: 30
            // enemy, 4 ally, 2 self, 2 boss and 4 interactive.
            entityGuiPool = gameObject.AddComponent<ObjectPool>();
            entityGuiPool.SetName("entityGuiPool");
            entityGuiPool.deactivateInPool = false;
            entityGuiPool.disableAllComponents = true;
            entityGuiPool.PrecacheObjectsInPool(entityTemplate, 30);

            allyGuiPool = gameObject.AddComponent<ObjectPool>();
            allyGuiPool.SetName("allyGuiPool");
            allyGuiPool.deactivateInPool = false;
            allyGuiPool.disableAllComponents = true;
            allyGuiPool.PrecacheObjectsInPool(allyEntityTemplate, 4);

            selfGuiPool = gameObject.AddComponent<ObjectPool>();
            selfGuiPool.SetName("selfGuiPool");
            selfGuiPool.deactivateInPool = false;
            selfGuiPool.disableAllComponents = true;
            selfGuiPool.PrecacheObjectsInPool(selfEntityTemplate, 2);

            bossGuiPool = gameObject.AddComponent<ObjectPool>();
            bossGuiPool.SetName("bossGuiPool");
            bossGuiPool.deactivateInPool = false;
            bossGuiPool.disableAllComponents = true;
            bossGuiPool.PrecacheObjectsInPool(bossEntityTemplate, 2);

            interactiveGuiPool = gameObject.AddComponent<ObjectPool>();
            interactiveGuiPool.SetName("interactiveGuiPool");
            interactiveGuiPool.deactivateInPool = false;
            interactiveGuiPool.disableAllComponents = true;
            interactiveGuiPool.PrecacheObjectsInPool(interactiveEntityTemplate, 4);
        }

        ready = true;

        Singleton<StartupManager>.Instance.Callback(delegate()
        {
        });
    }

	/// <summary>
	/// Clearing Instance makes entity displays stop calling into a disabled GUI.
	/// </summary>
	void OnDisable()
	{
        Instance = null;
	}

    /// <summary>
    /// The subscreens are loaded as separate objects, so they are destroyed here along with this
    /// one.
    /// </summary>
    void OnDestroy()
    {
        if (deathUI != null)
            Destroy(deathUI.gameObject);
        deathUI = null;

        if (overlay != null)
            Destroy(overlay.gameObject);
        overlay = null;

        if (missionCompleteSplash != null)
            Destroy(missionCompleteSplash.gameObject);
        missionCompleteSplash = null;
    }

	/// <summary>
	/// Start must have finished, since overlay is used without a null check; this swaps the darken
	/// overlay for the movable UI and the overlay.
	/// </summary>
	public void BeginPlay()
	{
        if (darkenOverlay != null)
            darkenOverlay.SetActive(false);

        if (movableUI != null)
            movableUI.SetActive(true);

        overlay.gameObject.SetActive(true);
		var hideOnLoad = overlay.GetComponentInChildren<HideSubscreenOnLoad>();
		if (hideOnLoad != null)
            hideOnLoad.Show();
	}

    /// <summary>
    /// Index 7 gives "GUI007"; past 999 the number just grows longer, as in "GUI1000".
    /// </summary>
    string NextId()
    {
        ++index;
        return string.Format("GUI{0:000}", index);
    }

    /// <summary>
    /// Creates an empty, freshly named object beside this one under the same parent, with an
    /// identity local transform.
    /// </summary>
    GameObject MakeHost()
    {
        return new GameObject(NextId()
        )
        {
            transform = {
                parent = this.transform.parent, 
                localScale = Vector3.one, 
                localPosition = Vector3.zero,
                localRotation = Quaternion.identity
            }
        };
    }

    /// <summary>
    /// HOTween.From animates alpha from 0 up to the widget's current value over 0.3 s, so the
    /// overlay fades in.
    /// </summary>
    void ShowDarkenOverlay()
    {
        if (darkenOverlay != null)
        {
            darkenOverlay.SetActive(true);

            var widget = darkenOverlay.GetComponent<UIWidget>();
            if (widget != null)
            {
                HOTween.From(widget, 0.3f, new TweenParms()
                    .Prop("alpha", 0)
                    .Ease(EaseType.EaseInExpo));
            }
        }
    }

    /// <summary>
    /// Any type other than ally, local player, boss or interactive gets the enemy template.
    /// RemoveEntity must map types the same way so each display returns to the pool it came from.
    /// </summary>
    public override GUIEntityInterface AddEntity(IntentEntity target)
    {
        switch (target.type)
        {
            case IntentEntity.Type.Ally:
                return AddHeroEntity(target, allyEntityTemplate);
            case IntentEntity.Type.LocalPlayer:
                return AddHeroEntity(target, selfEntityTemplate);
            case IntentEntity.Type.BossEnemy:
                return AddBossEntity(target, bossEntityTemplate);
            case IntentEntity.Type.Interactive:
                return AddInteractiveEntity(target, interactiveEntityTemplate);
            default:
                return AddEnemyEntity(target);
        }
    }

    /// <summary>
    /// Expects the GUIEntityImp on guiObject itself, since GetComponent doesn't search children.
    /// The display is reset and its icon links cleared before pooling, and target.type picks the
    /// pool, so it must match the type used in AddEntity.
    /// </summary>
    public override void RemoveEntity(IntentEntity target, GameObject guiObject)
    {
        if(!usePooling)
        {
            Destroy(guiObject);
            return;
        }
        
        var guiEntity = guiObject.GetComponent<GUIEntityImp>();
        guiEntity.OnReturnToPool();

        var guiStatusIcon = guiObject.GetComponent<AllyStatusIcon>();
        if (guiStatusIcon != null)
        {
            guiStatusIcon.myEntity = null;
        }
            
        var guiBossStatusIcon = guiObject.GetComponent<BossStatusIcon>();
        if (guiBossStatusIcon != null)
        {
            guiBossStatusIcon.myEntity = null;
        }
            

        switch (target.type)
        {
            case IntentEntity.Type.Ally:
                allyGuiPool.AddToPool(guiObject);
                break;
            case IntentEntity.Type.LocalPlayer:
                selfGuiPool.AddToPool(guiObject);
                break;
            case IntentEntity.Type.BossEnemy:
                bossGuiPool.AddToPool(guiObject);
                break;
            case IntentEntity.Type.Interactive:
                interactiveGuiPool.AddToPool(guiObject);
                break;
            default:
                entityGuiPool.AddToPool(guiObject);
                break;
        }
    }

    GUIEntityInterface AddEnemyEntity(IntentEntity target)
    {
        var clone = MakeEntity(entityTemplate);
        var imp = clone.GetComponentInChildren<GUIEntityImp>();
        imp.SetTarget(target);
        return imp;
    }

    /// <summary>
    /// Ally and local player share this path; the template must contain an AllyStatusIcon, which is
    /// pointed at the entity.
    /// </summary>
    GUIEntityInterface AddHeroEntity(IntentEntity target, GameObject template)
    {
        var clone = MakeEntity(template);
        var imp = clone.GetComponentInChildren<GUIEntityImp>();
        imp.SetTarget(target);

        var icon = clone.GetComponentInChildren<AllyStatusIcon>();
        icon.myEntity = target;

        return imp;
    }

    /// <summary>
    /// Boss templates must contain a BossStatusIcon, which gets the entity through its own
    /// SetTarget.
    /// </summary>
    GUIEntityInterface AddBossEntity(IntentEntity target, GameObject template)
    {
        var clone = MakeEntity(template);
        var imp = clone.GetComponentInChildren<GUIEntityImp>();
        imp.SetTarget(target);

        var icon = clone.GetComponentInChildren<BossStatusIcon>();
        icon.SetTarget(target);

        return imp;
    }

    GUIEntityInterface AddInteractiveEntity(IntentEntity target, GameObject template)
    {
        var clone = MakeEntity(template);
        var imp = clone.GetComponentInChildren<GUIEntityImp>();
        imp.SetTarget(target);

        return imp;
    }
    
    /// <summary>
    /// The pool is chosen by reference comparison with the five template fields. It returns null
    /// when pooling is off or no template matches, which makes MakeEntity instantiate a copy;
    /// pooled copies go under the template's parent, like new ones.
    /// </summary>
    GameObject GetPooledGui(GameObject template)
    {
        if(!usePooling)
            return null;
        
        GameObject pooledObject = null;
        if(template == entityTemplate)
        {
            pooledObject = entityGuiPool.GetPooledObject(template.transform.parent);
        }
        else if(template == allyEntityTemplate)
        {
            pooledObject = allyGuiPool.GetPooledObject(template.transform.parent);
        }
        else if(template == selfEntityTemplate)
        {
            pooledObject = selfGuiPool.GetPooledObject(template.transform.parent);
        }
        else if(template == bossEntityTemplate)
        {
            pooledObject = bossGuiPool.GetPooledObject(template.transform.parent);
        }
        else if(template == interactiveEntityTemplate)
        {
            pooledObject = interactiveGuiPool.GetPooledObject(template.transform.parent);
        }
        
        return pooledObject;
    }

    /// <summary>
    /// Depth example: with nextDepth 0 and 6 widgets, the depths are unchanged and nextDepth
    /// becomes -6; the next 6-widget entity is shifted by -6 and leaves -12. Each newer display
    /// therefore draws beneath earlier ones.
    /// </summary>
    GameObject MakeEntity(GameObject template)
    {
        GameObject clone = GetPooledGui(template);
        if(clone == null)
            clone = template.transform.parent.InstantiateAsChild(template);
        
        // Activated whether pooled or new, since the template it copies was deactivated in Awake.
        clone.SetActive(true);
        
        clone.name = NextId();
        
        var numChildren = 0;
        foreach (var widget in clone.GetComponentsInChildren<UIWidget>())
        {
            widget.depth += nextDepth;
            ++numChildren;
        }

        nextDepth -= numChildren;

        if (nextDepth > 0)
            nextDepth = 0;

        return clone;
    }

    public void RemoveEntity(GUIEntityImp imp, Transform anchorTransform)
    {
    }

    /// <summary>
    /// Hero and skill calls are forwarded to the overlay and need Start to have loaded it.
    /// </summary>
    public override GUIHeroInterface AddHero()
    {
        return overlay.AddHero();
    }

    public override void ForceHero(GUIHeroInterface newHero)
    {
        overlay.ForceHero(newHero);
    }

    public override GUISkillInterface AddSkill()
    {
        return overlay.AddSkill();
    }

    /// <summary>
    /// The null check lets this run before Start has loaded the overlay, unlike the other forwards.
    /// </summary>
    public override void ClearSkills()
    {
        if (overlay != null)
        {
            overlay.ClearSkills();
        }
    }

    /// <summary>
    /// Returns at once; the result screen appears only after the coroutine's delay.
    /// </summary>
    public override void ShowGameComplete(MissionEnds situation)
    {
        Log.Debug("GUIGameInterface.ShowGameComplete()");
        StartCoroutine(WaitForAnimation(situation));

    }

    /// <summary>
    /// The delay comes from the numerical setting maxCelebrationTimer; if it is missing, 3 seconds
    /// is used and an error is logged. After that the overlay and death screen are hidden, the
    /// background darkens, the splash shows the situation, the sound plays and a stats request
    /// starts.
    /// </summary>
    System.Collections.IEnumerator WaitForAnimation(MissionEnds situation)
    {
 		double waitForCelebration;
 		if (!Model.Instance.NumericalSettings.TryGetValue("maxCelebrationTimer", out waitForCelebration))
 		{
 			waitForCelebration = 3.0;
            Log.Error("Player Celebration: Cannot find maxCelebrationTimer in numericalSettings");
       	}
 		yield return new UnityEngine.WaitForSeconds((float)waitForCelebration);

        overlay.gameObject.SetActive(false);
        deathUI.gameObject.SetActive(false);

        ShowDarkenOverlay();

        missionCompleteSplash.gameObject.SetActive(true);
        missionCompleteSplash.Display(situation);

        if(missionCompleteSound != null)
            NGUITools.PlaySound(missionCompleteSound);

        Singleton<PolledStatsManager>.Instance.StartRequest();
    }

	/// <summary>
	/// Mission progress, time left and status line are passed straight to the overlay.
	/// </summary>
	public override void SetMissionProgress(float proportion)
	{
        overlay.SetMissionProgress(proportion);
    }

    public override void SetMissionTimeLeft(long seconds)
    {
        overlay.SetMissionTimeLeft(seconds);
    }

    public override void SetStatusLine(string message)
    {
        overlay.SetStatusLine(message);
    }

    /// <summary>
    /// Waits 15 s, then shows completion with data from SessionManager.MakeTestEndGameData.
    /// </summary>
    System.Collections.IEnumerator TestEndGame()
    {
        var delay = new WaitForSeconds(15f);
        yield return delay;

        ShowGameComplete(SessionManager.MakeTestEndGameData());
    }

    /// <summary>
    /// Hides the overlay and shows the death screen over the darkened background. The promise is
    /// handed to deathUI.OnReady with both wait times and returned unresolved, so the answer
    /// arrives through deathUI.
    /// </summary>
    public override Future<GUIGameInterface.LocalPlayerAnswer> LocalPlayerDied(float defaultSecondsToWait, float maxSecondsToWait)
    {
        var promise = new Promise<GUIGameInterface.LocalPlayerAnswer>();

        overlay.gameObject.SetActive(false);

        // show permadeath
        deathUI.gameObject.SetActive(true);
        var hideOnLoad = deathUI.GetComponentInChildren<HideSubscreenOnLoad>();
        if (hideOnLoad != null)
            hideOnLoad.Show();

        ShowDarkenOverlay();

        deathUI.OnReady(promise, defaultSecondsToWait, maxSecondsToWait);

        return promise;

    }

    /// <summary>
    /// Waits 5 s, then one frame at a time until some GUIHeroInterface exists, then calls
    /// LocalPlayerDied with 20 and 60 seconds.
    /// </summary>
    System.Collections.IEnumerator TestDeath()
    {
        var delay = new WaitForSeconds(5f);
        yield return delay;

        while (FindObjectOfType(typeof(GUIHeroInterface)) == null)
            yield return 0;

        LocalPlayerDied(20, 60);
    }
}
