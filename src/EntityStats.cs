/*
 * Keeps per-entity stat values keyed by EntityStatId, each holding a current and a maximum value,
 * in a dictionary that is emptied when the component is destroyed. The first write of a stat
 * without a maximum makes its maximum equal to the value. Reads of an absent stat fall back to 0
 * for the current value and 1 for the maximum.
 */
using System.Collections.Generic;
using Holoville.HOTween;

public class EntityStats : UnityEngine.MonoBehaviour {
    private readonly Dictionary<EntityStatId, Stat> _stats = new Dictionary<EntityStatId, Stat>();

    private void OnDestroy () {
        _stats.Clear();
    }

    /// <summary>
    /// On an existing stat only the current value changes, so SetStat(Stamina, 100) then
    /// SetStat(Stamina, 40) leaves current 40 and maximum 100.
    /// </summary>
    public void SetStat(EntityStatId stat, float value) {
        if ( _stats.ContainsKey(stat) ) {
            _stats[stat].currentValue = value;
        }
        else {
            _stats[stat] = new Stat { currentValue = value, maximumValue = value };
        }
    }

    /// <summary>
    /// Writes both values whether or not the stat already exists.
    /// </summary>
    public void SetStat(EntityStatId stat, float value, float maxValue) {
        if ( _stats.ContainsKey(stat) ) {
            _stats[stat].currentValue = value;
            _stats[stat].maximumValue = maxValue;
        }
        else {
            _stats[stat] = new Stat { currentValue = value, maximumValue = maxValue };
        }
    }

    public float GetStat(EntityStatId stat) {
        Stat result;
        if ( _stats.TryGetValue(stat, out result) ) {
            return result.currentValue;
        }
        return 0.0f;
    }

    /// <summary>
    /// An absent stat reports a maximum of 1, while GetStat reports 0 for it.
    /// </summary>
    public float GetStatMaximum(EntityStatId stat) {
        Stat result;
        if ( _stats.TryGetValue(stat, out result) ) {
            return result.maximumValue;
        }
        return 1.0f;
    }

    private class Stat {
        public float currentValue;
        public float maximumValue;
    }
}
