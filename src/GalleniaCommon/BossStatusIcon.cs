using UnityEngine;

namespace GalleniaCommon
{
	/// <summary>
	/// The boss's mark on its HUD entry, showing the name of the boss it is set to.
	/// </summary>
	public class BossStatusIcon : MonoBehaviour
	{
		public UILabel nameLabel;

		[HideInInspector]
		public IntentEntity myEntity;

		public void SetTarget(IntentEntity entity)
		{
			myEntity = entity;
			if (nameLabel != null)
			{
				nameLabel.text = entity.GetName();
			}
		}
	}
}
