/*
 * Shows per-second network traffic for the game session in the object's GUIText when network stats
 * are enabled. A coroutine reads the session manager's running byte and message totals once a
 * second and shows the differences. It colours the text by how far the received bytes exceed an
 * expected per-entity rate.
 */
#define ASSERT

using UnityEngine;
using System;
using System.Collections;

public class Bandwidth : MonoBehaviour
{
	SessionManager sessionMgr;
	long prevBytesReceived = 0;
	long prevBytesSent = 0;
	int prevMessagesReceived = 0;
	readonly float estimatedKiBpsPerEntity = 0.1746f;

	void Awake()
	{
		if ( !AppConfig.enableNetworkStatDisplay )
		{
			Destroy( this.gameObject );
		}
	}

	void Start()
	{
		this.sessionMgr = Singleton<SessionManager>.Instance;

		if (!guiText)
		{
			print ("Utility Bandwidth needs a GUIText component!");
			enabled = false;
			return;
		}
		
		guiText.enabled = true;

		StartCoroutine(UpdateDisplay());
	}

	IEnumerator UpdateDisplay()
	{
		long received = 0;
		long sent = 0;
		int numEntities = 0;
		int receivedMsgs = 0;
		do
		{	
			// Each counter keeps its last total so the next pass can subtract it. On the first
			// pass the previous value is zero, so the whole total so far is shown.
			received = sessionMgr.GameBytesReceived - prevBytesReceived;
			prevBytesReceived = sessionMgr.GameBytesReceived;

			sent = sessionMgr.GameBytesSent - prevBytesSent;
			prevBytesSent = sessionMgr.GameBytesSent;

			// Clamped to at least 1, so the per-entity division below never divides by zero when
			// no entities are active.
			numEntities = Mathf.Max( 1, EntityManager.Instance.activeEntities.Count );

			receivedMsgs = sessionMgr.GameMessagesReceived - prevMessagesReceived;
			prevMessagesReceived = sessionMgr.GameMessagesReceived;

			string textToDisplay = string.Format(
				"Recv: {0} Bps; {4} msgs/s\nSent: {1} Bps\n{2} entities, {3} Bps each",
				received,
				sent,
				numEntities,
				received / numEntities,
				receivedMsgs
			);

			guiText.text = textToDisplay;

			// The thresholds are estimatedKiBpsPerEntity converted to bytes. With 10 entities, red
			// starts above 0.1746*10*3*1024 ≈ 5364 bytes and yellow above ≈ 3576.
			if ( received > estimatedKiBpsPerEntity * numEntities * 3f * 1024f )
			{
				guiText.material.color = Color.red;
			}
			else if ( received > estimatedKiBpsPerEntity * numEntities * 2f * 1024f )
			{
				guiText.material.color = Color.yellow;
			}
			else
			{
				guiText.material.color = Color.green;
			}

			// The one-second wait makes each difference a per-second figure, which matches the Bps
			// labels.
			yield return new WaitForSeconds (1);
		} while(true);
	}
}
