/*
 * Drives the preload screen's progress bar from MinigameSceneController.readyRatio once startup
 * finishes. Proc polls the ratio each frame and retweens the bar whenever it changes: slowly below
 * earlyPhaseMark, quickly after. Once the ratio reaches 1, it tweens the bar to full and keeps the
 * percentage label updated until the bar gets there.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using TaltaDor.DataModel;

public class PreloadController : MySubscreen<PreloadController>
{
    public static IEnumerator Load()
    {
        return Load(SceneRegistry.Scene.PreloadScene);
    }

	public UIProgressBar progress;
	public UILabel progressText;
	public Holoville.HOTween.EaseType easeType;

    float at = 0;
    float earlyAnimTime = 5;
    float lateAnimTime = 0.5f;
    float earlyPhaseMark = 0.15f;
    string progressTextString = "{0}%";

	void Start()
	{
		progress.value = 0;
		// Started by name, as a string-based coroutine.
		StartupManager.Instance.Callback(() => StartCoroutine("Proc"));
	}

    System.Collections.IEnumerator Proc()
    {
        while (at < 1)
        {
            yield return 0;

            // The label shows the animated bar value with one decimal, not the raw ratio; for
            // example, 0.375 shows 37.5%.
            progressText.text = string.Format(progressTextString, (progress.value * 100).ToString("F1"));

            float now = MinigameSceneController.readyRatio;
            if (now == at)
                continue;
            at = now;

            // For example, a ratio of 0.1 tweens over 5 seconds and 0.4 over 0.5 seconds.
            var animSpeed = at < earlyPhaseMark ? earlyAnimTime : lateAnimTime;
            // Killing the running tween first stops two tweens from driving the value at once.
            HOTween.Kill(progress);
            HOTween.To(progress, animSpeed, new TweenParms().Prop("value", at).Ease(easeType));
        }

		HOTween.To(progress, lateAnimTime, new TweenParms().Prop("value", 1).Ease(easeType));
        while (progress.value < 1)
        {
            yield return 0;
            progressText.text = string.Format(progressTextString, (progress.value * 100).ToString("F1"));
        }
    }
}
