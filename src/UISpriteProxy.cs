using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Swaps the sprite's atlas for one loaded from a bundle, fading over it when visible, and restores
/// the original atlas, sprite name and depth on clear.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteProxy : BaseProxy<UIAtlas>
{
	public struct SpriteId
	{
		public AssetId assetName;
		public string spriteName;

		public bool Exists() {
			return UISpriteProxy.AtlasExists(assetName);
		}
	}

	public bool preserveAlpha = false;
	public UIAtlas originalAtlas;
	public string originalSpriteName;
	protected int originalDepth;

	protected string spriteName;

	UISprite uiSprite;

	bool isAnimating = false;

	public bool isReady {
		get {
			return loadCompleted;
		}
	}

	static public bool AtlasExists(AssetId path)
	{
		AssetBundleManager assetManager = Singleton<AssetBundleManager>.FindInstance();

		if(assetManager == null) return true; //assume it exists first, since we actually don't know.

		return assetManager.StateForBundle(path) != AssetBundleManager.BundleExistsState.Missing;
	}

	/// <summary>
	/// An atlas set in the inspector overrides the sprite's own. Otherwise the sprite's current
	/// atlas and name become the fallback that ClearAsset restores.
	/// </summary>
	public void Awake()
	{
		uiSprite = GetComponent<UISprite>();
		originalDepth = uiSprite.depth;

		if(originalAtlas == null)
		{
			originalAtlas = uiSprite.atlas;
			originalSpriteName = uiSprite.spriteName;
		}
		else
		{
			uiSprite.atlas = originalAtlas;
			ApplySpriteName(originalSpriteName);
		}
	}

	public void ChangeAsset(SpriteId sprite)
	{
		ChangeAsset(sprite.spriteName, sprite.assetName);
	}

	public void ChangeAsset(string spriteName, AssetId assetName)
	{
		this.spriteName = spriteName;
		// Same bundle already loaded: only the name changes. While a fade runs the name is left
		// alone, since the fade's completion callback applies the stored spriteName.
		if (assetPath == assetName && loadCompleted == true)
		{
			if (isAnimating == false) {
				ApplySpriteName(spriteName);
			}
		}
		else
		{
			base.ChangeAsset(assetName);
		}
	}

	#region BaseProxy methods

	protected override void ClearAsset()
	{
		if(uiSprite == null)
		{
			//might have been destroyed internally
			//   see http://docs.unity3d.com/Documentation/Manual/ExecutionOrder.html
			//this is really not what you want generally, as it'll mean that this component might NOT play properly on awake. but for our use case, as we're setting it again if needed,
			//this isn't a problem.
			return;
		}

		//kill any upcoming change
		Holoville.HOTween.HOTween.Kill(uiSprite);
		
		uiSprite.atlas = originalAtlas;
		if (originalSpriteName != null) {
			ApplySpriteName(originalSpriteName);
		}
		uiSprite.depth = originalDepth;
		if (!preserveAlpha)
		{
			uiSprite.alpha = 1;
		}
	}

	protected override void ProcessAsset(UIAtlas atlas, bool wasImmediate)
	{
		if (atlas == null)
		{
			//something went wrong, just bail
			return;
		}

		// The fade runs 0.15 s out, swaps the atlas and sprite, then runs 0.15 s back in, for 0.3
		// s in all. Immediate loads, hidden objects and preserved alpha switch at once.
		if (this.gameObject.activeInHierarchy && !preserveAlpha && !wasImmediate)
		{
			isAnimating = true;
			HOTween.To(uiSprite, 0.15f, "alpha", 0)
				.ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, () => 
				       {
				uiSprite.atlas = atlas;
				isAnimating = false;
				if (spriteName != null) {
					ApplySpriteName(spriteName);
				}
				HOTween.To(uiSprite, 0.15f, "alpha", 1);
			});
		}
		else
		{
			uiSprite.atlas = atlas;
			isAnimating = false;
			if (spriteName != null) {
				ApplySpriteName(spriteName);
			}
		}
	}

	private void ApplySpriteName(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			uiSprite.spriteName = name;
			//NOTE: the UISprite will take care of logging
			return;
		}

		//HACK: in our atlas, the sprite names end in .png.
		//should be changed to match command, but it's
		//too much of a hassle to change all of the
		//widgets to reflect this change at the moment.
		string appName = name;
		// Drops the last extension, so "icon.png" becomes "icon". periodIndex > 0 leaves a name
		// that starts with a period unchanged.
		int periodIndex = appName.LastIndexOf(".");
		if (periodIndex > 0)
		{
			appName = appName.Remove(periodIndex);
		}
		UIAtlas atlas = uiSprite.atlas;
		if(atlas == null)
		{
			//NOTE: the UISprite will take care of logging
			uiSprite.spriteName = appName;
			return;
		}

		//We need an exact match (prefix with color), 
		// but not before we check partial matches
		string appName2 = NGUIExtras.GuessSpriteName(atlas, appName);
		if (appName2 == null)
		{
			Log.Error("Can't find sprite {0} in atlas {1}", new object[]{appName, atlas.gameObject.name});
		}
		uiSprite.spriteName = appName2;
	}

	/// <summary>
	/// Offsets add up, and the new depth reaches the sprite only when ClearAsset next restores
	/// originalDepth.
	/// </summary>
	public void ApplyDepthOffset(int depth) {
		originalDepth += depth;
	}

	#endregion
}
