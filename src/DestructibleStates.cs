using System.Collections.Generic;
using TaltaDor;
using BridaFen;
using UnityEngine;

/// <summary>
/// Enables object nodes based on an entity's health; each state matches
/// a specific object node, and at a certain threshold, the object will
/// automatically swap out based on the ratio of health.
/// </summary>
public class DestructibleStates : MonoBehaviour
{
	[System.Serializable]
	public class State
	{
		public GameObject objectNode;
		public float damageRatio;
	}

	public List<State> states;

	int currentState;
	
	/// <summary>
	/// Only logs layout mistakes; a null objectNode throws here instead.
	/// </summary>
	void Start()
	{
		if (states.Count <= 1)
		{
			Log.Error("DestructibleStates component should have at least 2 states!");
		}

		for (int i = 0; i < states.Count; i++)
		{
			if (!states[i].objectNode.transform.IsChildOf(transform))
			{
				Log.Error("DestructibleStates state {0} must be a child of the parent object -- did you drag-connect from Project instead of the subnode?", i);
			}
		}
	}

	/// <summary>
	/// This should be called from project code when an Interactable's
	/// model has been set from the server.
	/// </summary>
	public void OnModelDelivered()
	{
		// Resets to the undamaged model; ratios must fall with each state, for example 1.0, 0.5
		// then 0.2.
		currentState = 0;
		states[0].objectNode.SetActive(true);
		for (int i = 1; i < states.Count; i++)
		{
			if (states[i].damageRatio >= states[i-1].damageRatio)
			{
				Log.Error("DestructibleStates state {0} must have a damageRatio less than previous state", i);
			}
			states[i].objectNode.SetActive(false);
		}
	}

	/// <summary>
	/// Moves forward at most one state per call, and only when the ratio crosses the next threshold
	/// from above. With threshold 0.5, going from 60 to 40 out of 100 switches state, but going
	/// from 40 to 30 does not. Healing never moves back.
	/// </summary>
	public void OnStaminaChanged(IntentEntity sender, float oldValue, float newValue, float maxValue)
	{
		// A maxValue of zero gives infinite or NaN ratios, so no state change happens.
		float oldRatio = oldValue / maxValue;
		float newRatio = newValue / maxValue;

		if (currentState < (states.Count - 1))
		{
			State nextState = states[currentState + 1];
			if ((oldRatio > nextState.damageRatio) && (newRatio <= nextState.damageRatio))
			{
				SetState(currentState + 1);
			}
		}
	}

	void SetState(int newState)
	{
		Assert.True(newState < states.Count, "Destructible state is out of range");
		GameObject fromObject = states[currentState].objectNode;
		GameObject toObject = states[newState].objectNode;
		fromObject.SetActive(false);
		toObject.SetActive(true);
		currentState = newState;
	}
}
