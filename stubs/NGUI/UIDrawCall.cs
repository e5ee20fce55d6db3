// Stands in for NGUI's UIDrawCall: the meshes that panels draw through. Nothing is drawn, so there
// are no draw calls to release.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	/// <summary>
	/// Releases the draw calls that no panel uses any more; there are none.
	/// </summary>
	static public void ReleaseInactive () { }
}
