/*
 * Keeps child particle systems hidden while the scene prepares to transition in, and reactivates
 * them when the transition begins.
 */
using UnityEngine;
using System.Collections;

public class HoldParticlesForTransition : MonoBehaviour
{
    ParticleSystem[] systems;

    void OnPrepareTransitionIn()
    {
        StartCoroutine(HoldParticles());
    }

    IEnumerator HoldParticles()
    {
        // yield return 0 delays the search and deactivation by one frame.
        yield return 0;
        systems = transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in systems)
            p.gameObject.SetActive(false);
    }

    void OnBeginTransitionIn()
    {
        // If the transition begins before the delayed search ran, systems is still null and
        // nothing is reactivated.
        if (systems == null) return;
        foreach (ParticleSystem p in systems)
            p.gameObject.SetActive(true);

    }
}
