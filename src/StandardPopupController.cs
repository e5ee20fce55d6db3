/*
 * Fills a popup's title, message and two button labels from its StandardPopupDataModel, animates
 * it in, and turns button presses into closing the popup and running the chosen action. When the
 * model has no left label, the left button is hidden, the right button is unanchored and centred,
 * and left-button or back presses act as the right button.
 */
using Holoville.HOTween;
using UnityEngine;

public class StandardPopupController : PopupController
{
	public UILabel title;
	public UILabel message;
	public GameObject leftButton;
	public UILabel leftLabel;
	public GameObject rightButton;
	public UILabel rightLabel;
	public Transform frameRoot;
	public UISprite overlay;
	public float animationTime = 0.2f;

	protected StandardPopupDataModel model;

	public virtual void Start()
	{
		// sceneModel must be a StandardPopupDataModel, since its fields are read below without a
		// null check.
		model = sceneModel as StandardPopupDataModel;

		if (title != null) {
			title.text = model.title;
		}

		if (message != null) {
			message.text = model.message != null ? model.message : string.Empty;
		}

		if (leftLabel != null) {
			leftLabel.text = model.leftLabel;
		}

		if (rightLabel != null) {
			rightLabel.text = model.rightLabel;
		}

		if (string.IsNullOrEmpty(model.leftLabel) && leftButton != null && rightButton != null) {
			leftButton.SetActive(false);

			UIWidget rightButtonWidget = rightButton.GetComponent<UIWidget> ();
			if (rightButtonWidget != null) {
				rightButtonWidget.SetAnchor ((GameObject)null);
			}

			rightButton.transform.localPosition = new Vector3(0, rightButton.transform.localPosition.y, rightButton.transform.localPosition.z);
		}

		Sequence seq = new Sequence();
		// HOTween.From animates from the given values to the current ones. Everything is inserted
		// at time 0, so the frame grows from half scale while the overlay, message and frame
		// widgets fade in together.
		seq.Insert(0, HOTween.From(frameRoot, animationTime, new TweenParms().Prop("localScale", new Vector3(frameRoot.localScale.x / 2, frameRoot.localScale.y / 2, frameRoot.localScale.z))));
		seq.Insert(0, HOTween.From(overlay, animationTime, "alpha", 0));
		if (message != null) {
			seq.Insert(0, HOTween.From(message, animationTime, "alpha", 0));
		}
		foreach (UIWidget widget in frameRoot.GetComponentsInChildren<UIWidget>()) {
			seq.Insert(0, HOTween.From(widget, animationTime, "alpha", 0));
		}
		seq.Play();

		// Extra setup handlers run after the default setup, so they can change anything set above.
		model.CallExtraStart(this, model);
	}

	public virtual void OnLeftButton()
	{
		if (string.IsNullOrEmpty(model.leftLabel))
		{
			OnRightButton ();
			return;
		}

		// The popup is closed before the action is invoked; a null action just closes it.
		Close();
		if (model.leftAction != null)
			model.leftAction();
	}

	public virtual void OnRightButton()
	{
		Close();
		if (model.rightAction != null)
			model.rightAction();
	}

	public virtual void OnDismissButton()
	{
		Close();
	}

	public override bool OnHardwareBackButton()
	{
		// Back counts as the left choice, or the right one when there is no left label; returning
		// true reports it handled.
		OnLeftButton ();

		return true;
	}
}
