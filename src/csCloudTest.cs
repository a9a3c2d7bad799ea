using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Valvivel.JSON;

using System.Text;
using System.Security.Cryptography;
using System.Xml;

/// <summary>
/// On Start it asks the cloud load endpoint for this user's data. It also posts saves and holds the
/// downloaded values in mFirstTempContainer.
/// </summary>
public class csCloudTest : csEventReceiver{

    /// <summary>
    /// Set while a load request is pending, so repeated calls to CheckSavedDataServer_First return
    /// early.
    /// </summary>
    bool mBlockReloading = false;
    /// <summary>
    /// Keys and values are both held in SimpleEncrypt form, so read them through GetStringData.
    /// </summary>
    public Dictionary<string, string> mFirstTempContainer = new Dictionary<string, string>();
   
    // Use this for initialization
    void Start()
    {
        CheckSavedDataServer_First();
    }

	// Update is called once per frame
	void Update () {
	
	}





    /// <summary>
    /// Posts the data together with the currency counts and the stored data version. The popup flag
    /// goes through to the result coroutine.
    /// </summary>
    public void SaveToSolrofenServer(string _data, bool _popup = false)
    {
     


        WWWForm _form = new WWWForm();
        string _email = csStringUtill.GetUserEmail();
        string _uid = csStringUtill.GetUniqueKeyCloud();
        string _dataVersion = csStringUtill.GetCurrentUserDataVersion();

        _form.AddField("uid", _uid);
        _form.AddField("CurrentGem", csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
        _form.AddField("CurrentHonor", csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
        _form.AddField("YearSalary", csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
        _form.AddField("InAppCount", csCashItemInfoManager.GetInstance().GetItemCount("InAppCount"));
        _form.AddField("device_type", "ANDROID");
        _form.AddField("user_data", WWW.EscapeURL(_data));
        _form.AddField("data_version", _dataVersion);
        StartCoroutine(SaveCloudSaveTO_Result( new WWW("http://gamedb1.example/project/game/CloudSalary/CloudSaveNew.php", _form), _popup));

    }


    /// <summary>
    /// The yield returns only once the request has finished, so the loop body runs once. The reply
    /// is XML whose root children become dictionary entries.
    /// </summary>
    public IEnumerator SaveCloudSaveTO_Result(WWW _www, bool _ispopup)
    {
        while (!_www.isDone)
        {
            yield return _www;
            Debug.Log("ERROR SAVE : " + _www.text);

            Dictionary<string, string> info = GetDictionaryFromXML( _www.text);

            PrintDictionary(info);
            if (info.ContainsKey("error"))
            {
                int nError = int.Parse(info["error"]);
                // Error 0 is success, and the returned version is stored so the next save sends it
                // as data_version.
                if (nError == 0)
                {
                    if (info.ContainsKey("version"))
                    {
                        csStringUtill.SetCurrentUserDataVersion(info["version"]);
                    }
                }
                else if (nError == 1)
                {
                    string errorText = info["message"];
                }
                else if (nError == 2)
                {
                    string errorText = info["message"];
                }
            }
                

            if (_ispopup)
            {
                GameObject Main = GameObject.Find("MainController");

                if (Main != null)
                {
                }
            }
        }       
    }

    /// <summary>
    /// Maps each direct child of the root to name and inner XML. Empty input gives an empty
    /// dictionary. A repeated child name throws from Add, and malformed XML throws from LoadXml.
    /// </summary>
    public Dictionary<string, string> GetDictionaryFromXML(string _xmlString)
    {
        XmlDocument xml = new XmlDocument();
        // With no resolver, external resources named in the server text are not fetched during
        // parsing.
        xml.XmlResolver = null;
        Debug.Log("ServerDate Server Start");

        Dictionary<string, string> resultDic = new Dictionary<string, string>();

        if (_xmlString != string.Empty)
        {
            xml.LoadXml(_xmlString);

            XmlNode xn_root = xml.DocumentElement;
            if (xn_root.HasChildNodes)
            {
                for (int j = 0; j < (xn_root.ChildNodes.Count); j++)
                {
                    XmlNode nd2 = xn_root.ChildNodes[j];
                    resultDic.Add(nd2.Name, nd2.InnerXml);
                }
            }

            return resultDic;
        }

        return resultDic;
    }

    public void PrintDictionary( Dictionary<string, string> _container)
    {
        foreach (string _key in _container.Keys)
        {
            Debug.Log(_key + "  ==  " + _container[_key]);
        }
    }


    /// <summary>
    /// Does nothing when there is no cloud key or a load is already pending.
    /// </summary>
    public void CheckSavedDataServer_First()
    {
        string uniqueID = csStringUtill.GetUniqueKeyCloud();

        if (uniqueID == string.Empty)
        {
            return;
        }

        if (mBlockReloading)
        {
            return;
        }


        // Set before sending so re-entry is blocked. BlockReloading_Change_STATE is scheduled for
        // 30 seconds later, and the "N" branch cancels it.
        mBlockReloading = true;
        Invoke("BlockReloading_Change_STATE", 30.0f);

        WWWForm _form = new WWWForm();
        _form.AddField("uid", csStringUtill.GetUniqueKeyCloud());
        StartCoroutine(CheckSavedDataServer_First_Result(new WWW("http://gamedb1.example/project/game/CloudSalary/CloudLoadNew.php", _form)));
        
    }

    IEnumerator CheckSavedDataServer_First_Result(WWW _www)
    {
        while (!_www.isDone) { yield return _www; }
        string resultText = _www.text;
        CheckSavedDataServer_First_Dispatch(resultText);
    }

    /// <summary>
    /// Expects JSON with RESULT and data_version, and a missing key throws KeyNotFoundException.
    /// "Y" means saved data exists and "N" means none.
    /// </summary>
    public void CheckSavedDataServer_First_Dispatch(string _result)
    {
        JSONObject json = new JSONObject(_result);
        Dictionary<string, string> container = json.ToDictionary();


        string resultKey = container["RESULT"];

        string CLOUD_USER_DATA_VERSION = container["data_version"];

        Debug.Log("data_version  : " + CLOUD_USER_DATA_VERSION);



        Debug.Log("CheckSavedDataServer_First_Dispatch -- Result === " + _result);

        if (resultKey == "Y")
        {
            // DATA arrives URL-escaped, matching the escaping done when saving.
            JSONObject json2 = new JSONObject(WWW.UnEscapeURL( container["DATA"]));
            mFirstTempContainer = json2.ToDictionary();
            // Stored with an encrypted key and value like the other entries, so
            // GetStringData("Current_Player_Data_Version") returns the cloud version.
            mFirstTempContainer[SimpleEncrypt("Current_Player_Data_Version")] = SimpleEncrypt(CLOUD_USER_DATA_VERSION);



            GameObject Intro = GameObject.Find("Intro");
            GameObject Main = GameObject.Find("MainController");
            GameObject StoryMain = GameObject.Find("StorySceneController");

            // Only the first controller found shows the popup. In every case
            // RefreshGameSceneNewData runs 5 seconds later.
            if (Intro != null)
            {
				Intro.GetComponent<csIntroController>().ShowMessagePopup(LO.UILabelString("Text_1_330"), this, "CHECK_HAVE_ORIGIALDATA" , LO.UILabelString("Text_1_29"));
                Invoke("RefreshGameSceneNewData", 5.0f);
                Debug.Log("IntroObj != null");
            }
            else if (Main != null)
            {
                Main.GetComponent<csMainGameController>().ShowMessagePopup(LO.UILabelString("Text_1_330"), this, "CHECK_HAVE_ORIGIALDATA" , LO.UILabelString("Text_1_29"));
                Invoke("RefreshGameSceneNewData", 5.0f);
                Debug.Log("MainObj != null");
            }
            else if (StoryMain != null)
            {
                StoryMain.GetComponent<csStorySceneController>().ShowMessagePopup(LO.UILabelString("Text_1_330"), this, "CHECK_HAVE_ORIGIALDATA" , LO.UILabelString("Text_1_29"));
                Invoke("RefreshGameSceneNewData", 5.0f);
                Debug.Log("StoryObj != null");
            }
            else
            {
                Invoke("RefreshGameSceneNewData", 5.0f);
            }
        }
        else if (resultKey == "N")
        {
            // 아무것도 없기 때문에 첫 경험자를 위해서 해서 Y 표시 해준다
            csEncryptedPlayerPrefs.SetString("PLAYER_SAVED_SERVER_EXPERIENCE" , "Y");


            // With no saved data, the pending timer is dropped, the lock is released at once, and
            // the cloud version is adopted locally.
            if (IsInvoking("BlockReloading_Change_STATE"))
            {
                CancelInvoke("BlockReloading_Change_STATE");
            }

            PlayerPrefs.Save();
            csStringUtill.SetCurrentUserDataVersion(CLOUD_USER_DATA_VERSION);
            mBlockReloading = false;
        }
    }

    /// <summary>
    /// Encrypts the plain key to find the entry, then decrypts its value. Returns an empty string
    /// when the key is absent.
    /// </summary>
    public string GetStringData( string _key)
    {
        string secKey = SimpleEncrypt(_key);


        if (mFirstTempContainer.ContainsKey(secKey))
        {
            string resultKey = SimpleDecrypt(mFirstTempContainer[secKey]);
            return resultKey;
        }

        return string.Empty;
    }


    /// <summary>
    /// AES in ECB mode with a fixed key, so equal inputs always give equal Base64 output; that is
    /// what lets encrypted strings serve as dictionary keys. The key's UTF-8 bytes must number 16,
    /// 24 or 32.
    /// </summary>
    public static string SimpleEncrypt(string toEncrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("YOUR_32_BYTE_ENCRYPTION_KEY_HERE");
        // 256-AES key
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    
    
    /// <summary>
    /// Inverse of SimpleEncrypt. Non-Base64 input throws FormatException, and data made with
    /// another key usually fails the padding check.
    /// </summary>
    public static string SimpleDecrypt(string toDecrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("YOUR_32_BYTE_ENCRYPTION_KEY_HERE");
        byte[] toEncryptArray = System.Convert.FromBase64String(toDecrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }
}
