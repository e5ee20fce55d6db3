// Stands in for NGUI's UIDragObject; the game uses only its DragEffect setting in its own scroller.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		MomentumAndSpring,
	}
}
