/*
 * Builds one XML text from seven values stored in csPlayerSecure, wraps them in a SuperRoot
 * element and asks csGoogleplayGameServiceManager to save to the cloud. GetSaveData returns the
 * cached text and builds it first when the cache is empty. LoadDataSort does the reverse: the i-th
 * child of the loaded root is written back under the i-th key. Because of that, the key order in
 * DataSave and in LoadDataSort must stay identical. DataReset replaces the cache with a marker
 * that makes GetSaveData return an empty string once.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic ;

public class csDataSaveLoadController : MonoBehaviour 
{
	/// <summary>
	/// Created lazily: the first GetInstance call spawns a new GameObject carrying this component,
	/// and later calls reuse it.
	/// </summary>
	public static csDataSaveLoadController _instance = null ;
	public static csDataSaveLoadController GetInstance()
	{
		if(_instance == null)
		{
			GameObject obj = new GameObject("csDataSaveLoadController");
			obj.AddComponent<csDataSaveLoadController>();
			_instance = obj.GetComponent<csDataSaveLoadController>();			
		}
		return _instance;
	}
	
	private string mSaveLoadData = string.Empty;
	
	public bool mSaveState = false ;
	
	public void DataSave()
	{
		List<string> keyList = new List<string>();
		keyList.Add("CurrentUserWeaponItemList");
		keyList.Add("CurrentUserArmorItemList");
		keyList.Add("CurrentUserHorseItemList");
		keyList.Add("CurrentUserPetItemList");
		keyList.Add("CurrentUserSubItemList");
		
		// Each stored value is appended as-is, so the result is valid XML only when every value is
		// itself a single element. The order here decides which child LoadDataSort maps to which
		// key.
		mSaveLoadData = "<SuperRoot>";
		for(int i = 0 ; i < keyList.Count ; i ++)
		{
			mSaveLoadData += csPlayerSecure.GetInstance().GetString(keyList[i]) ;
			
			string value = csPlayerSecure.GetInstance().GetString(keyList[i]) ;
		}
		
		mSaveLoadData += csPlayerSecure.GetInstance().GetString("PlayerSecureInfo") ;
		
		string value1 = csPlayerSecure.GetInstance().GetString("PlayerSecureInfo") ;
		
		mSaveLoadData += csPlayerSecure.GetInstance().GetString("HeroInfo") ;
		value1 = csPlayerSecure.GetInstance().GetString("HeroInfo") ;
		
		mSaveLoadData += "</SuperRoot>";
		
		csGoogleplayGameServiceManager.SaveToCloud();
	}
	
	public void DataReset()
	{
		mSaveLoadData = "Reset";
		Debug.Log("DataReset");
		csGoogleplayGameServiceManager.SaveToCloud();
	}
	
	public string GetSaveData()
	{
		// An empty cache triggers a fresh build. The "Reset" marker is cleared instead, so that
		// one request gets an empty string and the next one rebuilds.
		if(mSaveLoadData == string.Empty)
		{
			DataSave() ;
		}
		else
		{
			if(mSaveLoadData == "Reset")
			{
				mSaveLoadData = string.Empty;
			}
		}
		return mSaveLoadData ;
	}
	
	public void LoadDataSort( string _data )
	{
		XmlDocument xmlDoc = new XmlDocument();
		// With a null resolver, LoadXml does not fetch external DTDs or entities.
		xmlDoc.XmlResolver = null;
				
		xmlDoc.LoadXml(_data);
		
		XmlNode root = xmlDoc.DocumentElement;
		
		List<string> saveKey = new List<string>();
		List<string> saveAllData = new List<string>();
		saveKey.Add("CurrentUserWeaponItemList");
		saveKey.Add("CurrentUserArmorItemList");
		saveKey.Add("CurrentUserHorseItemList");
		saveKey.Add("CurrentUserPetItemList");
		saveKey.Add("CurrentUserSubItemList");
		saveKey.Add("PlayerSecureInfo");
		saveKey.Add("HeroInfo");
		
		List<string> loadedData = new List<string>();
		
		// Children are read in document order: the first goes to the weapon list, the seventh to
		// HeroInfo.
		if(root.HasChildNodes)
		{
			XmlNodeList  loadData	= root.ChildNodes ;
			
			for(int i = 0 ; i < loadData.Count ; i ++ )
			{
				XmlNodeList datas = loadData[i].ChildNodes ;
				
				string value = string.Empty ;
				// A child with no content still adds an entry, so later indexes stay aligned with
				// saveKey. It is later stored as an empty <root></root>.
				if(datas.Count == 0)
				{
					Debug.Log("Data == Null") ;
					loadedData.Add(string.Empty) ;
				}
				else
				{
					for(int j = 0 ; j < datas.Count ; j ++ )
					{
						XmlNode temp = datas[j] ;
						// The grandchildren's markup is joined, and the stored value is then
						// rebuilt by wrapping it in a fresh <root> element.
						value += temp.OuterXml ;
					}
					
					Debug.Log("DataLoad =====" + value) ;
					loadedData.Add(value) ;
				}
				
			}
		}
		
		for(int i = 0 ; i < loadedData.Count ; i ++ )
		{
			if(loadedData[i] == string.Empty)
			{
				csPlayerSecure.GetInstance().SetString(saveKey[i] , "<root></root>") ;
			}
			else
			{
				//weapon 부터 시그널 데이터를 가지고 있기때문에 추가한다.
				csPlayerSecure.GetInstance().SetString(saveKey[i] , "<root>" + loadedData[i] + "</root>") ;
				
				Debug.Log("DataSetString  Key  ====  " + saveKey[i] + "----Value ===" + loadedData[i]) ;
			}
		}
		
		
		// Called after every key has been rewritten, so these managers exist once loading
		// finishes.
		csGameInfoController.GetInstance();
		csPlayerInfoManager.GetInstance();
		
	}
}
