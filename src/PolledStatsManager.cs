using UnityEngine;

using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.Division;
using TaltaDor.Gacha;

using System;
using System.Collections;
using System.Collections.Generic;

// Unified interface for all handlers into AddUpdatedProc.
public class PolledStatsManager : Singleton<PolledStatsManager>
{
	/// <summary>
	/// Starts with an empty delegate so raising it never needs a null check, and so AddUpdatedProc
	/// always has an invocation list to scan.
	/// </summary>
	public event Action StatsUpdated = delegate {};
	
	#region public holders
	public LeaderboardPageEntry myLeaderboardPos = null;
	public StoreOffersResponse store = null;
	public List<LCD.Bank.VCBundle> vcBundles = null;
	public LCD.LCDError vcBundlesError = null;
	public LCD.Bank.Wallet ascWallet = null;
	public LCD.LCDError ascWalletError = null;
	#endregion
	
	private bool isReady;
	
	#region public functions
	// Since some people don't always respond to StatsUpdated quickly,
	// let them start a request and have the rsult come back at a "convenient" time.
	public void StartRequest()
	{
		StartCoroutine( MakeRequests() );
	}
	
	// This is used as a hack in several places; the idea is that many people
	// want a notification while this object is alive, but they die.  This allows
	// them to be sticky without manual teardown to avoid leaking memory after they die.
	public void AddUpdatedProc( Action action )
	{
		// Deduplicates by target object, not by method: a second handler from the same instance is
		// dropped, and static handlers all share a null target, so only the first one is added.
		if( Array.FindIndex( StatsUpdated.GetInvocationList(),
			delegate( Delegate it ) { return it.Target == action.Target; } ) == -1 )
		{
			StatsUpdated += action;
		}
	}
	
	// When purchasing from the ASC, call this with the new wallet to avoid real IAP
	// being silently awarded when we next check the server.  Or, if something went
	// awry, call with null to trigger a new request to check it.
	public void OnPurchaseASC( LCD.Bank.Wallet newWallet )
	{
		if( newWallet != null )
		{
			ascWallet = newWallet;
			ascWalletError = null;
			// Raised even when the wallet is unchanged, so listeners refresh at once after a
			// purchase.
			StatsUpdated();
		}
		else
		{
			StartRequest();
		}
	}
	#endregion
	
	#region Unity callbacks
	void Start()
	{
		// Handlers are registered only after startup finishes, because the session's lobby
		// processor may not exist before then.
		Singleton<StartupManager>.Instance.Callback(
			delegate {
				Singleton<SessionManager>.Instance.lobbyResponseProcessor.AddHandler<TaltaDor.Division.MessageType>
					( DivisionConstants.moduleId, TaltaDor.Division.MessageType.GetLeaderboardPageEntryResponse,
						OnLeaderboardPageEntryResponse );
				Singleton<SessionManager>.Instance.lobbyResponseProcessor.AddHandler<TaltaDor.Gacha.MessageType>
					( GachaConstants.moduleId, TaltaDor.Gacha.MessageType.StoreOffersResponse, OnStoreOffersResponse );
				
				StartCoroutine( WaitProc() );
			} );
	}

	void OnDestroy()
	{
		Singleton<SessionManager>.Instance.lobbyResponseProcessor.RemoveHandler<TaltaDor.Division.MessageType>
			( DivisionConstants.moduleId, TaltaDor.Division.MessageType.GetLeaderboardPageEntryResponse,
				OnLeaderboardPageEntryResponse );
		Singleton<SessionManager>.Instance.lobbyResponseProcessor.RemoveHandler<TaltaDor.Gacha.MessageType>
			( GachaConstants.moduleId, TaltaDor.Gacha.MessageType.StoreOffersResponse, OnStoreOffersResponse );
	}
	#endregion
	
	#region private functions
	IEnumerator WaitProc()
	{
		// Waits at most one frame; if the Model is still null after that, the settings reads below
		// will throw.
		if( Model.Instance == null ) { yield return null; }
		
		float delay = Model.Instance.GetFloatSetting( Model.Setting.polledStatsDelay, 20f );
		WaitForSeconds wait = new WaitForSeconds( delay );
		// Ready is set before the first request goes out, not after it.
		isReady = true;
		
		while( true )
		{
			// Polls only while no game is joined (Uninitialized); in any other status the loop just sleeps
			// and checks again.
			if( Singleton<GameManager>.Instance.CurrentGameStatus == GameManager.GameStatus.Uninitialized )
			{
				// Awaiting MakeRequests keeps the polls in sequence, so the next wait starts only
				// after both lobby messages are sent and the second LCD call has been queued.
				yield return StartCoroutine( MakeRequests() );
			}
			
			// Recheck in case the Model wasn't ready when we started.
			float newDelay = Model.Instance.GetFloatSetting( Model.Setting.polledStatsDelay, 20f );
			// Rebuilds the WaitForSeconds only on change, so a live settings update takes effect
			// on the next cycle without allocating every loop.
			if( newDelay != delay )
			{
				delay = newDelay;
				wait = new WaitForSeconds( delay );
			}
			
			yield return wait;
		}
	}

