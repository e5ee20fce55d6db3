/*
 * A per-scene singleton holding a default button press sound and a default background object.
 */
using UnityEngine;

public class SharedUIGlobals : PerSceneSingleton<SharedUIGlobals>
{
    public AudioClip defaultButtonPressSound;
    public GameObject defaultBackground;
}
