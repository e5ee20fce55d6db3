using System;
using UnityEngine;

/// <summary>
/// Switches sets of objects by an index: value i turns on switches[i].enables and turns off
/// switches[i].disables.
/// </summary>
public class SwitchGameObjects : MonoBehaviour
{
	[Serializable]
	public class Switch
	{
		public GameObject[] enables = new GameObject[0];
		public GameObject[] disables = new GameObject[0];
	}

	public Switch[] switches = new Switch[0];

	public int value
	{
		set
		{
			// An index with no switch changes nothing.
			if (value < 0 || value >= switches.Length)
			{
				return;
			}
			SetAll(switches[value].enables, true);
			SetAll(switches[value].disables, false);
		}
	}

	public void DisableAllEnables()
	{
		foreach (Switch s in switches)
		{
			SetAll(s.enables, false);
		}
	}

	public void DisableAllDisables()
	{
		foreach (Switch s in switches)
		{
			SetAll(s.disables, false);
		}
	}

	static void SetAll(GameObject[] objects, bool active)
	{
		foreach (GameObject go in objects)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
