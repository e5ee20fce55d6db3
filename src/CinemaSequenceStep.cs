using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each CinemaSequenceStep runs a queue of CinemaActions.
/// They should not be added to the scene manually (except in multiple sequences).
/// </summary>
public class CinemaSequenceStep : MonoBehaviour
{
	#region API

	/// <summary>
	/// Called when this class has completed all of its actions
	/// </summary>
	public event CompletedDelegate Completed = delegate { };
	public delegate void CompletedDelegate(CinemaSequenceStep step);

	#endregion

	#region VIEW

	/// <summary>
	/// Starts running CinemaActions.
	/// </summary>
	void Start()
	{
		// Actions run in the order GetComponents returns them from this GameObject.
		actions = new List<CinemaAction>(GetComponents<CinemaAction>());
		StartCoroutine(RunActions());
	}

	#endregion

	#region MODEL/CONTROLLER

	/// <summary>
	/// Destroys the object.
	/// </summary>
	void OnDestroy()
	{
		Dispose();
	}

	/// <summary>
	/// Cleanup objects requested by actions, then destroys the 'actions' list.
	/// Best to do this via OnDestroy because the Scene itself will be cleaned up immediately after.
	/// </summary>
	public virtual void Dispose()
	{
		Log.Debug("{0} '{1}' is disposing", this.GetType().Name, this.name);
		// Null entries are skipped, since listed objects may already have been destroyed
		// elsewhere.
		if (destroyList.Count > 0)
		{
			foreach (var gob in destroyList)
			{
				if (gob != null)
				{
					Log.Debug("{0} '{1}' is cleaning up '{2}'", this.GetType().Name, this.name, gob.name);
					GameObject.Destroy(gob);
				}
			}

			destroyList.Clear();
		}

		// The list is cleared and nulled, so a coroutine still running afterwards would fail on
		// actions.Count.
		if (actions != null)
		{
			actions.Clear();
			actions = null;
		}
	}

	/// <summary>
	/// List of GameObjects to destroy when this scene is cleaned up.
	/// - Any system using this class must besure to destroy its own gameobjects as soon as it can.
	/// </summary>
	readonly List<GameObject> destroyList = new List<GameObject>();

	/// <summary>
	/// Adds the given GameObject to the destroy list.
	/// </summary>
	/// <param name="gob">The game object to destroy.</param>
	public void DestroyWhenComplete(GameObject gob)
	{
		// Duplicates are ignored so each object is destroyed once.
		if (destroyList.Contains(gob))
		{
			return;
		}

		destroyList.Add(gob);
	}

	/// <summary>
	/// Removes the given GameObject from the destroy list.
	/// </summary>
	/// <param name="gob"></param>
	public void DestroyedManually(GameObject gob)
	{
		destroyList.Remove(gob);
	}

	/// <summary>
	/// List of CinemaActions to run.
	/// </summary>
	List<CinemaAction> actions = null;

	/// <summary>
	/// Runs the CinemaActions in the actions list.
	/// </summary>
	/// <returns>The actions.</returns>
	System.Collections.IEnumerator RunActions()
	{
		Log.Debug("{0} '{1}' has {2} Actions to run", this.GetType().Name, this.name, actions.Count);

		var counter = 0;
		while (actions.Count > 0)
		{
			// Actions are removed as they start, so the list holds only those still to run.
			var action = actions[0];
			actions.RemoveAt(0);
			counter += 1;

			// Gives a two-digit, one-based position before the type name, for example
			// 03_CinemaWait for the third action.
			var actionId = string.Format("{0:00}_{1}", counter, action.GetType().Name);
			// The parent's name is reported as the sequencer name, so a step must have a parent
			// transform.
			CinemaManager.Instance.SequencerActionHasBegun(this.transform.parent.name, this.name, actionId);

			Log.Debug("{0} '{1}' running {2}...", this.GetType().Name, this.name, action.GetType().Name);
			// Waiting on the nested coroutine keeps actions strictly sequential.
			yield return StartCoroutine(action.Run());
		}

		Log.Debug("{0} '{1}' is complete", this.GetType().Name, this.name);
		// Completed is raised only if all actions finish; Stop ends the run without raising it.
		Completed(this);
	}

	/// <summary>
	/// Stop executing CinemaActions.
	/// </summary>
	public void Stop()
	{
		StopAllCoroutines();
	}

	#endregion
}
