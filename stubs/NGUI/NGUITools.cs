// Stand-in for NGUI's NGUITools and Localization (there is no language table here).
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}

public static class Localization
{
	public static string Get(string key) { return key; }
}
