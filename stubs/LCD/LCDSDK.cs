// Stand-in for the platform SDK (LCD): start-up, pause and resume, sign-in and the analytics
// events. Sign-in answers at once with the user of the settings below; the events handed to
// ReportEvent are kept and written to the log. Nothing goes over the network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LCD
{
	public class LCDSDK
	{
		/// <summary>What the SDK tells the game.</summary>
		public interface EventHandler
		{
			void OnSessionUpdate(string accessToken, User.User user);
		}

		/// <summary>A step of the SDK's own web views; the stand-in shows none.</summary>
		public class SDKWebViewProcess
		{
		}

		/// <summary>One event handed to ReportEvent.</summary>
		public class ReportedEvent
		{
			public string category;
			public string eventId;
			public string payload;
		}

		/// <summary>Setting: the signed-in user's id, from LCD_USER_ID (default 1).</summary>
		public static long signInUserId = long.Parse(Environment.GetEnvironmentVariable("LCD_USER_ID") ?? "1");

		/// <summary>Setting: the signed-in user's access token, from LCD_ACCESS_TOKEN (default "local-access-token").</summary>
		public static string signInAccessToken = Environment.GetEnvironmentVariable("LCD_ACCESS_TOKEN") ?? "local-access-token";

		/// <summary>Every event handed to ReportEvent, oldest first.</summary>
		public static readonly List<ReportedEvent> reportedEvents = new List<ReportedEvent>();

		static EventHandler handler;

		public static void Init(EventHandler p_handler)
		{
			handler = p_handler;
			SignIn();
		}

		public static void Pause()
		{
		}

		/// <summary>A resumed session is checked again, which signs the user in anew.</summary>
		public static void Resume()
		{
			SignIn();
		}

		public static void ReportEvent(string p_category, string p_eventId, string p_label, string p_payload, string p_playerState)
		{
			ReportEvent(p_category, p_eventId, p_label, p_payload, p_playerState, null);
		}

		public static void ReportEvent(string p_category, string p_eventId, string p_label, string p_payload, string p_playerState, Action<LCDError> p_callback)
		{
			reportedEvents.Add(new ReportedEvent { category = p_category, eventId = p_eventId, payload = p_payload });
			Debug.Log("LCD ReportEvent " + p_category + "/" + p_eventId + " payload " + p_payload + " player " + p_playerState);
			if (p_callback != null) {
				p_callback(null);
			}
		}

		static void SignIn()
		{
			if (handler != null) {
				handler.OnSessionUpdate(signInAccessToken, new User.User(signInUserId, new User.StoreAccount(User.StoreAccount.StoreType.Unity_Editor)));
			}
		}
	}
}
