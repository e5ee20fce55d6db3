using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Special Effects/Special Effect")]
public class SpecialEffect : MonoBehaviour
{
	#region type-delegates
	/// <summary>
	/// Raised once when every active sub-item has finished, or straight away when there are none.
	/// </summary>
	public delegate void SpecialEffectDoneDelegate(SpecialEffect specialEffect);
	#endregion

	public event SpecialEffectDoneDelegate SpecialEffectDone = (specialEffect) =>
	{
	};

	// PUBLIC
	public bool effectAbortedEarly { get; private set; }
	public string partialAssetPath { get; private set; }
	public bool isInterruptible {get; private set;}

	// PRIVATE
	private int numberSubItems = 0;
	private int numberSubItemsStarted = 0;
	/// <summary>
	/// Drops every SpecialEffectDone subscriber, so a pooled effect does not call back its previous
	/// user.
	/// </summary>
	public void Reset()
	{
		SpecialEffectDone = (specialEffect) =>
		{
		};
	}
	// - the character that is triggering the special effect, if any
	private GameObject characterGameObject = null;
	// - can we interrupt this? (cancel due to cast interrupt)
	private bool effectIsInterruptible = false;
	// - the list of all the subeffects in this special effect
	private List<SpecialEffectItem> specialEffectItems = null;
	// - keep track of the items still active
	private List<SpecialEffectItem> currentSpecialEffectItems = null;
	private bool isPersistent = false;

	/// <summary>
	/// Child names get a running number prefix, e.g. "Hide" becomes "1 - Hide", so they can be told
	/// apart in the hierarchy.
	/// </summary>
	void Awake()
	{
		int counter = 0;
		specialEffectItems = new List<SpecialEffectItem>();
		currentSpecialEffectItems = new List<SpecialEffectItem>();
		// Includes inactive children; Play later skips the inactive ones.
		foreach (SpecialEffectItem specialEffectItem in GetComponentsInChildren<SpecialEffectItem>(true))
		{
			counter++;
			specialEffectItem.name = string.Format("{0} - {1}", counter, specialEffectItem.name);
			specialEffectItems.Add(specialEffectItem);
		}
	}

