using System;
using UnityEngine;

/// <summary>
/// A scroller over a row of targets made from one template: value pageAt * i brings target i to
/// where the first one started.
/// </summary>
public class ScrubMover : BaseScroller
{
	[Serializable]
	public class PrepareSettings
	{
		/// <summary>The first target; its siblings are made from it.</summary>
		public GameObject template;
	}

	/// <summary>Holds the targets; it moves against value.</summary>
	public Transform contents;

	Vector3 contentsStart;

	void Awake()
	{
		contentsStart = contents.localPosition;
	}

	/// <summary>
	/// Makes count targets from the settings' template, pageAt apart along the scroll direction,
	/// and sets the range to reach each of them.
	/// </summary>
	public GameObject[] PrepareTargets(PrepareSettings settings, int count)
	{
		Vector3 first = settings.template.transform.localPosition;
		GameObject[] targets = settings.template.CreateOrInstantiateAsTemplate(count);
		for (int i = 0; i < targets.Length; ++i)
		{
			targets[i].transform.localPosition = first + Step() * (pageAt * i);
		}
		minValue = 0;
		maxValue = Mathf.Max(0, count - 1) * pageAt;
		JumpToValue(0);
		return targets;
	}

	protected override void SetValue(float value)
	{
		contents.localPosition = contentsStart - Step() * value;
		base.SetValue(value);
	}

	/// <summary>Right for a horizontal mover, down for a vertical one.</summary>
	Vector3 Step()
	{
		return scale.x != 0 ? Vector3.right : new Vector3(0, -1, 0);
	}
}
