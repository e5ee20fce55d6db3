/*
 * Plays the sound asset named by soundAssetId through the AudioManager singleton, with null as the
 * position. The action ends at once without waiting for the sound, and logs when there is no
 * AudioManager.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;
using TaltaDor.DataModel;

/// <summary>
/// Plays a sound.
/// </summary>
public class CinemaPlaySoundEffect : CinemaAction
{
    [Tooltip("For example, \"sfx_aura_skill1\".")]
    public
    string soundAssetId;

    public
    override IEnumerator Run()
    {
        AudioManager audio = AudioManager.Instance;

        if (audio == null)
        {
            Log.Error("{0} '{1}' found no AudioManager", GetType().Name, name);
            yield break;
        }

        audio.PlaySoundPositional(soundAssetId, null);
    }
}
