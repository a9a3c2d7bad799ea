// Stands in for the TNK ad plugin (TnkAd.Plugin): no interstitial or offer list is ever available, so each call only logs.
using UnityEngine;

namespace TnkAd
{
	public class Plugin
	{
		public static readonly Plugin Instance = new Plugin();
		public void applicationStarted() { }
		public void setUserName(string name) { }
		public void prepareInterstitialAd(string logicName) { Debug.Log("TnkAd: no interstitial for " + logicName); }
		public void showInterstitialAd() { }
		public void showAdList() { Debug.Log("TnkAd: no offer list"); }
		public void queryPoint(string handlerName) { }
	}
}

// src/ only names this namespace in a `using` line.
namespace TNK { class Marker { } }
