using UnityEngine;

namespace GalleniaCommon
{
	/// <summary>
	/// The status mark on an ally's HUD entry: downIcon shows while the ally it follows is down.
	/// </summary>
	public class AllyStatusIcon : MonoBehaviour
	{
		public GameObject downIcon;

		[HideInInspector]
		public IntentEntity myEntity;

		void Update()
		{
			if (downIcon != null)
			{
				downIcon.SetActive(myEntity != null && myEntity.isDead);
			}
		}
	}
}
