using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Valvivel.JSON;
public class csSolrofenMailController : MonoBehaviour {
	
	public List<Dictionary<string,string>> mInfoContainer = new List<Dictionary<string, string>>();

	public delegate void FunctionListener (List<Dictionary<string,string>> _itemList);
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void LoadMailData(FunctionListener _listener)
	{
		string userID = string.Empty;
		string userDeviceType  = string.Empty;
		
		userID = csStringUtill.GetUniqueKeyCloud();
		userDeviceType = "ANDROIDNEW";
		Debug.Log("DeviceType :"+userDeviceType);
		Debug.Log ("LoadMailData :"+userID);
		// Without a unique key no request is sent and the listener is never called.
		if(userID != string.Empty)
		{
			WWWForm form = new WWWForm();
			form.AddField("uid",userID);
			form.AddField("device_type",userDeviceType);
			form.AddField("language",userID);
			WWW www = new WWW("http://gamedb.example/project/salaryhero/api/LoadMailBoxNew.php", form);
			StartCoroutine(GetMailFromServer(www, _listener));
		}
	}
	public IEnumerator GetMailFromServer(WWW _www, FunctionListener _listener)
	{
		while (!_www.isDone) {
			yield return _www;
		}
		string resultString = _www.text;
		if(resultString != string.Empty)
		{
			Debug.Log("GetMailFromServer:"+WWW.UnEscapeURL(resultString));
			JSONObject serverJson = new JSONObject(resultString);
			Dictionary<string,Dictionary<string,string>> result = SyncronizeMailData(serverJson);
			
			Dictionary<string,Dictionary<string,string>> container = new Dictionary<string, Dictionary<string,string>>();
			foreach(string key in result.Keys)
			{
				// This item whitelist is repeated in CovertDictionaryToList; a new mail type must
				// be added to both or it is dropped.
				if(result[key]["item"] == "Gem" || result[key]["item"] == "Gold" || result[key]["item"] == "Honor" || result[key]["item"] == "RainBow" || 
				   result[key]["item"] == "ItemBox" ||	result[key]["item"] == "RandomHero" || result[key]["item"] == "Hero" || result[key]["item"] == "NOTICE"
				   || result[key]["item"] == "Item" || result[key]["item"] == "Month" || result[key]["item"] == "Starting" || 
				   result[key]["item"] == "Legend" || result[key]["item"] == "Class_S_Package" || result[key]["item"] == "Class_SS_Package"
				   || result[key]["item"] == "Class_SS_Random"  || result[key]["item"] == "Class_S_Random" || result[key]["item"] == "Honor_Package" || result[key]["item"] == "Devil_Package"
				    || result[key]["item"] == "AutoBoxOpen" || result[key]["item"] == "AutoBoxOpen_Coupon")
				
					
				{
					// Mails whose title or message contains "테스트" are hidden; every mail needs
					// "item", "title" and "message" keys or the lookup throws.
					if(!result[key]["title"].Contains("테스트") && !result[key]["message"].Contains("테스트"))
					{
						container.Add(key,result[key]);
					}
				}
			}
			_listener(CovertDictionaryToList(container));
			
		}
		else
		{
			// With an empty response the stored mails are shown instead, and the listener is not
			// called when none are stored.
			Dictionary<string,Dictionary<string,string>> mailList = GetReadMailDic();
			if(mailList.Count>0)
			{
				_listener(CovertDictionaryToList(mailList));
			}
		}
	}
	public List<Dictionary<string,string>> CovertDictionaryToList(Dictionary<string,Dictionary<string,string>> _data)
	{
		List<Dictionary<string,string>> list = new List<Dictionary<string, string>>();
		
		foreach(string key in _data.Keys)
		{
			if(_data[key]["STATE"] != "DELETE")
			{
				if(_data[key]["item"] == "Gem" || _data[key]["item"] == "Gold" || _data[key]["item"] == "Honor" || _data[key]["item"] == "RainBow" ||
				   _data[key]["item"] == "ItemBox" ||	_data[key]["item"] == "RandomHero" || _data[key]["item"] == "Hero" || _data[key]["item"] == "NOTICE"
				   || _data[key]["item"] == "Item"  || _data[key]["item"] == "Month" || _data[key]["item"] == "Starting" || 
				   _data[key]["item"] == "Legend"  || _data[key]["item"] == "Class_S_Package" || _data[key]["item"] == "Class_SS_Package"
				   || _data[key]["item"] == "Class_SS_Random"  || _data[key]["item"] == "Class_S_Random" || _data[key]["item"] == "Honor_Package"|| _data[key]["item"] == "Devil_Package"
					 || _data[key]["item"] == "AutoBoxOpen" || _data[key]["item"] == "AutoBoxOpen_Coupon")
				{
					if(!_data[key]["title"].Contains("테스트") && !_data[key]["message"].Contains("테스트"))
					{
						list.Add(_data[key]);
					}
				}
			}
		}
		list.Sort(CompareClass);
		return list;
	}
	
