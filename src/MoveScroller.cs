/*
 * Makes a scroller move its own transform from the position captured in Awake. When horizontal the
 * value adds to x; otherwise it subtracts from y.
 */
using UnityEngine;

public class MoveScroller : BaseScroller
{
	private Transform myTrans;
	private Vector3 basePos;		// the initial camera position (for applying scrolling delta)
	
	void Awake()
	{
		myTrans = transform;
		basePos = myTrans.localPosition;
	}

	public bool isHorizontal { get { return scale.x != 0; } }

	protected override void SetValue(float value) 
	{
		var pos = basePos;
		if(isHorizontal)
			pos.x += value;
		else
			pos.y -= value;
		myTrans.localPosition = pos;

		base.SetValue(value);
	}
}
