/*
 * Base behaviour for advert content placed inside a GachaAdvertPopupController, which it finds
 * among its parents on Start. Closing is passed to that popup, and tapping the advert closes it
 * and opens the store on its premium tab.
 */
using UnityEngine;

public class GachaAdvertContent : MonoBehaviour {

  private GachaAdvertPopupController _owner;

	// Use this for initialization
	void Start () {
    Log.Debug("qqq {0} START", name);
    _owner = gameObject.GetComponentInParent<GachaAdvertPopupController>();
    if (_owner == null) {
      Log.Error("qqq {0} didn't find its {1}", name, typeof(GachaAdvertPopupController).Name);
    }
	}

  public virtual void OnCloseTap() {
    if (_owner != null) {
      _owner.OnCloseTap();
    }
    else {
      Log.Warning("{0} has no owner", name);
    }
  }

  public virtual void OnAdvertTap() {
    Log.Debug("TAKE ME TO THE GACHAS!!");
    //take them to gacha page with appropriate tab selected
    OnCloseTap();

    NavStack.RequestPush(new StoreController.NavEntry { tab = StoreController.Tab.Premium });
  }

}
