using UnityEngine;

/// <summary>
/// Enables or disables a collider along with the state of a toggle.
/// </summary>

[RequireComponent(typeof(UIToggle))]
[AddComponentMenu("NGUI/Interaction/Toggle Collider")]
[ExecuteInEditMode]
public class UIToggleCollider : MonoBehaviour
{
	public Collider target;
	public bool reverse = true;

	void Awake ()
	{
		UIToggle t = GetComponent<UIToggle>();
		EventDelegate.Add(t.onChange, Toggle);
		if (target == null)
		{
			// Falls back to this object's own collider.
			target = collider;
		}
	}

	public void Toggle()
	{
		if(enabled && target != null)
		{
			// With reverse true, the collider is enabled while the toggle is off and disabled
			// while it is on.
			target.enabled = (UIToggle.current.value ^ reverse);
		}
	}
}
