/*
 * Subscreen controller for the space scene: Load hands the SpaceSubscreen scene to the base
 * loader, and DestroyDuringTransition is overridden to return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.Game;
using Holoville.HOTween;
using UnityObject = UnityEngine.Object;

public class SpaceController : MySubscreen<SpaceController> {
	public static System.Collections.IEnumerator Load() {
		return MySubscreen<SpaceController>.Load(SceneRegistry.Scene.SpaceSubscreen);
	}
	
	public override bool DestroyDuringTransition() {
		return false;
	}
}
