/*
 * Hides a named object on the character for a while and shows it again. Play locates the object
 * and prefers its Renderer; the PlayEffect coroutine waits the delay, hides it, waits the duration
 * and, if persistent, until persistence is cleared, then shows it and reports completion.
 * DetachFromHost shows the object at once, whatever the coroutine is doing.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Special Effects/Special Effect Item Hide")]
public class SpecialEffectItemHide : SpecialEffectItem
{
    // PUBLIC
    public float duration;
    public string hiddenObjectName;

    // PRIVATE
    private Transform hiddenObjectTransform;
    private Renderer hiddenObjectRenderer;

    public override void Play(Transform newEntityTransform, Transform newGameModelTransform, bool isLocalPlayer, Vector3 newFacingDirection)
    {
        base.Play(newEntityTransform, newGameModelTransform, isLocalPlayer, newFacingDirection);

        if ((gameModelTransform != null) && (isOnCharacter))
        {
            // hiddenObjectName is looked up under the game model only when there is one.
            hiddenObjectTransform = EffectUtilities.FindChildRecursive(gameModelTransform, hiddenObjectName);
        }
        else
        {
            hiddenObjectTransform = null;
        }

        hiddenObjectRenderer = null;
        // Fallback when the name lookup found nothing: search the entity's direct children for the
        // first whose name ends in "_mesh_grp", then that group's direct children for an exact
        // name match.
        if ((hiddenObjectTransform == null) && (entityTransform != null))
        {
            Log.Warning("SpecialEffectItemHide: {0}: Could not find desired object name {1} and trying alternate method.", transform.name, hiddenObjectName);

            // look within the mesh group object
            Transform meshGroup = null;
            for (int i = 0, count = entityTransform.childCount; i < count; i++)
            {
                Transform child = entityTransform.GetChild(i);
                if (child.name.EndsWith("_mesh_grp"))
                {
                    meshGroup = child;
                    break;
                }
            }

            if (meshGroup)
            {
                for (int i = 0, count = meshGroup.childCount; i < count; i++)
                {
                    Transform child = meshGroup.GetChild(i);
                    // There is no break here, so if several children share the name, the last one
                    // wins.
                    if (child.name.Equals(hiddenObjectName))
                    {
                        Log.Debug("SpecialEffectItemHide: {0}: Found object {1} within mesh group.", transform.name, hiddenObjectName);
                        hiddenObjectTransform = child;
                    }
                }
            }
            else
            {
                Log.Warning("SpecialEffectItemHide: {0}: No mesh group child found inside {1}.", transform.name, entityTransform.name);
            }
        }

        if (hiddenObjectTransform != null)
        {
            // If there is a renderer, the effect toggles only it and leaves the object active;
            // otherwise it toggles the whole GameObject.
            hiddenObjectRenderer = hiddenObjectTransform.gameObject.GetComponent<Renderer>();
        }

        StartCoroutine(PlayEffect());
    }

    private IEnumerator PlayEffect()
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            // With no delay it still waits one frame before acting.
            yield return 0;
        }

        // effect cannot run
        if (hiddenObjectTransform == false)
        {
            EffectCompleted();
            yield break;
        }

        // effect started
        EffectStarted();

        if (hiddenObjectTransform == false)
        {
            EffectCompleted();
            yield break;
        }

        if (hiddenObjectRenderer != null)
        {
            hiddenObjectRenderer.enabled = false;
        }
        else
        {
            // Without a renderer the object is deactivated, which also hides its children.
            hiddenObjectTransform.gameObject.SetActive(false);
        }

        // wait till effect is over
        if (duration > 0.0f)
        {
            // A duration of zero or less skips this wait; with delay 0.5 and duration 2 the object
            // is hidden at about 0.5 s and shown at about 2.5 s.
            yield return new WaitForSeconds(duration);
        }

        // If the effect is persistent, wait until person (who created the special effect) stops the effect.
        if (isPersistent)
        {
            // Wait until the effect stops persisting
            WaitForSeconds delayObject = new WaitForSeconds(0.25f);
            // Polls every 0.25 s, reusing one wait object, until StopPersistentEffect clears the
            // flag.
            while (isPersistent)
            {
                yield return delayObject;
            }

            // Sets the flag back to true, so the part is still marked persistent after this run.
            SetPersistent();
        }

        if (hiddenObjectTransform == false)
        {
            EffectCompleted();
            yield break;
        }

        // show the object
        if (hiddenObjectRenderer != null)
        {
            hiddenObjectRenderer.enabled = true;
        }
        else
        {
            if (hiddenObjectTransform != false)
                hiddenObjectTransform.gameObject.SetActive(true);
        }

        EffectCompleted();
        yield return 0;
    }

    public override void DetachFromHost()
    {
        base.DetachFromHost();

        // Shows the object again immediately so it is not left hidden once the part leaves its
        // host.
        if (hiddenObjectRenderer != null)
        {
            hiddenObjectRenderer.enabled = true;
        }
        else
        {
            if (hiddenObjectTransform != null)
                hiddenObjectTransform.gameObject.SetActive(true);
        }
    }
}
