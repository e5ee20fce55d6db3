using System;
using System.Collections.Generic;
using UnityEngine;

using TaltaDor.Gacha;

/// <summary>
/// The player's local notifications. After a gacha spin the store offers are asked for again, and
/// each basic gacha whose free spin is waiting gets a notification for the moment it is free
/// (its FreeAvailable, a server timestamp), replacing the one it had.
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
	/// <summary>
	/// When each gacha's free spin notification is due, by gacha id.
	/// </summary>
	public Dictionary<string, DateTime> gachaNotifications = new Dictionary<string, DateTime>();

	public void RegisterGachaNotifications()
	{
		PolledStatsManager stats = Singleton<PolledStatsManager>.Instance;
		stats.AddUpdatedProc(ScheduleGachaNotifications);
		stats.StartRequest();
	}

	private void ScheduleGachaNotifications()
	{
		StoreOffersResponse store = Singleton<PolledStatsManager>.Instance.store;
		if (store == null || store.BasicOffers == null)
		{
			return;
		}
		foreach (BasicGachaOffer offer in store.BasicOffers)
		{
			string gachaId = offer.Basics.GachaId;
			if (offer.FreeAvailable > 0)
			{
				gachaNotifications[gachaId] = TimeUtility.ToDateTime(offer.FreeAvailable);
				Log.Debug("Free spin notification for {0} at {1}", gachaId, gachaNotifications[gachaId]);
			}
			else
			{
				gachaNotifications.Remove(gachaId);
			}
		}
	}
}
