/*
 * On click, passes a subscreen allocated for the configured target scene to NavStack.Swap.
 */
using UnityEngine;

public class HamburgerButton : MonoBehaviour {
    public SceneRegistry.Scene target;

    void OnClick() {
        NavStack.Swap(HamburgerSubscreen.Alloc(target));
    }

}
