/*
 * A cinema action that spawns a widget prefab under an anchor found by reference key, then
 * positions, rotates and flips it. The widget either follows the player through NGUI anchors or
 * sits at the offset from the anchor. After an optional fade in, it either waits a set time, fades
 * out and destroys itself, or registers with the sequence step so the step destroys it on
 * completion. Start shortens the wait so that the fades fit inside it.
 */
using System.Collections;
using UnityEngine;

using BridaFen;

/// <summary>
/// This Action creates anything inheritted from UIWidget (includes UITextWidget, UISprite, and many others) and anywhere in the scene.
/// The widget object is added as a child of the referenceKey object. 
/// </summary>
public class CinemaCreateGuiElement : CinemaGuiElementAction
{
        /// <summary>
        /// FlipXAndY is tested by its own value, not as X and Y bits, so each of the four values is
        /// handled explicitly.
        /// </summary>
        public enum FlipElement
        {
                None = 0,
                FlipX = 1,
                FlipY = 2,
                FlipXAndY = 3
        }

        public enum FollowTarget
        {
                None = 0,
                Player = 1,
        }

        [Tooltip("The prefab to create when this Action runs.")]
        public GameObject prefabToCreate;

        [Tooltip("The new GUI object will be positioned relative to is object. Use a scene \"root\" object, if it should be relative to the whole screen.")]
        public string anchorReferenceKey;

        [Tooltip("This offset is relative to the anchor object.")]
        public Vector2 offset;

        [Range(0, 359), Tooltip("The angle in degrees to rotate clockwise.")]
        public int angle;

        [Tooltip("Optionally flip the GUI element on its X axis, Y axis, or both.")]
        public FlipElement flip = FlipElement.None;

        [Tooltip("Optionally destroy the GUI element after some number of seconds (can be fractional, ie, 2.5). Leave zero to not destroy the GUI element during this Action.")]
        [Range(0, 300)]
        public float destroyAfterWaitingSeconds = 0;

        [Tooltip("If specified, the new GUI object will follow this world object.")]
        public FollowTarget followTarget = FollowTarget.None;

        public bool fade = true;

        Transform transformToFollow;

        void Start()
        {
                if (prefabToCreate == null)
                {
                        Log.Error("'{0}' {1} has no prefab specified", name, GetType().Name);
                }
                if (string.IsNullOrEmpty(anchorReferenceKey))
                {
                        Log.Error("'{0}' {1} has no anchor reference key", name, GetType().Name);
                }

                fadeStyle = fade ? FadeStyle.FadeIn : FadeStyle.None;
                // The configured time covers the fade in, the visible time and the fade out: with
                // a 3 second wait and a fade duration of 0.5, the wait becomes 3 - 1 = 2; a 0.8
                // second wait would go negative and is clamped to 0.1.
                if (destroyAfterWaitingSeconds > 0 && fadeStyle == FadeStyle.FadeIn)
                {
                        // Compensate wait time for fade in/out duration
                        destroyAfterWaitingSeconds -= (fadeDuration * 2);
                        destroyAfterWaitingSeconds = Mathf.Max(0.1f, destroyAfterWaitingSeconds);
                }
        }

        public override IEnumerator Run()
        {
                if (string.IsNullOrEmpty(anchorReferenceKey))
                {
                        yield break;
                }
                GameObject anchor = FindObjectByRefKey(anchorReferenceKey);
                if (anchor == null)
                {
                        Log.Debug("'{0}' {1} couldn't find anchor object '{2}'", name, GetType().Name, anchorReferenceKey);
                        yield break;
                }

                // NGUITools.AddChild instantiates the prefab as a child of the anchor and puts it
                // on the anchor's layer.
                GameObject widgetObject = NGUITools.AddChild(anchor, prefabToCreate);
                widgetInstance = widgetObject.GetComponentInChildren<UIWidget>();
                if (widgetInstance == null)
                {
                        Log.Error("'{0}' {1} object '{2}' has no UIPanel component", name, GetType().Name, widgetObject.name);
                        Destroy(widgetObject);
                        yield break;
                }

                // If no player entity is found, neither anchoring nor the offset is applied, so
                // the widget keeps the prefab's local position.
                if (followTarget == FollowTarget.Player)
                {
                        IntentEntity player = EntityManager.Instance.GetPlayerEntity();
                        if (player != null)
                        {
                                // Make the widget stay above the player.
                                // Overrides "offset" position. 
                                widgetInstance.SetAnchor(player.transform);
                                // Each anchor gets relative 0 and an absolute offset, so offset.y
                                // moves the widget's bottom edge and offset.x moves its left edge
                                // relative to the player transform.
                                widgetInstance.bottomAnchor.Set(0, offset.y);
                                widgetInstance.leftAnchor.Set(0, offset.x);
                        }
                }
                else
                {
                        widgetInstance.transform.localPosition = new Vector3(offset.x, offset.y, 0);
                }

                // Rotating about the view axis by angle degrees replaces any rotation the prefab
                // had.
                widgetInstance.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

                if (flip != FlipElement.None)
                {
                        // Negating a scale component mirrors the widget on that axis; for example,
                        // FlipXAndY turns (1, 1, 1) into (-1, -1, 1).
                        Vector3 scale = widgetInstance.transform.localScale;
                        if (flip == FlipElement.FlipX || flip == FlipElement.FlipXAndY)
                        {
                                scale.x = -scale.x;
                        }
                        if (flip == FlipElement.FlipY || flip == FlipElement.FlipXAndY)
                        {
                                scale.y = -scale.y;
                        }
                        widgetInstance.transform.localScale = scale;
                }

                if (fadeStyle == FadeStyle.FadeIn)
                {
                        yield return StartCoroutine("FadeIn");
                }

                // After the adjusted wait, the whole spawned object is destroyed here rather than
                // by the step, so the step is never given it.
                if (destroyAfterWaitingSeconds > 0)
                {
                        yield return new WaitForSeconds(destroyAfterWaitingSeconds);

                        if (fadeStyle == FadeStyle.FadeIn)
                        {
                                // The widget fades out only when fade in was used, matching the
                                // time taken off the wait in Start.
                                yield return StartCoroutine("FadeOut");
                        }

                        Destroy(widgetObject);
                }
                else
                {
                        // With no timed destroy, the widget outlives this Run and is left to the
                        // step.
                        var step = GetComponent<CinemaSequenceStep>();
                        if (step != null)
                        {
                                // All objects must manage their own deletion. When the step is done, it tells
                                // each of the objects to delete. Do this so that objects may be deleted early.
                                step.DestroyWhenComplete(widgetInstance.gameObject);
                        }
                        else
                        {
                                Log.Error("{0} '{1}' has no {2} component, can't destroy widget when done", GetType().Name, name, typeof(CinemaSequenceStep).Name);
                        }
                }
        }
}