	/// <summary>
	/// Sorts newest first: the pid with "key_" removed is parsed as an integer and larger values
	/// come first, so "key_12" precedes "key_7". int.Parse throws on a pid that is not numeric.
	/// </summary>
	private static int CompareClass(Dictionary<string, string> _c1,Dictionary<string, string> _c2)
	{
		string pid1 = _c1["pid"].Replace("key_",string.Empty);
		string pid2 = _c2["pid"].Replace("key_",string.Empty);		
		int i1 = int.Parse(pid1);
		int i2 = int.Parse(pid2);
		

		if (i1 < i2)
		{
        	return 1;
      	}
      	else if (i1 > i2)
      	{
        	return -1;
      	}
      	else
      	{
        	return 0;
      	}
	}

	
	private static Dictionary<string,Dictionary<string,string>> SyncronizeMailData(JSONObject _item, bool _delete = true)
	{
		Dictionary<string,Dictionary<string,string>> dic = GetReadMailDic();
		Debug.Log("-------"+_item);
		if(_item != null)
		{
			foreach(string key in _item.keys)
			{
				if(!dic.ContainsKey(key))
				{
					Dictionary<string,string> contents = _item.GetField(key).ToDictionary();
					// Only keys absent locally are added, so a mail already read, rewarded or
					// deleted keeps its local STATE when the server sends it again.
					contents["STATE"] = "NEW";
					dic[key] = contents;
				}
			}
		}
		if(_delete)
		{
			// Keys are collected first because removing from dic while enumerating its Keys
			// throws.
			List<string>deleteList = new List<string>();
			foreach(string key in dic.Keys)
			{
				Dictionary<string,string> dicChild = dic[key];
				if(dicChild.ContainsKey("STATE"))
				{
					string mailState = dicChild["STATE"];
					// A DELETE entry stays while the server still lists its key; dropping it
					// sooner would let the next sync re-add it as NEW.
					if(mailState == "DELETE"  && !_item.keys.Contains(key))
					{
						deleteList.Add(key);
					}
				}
			}
			foreach(string key in deleteList)
			{
				dic.Remove(key);
			}
		}
		UpdateMailState(dic);
		
		return dic;
	}
	public List<Dictionary<string,string>> DeleteMail(string _mailPid)
	{
		Dictionary<string,Dictionary<string,string>> dic = GetReadMailDic();
		if(dic.ContainsKey(_mailPid))
			dic[_mailPid]["STATE"] = "DELETE";
		UpdateMailState(dic);
		return CovertDictionaryToList(dic);
	}
	public List<Dictionary<string,string>> GetRewarded(string _mailPid)
	{
		Dictionary<string,Dictionary<string,string>> dic = GetReadMailDic();
		if(dic.ContainsKey(_mailPid))
		{
			Dictionary<string,string> content = dic[_mailPid];
			dic[_mailPid]["STATE"] = "GETITEM";
		}
		UpdateMailState(dic);
		return CovertDictionaryToList(dic);
	}
	public List<Dictionary<string,string>> ChangeReadState(string _mailPid)
	{
		Dictionary<string,Dictionary<string,string>> dic = GetReadMailDic();
		if(dic.ContainsKey(_mailPid))
		{
			Dictionary<string,string> content = dic[_mailPid];
			dic[_mailPid]["STATE"] = "READ";
		}
		UpdateMailState(dic);
		return CovertDictionaryToList(dic);
	}
    private static Dictionary<string,Dictionary<string,string>> GetReadMailDic()
    {
		// All mail state lives as one JSON object under this key; an empty string yields an empty
		// dictionary.
		string localMails = csPlayerSecure.GetInstance().GetString("UserLocalMailReadState");
		if(localMails != string.Empty)
		{
			JSONObject obj = new JSONObject(localMails);
			Dictionary<string,Dictionary<string,string>> dic = new Dictionary<string, Dictionary<string, string>>();
			if(obj.Count>0)
			{
				foreach(string pid in obj.keys)
				{
					dic[pid] = obj.GetField(pid).ToDictionary();
				}
			}
			return dic;
		}
		else
		{
			return new Dictionary<string, Dictionary<string, string>>();
		}
        
    }
    public static void UpdateMailState(Dictionary<string,Dictionary<string,string>> _container)
    {
		JSONObject json = new JSONObject();
		foreach(string key in _container.Keys)
		{
			json.AddField(key,new JSONObject(_container[key]));
		}
		Debug.Log("UpdateMailState : "+ json.ToString());
		csPlayerSecure.GetInstance().SetString("UserLocalMailReadState",json.ToString());
    }
	public static void UpdateMailState(List<Dictionary<string,string>> _container)
    {
		JSONObject json = new JSONObject();
		for(int i = 0; i < _container.Count; i++)
		{
			// Prefixes "key_" to each pid, the form CompareClass strips; the dictionary overload
			// writes its keys unchanged.
			json.AddField("key_"+_container[i]["pid"],new JSONObject(_container[i]));
		}
		
		Debug.Log("UpdateMailState : "+ json.ToString());
		csPlayerSecure.GetInstance().SetString("UserLocalMailReadState",json.ToString());
    }
	
