/*
 * Fades this object's UIPanel alpha linearly during a scene transition, looking the panel up
 * lazily.
 */
using UnityEngine;

[AddComponentMenu("SceneTransitions/SmoothUIPanelAlpha")]
public class SceneTransitionUIPanelAlpha : SceneTransitionBase
{
	public float from = 0.0f;
	public float to = 1.0f;
	
	UIPanel panel = null;
	
	void Awake()
	{
	}
	
	void FindPanel()
	{
		panel = GetComponent<UIPanel>();
	}

	public override void PrepareTransition()
	{
		if( panel == null ) { FindPanel(); }
		base.PrepareTransition();
	}
	
	public override void UpdateTransition(float t)
	{
		if( panel == null ) { FindPanel(); }
		if (panel)
		{
			// Linear blend: from 0, to 1 at t 0.25 gives alpha 0.25.
			panel.alpha = (from * (1f - t)) + (to * t);
		}
	}
}
