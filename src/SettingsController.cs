/*
 * Runs the settings subscreen: version text, language label and the sound and music volume
 * sliders. OnReady sets up the scroller, labels, a test sound instance and the slider positions,
 * then sets ready. The slider callbacks do nothing until ready is set. A sound change then writes
 * the volume and plays the test sound, one playback at a time.
 */
using System.Collections;
using System.Collections.Generic;
using LCD.Bank;
using TaltaDor.Profile;
using UnityEngine;
using LCD;
using TaltaDor.DataModel;
using TaltaDor.Gacha;

public class SettingsController : HamburgerSubscreen<SettingsController>
{
    public      CamScroller             scroller;
	public      UISlider                soundVolume;
	public      UISlider                musicVolume;
	public      UILabel                 languageLabel;
	public      UILabel                 releaseVersion;
	public      DynamicSoundGroupCreator testSound; // prefab
    private     DynamicSoundGroupCreator testSoundLoaded; // instance
    private     bool                    ready = false;
    /// <summary>
    /// Non-null while a test playback runs; this stops a playback from starting again on every
    /// slider step.
    /// </summary>
    private     Coroutine               testPlaying;

    public void OnReady()
    {
        scroller.SyncBounds();
        scroller.JumpToValue(0f);
        // Client, data model and assets versions appear on the first line; server version and
        // build hash appear on the second.
        releaseVersion.text = string.Format("{0} {1} {2}\n{3}   {4}",
            MajorErrorManager.GetValue(StartupManager.SharedDataKey.ClientVersion),
            MajorErrorManager.GetValue(StartupManager.SharedDataKey.DataModelVersion),
            MajorErrorManager.GetValue(StartupManager.SharedDataKey.AssetsVersion),
            MajorErrorManager.GetValue(StartupManager.SharedDataKey.ServerVersion),
            MajorErrorManager.GetValue(StartupManager.SharedDataKey.BuildHash));

        languageLabel.text = PerSceneSingleton<TranslateScene>.Instance.Get("cur_language");

        // The test sound instance is created only once and kept for later OnReady calls.
        if (testSound != null && testSoundLoaded == null)
        {
            testSoundLoaded = AudioManager.CreateInstance(testSound, transform);
            if (testSoundLoaded != null)
            {
                testSoundLoaded.removeGroupsOnSceneChange = false;
            }
        }

        // The sliders are set from the stored volumes before ready is true, so any change
        // callbacks this fires are ignored.
        soundVolume.value = AudioManager.Instance.soundVolume;
        musicVolume.value = AudioManager.Instance.musicVolume;

        ready = true;
    }

    public void OnSoundChange()
    {
        if (!ready)
        {
            return;
        }

        // UIProgressBar.current is the slider whose change raised this callback.
        AudioManager.Instance.soundVolume = UIProgressBar.current.value;
        if (testSoundLoaded != null && testPlaying == null)
        {
            testPlaying = StartCoroutine(PlayTest());
        }
    }

    private IEnumerator PlayTest()
    {
        yield return StartCoroutine(AudioManager.Instance.PlayTestSoundAndWait(testSound.name));
        // Clearing the handle after playback lets the next slider change play the test again.
        testPlaying = null;
    }

    public void OnMusicChange()
    {
        if (!ready)
        {
            return;
        }

        // The music volume is written straight away; music changes play no test sound.
        AudioManager.Instance.musicVolume = UIProgressBar.current.value;
    }
}