	IEnumerator MakeRequests()
	{
		Log.Debug( "PolledStatsManager.MakeRequests" );
		
		long playerId = Singleton<SessionManager>.Instance.UserProfile.PlayerId;
		Singleton<SessionManager>.Instance.SendLobbyMessage(
			new TaltaDor.Division.GetLeaderboardPageEntryRequest( playerId ) );
		Singleton<SessionManager>.Instance.SendLobbyMessage( new TaltaDor.Gacha.GetStoreOffers() );
		
		// There is some versioning worry about what engine devs
		// are actually fastest to implement the new server stuff, so this protects the queue.
		yield return StartCoroutine( LCDManager.Instance.EnterLCDCriticalSection() );
		LCD.Bank.Wallet.GetCurrentBalance( ( LCD.Bank.Wallet wallet, LCD.LCDError error ) =>
		{
			if( error != null )
			{
				Log.Warning( "[LCD] Wallet.GetCurrentBalance CB ERROR: " + error.errorMessage
					+ ", (" + error.errorCode + ")" );
				ascWallet = null;
				ascWalletError = error;
			}
			else
			{
				if ( AppConfig.traceNetworkRequests )
				{
					Log.Debug( "[LCD] Wallet.GetCurrentBalance CB SUCCESS: balance = " + wallet.balance
						+ ", currency = " + wallet.currency );
				}

				// Reference comparison: a new wallet object from the server counts as a change
				// even if the balance is equal.
				if( wallet != ascWallet )
				{
					ascWallet = wallet;
					ascWalletError = null;
					StatsUpdated();
				}
			}
			
			LCDManager.Instance.ExitLCDCriticalSection();
		} );
		
		yield return StartCoroutine( LCDManager.Instance.EnterLCDCriticalSection() );
		LCD.Bank.VCBundle.GetAsList( ( List<LCD.Bank.VCBundle> bundles, LCD.LCDError error ) =>
		{
			if( error != null )
			{
				Log.Warning( "[LCD] VCBundle.GetAsList CB! ERROR: " + error.errorMessage
					+ ", (" + error.errorCode + ")" );
				// On error the list is cleared, but unlike the wallet path no StatsUpdated is
				// raised, so listeners learn of bundle changes only through a later notification.
				vcBundles = null;
				vcBundlesError = error;
			}
			else
			{
				if ( AppConfig.traceNetworkRequests )
				{
					Log.Debug( "LCD VCBundle.GetAsList CB! SUCCESS, numOffers = " + bundles.Count );
					foreach( LCD.Bank.VCBundle bundle in bundles )
					{
						Log.Debug( "LCD   currency = " + bundle.currency + ", detail = "
							+ bundle.detail + ", price = " + bundle.price + ", priceCode = " + bundle.priceCode
							+ ", sku = " + bundle.sku + ", title = " + bundle.title + ", usdPrice = " + bundle.usdPrice
							+ ", value = " + bundle.value );
					}
				}
				
				vcBundles = bundles;
				vcBundlesError = null;
			}
			
			LCDManager.Instance.ExitLCDCriticalSection();
		} );
	}

	void OnLeaderboardPageEntryResponse( MessageRegistry.Message m )
	{
		GetLeaderboardPageEntryResponse resp = m.body as GetLeaderboardPageEntryResponse;
		if( resp == null ) { return; }
		
		// Failed responses keep the previous position rather than clearing it.
		if( false == resp.Success ) { return; }
		
		myLeaderboardPos = resp.PageEntry;
		StatsUpdated();
	}

	void OnStoreOffersResponse( MessageRegistry.Message m )
	{
		StoreOffersResponse resp = m.body as StoreOffersResponse;
		if( resp == null ) { return; }
		
		if( false == resp.Success ) { return; }
	
		store = resp;
		StatsUpdated();
	}
	#endregion
}