	public static void AddLocalMail(string _title,string _message, string _item, string _desc, string _count)
	{
		string newPid = CreateLocalMailPid();
		AddLocalMail(new Dictionary<string, string>()
				  {
						{"pid" ,newPid },
		                {"title", _title},
		                {"message", _message},
						{"item", _item},
						{"desc", _desc},
						{"count", _count}
				  });
	}
	private static void AddLocalMail(Dictionary<string,string> _container)
	{
		Dictionary<string,Dictionary<string,string>> dic = new Dictionary<string, Dictionary<string,string>>();
		dic[_container["pid"]] = _container;
		
		
		JSONObject itemObj = new JSONObject();
		itemObj.AddField("key_"+_container["pid"],new JSONObject(_container));
		
		// The delete pass is skipped because itemObj holds only the new mail, so it would drop
		// every DELETE entry not in it.
		Dictionary<string,Dictionary<string,string>> result = SyncronizeMailData(itemObj,false);
		
	}
	private static string CreateLocalMailPid()
	{
		string recentPid = csPlayerSecure.GetInstance().GetString("RECENT_LOCAL_MAIL_PID");
		if(recentPid == string.Empty)
		{
			recentPid = "1000000";
		}
		// The counter starts at 1000000, so the first local mail gets pid 1000001; it is saved
		// before returning so each call yields a new pid.
		BigInteger newPid = new BigInteger(recentPid,10)+1;
		csPlayerSecure.GetInstance().SetString("RECENT_LOCAL_MAIL_PID",newPid.ToString());
		return newPid.ToString();
	}
}
