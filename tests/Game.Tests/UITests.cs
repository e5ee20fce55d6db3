/*
 * Tests two NGUI scripts, each built on a new GameObject with its widgets added as child objects.
 * xUnit calls Dispose after each test, which resets EngineLoop so that objects do not carry over
 * into the next test.
 */
using System;
using UnityEngine;
using Xunit;

// UI scripts of the first commit on the NGUI stand-in.
public class UITests : IDisposable {
    public void Dispose() {
        EngineLoop.Reset();
    }

    static T Widget<T>(string name, Transform parent) where T : Component {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    [Fact]
    public void RewardRangeEntryShowsTheLowerBoundOnBothLabels() {
        EventRewardRangeEntry entry = new GameObject("range").AddComponent<EventRewardRangeEntry>();
        entry.onLabel = Widget<UILabel>("on", entry.transform);
        entry.offLabel = Widget<UILabel>("off", entry.transform);

        // With 500 and 999, both labels show "500+", and only the upper bound is kept in maxRange.
        entry.ChangeRange(500, 999);

        Assert.Equal("500+", entry.onLabel.text);
        Assert.Equal("500+", entry.offLabel.text);
        Assert.Equal(999, entry.maxRange);
    }

    [Fact]
    public void RowLayoutStacksActiveChildrenByNameAndHeight() {
        RowLayout column = new GameObject("column").AddComponent<RowLayout>();
        UIWidget b = Widget<UIWidget>("b", column.transform);
        UIWidget a = Widget<UIWidget>("a", column.transform);
        // The hidden child is named "0", so it would sort first if it were laid out.
        UIWidget hidden = Widget<UIWidget>("0", column.transform);
        a.height = 40;
        b.height = 30;
        hidden.gameObject.SetActive(false);
        hidden.transform.localPosition = new Vector3(7f, 7f, 0f);

        // One frame is enough for the layout to run. "a" sorts before "b" and goes at 0, and "b"
        // goes below it at -40, which is a's height. The inactive child keeps its position of (7,
        // 7).
        EngineLoop.RunFrame();

        Assert.Equal(Vector3.zero, a.transform.localPosition);
        Assert.Equal(new Vector3(0f, -40f, 0f), b.transform.localPosition);
        Assert.Equal(new Vector3(7f, 7f, 0f), hidden.transform.localPosition);
    }
}
