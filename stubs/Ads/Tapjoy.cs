// Stands in for the Tapjoy SDK (TapjoyUnity): with no network it never connects, so placements fail to load, the
// offer wall does not open and the balance is 0.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<int> OnViewDidClose;

		public static bool IsConnected { get { return false; } }
		public static void Connect() { Debug.Log("Tapjoy.Connect: no network"); }
		public static void ShowOffers() { Debug.Log("Tapjoy.ShowOffers: not connected"); }
		/// <summary>
		/// Answers at once with a balance of 0, unlike Tapjoy, which asks its server and answers
		/// later.
		/// </summary>
		public static void GetCurrencyBalance() { OnGetCurrencyBalanceResponse?.Invoke("points", 0); }
		public static void SpendCurrency(int amount) { Debug.Log("Tapjoy.SpendCurrency: not connected"); }
	}

	public class TJActionRequest
	{
		public void Completed() { }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		readonly string mName;
		TJPlacement(string name) { mName = name; }

		public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }
		public string GetName() { return mName; }
		public bool IsContentAvailable() { return false; }
		public void RequestContent() { OnRequestFailure?.Invoke(this, "Tapjoy is not connected"); }
	}
}
