// Stands in for NGUI's NGUITools: hierarchy helpers (AddChild, FindInParents, GetActive, ...) that act
// on the engine stand-in's GameObjects, plus the UI sound volume. No sound is played: there is no
// audio device.
using UnityEngine;

static public class NGUITools
{
	static float mSoundVolume = 1f;

	/// <summary>
	/// Volume of the UI sounds, 0..1.
	/// </summary>
	static public float soundVolume
	{
		get { return mSoundVolume; }
		set { mSoundVolume = value; }
	}

	static public Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	/// <summary>
	/// Plays a UI sound at soundVolume; the stand-in has no audio output, so nothing is heard.
	/// </summary>
	static public void PlaySound (AudioClip clip) { }

	/// <summary>
	/// Instantiates the prefab as a child of parent, at the parent's origin with no rotation or scale,
	/// on the parent's layer.
	/// </summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	static public T AddMissingComponent<T> (this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	/// <summary>
	/// The first component of type T on the object or one of its parents.
	/// </summary>
	static public T FindInParents<T> (this GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	static public T FindInParents<T> (Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>
	/// The camera that shows the layer. The engine stand-in's cameras have no culling mask, so this is
	/// the UI camera, or else any camera, whose own object is on that layer.
	/// </summary>
	static public Camera FindCameraForLayer (int layer)
	{
		foreach (UICamera uic in UICamera.list)
		{
			Camera cam = uic.GetComponent<Camera>();
			if (cam != null && cam.gameObject.layer == layer) return cam;
		}
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if (cam.gameObject.layer == layer) return cam;
		return null;
	}

	static public bool GetActive (Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	static public bool GetActive (GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// The colour with its RGB multiplied by its alpha (premultiplied alpha).
	/// </summary>
	static public Color ApplyPMA (Color c)
	{
		if (c.a != 1f)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		return c;
	}
}
