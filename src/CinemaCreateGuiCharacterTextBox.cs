/*
 * A cinema action that spawns a character text box prefab under an anchor found by reference key
 * and places it at an offset. It fills in the translated title and message and a suit icon,
 * optionally fades the box in, and then hands the widget to the sequence step for removal when the
 * step completes. Start only logs unset settings and picks the fade style; Run does the work and
 * returns early when the anchor or the widget cannot be found.
 */
using System.Collections;
using UnityEngine;
using BridaFen;

public class CinemaCreateGuiCharacterTextBox : CinemaGuiElementAction
{
        [Tooltip("The prefab to create when this Action runs.")]
        public GameObject prefabToCreate;
        [Tooltip("The new GUI object will be positioned relative to is object. Use a scene \"root\" object, if it should be relative to the whole screen.")]
        public string anchorReferenceKey;
        [Tooltip("This offset is relative to the anchor object.")]
        public Vector2 offset;
        public string title;
        public string message;
        [Tooltip("The Suit Id of the character icon to show.")]
        public string suitId;
        public bool fade = true;

        protected virtual void Start()
        {
                if (prefabToCreate == null)
                {
                        Log.Error("'{0}' {1} has no prefab specified", name, GetType().Name);
                }
                if (string.IsNullOrEmpty(anchorReferenceKey))
                {
                        Log.Error("'{0}' {1} has no anchor reference key", name, GetType().Name);
                }

                // Run reads fadeStyle; with fade off, the widget appears at once.
                fadeStyle = fade ? FadeStyle.FadeIn : FadeStyle.None;
        }

        public override IEnumerator Run()
        {
                if (string.IsNullOrEmpty(anchorReferenceKey))
                {
                        yield break;
                }
                // FindObjectByRefKey scans every loaded ReferenceKey, including inactive ones, and
                // returns the first one in the scan whose key matches.
                GameObject anchor = FindObjectByRefKey(anchorReferenceKey);
                if (anchor == null)
                {
                        Log.Debug("'{0}' {1} couldn't find anchor object '{2}'", name, GetType().Name, anchorReferenceKey);
                        yield break;
                }

                GameObject widgetObject = NGUITools.AddChild(anchor, prefabToCreate);
                // The UIWidget may sit on a child of the created root; that child is what gets
                // positioned, faded and later handed to the step.
                widgetInstance = widgetObject.GetComponentInChildren<UIWidget>();
                if (widgetInstance == null)
                {
                        Log.Error("'{0}' {1} object '{2}' has no UIPanel component", name, GetType().Name, widgetObject.name);
                        // The spawned object is removed so that a prefab without a widget leaves
                        // nothing behind.
                        Destroy(widgetObject);
                        yield break;
                }

                widgetInstance.transform.localPosition = new Vector3(offset.x, offset.y, 0);

                var box = widgetObject.GetComponent<CharacterTextBox>();
                if (box != null)
                {
                        var titleLabel = box.title;
                        if (titleLabel != null)
                        {
                                // Title text is the translation of the title key, uppercased; the
                                // message below is translated but keeps its case.
                                titleLabel.text = PerSceneSingleton<TranslateScene>.Instance.Get(title).ToUpper();
                        }

                        var messageLabel = box.message;
                        if (messageLabel != null)
                        {
                                messageLabel.text = PerSceneSingleton<TranslateScene>.Instance.Get(message);
                        }

                        box.ShowImage(suitId);
                }

                if (fadeStyle == FadeStyle.FadeIn)
                {
                        // Yielding on the fade coroutine holds Run until the fade finishes, so the
                        // step is not given the widget before it is fully shown.
                        yield return StartCoroutine("FadeIn");
                }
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
