/*
 * Shows server latency and tap-to-move response time in the object's GUIText when network stats
 * are enabled. Taps on empty world points are timestamped in a list. When the entity manager
 * reports a local move near a tapped point, the elapsed time becomes the tap response latency. A
 * coroutine refreshes the text every 0.05 s and colours it by the larger of the current and next
 * server latency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Latency : MonoBehaviour
{
	/// <summary>
	/// {3} is the UDP connection's Available value, {0} and {1} are the current and next latency,
	/// and {2} is the tap latency or a dash.
	/// </summary>
	const string outputString = "UDP: {3}; prev: {0} ms; next: {1} ms; input: {2} ms";

	public static int tapResponseLatency = 0;

	void AddWorldTap( Vector3 point, GameObject hitObject)
	{
		// Taps that hit an object are ignored, so only taps on empty world points are timed.
		if( hitObject != null )
		{
			return;
		}

		// Resetting to 0 shows a dash until this tap's move is matched.
		tapResponseLatency = 0;

		worldTap newTap = new worldTap();
		newTap.tapStartTime = Time.realtimeSinceStartup;
		newTap.tapCoordinate = point;
		
		recentWorldTaps.Add( newTap );
	}
	
	private struct worldTap
	{
		public float tapStartTime;
		public Vector3 tapCoordinate;
	}
	private List<worldTap> recentWorldTaps = new List<worldTap>();
	
	private void CalculateMoveLatency( Vector3 point ) 
	{
		float tapEndTime = Time.realtimeSinceStartup;
		
		int match = recentWorldTaps.FindIndex
		(
			delegate(worldTap it) 
			{
				// The first tap within 0.1 units of the move point counts as the match.
				return Vector3.Distance( it.tapCoordinate, point ) < 0.1f; // close-ish
			}
		);
		
		if( match == -1 ) 
		{
			return;
		}

		tapResponseLatency = (int) ((tapEndTime - recentWorldTaps[match].tapStartTime)*1000);
		// That tap and every older one are dropped; for example, a match at index 2 removes three
		// entries.
		recentWorldTaps.RemoveRange(0, match + 1);
	}

	void Awake()
	{
		if ( !AppConfig.enableNetworkStatDisplay )
		{
			Destroy( this.gameObject );
		}
	}

	void Start ()
	{
		if (!guiText)
		{
			print ("Utility Latency needs a GUIText component!");
			enabled = false;
			return;
		}

		guiText.enabled = true;

		StartCoroutine(UpdateDisplay());

		PerSceneSingleton<InputManager>.Instance.Tap += AddWorldTap;
		EntityManager.Instance.LocalMoveReceived += CalculateMoveLatency;
	}

	IEnumerator UpdateDisplay()
	{
		do
		{	
			if ( Singleton<SessionManager>.Instance.ServerTime != null )
			{
				string textToDisplay = string.Format( outputString,
					Singleton<SessionManager>.Instance.ServerTime.CurrentLatency,
					Singleton<SessionManager>.Instance.ServerTime.NextLatency,
					tapResponseLatency > 0f ? tapResponseLatency.ToString() : "-",
					Singleton<SessionManager>.Instance.UdpGameServerConnection.Available );

				guiText.text = textToDisplay;

				float latency = Mathf.Max ( Singleton<SessionManager>.Instance.ServerTime.CurrentLatency, Singleton<SessionManager>.Instance.ServerTime.NextLatency );
				if ( latency > 300 )
				{
					guiText.material.color = Color.red;
				}
				else if( latency > 200 )
				{
					guiText.material.color = Color.yellow;
				}
				else
				{
					guiText.material.color = Color.green;
				}
			}

			yield return new WaitForSeconds(0.05f);
		} while(true);
	}
}
