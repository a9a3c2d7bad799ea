/*
 * Keeps item counts as strings in csPlayerSecure, under the caller's key with a Cash_ prefix. One
 * instance is created lazily by GetInstance and survives scene loads. Reads strip the prefix and
 * treat a missing value as 0. AddItemCount and SubItemCount parse the stored text as int, or as
 * float when _float is set. SubItemCount also copies the new value to csGameInfoController.
 */
using UnityEngine;
using System;

//Session당 딱 한 번만 생성되는 class.
public class csCashItemInfoManager : MonoBehaviour
{
	public csCashItemInfoManager()
    {
    }
    public static csCashItemInfoManager _instance = null;
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public static csCashItemInfoManager GetInstance()
	{
		// Creates a host object named CashItemInfoManager on first use; later calls return the
		// same instance.
		if (_instance==null)
		{
			GameObject obj = new GameObject( "CashItemInfoManager" );
			obj.AddComponent<csCashItemInfoManager>();
			
			_instance = obj.GetComponent<csCashItemInfoManager>();
			_instance.CustomInit();	
		}
		return _instance;
	}
	
	public void CustomInit()
	{
	}
	
	public string GetItemCount( string _key)
	{
		string data = csPlayerSecure.GetInstance().GetString( _key );
		// Replace removes every Cash_ occurrence, e.g. Cash_12 becomes 12.
		data = data.Replace( "Cash_", string.Empty );
		if(data == string.Empty) data = "0";
		return data;
	}
	
	public string SetItemCount( string _key, string _count )
	{
		csPlayerSecure.GetInstance().SetString( _key, "Cash_"+_count );
		return _count;
	}
	
	public string AddItemCount( string _key, string _count, bool _float = false )
	{
		string data = csPlayerSecure.GetInstance().GetString( _key );
		data = data.Replace( "Cash_", string.Empty );
		
		// With nothing stored, _count is saved unparsed and returned as is.
		if(data == string.Empty) {
			csPlayerSecure.GetInstance().SetString( _key, "Cash_"+_count );
			return _count;
		}
		else {
			if(!_float)
			{
				// int.Parse throws FormatException on text such as 2.5, so int and float counts
				// must not share a key. E.g. stored Cash_5 plus 3 saves Cash_8 and returns 8.
				int count = int.Parse( data );
				count += int.Parse( _count );
				csPlayerSecure.GetInstance().SetString( _key, "Cash_"+count.ToString() );
				return count.ToString();
			} else {
				float count = float.Parse( data );
				count += float.Parse( _count );
				csPlayerSecure.GetInstance().SetString( _key, "Cash_"+count.ToString() );
				return count.ToString();
			}
		}
	}
	
	public string SubItemCount( string _key, string _count, bool _float =false )
	{
		string data = csPlayerSecure.GetInstance().GetString( _key );
		data = data.Replace( "Cash_", string.Empty );
		
		if(data == string.Empty)
		{
			// Returns null, not 0, when the key has nothing stored.
			return null;
		}
		else
		{
			if(!_float)
			{
				int playerCoinCount = int.Parse( data );
				int decreaseCount = int.Parse( _count );
				
				// Negative amounts count as 0 and the result floors at 0: stored 5 minus 8 saves
				// Cash_0.
				if(decreaseCount < 0) decreaseCount = 0;
				
				playerCoinCount -= decreaseCount;
				
				if(playerCoinCount < 0) playerCoinCount = 0;
				
				csPlayerSecure.GetInstance().SetString( _key, "Cash_"+playerCoinCount.ToString() );
				csGameInfoController.GetInstance().SetPlayerSecureData( _key, "Cash_"+playerCoinCount.ToString() );
				return playerCoinCount.ToString();
			}
			else
			{
				float playerCoinCount = float.Parse( data );
				float decreaseCount = float.Parse( _count );
				
				if(decreaseCount < 0) decreaseCount = 0;
				
				playerCoinCount -= decreaseCount;
				
				if(playerCoinCount < 0) playerCoinCount = 0;
				
				csPlayerSecure.GetInstance().SetString( _key, "Cash_"+playerCoinCount.ToString() );
				csGameInfoController.GetInstance().SetPlayerSecureData( _key, "Cash_"+playerCoinCount.ToString() );
				return playerCoinCount.ToString();
			}
		}
	}
}
