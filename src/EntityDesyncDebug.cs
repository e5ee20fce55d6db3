using System.Collections.Generic;
using UnityEngine;
using TaltaDor.Game;

/// <summary>
/// Remembers the last events an entity handled, with where it stood for each, so that a desync
/// warning can show what led up to it.
/// </summary>
public class EntityDesyncDebug : MonoBehaviour
{
    private const int kept = 20;

    private readonly Queue<string> recent = new Queue<string>();

    public void LogEvent(Event e)
    {
        if (recent.Count == kept)
        {
            recent.Dequeue();
        }
        recent.Enqueue(string.Format("{0:F2}s at {1}: {2}", Time.time, transform.position, e));
    }

    public void DumpLog()
    {
        Log.Warning("{0}: last {1} events\n{2}", name, recent.Count, string.Join("\n", recent.ToArray()));
    }
}
