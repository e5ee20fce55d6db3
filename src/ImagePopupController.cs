using System;
using UnityEngine;

/// <summary>
/// A standard popup with an image: the model carries the sprite, which the popup shows through its
/// sprite proxy. The left (cancel) button is left out when it has no label.
/// </summary>
public class ImagePopupController : MyStandardPopup
{
	public UISpriteProxy image;

	public new class Model : MyStandardPopup.Model
	{
		public UISpriteProxy.SpriteId img;
	}

	public static Model Full(string title, string message, string cancelCopy, Action onCancel, string okCopy, Action onOk, UISpriteProxy.SpriteId img)
	{
		return new Model {
			scene = SceneRegistry.Scene.ImagePopupScene,
			title = title,
			message = message,
			leftLabel = cancelCopy,
			leftAction = onCancel,
			rightLabel = okCopy,
			rightAction = onOk,
			img = img
		};
	}

	public static Model One(string title, string message, string okCopy, UISpriteProxy.SpriteId img, Action onOk)
	{
		return Full(title, message, null, null, okCopy, onOk, img);
	}

	public override void Start()
	{
		base.Start();

		Model model = sceneModel as Model;
		if (model != null && image != null && model.img.Exists())
		{
			image.ChangeAsset(model.img);
		}
	}
}
