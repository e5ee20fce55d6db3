/*
 * A scene component that builds the five indicator groups from Inspector prefabs and counts,
 * drives them each frame, and tracks which entities are on or off screen. Awake publishes it as
 * Instance. Start creates, initializes and registers the groups, Update calls UpdateIndicators on
 * each in registration order, and OnDestroy disposes them. The on-screen and off-screen sets
 * change only through NowOnScreen and NowOffScreen, which move an entity from one set to the
 * other, so an entity is never in both.
 */
using System.Collections.Generic;
using UnityEngine;
using BridaFen;

[AddComponentMenu("MicroRTS/Target Indicators/Target Indicator Manager")]
public class TargetIndicatorManager : MonoBehaviour
{
    #region Inspector

    public TargetIndicator allyIndicator;
    public int allyIndicatorCount;
    public TargetIndicator minionIndicator;
    public int minionIndicatorCount;
    public TargetIndicator bossIndicator;
    public int bossIndicatorCount;
    public TargetIndicator defendObjectiveIndicator;
    public int defendObjectiveIndicatorCount;
    public TargetIndicator interactiveIndicator;
    public int interactiveIndicatorCount;
    /// <summary>
    /// This is the threshold for IsCloseEnoughToHideIndicators. The comparison includes the
    /// boundary.
    /// </summary>
    public float indicatorHideDistance;

    public Material defendObjectiveNormal;
    public Material defendObjectiveDanger;
    public Material defendObjectiveCritical;

    #endregion Inspector

    #region Static Fields

    /// <summary>
    /// If more than one manager runs Awake, the last one becomes the Instance.
    /// </summary>
    public static TargetIndicatorManager Instance { get; private set; }

    #endregion Static Fields

    #region Fields

    private readonly List<ITargetIndicatorGroup> _groups = new List<ITargetIndicatorGroup> ();
    
    private readonly HashSet<IntentEntity> _onscreen = new HashSet<IntentEntity> ();
    private readonly HashSet<IntentEntity> _offscreen = new HashSet<IntentEntity> ();

    #endregion Fields

    #region Mono

    private void Awake ()
    {
        Instance = this;
    }

    private void Start ()
    {
        // Each group is initialized before it is registered, so it is subscribed to entity
        // destruction before its first UpdateIndicators.
        var minionIndicatorGroup = new MinionIndicatorGroup(minionIndicatorCount, minionIndicator);
        minionIndicatorGroup.Initialize();
        AddIndicatorGroup(minionIndicatorGroup);

        var allyIndicatorGroup = new AllyIndicatorGroup(allyIndicatorCount, allyIndicator);
        allyIndicatorGroup.Initialize();
        AddIndicatorGroup(allyIndicatorGroup);

        var bossIndicatorGroup = new BossIndicatorGroup(bossIndicatorCount, bossIndicator);
        bossIndicatorGroup.Initialize();
        AddIndicatorGroup(bossIndicatorGroup);

        var defendObjectiveIndicatorGroup = new DefendObjectiveIndicatorGroup(defendObjectiveIndicatorCount, defendObjectiveIndicator);
        defendObjectiveIndicatorGroup.Initialize();
        AddIndicatorGroup(defendObjectiveIndicatorGroup);

        var interactiveIndicatorGroup = new InteractiveIndicatorGroup(interactiveIndicatorCount, interactiveIndicator);
        interactiveIndicatorGroup.Initialize();
        AddIndicatorGroup(interactiveIndicatorGroup);
    }

    private void OnDestroy ()
    {
        Log.Debug ("---- {0}::{1} is destroying ----", name, GetType().Name);
        // Each group is disposed before the list is cleared, which unsubscribes its handlers and
        // destroys its clones.
        foreach (var group in _groups) {
            group.Dispose ();
        }
        _groups.Clear ();
    }

    private void Update ()
    {
        // The count is read once, so a group added during this pass first updates on the next
        // frame.
        for (int i = 0, count = _groups.Count; i < count; i++) {
            _groups [i].UpdateIndicators ();
        }
    }

    #endregion Mono

    #region Methods

    public void AddIndicatorGroup (ITargetIndicatorGroup group)
    {
        // Duplicates are only reported by the assertion. The Add below still runs.
        Assert.True (!_groups.Contains (group), string.Format ("{0} got duplicate indicator group (type={1})", name, group.GetType().Name));
        _groups.Add (group);
        Log.Debug ("Added target indicator group of type {0}", group.GetType().Name);
    }

    public void RemoveIndicatorGroup (ITargetIndicatorGroup group)
    {
        // Removing a group does not dispose it. The caller remains responsible for it.
        _groups.Remove(group);
        Log.Debug ("Removed target indicator group of type {0}", group.GetType ().Name);
    }

    public List<IntentEntity> GetOffScreenEntities ()
    {
        // Returns a copy, so the caller can keep or change it while the sets keep changing.
        return new List<IntentEntity>(_offscreen);
    }

    public bool IsEntityOnScreen(IntentEntity entity)
    {
        return _onscreen.Contains(entity);
    }

    public void NowOnScreen (IntentEntity entity)
    {
        // Removing from the opposite set first keeps the two sets disjoint.
        if (_offscreen.Contains(entity)) {
            _offscreen.Remove(entity);
        }
        _onscreen.Add(entity);
    }

    public void NowOffScreen (IntentEntity entity)
    {
        if (_onscreen.Contains(entity)) {
            _onscreen.Remove(entity);
        }
        _offscreen.Add(entity);
    }

    public bool IsCloseEnoughToHideIndicators (Vector3 origin, Vector3 entity)
    {
        // For example, with a hide distance of 10, points 6 apart on x and 8 apart on z are
        // exactly 10 apart and count as close.
        return Vector3.Distance (origin, entity) <= indicatorHideDistance;
    }

    #endregion Methods
}
