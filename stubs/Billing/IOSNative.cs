// Stands in for the iOS native plugin types that src/ names (StoreKit results, the product list, the native pop-up,
// ISN_Singleton and iCloudManager). Nothing on this side is wired to a purchase; iCloud is a key-value store kept in a
// file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class ISN_Error
{
	public int Code;
	public string Description;
}

public class ISN_Result
{
	public ISN_Result(bool isSucceeded, ISN_Error error = null) { IsSucceeded = isSucceeded; Error = error; }
	public bool IsSucceeded { get; }
	public ISN_Error Error { get; }
}

public class IOSStoreKitRestoreResult : ISN_Result
{
	public IOSStoreKitRestoreResult(bool isSucceeded, ISN_Error error = null) : base(isSucceeded, error) { }
}

public class IOSStoreKitResult
{
	public string ProductIdentifier, Receipt, TransactionIdentifier;
	public InAppPurchaseState State;
	public ISN_Error Error;
}

public class IOSStoreKitVerificationResponse
{
	public string originalJSON;
}

public class IOSProductTemplate
{
	public string Id, LocalizedPrice;
}

public class IOSInAppPurchaseManager
{
	public static readonly IOSInAppPurchaseManager instance = new IOSInAppPurchaseManager();
	public List<IOSProductTemplate> products = new List<IOSProductTemplate>();
}

public static class IOSNativePopUpManager
{
	/// <summary>
	/// Only logs; the native plugin shows an iOS alert.
	/// </summary>
	public static void showMessage(string title, string message) { Debug.Log("Popup: " + title + " " + message); }
}

public class ISN_Singleton<T> where T : new()
{
	static T mInstance;
	public static T Instance { get { return mInstance == null ? (mInstance = new T()) : mInstance; } }
}

public class iCloudData
{
	public iCloudData(string key, string value) { this.key = key; stringValue = value; }
	public string key { get; }
	public string stringValue { get; }
	public bool IsEmpty { get { return string.IsNullOrEmpty(stringValue); } }
}

// One "key<TAB>value" a line in iCloud.txt.
public class iCloudManager : ISN_Singleton<iCloudManager>
{
	public static event Action<ISN_Result> OnCloudInitAction;
	public static event Action<iCloudData> OnCloudDataReceivedAction;
	/// <summary>
	/// Never raised here; real iCloud raises it when another device changes the store.
	/// </summary>
	public static event Action<List<iCloudData>> OnStoreDidChangeExternally;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "iCloud.txt"); } }

	static Dictionary<string, string> Load()
	{
		if (!File.Exists(FilePath)) return new Dictionary<string, string>();
		return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
	}

	public void init() { OnCloudInitAction?.Invoke(new ISN_Result(true)); }

	public void setString(string key, string value)
	{
		var d = Load();
		// Tabs and newlines become spaces, unlike iCloud, which keeps the string as given.
		d[key] = value.Replace('\t', ' ').Replace('\n', ' ');
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(FilePath, d.Select(kv => kv.Key + "\t" + kv.Value));
	}

	public void requestDataForKey(string key)
	{
		string value;
		Load().TryGetValue(key, out value);
		OnCloudDataReceivedAction?.Invoke(new iCloudData(key, value));
	}
}
