using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading popup, shared by everyone waiting on something: each Show gives an id for its Hide;
/// the loading popup scene is loaded while any id is shown, and its controller destroyed when the
/// last one is hidden. Block and Unblock hold the UI's input without showing anything.
/// </summary>
public static class LoadingPopupManager
{
	static int lastId = 0;
	static List<int> shown = new List<int>();
	static List<int> blocks = new List<int>();
	static LoadingPopupController controller;

	public static int Show()
	{
		return Show(0f, string.Empty);
	}

	/// <summary>
	/// The popup comes up after delay seconds, if still shown by then. The popup has no text, so the
	/// message goes to the log only.
	/// </summary>
	public static int Show(float delay, string message)
	{
		int id = ++lastId;
		shown.Add(id);
		Log.Debug("LoadingPopupManager.Show {0} {1}", id, message);
		if (delay > 0f)
		{
			Singleton<GameQueue>.Instance.StartCoroutine(LoadAfter(delay, id));
		}
		else
		{
			Load();
		}
		return id;
	}

	public static void Hide(int id)
	{
		if (!shown.Remove(id))
		{
			return;
		}
		if (shown.Count == 0 && controller != null)
		{
			controller.Destroy();
			controller = null;
		}
	}

	/// <summary>
	/// Refused (false) when a loading popup is up already or nobody wants one any more.
	/// </summary>
	public static bool RegisterLoadingPopupController(LoadingPopupController loadingPopup)
	{
		if (controller != null || shown.Count == 0)
		{
			return false;
		}
		controller = loadingPopup;
		return true;
	}

	public static int Block()
	{
		int id = ++lastId;
		blocks.Add(id);
		UICamera.StartBlockingInput();
		return id;
	}

	public static void Unblock(int id)
	{
		if (blocks.Remove(id))
		{
			UICamera.StopBlockingInput();
		}
	}

	static IEnumerator LoadAfter(float delay, int id)
	{
		yield return new WaitForSeconds(delay);
		if (shown.Contains(id))
		{
			Load();
		}
	}

	static void Load()
	{
		if (controller == null)
		{
			Application.LoadLevelAdditiveAsync(SceneRegistry.Scene.LoadingPopupScene.ToString());
		}
	}
}
