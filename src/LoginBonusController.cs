/*
 * Asks the lobby server for the daily login bonus and, when a claimable bonus comes back, shows a
 * popup listing each configured bonus day as passed, current or future. CheckForBonus hands out a
 * shared promise, adds the response handler once, and sends the query once startup has finished.
 * The response either opens the popup or resolves the promise at once. Closing the popup sends the
 * claim request, resolves the promise and then opens an advert popup.
 */
using UnityEngine;
using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.DailyLoginBonus;
using TaltaDor.Profile;
using TaltaDor.Common;
using MessageType = TaltaDor.DailyLoginBonus.MessageType;
using System.Collections.Generic;
using System.Linq;

public class LoginBonusController : MyStandardPopup {
	public GameObject template;
	public int maxItems = 30;
	public string localizeKey = "login_bonus";
	
	private static readonly string kAlreadyGotTodays = "login_bonus_none";

	public class Model : MyStandardPopup.Model {
		public LoginBonusResponse response;
	}

	/// <summary>
	/// Calls made before a response arrives share the same promise; a new one is made only after
	/// Done clears it. Each call sends another query.
	/// </summary>
	public static Future<bool> CheckForBonus() {
		if(waitingForResponse == null) {
			waitingForResponse = new Promise<bool>();
		}
		
		Log.Debug("[Scan] CheckForLoginBonus Login");
		StartupManager.Instance.Callback(() => {
			// This static flag keeps the handler from being added again when CheckForBonus runs
			// more than once.
			if(!registeredForResponse) {
				SessionManager.Instance.lobbyResponseProcessor.AddHandler<MessageType>(
					DailyLoginBonusConstants.moduleId,
					MessageType.LoginBonusResponse,
					OnLoginBonusResponse);
				
				registeredForResponse = true;
			}
			SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(new QueryLoginBonus());
		});
		
		return waitingForResponse;
	}
	
	private static bool registeredForResponse = false;
	private static Promise<bool> waitingForResponse;
	
	private static void OnLoginBonusResponse(MessageRegistry.Message m) {
		// If a login bonus popup already exists, the response is ignored and the promise stays
		// pending.
		if(Object.FindObjectOfType<LoginBonusController>() != null) {
			return;
		}
		
		LoginBonusResponse act = OnLoginBonusResponseImp(m);
		if(act != null) {
			PopupManager.Show(new Model{
				scene = SceneRegistry.Scene.LoginBonus,
				response = act,
			});
		} else {
			Done();
		}
	}
	
	private static LoginBonusResponse OnLoginBonusResponseImp(MessageRegistry.Message m) {
		LoginBonusResponse act = m.body as LoginBonusResponse;
		if(act == null) {
			return null;
		}
		// The "already got today's" message counts as no bonus rather than an error, so the
		// promise resolves without a popup.
		if(act.Loc_message == kAlreadyGotTodays) {
			return null;
		}
		if(!act.Success) {
			Log.Error("Login bonus error with message {0}", act.Loc_message);
			return null;
		}
		return act;
	}
	
	private static void Done(bool showed = true) {
		if(waitingForResponse == null) {
			return;
		}
		// The field is cleared before Succeed, so a CheckForBonus call made from a continuation
		// gets a fresh promise.
		Promise<bool> p = waitingForResponse;
		waitingForResponse = null;
		p.Succeed(showed);
	}

	public override void Start() {
		// When the scene opens without a model, a placeholder response at login number 5 is used.
		if(sceneModel == null) {
			sceneModel = new Model {
				response = new LoginBonusResponse{
					LoginNumber = 5
				}
			};
		}
		
		base.Start();
		template.SetActive(false);
		StartupManager.Instance.Callback(() => {
			Model model = (sceneModel as Model);
			TaltaDor.DataModel.Model dbModal = TaltaDor.DataModel.Model.Instance;
			
			Log.Debug("Daily login bonus returned {0}", model.response.ToString());
			
			List<DailyLoginBonus> setups = dbModal.DailyLoginBonuses.Values.ToList();
			setups.Sort((x, y) => {
				// Ids are compared as integers, so "10" sorts after "9". An id that is not numeric
				// makes int.Parse throw.
				return int.Parse(x.DailyLoginBonusId).CompareTo(int.Parse(y.DailyLoginBonusId));
			});
			
			// This clamps the field itself to the number of configured bonuses.
			if(maxItems > setups.Count) {
				maxItems = setups.Count;
			}
			
			GameObject[] items = template.CreateOrInstantiateAsTemplate(maxItems, "item{0:00}");
			for(int i = 0; i < maxItems; ++i) {
				LoginBonusItem item = items[i].FindComponent<LoginBonusItem>();
				if(item == null) {
					continue;
				}
				// Comparing day i+1 with LoginNumber yields -1, 0 or 1, which map to Passed,
				// Current and Future. With LoginNumber 5, days 1–4 are passed, day 5 is current
				// and days 6 and later are future.
				item.SetState(setups[i], (LoginBonusItem.State)(i+1).CompareTo(model.response.LoginNumber));
			}
			
			UIGrid grid = NGUITools.FindInParents<UIGrid>(template);
			grid.Reposition();
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(grid.transform);
			UIWidget w = grid.transform.parent.GetComponent<UIWidget>();
			// Extents are half sizes, so they are doubled to make the parent widget cover the
			// whole grid.
			w.width = Mathf.RoundToInt(b.extents.x * 2);
			w.height = Mathf.RoundToInt(b.extents.y * 2);
			
			string loc_msg = model.response.Loc_message;
			
			title.text = LocalizeText(loc_msg, "_title", "FROG BLAST THE VENT CORE!");
			message.text = LocalizeText(loc_msg, "_message", "You really got me now.");
			rightLabel.text = LocalizeText(loc_msg, "_confirm", "CLAIM");
		});
	}
	
	private string LocalizeText(string loc_message, string subkey, string defaultText) {
		string localized;
		TranslateScene trans = PerSceneSingleton<TranslateScene>.Instance;
		// Looks up the response's message key plus the suffix first, for example
		// "login_bonus_none_title". If that fails, it falls back to localizeKey plus the suffix,
		// and then to the given default text.
		if(string.IsNullOrEmpty(loc_message) || !trans.TryGet(loc_message + subkey, out localized)) {
			localized = trans.Get(localizeKey + subkey, defaultText);
		}
		return localized;
	}

	public override void Close() {
		// The claim is sent before the promise resolves and before the base popup closes.
		SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(new ClaimLoginBonusRequest());
		Done();
		
		base.Close();
		PopupManager.Show(GachaAdvertPopupController.Popup("login_advert"));
	}
}
