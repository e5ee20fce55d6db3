// Stand-in for the crash-reporting plugin (Crittercism, its Android class): sends nothing; keeps
// and logs the username, breadcrumbs, metadata and handled exceptions it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CrittercismAndroid
{
	public static string username;
	public static readonly List<string> breadcrumbs = new List<string>();
	public static readonly Dictionary<string, string> metadata = new Dictionary<string, string>();
	public static readonly List<Exception> handledExceptions = new List<Exception>();

	public static void SetUsername(string p_username)
	{
		username = p_username;
		Debug.Log("Crittercism username: " + p_username);
	}

	public static void LeaveBreadcrumb(string p_breadcrumb)
	{
		breadcrumbs.Add(p_breadcrumb);
		Debug.Log("Crittercism breadcrumb: " + p_breadcrumb);
	}

	public static void SetMetadata(string[] p_keys, string[] p_values)
	{
		for (int i = 0; i < p_keys.Length; i++) {
			metadata[p_keys[i]] = p_values[i];
			Debug.Log("Crittercism metadata: " + p_keys[i] + " = " + p_values[i]);
		}
	}

	public static void LogHandledException(Exception p_exception)
	{
		handledExceptions.Add(p_exception);
		Debug.Log("Crittercism handled exception: " + p_exception.Message);
	}
}
