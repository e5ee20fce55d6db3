// Stand-in for the crash-reporting plugin (Crittercism, its Android class): sends nothing; logs
// the username, breadcrumbs, metadata and handled exceptions it is given.
using System;
using UnityEngine;

public static class CrittercismAndroid
{
	public static void SetUsername(string p_username)
	{
		Debug.Log("Crittercism username: " + p_username);
	}

	public static void LeaveBreadcrumb(string p_breadcrumb)
	{
		Debug.Log("Crittercism breadcrumb: " + p_breadcrumb);
	}

	public static void SetMetadata(string[] p_keys, string[] p_values)
	{
		for (int i = 0; i < p_keys.Length; i++) {
			Debug.Log("Crittercism metadata: " + p_keys[i] + " = " + p_values[i]);
		}
	}

	public static void LogHandledException(Exception p_exception)
	{
		Debug.Log("Crittercism handled exception: " + p_exception.Message);
	}
}
