/*
 * Handles the choice of a battle energy amount and checks whether the player can spend an amount.
 * OnChoose reads the amount from the clicked object's name and, once a profile is loaded, forwards
 * it to a configured target by SendMessage. The static ShowingNotEnoughPopup compares a request
 * with the energy held and the refill items owned. It calls the success callback at once when
 * enough energy is held, and asks to use refill items when they cover the gap. Otherwise it shows
 * a store or notice popup.
 */
using UnityEngine;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class BattleEnergyChoice:MonoBehaviour
{	
	public GameObject target;
	public string functionName;
	
	[HideInInspector]
	public bool allowTimeExtension = false;
	
	public void OnChoose(GameObject sender)
	{
		// The sender's GameObject name carries the amount; values below 1 are ignored.
		int payload = sender.name.ParseInt();
		
		if(payload < 1)
		{
			return;
		}
		
		if ( Singleton<SessionManager>.Instance.UserProfile == null) 
		{
			Log.Error("BattleEnergyChoice.OnChoose: UserProfile has not been loaded yet.");
			return;
		}
		
		Log.Debug("OnChoose( {0} )", payload);
		
		if(target != null && ! string.IsNullOrEmpty( functionName ) )
		{
			// DontRequireReceiver means no error is raised when the target has no method with that
			// name.
			target.SendMessage(functionName, payload, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void ShowingNotEnoughPopup(int requestAmount, System.Action succeedCallback, System.Action failureCallback = null) {
		int have = Singleton<SessionManager>.Instance.UserProfile.GetBattleEnergy();
		int item = Singleton<SessionManager>.Instance.UserProfile.GetBattleEnergyRefill();
		// Example: a request of 10 with 4 held and 3 items exceeds 7, so the store or notice popup
		// is shown; with 6 items, 10 does not exceed 10, so the use-item popup is shown instead.
		// The failure callback runs in both shortfall cases, before any popup.
		if (requestAmount > have) {
			if (failureCallback != null) {
				failureCallback();
			}
			Log.Debug("OnChoose( {0} ) not enough, have {1} BE, {2} items.", requestAmount, have, item);
			
			if (requestAmount > item + have) {
				// When a HomeController is in the scene, the popup offers to open the store's
				// Items tab. Elsewhere, a one-button notice is shown.
				if (FindObjectOfType<HomeController>() != null) {
					// Show go-to-store popup
					string _body = string.Format( PerSceneSingleton<TranslateScene>.Instance.Get( "not_enough_be_store_message" ), requestAmount, have);
					PopupManager.Show(Modals.NoYes("not_enough_be", () => NavStack.RequestPush(new StoreController.NavEntry() { tab = StoreController.Tab.Items }), customMessage: _body));
				} else {
					//Show buy be popup
					PopupManager.Show(
						StandardPopupDataModel.One(PerSceneSingleton<TranslateScene>.Instance.Get("not_enough_be_title"),
					                           string.Format(PerSceneSingleton<TranslateScene>.Instance.Get("not_enough_be_message"), requestAmount, have),
					                           PerSceneSingleton<TranslateScene>.Instance.Get("not_enough_be_label"), null));
				}

			} else {
				//More than you have, but less than what you can have with BE items
				string body = string.Format(PerSceneSingleton<TranslateScene>.Instance.Get("use_be_item_message"), have, requestAmount - have, item);
				
				// The success callback runs only if the player confirms. It is invoked without a
				// null check, so callers must supply one.
				PopupManager.Show(Modals.NoYes("use_be_item", () => succeedCallback(), customMessage: body));
			}
		} else {
			succeedCallback();
		}
	}

	public void OnCancel()
	{
		// Cancelling only hides this chooser.
		gameObject.SetActive(false);
	}
}
