// Stands in for the Igaworks plugin (Adbrix analytics, Adpopcorn offer wall, LiveOps push/pop-ups) and LiveOps for iOS:
// analytics and push only log; the offer wall has nothing, so no reward ever comes.
using System;
using UnityEngine;

public static class IgaworksUnityPluginAOS
{
	public static Action<string, string, string, string, string> OnGetRewardInfo;
	public static Action<bool, string> OnDidGiveRewardItemRequestResult;
	public static Action OnClosedOfferwallPage;

	public static void InitPlugin() { }

	public static class Common
	{
		public static void startApplication() { }
		public static void startSession() { }
		public static void endSession() { }
		public static void setUserId(string userId) { }
		public static void setClientRewardEventListener() { }
		public static void getClientPendingRewardItems() { }
		public static void didGiveRewardItem(string cv, string rewardKey) { }
	}

	public static class Adbrix
	{
		public static void buy(string productKey) { Debug.Log("Adbrix.buy " + productKey); }
		public static void retention(string activity) { Debug.Log("Adbrix.retention " + activity); }
	}

	public static class Adpopcorn
	{
		public static void setAdpopcornOfferwallEventListener() { }
		public static void openOfferwall() { Debug.Log("Adpopcorn: offer wall has nothing"); }
	}

	public static class LiveOps
	{
		public static void initialize() { }
		public static void resume() { }
		public static void requestPopupResource() { }
		public static void showPopUp(string spaceKey) { Debug.Log("LiveOps.showPopUp " + spaceKey); }
		public static void setNormalClientPushEvent(int seconds, string message, int eventId, bool alwaysIsShown)
		{
			Debug.Log("LiveOps push " + eventId + " in " + seconds + "s: " + message);
		}
		public static void cancelClientPushEvent(int eventId) { Debug.Log("LiveOps push " + eventId + " cancelled"); }
	}
}

public static class LiveOpsPluginIOS
{
	public static void LiveOpsRegisterLocalPushNotification(int id, string time, string message)
	{
		Debug.Log("LiveOps iOS push " + id + " at " + time + ": " + message);
	}
}

// src/ only names this namespace in a `using` line.
namespace IgaworksUnityAOS.IGAWorks { class Marker { } }
