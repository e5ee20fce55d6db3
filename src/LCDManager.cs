using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LCD;

/// <summary>
/// Keeps track of static data that needs to be custom tailored for the LCD SDK.
/// This class also manages the initialization / destruction of the LCD framework.
/// </summary>
public class LCDManager : MonoBehaviour, LCD.LCDSDK.EventHandler
{
    public static LCDManager Instance = null;

	/// <summary>
	/// Max number of times to retry networking if it fails initially.
	/// </summary>
	private const int maxRetryCount = 5;
	
	/// <summary>
	/// The current user.
	/// </summary>
	public LCD.User.User User;
	
	/// <summary>
	/// The access token.
	/// USE WITH EXTREME CAUTION
	/// </summary>
	public string AccessToken;
	
	/// <summary>
	/// The retry count.
	/// </summary>
	private int retryCount;
	
	/// <summary>
	/// Is a resource using the SDK?
	/// </summary>
	private bool inLCDCriticalSection = false;
	
	/// <summary>
	/// Enter the LCD critical section.
	/// </summary>
	public IEnumerator EnterLCDCriticalSection()
	{
		// Spins one frame at a time until the flag is free, so callers must yield on this
		// coroutine and pair it with ExitLCDCriticalSection, or every later caller waits forever.
		while (true)
		{
		    if (!inLCDCriticalSection)
		    {
		        inLCDCriticalSection = true;
		        break;
		    }
		    
		    yield return 0;
		}
	}
	
	/// <summary>
	/// Exit the LCD critical section.
	/// </summary>
	public void ExitLCDCriticalSection()
	{
		// Clears the flag unconditionally; calling it without having entered releases another
		// holder's section.
		inLCDCriticalSection = false;
	}
	
    void Awake()
    {
        // The SDK is initialized before Instance is set, so session callbacks raised during Init
        // still see Instance as null.
        LCDSDK.Init(this);
        DontDestroyOnLoad(this);
        Instance = this;
    }
	
	/// <summary>
	/// Puts the LCD sandwhich on pause, when the app pauses.
	/// </summary>
	/// <param name='pauseStatus'>
	/// Is paused.
	/// </param>
	void OnApplicationPause(bool pauseStatus)
	{
		// Pause events that arrive before Awake has run are ignored, so the SDK is never paused or
		// resumed uninitialized.
		if (Instance == null)
		{
			return;
		}
		
		Log.Debug("LCDManager.OnApplicationPause, pauseStatus = " + pauseStatus);
		
		if (pauseStatus)
		{
			LCDSDK.Pause();
		}
		else
		{
			LCDSDK.Resume();
		}
	}

	/// <summary>
	/// Called when a remote message is received.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	/// <param name='extra'>
	/// Extra.
	/// </param>
	public void OnRemoteMessage(string message, string extra)
	{
		Log.Error("LCDManager.OnRemoteMessage, message = " + message + ", extra = " + extra);
	}

	/// <summary>
	/// Called on SDK webview process events.
	/// </summary>
	/// <param name='process'>
	/// Process.
	/// </param>
	public void OnSDKWebViewProcess(LCDSDK.SDKWebViewProcess process)
	{
		Log.Debug("LCDManager.OnSDKWebViewProcess, process = " + process);
	}
	
	/// <summary>
	/// Translates a mobage key into a string.
	/// </summary>
	/// <returns>
	/// The relevant string.
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	string Translate(string key)
	{
		string translatedString = key;
		// On a missing key the raw key is returned, so popups show the key text rather than an
		// empty string.
		if(!Singleton<TranslateManager>.Instance.TryGet(key, out translatedString))
		{
			Log.Debug("LCDManager.Translate wants missing localization key from TranslateManager {0}", key);
			translatedString = key;
		}
		return translatedString;
	}
	
	/// <summary>
	/// Raises the session error event.
	/// </summary>
	/// <param name='error'>
	/// The error.
	/// </param>
	public void OnSessionError(LCDError error)
	{
		LCDError.ErrorType eType = error.errorType;
		int eCode = error.errorCode;
		string eMsg = error.errorMessage;
		
		switch (eType)
		{
		case LCDError.ErrorType.HTTP:
			if (eCode == 401)
			{
				PopupManager.Show(StandardPopupDataModel.One(Translate("lcd_session_auth_error_title"), Translate("lcd_session_auth_error_message")
					+ " (" + eCode + ")", Translate("default_ok_label"), delegate() {
						Application.Quit();
					}));
			}
			else
			{
				PopupManager.Show(StandardPopupDataModel.One(Translate("lcd_session_unexpected_error_title"), Translate("lcd_session_unexpected_error_message")
					+ " (" + eCode + ")", Translate("default_ok_label"), delegate() { Application.Quit(); }));
			}
			break;
		case LCDError.ErrorType.NETWORK:
			// Network errors are retried silently by resuming the SDK; after maxRetryCount (5)
			// consecutive failures the user gets a quit-only popup.
			if (retryCount >= maxRetryCount)
			{
				PopupManager.Show(StandardPopupDataModel.One(Translate("lcd_session_network_error_title"), Translate("lcd_session_network_error_message")
					+ " (" + eCode + ")", Translate("default_ok_label"), delegate() {
						Application.Quit();
					}));
			}
			else
			{
				LCDSDK.Resume();
				// Reset to zero only by a successful session update with a real user id.
				retryCount++;
			}
			break;
		case LCDError.ErrorType.CANCEL:
			PopupManager.Show(StandardPopupDataModel.One(Translate("lcd_session_cancel_error_title"), Translate("lcd_session_cancel_error_message")
				+ " (" + eCode + ")", Translate("default_ok_label"), delegate() { Application.Quit(); }));
			break;
		}

        // Error types not listed above show no popup and are only logged.
        Log.Debug("LCDManager.OnSessionError, type = " + eType + ", code = " + eCode + ", msg = " + eMsg);
	}
	
	/// <summary>
	/// Raises the session update event.
	/// </summary>
	/// <param name='accessToken'>
	/// Access token.
	/// </param>
	/// <param name='user'>
	/// User.
	/// </param>
	public void OnSessionUpdate(string accessToken, LCD.User.User user)
	{
        Log.Debug("LCDManager.OnSessionUpdate, user.userId = " + user.userId);
		// A userId of -1 keeps the previous user, token and retry count unchanged.
		if(user.userId != -1)
		{
			User = user;
			AccessToken = accessToken;
			retryCount = 0;
		}
	}
}
