/*
 * Lifts the widget's depth by depthRaise while it is dragged so it draws above its neighbours,
 * then lowers it by the same amount on drop.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class DragDepthRaise : MonoBehaviour
{
	public	int depthRaise = 10;

	private UIWidget	mWidget;

	private void Awake ()
	{
		mWidget = GetComponent<UIWidget>();
	}

	private void OnDragDropStart ()
	{
		mWidget.depth += depthRaise;
	}

	private void OnDragDropEnd (GameObject surface)
	{
		mWidget.depth -= depthRaise;
	}
}
