// Stand-in for the analytics session log and the store's "more apps" link: each call is logged.
using UnityEngine;

public static class Utilities
{
	public static void StartSessionLog()
	{
		Debug.Log("Utilities: session log started");
	}

	public static void EndSessionLog()
	{
		Debug.Log("Utilities: session log ended");
	}

	public static void ShowMoreApps()
	{
		Debug.Log("Utilities: more apps link opened");
	}
}
