/*
 * Removes a widget found by reference key: it tells the sequence step that the widget is being
 * deleted manually, optionally fades it out, then destroys the object holding the widget.
 */
using System.Collections;
using UnityEngine;

using BridaFen;

/// <summary>
/// This Action destroys any object derived from UIWidget. Useful for deleting GUI elements
/// which have been created with the CinematicCreateGuiElement.
/// </summary>
public class CinemaDeleteGuiElement : CinemaGuiElementAction
{
        [Tooltip("The reference key id of the widget to delete.")]
        public string referenceKey;
        public bool fade = true;

        void Start()
        {
                if (string.IsNullOrEmpty(referenceKey))
                {
                        Log.Error("{0} '{1}' must specify a reference key", GetType().Name, name);
                }

                // Only fading out applies when deleting; with fade off, the widget is destroyed at
                // once.
                fadeStyle = fade ? FadeStyle.FadeOut : FadeStyle.None;
        }

        public override IEnumerator Run()
        {
                // An empty or unknown key makes FindObjectByRefKey log an error and return null,
                // so Run ends without deleting anything.
                GameObject gob = FindObjectByRefKey(referenceKey);
                if (gob == null)
                {
                        yield break;
                }

                widgetInstance = gob.GetComponentInChildren<UIWidget>();
                if (widgetInstance == null)
                {
                        yield break;
                }

                var step = GetComponent<CinemaSequenceStep>();
                if (step != null)
                {
                        // The deletion is reported before the fade, so the step learns of it even
                        // though destruction comes later.
                        step.DestroyedManually(widgetInstance.gameObject);
                }
                else
                {
                        Log.Error("{0} '{1}' has no {2} component: can't manually delete widget", GetType().Name, name, typeof(CinemaSequenceStep).Name);
                }

                if (fadeStyle == FadeStyle.FadeOut)
                {
                        yield return StartCoroutine("FadeOut");
                }

                Destroy(widgetInstance.gameObject);
        }
}
