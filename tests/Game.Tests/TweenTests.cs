using System;
using UnityEngine;
using Xunit;

// Tween-driven scripts of the first commit, run by HOTween on the engine stand-in's frame loop.
public class TweenTests : IDisposable {
    public void Dispose() {
        EngineLoop.Reset();
    }

    [Fact]
    public void HotweenLabelCountsTheLabelUpToTheEndValue() {
        GameObject go = new GameObject("label");
        UILabel label = go.AddComponent<UILabel>();
        label.text = "{0} gold";

        HotweenLabel.To(label, 0.2f, 0f, 250f);
        HotweenLabel counter = go.GetComponent<HotweenLabel>();

        Assert.True(EngineLoop.RunUntil(() => counter.value == 250f, 5f));
        Assert.Equal("250 gold", label.processedText);
    }
}