	// INITIALIZE THE SPECIAL EFFECT
	public void Initialize(string newPartialAssetPath)
	{
		// keep track of the number of sub-items being executed
		numberSubItems = 0;
		numberSubItemsStarted = 0;
		partialAssetPath = newPartialAssetPath;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	// PLAY THE SPECIAL EFFECT
	// - accepts asset path, character, and an object that can be interrupted
	public void Play(string newPartialAssetPath, GameObject newCharacterGameObject, bool isLocalPlayer, bool newIsPersistent, Vector3 newFacingDirection)
	{
		// Play resets the flags and counters, so the same instance can be played again.
		effectAbortedEarly = false;
		isPersistent = newIsPersistent;
		
		// initialize
		Initialize(newPartialAssetPath);

		// schedule all the effects
		currentSpecialEffectItems.Clear();
		characterGameObject = newCharacterGameObject;

		foreach (SpecialEffectItem specialEffectItem in GetComponentsInChildren<SpecialEffectItem>(true))
		{
			if (specialEffectItem.IsEnabled())
			{
				numberSubItems++;
				// Clears handlers from an earlier play before new ones are added, so callbacks
				// never pile up.
				specialEffectItem.Reset();
				if (isPersistent)
				{
					specialEffectItem.SetPersistent();
				}
				specialEffectItem.SpecialEffectItemStarted += SpecialEffectItemStarted;
				specialEffectItem.SpecialEffectItemDone += SpecialEffectItemDone;
				currentSpecialEffectItems.Add(specialEffectItem);
				// Each item's Play starts a coroutine; the Done event may fire on a later frame,
				// or right away from StopEffect.
				specialEffectItem.Play(transform.parent, characterGameObject != null ? characterGameObject.transform : null, isLocalPlayer, newFacingDirection);
			}
		}
		
		// if no subitems were found, end right away
		if (numberSubItems == 0)
		{
			// With no enabled items, the done callback fires at once; passing null skips the
			// per-item cleanup.
			SpecialEffectItemDone(null);
			effectAbortedEarly = true;
			return;
		}
		
		// exit
		return;
	}
	
	// FALLOW ROUTINES //
	
	#region set persistence
	public void SetInterruptible()
	{
		isInterruptible = true;
	}
	
	/// <summary>
	/// Stops every item only if SetInterruptible was called first; otherwise does nothing.
	/// </summary>
	public void InterruptEffect()
	{
		// only interrupt interruptible effects
		if (isInterruptible == true)
		{
			foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
			{
				if (specialEffectItem != null)
				{
					specialEffectItem.StopEffect();
				}
			}			
		}
	}
	
	/// <summary>
	/// Only acts while no item has raised EffectStarted yet, so an effect already showing is left
	/// alone.
	/// </summary>
	public void StopPendingEffect()
	{
		// only interrupt effects not yet started
		if (numberSubItemsStarted == 0)
		{
			foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
			{
				if (specialEffectItem != null)
				{
					specialEffectItem.StopEffect();
				}
			}
		}
	}

	#endregion parent-child handling
	/// <summary>
	/// Items are reparented under this effect before they are flagged, and the effect then moves
	/// two levels above the character, so they outlive the host.
	/// </summary>
	public void DetachFromHost()
	{
		foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
		{
			if (specialEffectItem != null)
			{
				specialEffectItem.transform.parent = transform;
				// detach from host
				specialEffectItem.DetachFromHost();
			}
		}

		// move the effect out of the character's hierarchy
		if ((characterGameObject != null) && (characterGameObject.transform.parent != null))
		{
			transform.parent = characterGameObject.transform.parent.parent;
		}
	}
	#region events
	void SpecialEffectItemStarted(SpecialEffectItem specialEffectItem)
	{
		specialEffectItem.SpecialEffectItemStarted -= SpecialEffectItemStarted;
		numberSubItemsStarted++;
	}
	void SpecialEffectItemDone(SpecialEffectItem specialEffectItem)
	{
		if (specialEffectItem != null)
		{
			specialEffectItem.SpecialEffectItemDone -= SpecialEffectItemDone;
		}

		// remove the specialEffectItem
		if (currentSpecialEffectItems.Contains(specialEffectItem))
		{
			currentSpecialEffectItems.Remove(specialEffectItem);
		}

		// With pooling, items go back to the parent they had at Play unless detached; without it,
		// each finished item is destroyed.
		if (SpecialEffectManager.usePooling)
		{
			// re-parent back to the original parent
			if ((specialEffectItem != null) && (!specialEffectItem.detachedFromHost) && (specialEffectItem != null))
			{
				specialEffectItem.transform.parent = specialEffectItem.originalParent;
			}

		}
		else
		{
			if (specialEffectItem != null)
			{
				specialEffectItem.StopAllCoroutines();
				Destroy(specialEffectItem.gameObject);
			}
		}
		
		// The count follows the items still running, so the callback fires once, when the last one
		// finishes.
		numberSubItems = currentSpecialEffectItems.Count;
		// check if all hit effects are completed
		if (numberSubItems <= 0)
		{
			// all the items have stopped
			// trigger action callback, if any
			this.SpecialEffectDone(this);
		}
	}
	public void CollectSubItems()
	{
		// reparent all the effects back to this special effect (for reuse)
		foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
		{
			specialEffectItem.transform.parent = transform;
		}
	}
	
	public void StopPersistentEffect()
	{
		// only stop persistent effects
		foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
		{
			if (specialEffectItem != null)
			{
				specialEffectItem.StopPersistentEffect();
			}
		}	
	}
	
	public void SetPersistentEffectDuration(float duration)
	{
		// only set the duration for persistent effects
		foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
		{
			if (specialEffectItem != null)
			{
				specialEffectItem.SetPersistentEffectDuration(duration);
			}
		}
	}
	
	/// <summary>
	/// Destroys every item and empties the list, so later calls on this effect reach no items.
	/// </summary>
	public void DestroyEffect()
	{
		foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
		{
			if (specialEffectItem != null)
			{
				specialEffectItem.StopAllCoroutines();
				Destroy(specialEffectItem.gameObject);
			}
		}
		specialEffectItems.Clear();	
	}
	#endregion events

	void OnDestroy()
	{
		if (specialEffectItems == null)
		{
			return;
		}

		if (specialEffectItems.Count == 0)
		{
			return;
		}

		foreach (SpecialEffectItem specialEffectItem in specialEffectItems)
		{
			if (specialEffectItem != null)
			{
				specialEffectItem.StopAllCoroutines();
				Destroy(specialEffectItem.gameObject);
			}
		}
	}
}
