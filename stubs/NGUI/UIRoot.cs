// Stands in for NGUI's UIRoot: the top of a UI hierarchy, which sets the UI's height in virtual pixels
// (activeHeight) and so the ratio of UI units to screen pixels.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static public List<UIRoot> list = new List<UIRoot>();

	/// <summary>
	/// The UI's height in virtual pixels, whatever the screen's.
	/// </summary>
	public int manualHeight = 720;

	public int activeHeight { get { return Mathf.RoundToInt(GetActiveHeight()); } }

	/// <summary>
	/// UI units per screen pixel at the current screen height.
	/// </summary>
	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Mathf.RoundToInt(NGUITools.screenSize.y)); } }

	protected virtual float GetActiveHeight () { return manualHeight; }

	/// <summary>
	/// UI units per screen pixel for a screen of the given height.
	/// </summary>
	public virtual float GetPixelSizeAdjustment (int height)
	{
		return (float)activeHeight / Mathf.Max(2, height);
	}

	/// <summary>
	/// Sends the message to every object under every enabled root.
	/// </summary>
	static public void Broadcast (string funcName, object param)
	{
		for (int i = 0; i < list.Count; ++i)
			list[i].BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void OnEnable () { list.Add(this); }

	protected virtual void OnDisable () { list.Remove(this); }
}
