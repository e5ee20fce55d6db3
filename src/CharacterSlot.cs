/*
 * Drives one toggleable character slot: on each toggle change it shows or hides the selected
 * sprite and tweens its scale to 1.5×1.5 or back to one over 0.1 seconds. Static helpers find the
 * slot whose toggle is active in a group.
 */
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class CharacterSlot : MonoBehaviour
{
	private const float kSelectedAnimLen = 0.1f;
	private static Vector3 kSelectedSize = new Vector3(1.5f, 1.5f, 1f);

	public UISprite avatar;
	public UISprite selected;

	public CharacterSlot CurrentChoice()
	{
		return CurrentChoiceInGroup(GetComponent<UIToggle>().group);
	}

	public static CharacterSlot CurrentChoiceInGroup(int group)
	{
		UIToggle toggle = UIToggle.GetActiveToggle(group);
		if (toggle == null)
			return null;
		return toggle.GetComponent<CharacterSlot>();
	}

	public void Setup(CharacterSuitId skinId, Profile player)
	{
	}

	void Start()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		bool isActive = UIToggle.current.value;

		if (selected != null)
		{
			selected.gameObject.SetActive(isActive);
		}

		TweenScale.Begin(gameObject, kSelectedAnimLen,
							isActive ? kSelectedSize : Vector3.one);
	}
}
