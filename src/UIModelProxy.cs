/*
 * Prepares a loaded model for display in the UI. OnPrefabInstantiated makes animators always
 * animate, disables colliders, renames direct children with a running counter, removes rigidbodies
 * and adds a LayerFixer to each child. OnReady starts the animation at a random point.
 */
using UnityEngine;

public class UIModelProxy : MonoBehaviour {
	/// <summary>
	/// This counter is static, so numbering continues across all instances, giving names such as
	/// "Loaded 007".
	/// </summary>
	static int index;

	public string animState = "idle";
	public int animLayer = -1;

	public void OnPrefabInstantiated() {
		foreach (var item in GetComponentsInChildren<Animator>()) {
			item.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		}

		foreach (var c in GetComponentsInChildren<Collider>()) {
			c.enabled = false;
		}

		foreach (Transform child in transform) {
			++index;
			child.gameObject.name = string.Format("Loaded {0:000}", index);
		}

		foreach (var rb in GetComponentsInChildren<Rigidbody>()) {
			Destroy(rb);
		}

		foreach (var child in transform) {
			var fixer = NGUITools.AddMissingComponent<LayerFixer>(((Transform)child).gameObject);
			fixer.desiredLayer = -1;	// Inherit
		}
	}

	public void OnReady() {
		var anim = GetComponentInChildren<Animator>();
		if (anim != null && !string.IsNullOrEmpty(animState)) {
			// A random normalised start time keeps several copies from moving in step.
			anim.Play(animState, animLayer, Random.Range(0f, 1f));
		}
	}
}
