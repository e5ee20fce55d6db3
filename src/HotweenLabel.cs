/*
 * Animates a number shown in a UILabel by tweening value and writing it, formatted, as the label's
 * localization parameter on each update.
 */
using UnityEngine;
using Holoville.HOTween;

public class HotweenLabel : MonoBehaviour {
  [System.NonSerialized]
  public float value;
  public string format = "0";

  public static void To(UILabel label, float time, float from, float to, string format = "0") {
    if (label == null)
      return;

    HotweenLabel target = NGUITools.AddMissingComponent<HotweenLabel>(label.gameObject);
    target.format = format;
    target.To(time, from, to);
  }

  protected void To(float time, float from, float to) {
    // Stops any running tween on this component so a new call restarts from the given start value.
    HOTween.Kill(this);
    value = from;
    HOTween.To(this, time, new TweenParms().Prop("value", to).OnUpdate(() => {
      UILabel label = GetComponent<UILabel>();
      label.SetLocalizationParameters(value.ToString(format));
    }));
  }
}
