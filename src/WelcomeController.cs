/*
 * Lays out the welcome table once its translated widgets are ready, and leaves for the next scene
 * on the first continue.
 */
using UnityEngine;
using System.Collections;

public class WelcomeController : MonoBehaviour
{
	bool continued = false;

	IEnumerator Start()
	{
		var grid = GetComponentInChildren<UITable>();
		if(grid != null)
		{
			var translateWidgets = GetComponentsInChildren<TranslateWidget>();
			foreach(var tw in translateWidgets)
			{
				// Waits frame by frame until every translated text is ready, so the table measures
				// its final sizes.
				while(!tw.isReady)
					yield return 0;
			}
			grid.Reposition();
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(grid.transform);
			// Offsets the table left and up by half its bounds.
			grid.transform.localPosition = new Vector3(-bounds.extents.x, bounds.extents.y);
		}
	}

	void OnContinue()
	{
		// Only the first continue acts.
		if(continued)
			return;
		continued = true;
		// If the cinema manager redirects, no default scene is pushed.
		if(CinemaManager.Instance.RedirectScene())
			return;

		SceneHelper.PushToScene(SceneRegistry.Scene.Default);
	}
}
