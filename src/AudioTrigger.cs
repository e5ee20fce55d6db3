/*
 * Plays a sound group at random intervals, but only while the audio manager's music mode is
 * AmbienceOnly. Start creates a sound group creator as a child of this object, optionally adds it
 * to a named pool, picks the transform the sound plays from, and subscribes to mode changes, which
 * then call Stop and Play. Play starts the RunTrigger coroutine, which repeats wait-then-play
 * until Stop clears isPlaying or a single play ends it. OnDestroy unsubscribes, stops, and
 * destroys the named pool.
 */
using UnityEngine;
using System.Collections;

using BridaFen;

/// <summary>
/// Plays a specific sound at random intervals (min & max delay seconds).
/// </summary>
public class AudioTrigger : MonoBehaviour
{
        public DynamicSoundGroupCreator soundAsset;

        [Tooltip("Optional, if you want this sound in a specific sound pool.")]
        public string soundPoolId;

        [Range(0, 60)]
        public float minDelaySeconds = 1;

        [Range(0, 60)]
        public float maxDelaySeconds = 5;

        public bool startImmediately = true;

        [Tooltip("Sounds with no delay will not loop.")]
        public bool playOnlyOnce = false;

        [Tooltip("Uncheck this if you don't want the sound to be heard relative to the hero.")]
        public bool isPositional = true;

        /// <summary>
        /// True from Play until Stop; it keeps the RunTrigger loop alive and lets Play and Stop
        /// skip redundant work.
        /// </summary>
        bool isPlaying = false;
        Transform position;

        void Start()
        {
                DynamicSoundGroupCreator source = AudioManager.Instance.CreateSoundGroupCreator(soundAsset.gameObject);
                source.transform.parent = this.gameObject.transform;

                if (!string.IsNullOrEmpty(soundPoolId))
                {
                        // Add the sound group creator to the requested sound pool
                        AudioManager.Instance.AddSoundGroupCreatorToPool(soundAsset, soundPoolId);
                }

                // With both delays at zero, Random.Range returns 0 and the loop would fire every
                // frame, so the sound is forced to play once instead.
                if (minDelaySeconds == 0 && maxDelaySeconds == 0)
                {
                        this.playOnlyOnce = true;
                }

                // Non-positional sounds play from the UI camera, else from the main camera, else
                // they fall back to this object.
                if (isPositional)
                {
                        // Make the sound's position be this object's position.
                        this.position = this.transform;
                }
                else if (UICamera.mainCamera != null)
                {
                        this.position = UICamera.mainCamera.transform;
                }
                else if (Camera.main != null)
                {
                        this.position = Camera.main.transform;
                }
                // Can't find a camera - make the sound positional 
                else
                {
                        this.position = this.transform;
                }

                // Starts right away only if the mode is already AmbienceOnly; otherwise
                // HandleMusicModeChanged starts it when that mode is entered.
                if (this.startImmediately && AudioManager.Instance.musicMode == AudioManager.MusicMode.AmbienceOnly)
                {
                        Play();
                }

                AudioManager.Instance.MusicModeChanged += HandleMusicModeChanged;
        }

        void OnDestroy()
        {
                AudioManager.Instance.MusicModeChanged -= HandleMusicModeChanged;

                Stop();
                if (!string.IsNullOrEmpty(soundPoolId))
                {
                        AudioManager.Instance.DestroySoundPool(soundPoolId);
                }
        }

        public void Play()
        {
                Assert.True(this.soundAsset != null, string.Format("{0} {1} has no soundgroup id to play", this.name, GetType().Name));
                Assert.True(minDelaySeconds <= maxDelaySeconds, string.Format("{0} {1} min delay ({2}) must be <= max delay ({3})",
                                                                              this.name, GetType().Name, this.minDelaySeconds, this.maxDelaySeconds));

                if (this.soundAsset == null || minDelaySeconds > maxDelaySeconds)
                {
                        return;
                }

                if (isPlaying)
                {
                        // Coroutines started by name can be stopped by name, so a second Play
                        // restarts the loop and its random delay instead of running two loops.
                        StopCoroutine("RunTrigger");
                }

                isPlaying = true;

                StartCoroutine("RunTrigger");
        }

        public void Stop()
        {
                if (!isPlaying)
                {
                        return;
                }

                isPlaying = false;
                StopCoroutine("RunTrigger");
                // Stop returns early unless Play has run, so OnDestroy can always call it and this
                // sound stop only happens after a Play.
                AudioManager.Instance.StopSound(soundAsset.name, this.gameObject.transform);
        }

        IEnumerator RunTrigger()
        {
                while (isPlaying)
                {
                        // The float overload of Random.Range picks a value between the two bounds;
                        // with 1 and 5, each wait falls anywhere from 1 to 5 seconds.
                        float waitTime = Random.Range(minDelaySeconds, maxDelaySeconds);
                        yield return new WaitForSeconds(waitTime);

                        AudioManager.Instance.PlaySoundPositional(this.soundAsset.name, position);

                        if (playOnlyOnce)
                        {
                                break;
                        }
                        else
                        {
                                yield return null;
                        }
                }
        }

        void HandleMusicModeChanged(AudioManager.MusicMode oldMode, AudioManager.MusicMode newMode)
        {
                // If both modes are AmbienceOnly, both branches run and the loop restarts.
                if (oldMode == AudioManager.MusicMode.AmbienceOnly)
                {
                        Stop();
                }

                if (newMode == AudioManager.MusicMode.AmbienceOnly)
                {
                        Play();
                }
        }
}
