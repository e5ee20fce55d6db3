/*
 * Reorders draggable items by swapping them. While one is dragged, hovering another DragDropSwap
 * tweens that item into the dragged one's home slot, and the hovered item's old spot becomes the
 * new home. target is told of each swap and of the drop through SendMessage.
 */
using UnityEngine;
using Holoville.HOTween;

public class DragDropSwap : MonoBehaviour
{
	public static DragDropSwap	current;

	public		GameObject		target;
	public		float			swapTime		= 0.3f;
	public		string			swapFunctionName= "OnSwapItems";
	public		string			doneFunctionName= "OnSwapDone";

	private Transform	mTrans;
	private GameObject	last;
	private Vector3		homePosition;

	private void Awake ()
	{
		mTrans = transform;
	}

	private void OnDragDropStart ()
	{
		homePosition = mTrans.localPosition;

		current = this;
	}

	private void OnDragDropMove (Vector3 delta)
	{
		GameObject _go = UICamera.hoveredObject;

		BridaFen.Assert.True(_go != null, "OnDragDropMove() null hover object");

		// last blocks repeat swaps with the same item until its tween finishes and clears it.
		if (_go == last) return;
		if (_go == gameObject) return;

		var _dd = _go.GetComponent<DragDropSwap>();
		if (_dd == null) return;

		last = _go;

		Vector3 pos = _go.transform.localPosition;

		var _parms = new TweenParms().Prop("localPosition", homePosition).OnComplete(() => last = null);
		HOTween.To(_go.transform, swapTime, _parms);

		// The dragged item now owns the swapped item's former slot, so dropping it settles there.
		homePosition = pos;

		if (target != null && !string.IsNullOrEmpty(swapFunctionName))
		{
			target.SendMessage(swapFunctionName, _go.GetComponent<DragDropSwap>(), SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnDragDropEnd (GameObject unused)
	{
		current = null;

		if (target != null && !string.IsNullOrEmpty(doneFunctionName))
		{
			target.SendMessage(doneFunctionName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
