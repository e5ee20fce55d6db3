using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popups: each is a scene of its own (the model's scene), loaded over the current one. Shown
/// models stack up; the newest is CurrentPopupDM, which the popup's controller takes on Awake and
/// registers with once it is up. While any popup is shown, scene moves wait in
/// SceneTransitionManager; hiding the last one lets them go.
/// </summary>
public static class PopupManager
{
	static List<PopupController.Model> shown = new List<PopupController.Model>();
	static List<PopupController> controllers = new List<PopupController>();

	public static int PopupCount
	{
		get { return shown.Count; }
	}

	public static PopupController.Model CurrentPopupDM
	{
		get { return shown.Count > 0 ? shown[shown.Count - 1] : null; }
	}

	public static void Show(PopupController.Model model)
	{
		// A higher id draws above a lower one (PopupController places its camera by it).
		model.id = shown.Count > 0 ? CurrentPopupDM.id + 1 : 1;
		model._destroy = false;
		shown.Add(model);
		Log.Debug("PopupManager.Show {0} ({1})", model.scene, model.id);
		Application.LoadLevelAdditiveAsync(model.scene.ToString());
	}

	public static void Hide(PopupController.Model model)
	{
		if (model == null || !shown.Remove(model))
		{
			return;
		}
		Log.Debug("PopupManager.Hide {0} ({1})", model.scene, model.id);

		// A popup hidden before its controller has registered is disposed of when it registers.
		model._destroy = true;
		PopupController controller = FindController(model);
		if (controller != null)
		{
			controller.Dispose();
		}
		else
		{
			SceneTransitionManager.ProcessPendingScenes();
		}
	}

	public static void RegisterPopupController(PopupController controller)
	{
		if (controller.sceneModel._destroy)
		{
			controller.Dispose();
			return;
		}
		controllers.Add(controller);
	}

	public static void RegisterPopupDisposed()
	{
		controllers.RemoveAll(it => it == null || it.sceneModel._destroy);
		SceneTransitionManager.ProcessPendingScenes();
	}

	/// <summary>
	/// The hardware back key goes to the newest popup first; true when a popup took it (a popup not
	/// up yet takes it too).
	/// </summary>
	public static bool HandleHardwareBackButton()
	{
		PopupController.Model top = CurrentPopupDM;
		if (top == null)
		{
			return false;
		}
		PopupController controller = FindController(top);
		return controller == null || controller.OnHardwareBackButton();
	}

	static PopupController FindController(PopupController.Model model)
	{
		return controllers.Find(it => it != null && it.sceneModel == model);
	}
}
