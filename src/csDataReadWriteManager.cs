using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using Valvivel.JSON;
using System.Xml;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class csDataReadWriteManager : csEventReceiver
{
public enum DeviceState
{
    DeviceState_EDITOR=0,
    DeviceState_ANDROID=1,
    DeviceState_IOS=2
}

    public DeviceState mDeviceType;
    public csSolrofenICloudController mICloudController;
	public Dictionary<string,string> mInfoContainer = new Dictionary<string, string>();
    public bool mIsSavingState;

    string mFilePath = Application.dataPath + "/Resources/user_data/userdata_solrofen.txt";
    string mBackupFilePath = Application.dataPath + "/Resources/user_data/userdata_solrofen_backup.txt";
    
    bool mBlockReloading;

    public static csDataReadWriteManager _instance = null;

    public Dictionary<string, string> mFirstTempContainer = new Dictionary<string, string>();

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csDataReadWriteManager GetInstance()
    {
        if ( _instance == null)
        {
            GameObject go = new GameObject("DataReadWriteManager");
            go.AddComponent<csDataReadWriteManager>();
            // AddComponent runs Awake (DontDestroyOnLoad) before CustomInit.
            _instance = go.GetComponent<csDataReadWriteManager>();
            _instance.CustomInit();    
        }

        return _instance;
    }

    public void CustomInit()
    {
        csPlayerSecure.GetInstance();

        // Replaces the field-initializer paths before LoadData reads from them.
        mFilePath = Application.persistentDataPath + "/user_data_solrofen.txt";
        mBackupFilePath = Application.persistentDataPath + "/user_data_solrofen_backup.txt";

        mDeviceType = DeviceState.DeviceState_ANDROID;
        LoadData();

        if (!IsInvoking("InvokeBatteryCheck"))
        {
            InvokeRepeating("InvokeBatteryCheck", 0.0f, 10.0f);
        }
    }

    public void ActionAutoSave()
    {
        // 3초 딜레이 후 3초마다 파일에 백업
        if (!IsInvoking("AutoSaveFile"))
            InvokeRepeating("AutoSaveFile", 3.0f, 3.0f);

        // 5분 딜레이 후 5분마다 클라우드에 백업
        if (!IsInvoking("AutoSaveCloud"))
            InvokeRepeating("AutoSaveCloud", 300.0f, 300.0f);
    }

    public void StopAutoSave()
    {
        if (IsInvoking("AutoSaveFile"))
            CancelInvoke("AutoSaveFile");

        if (IsInvoking("AutoSaveCloud"))
            CancelInvoke("AutoSaveCloud");
    }

    public void AutoSaveCloud()
    {
        if (mInfoContainer.Count > 0)
        {            
            SaveData(true, false, false);
        }
    }

    public void InvokeBatteryCheck()
    {
        try
        {
            // This path exists only on Linux-based devices. Elsewhere the read throws, the catch
            // swallows it, and the check does nothing every 10 seconds.
            string Text = System.IO.File.ReadAllText("/sys/class/power_supply/battery/capacity");
            if (int.Parse(Text) < 4)
            {
                GameObject obj = GameObject.Find("MainController");
                if (obj != null)
                {
                    // Repeating stops only when MainController is found. Otherwise the check keeps
                    // running and schedules another quit each time.
                    CancelInvoke("InvokeBatteryCheck");

                    csMainGameController mMasterControll = obj.GetComponent<csMainGameController>();
                    mMasterControll.mMessagePopup.ShowMessage(LO.UILabelString("Text_1_354"), mMasterControll, "BetteryEmpty", LO.UILabelString("Text_1_29"));
                }

                Invoke("ExitGame", 3.0f);
            }
        }
        catch (System.Exception)
        {
            
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        base.Listener(_tag, _info, _transform);

        if (_tag == "CHECK_HAVE_ORIGIALDATA")
        {
            // Cancelling the timed refresh keeps the data from being applied twice.
            if (IsInvoking("RefreshGameSceneNewData"))
            {
                CancelInvoke("RefreshGameSceneNewData");
            }

            RefreshGameSceneNewData();
        }
        else if (_tag == "PlayerOut")
        {
            ExitGame();
        }
    }

    public void SetStringData(string _key, string _value)
    {        
        // Encryption is deterministic (ECB, fixed key, no IV), so the same plain key always maps
        // to the same ciphertext and can be used as the dictionary lookup key.
        string EncryptKey = SimpleEncrypt(_key);

        if (mInfoContainer.ContainsKey(EncryptKey))
        {
            mInfoContainer[EncryptKey] = SimpleEncrypt(_value);
        }
        else
        {
            // A new key saves to the main file at once. An existing key is only flagged and picked
            // up by AutoSaveFile within about 3 seconds.
            mInfoContainer[EncryptKey] = SimpleEncrypt(_value);            
            SaveData(false, false, true);
        }

        isChanged = true;
    }
    
    public string GetStringData(string _key)
    {
        string EncryptKey = SimpleEncrypt(_key);
        if (mInfoContainer.ContainsKey(EncryptKey) == true)
        {
            string decryptKey = SimpleDecrypt(mInfoContainer[EncryptKey]);
            return decryptKey;
        }

        return string.Empty;
    }


    void OnApplicationPause(bool pauseStatus) 
    {
        if(pauseStatus)
        {
            //saved state handling
            csGameInfoController.GetInstance().SaveItemData("Box", true, false);
            csGameInfoController.GetInstance().SaveItemData("AddBox", true, false);

            // On pause, only the backup file is written, and no server upload is made.
            SaveData(false, true, true);
        }
        else
        {
            //resumed from saved state
        }
    }

    void OnApplicationQuit() 
    {
    }

	public void SaveData(bool _isSaveServer = false, bool _isBackground = false, bool _isPopup = true)
	{
        JSONObject mInfoObj = new JSONObject(mInfoContainer);
        // An empty container never overwrites the file on disk.
        if (mInfoContainer == null || mInfoContainer.Count == 0)
            return;

        string mConvertingText = mInfoObj.ToString();

		if(_isBackground == true)
		{			
			// The "_BACKUP_DONE" suffix marks a finished write. LoadBackupData rejects any backup
			// without it, such as a truncated write.
			System.IO.File.WriteAllText(mBackupFilePath, mConvertingText + "_BACKUP_DONE");
		}
		else
		{	
			System.IO.File.WriteAllText(mFilePath, mConvertingText);

            string saveService = csEncryptedPlayerPrefs.GetString("PLAYER_SAVED_SERVER_EXPERIENCE");
            // Server upload stays off until PLAYER_SAVED_SERVER_EXPERIENCE has been set, which
            // happens after the first server check or a server-data refresh.
            if (saveService == string.Empty)
            {
                return;
            }            
		}

		if (_isSaveServer == true)
		{
            // 신계정 최초 서버에 저장하기전에 재접속시 신계정에서 불러온 기존유저의 데이터로 덮어씌워지는 대참사 발생함
            // 신계정 최초 1회 접속시 서버에 저장 하지 않도록 임시로 수정 - 2016.05.09
            string saveService = csEncryptedPlayerPrefs.GetString("PLAYER_SAVED_SERVER_EXPERIENCE");            
			// mIsSavingState allows at most one upload every 5 seconds. Requests made meanwhile
			// are dropped, not queued.
			if (_isSaveServer == true && mIsSavingState == false && saveService != string.Empty)
            {   
                mIsSavingState = true;
                base.Invoke("SetSavingState", 5.0f);

                Debug.Log(" _isSaveServer && !mIsSavingState " );
                SaveToSolrofenServer(mConvertingText, _isPopup);
			}
		}
	}

    void SetSavingState()
    {
        mIsSavingState = false;
    }

	public void SaveToSolrofenServer(string _data, bool _popup = false)
	{
		WWWForm form = new WWWForm();		
		string email = csStringUtill.GetUserEmail();
		string uid = csStringUtill.GetUniqueKeyCloud();

        string data_version = csStringUtill.GetCurrentUserDataVersion();

		form.AddField("uid", uid);
        form.AddField("CurrentGem", csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
        form.AddField("CurrentHonor", csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
        form.AddField("YearSalary", csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
        form.AddField("InAppCount", csCashItemInfoManager.GetInstance().GetItemCount("InAppCount"));

        form.AddField("device_type", "ANDROID");
		form.AddField("user_data", WWW.EscapeURL(_data));
        form.AddField("data_version", data_version);        
		StartCoroutine(SaveCloudSaveTO_Result(new WWW("https://gamedb1.example/project/game/CloudSalary/CloudSaveNew.php", form), _popup));
	}

	public IEnumerator SaveCloudSaveTO_Result(WWW _www, bool _ispopup)
	{
	    while( !(_www.isDone))
	    {
	        // Yielding the WWW waits until it is done, so this loop body runs once.
	        yield return _www;

            Debug.Log("ERROR SAVE : "+_www.text);
            Dictionary<string, string> info = GetDictionaryFromXML(_www.text);
	        
	        if(info.ContainsKey("error"))
	        {
	            // A non-numeric "error" throws here. Codes other than 0, 1 and 2 are ignored.
	            int nError = int.Parse(info["error"]);

                if (nError == 0) //성공
	            {

                    if (info.ContainsKey("version"))
                    {
                        csStringUtill.SetCurrentUserDataVersion(info["version"]);

                        // This rewrites the local file so it holds the version the server
                        // returned. _isSaveServer is false, so no new upload starts.
                        SaveData(false, false, false);
                    }

                                               
                    if (_ispopup == true)
	                {
                    	GameObject MainControlller = GameObject.Find("MainController");
	                    string message = info["message"];
	                    if(MainControlller !=  null)
	                    {
	                        csMainGameController Controller  = MainControlller.GetComponent<csMainGameController>();
	                        Controller.ShowSysMessage(message);
	                    }
	                }
	            }
                else if (nError == 1) //구글계정 중복.. 
                {
                    string message = info["message"];
                    GameObject MainControlller = GameObject.Find("MainController");
                    if (MainControlller != null)
                    {
                        csMainGameController Controller = MainControlller.GetComponent<csMainGameController>();
                        // The popup button sends "PlayerOut" to Listener, and the 5-second timer
                        // below quits even if it is never pressed.
                        Controller.ShowMessagePopup(message, this, "PlayerOut", LO.UILabelString("Text_1_29"));
                    }
                    Invoke("ExitGame", 5.0f);
                }
                else if (nError == 2) //UID 없음
                {
                    string message = info["message"];
                    GameObject MainControlller = GameObject.Find("MainController");
                    if (MainControlller != null)
                    {
                        csMainGameController Controller = MainControlller.GetComponent<csMainGameController>();
                        Controller.ShowSysMessage(message);
                    }
                }
	        }
	    }
	}

	public string LoadBackupData()
	{
		if(File.Exists(mBackupFilePath))
		{
			Debug.Log("LoadBackupData DATA --> File Is Exists");
			try
			{
				string mSaveText = System.IO.File.ReadAllText(mBackupFilePath);
				if(mSaveText.Contains("_BACKUP_DONE"))
				{
					string mConvertingText = mSaveText.Replace("_BACKUP_DONE", string.Empty);
					// Only validates the JSON. The text is returned without the marker, and the
					// live container is left unchanged.
					JSONObject mInfoObj = new JSONObject(mConvertingText, -2, false, false);
					Dictionary<string,string> mTempDictionary = mInfoObj.ToDictionary();
					
					if(mTempDictionary != null)
					{
						return mConvertingText;
					}
					else
					{
						return string.Empty;
					}
				}
				else
				{
					return string.Empty;
				}
			}
			catch(Exception)
			{
				return string.Empty;
			}
		}
		else
		{
			return string.Empty;
		}
	}

    void LoadData()
    {   
        if (File.Exists(mFilePath) == true)
        {
            Debug.Log("Load DATA --> File Is Exists");
            // Read errors propagate; only parse errors are caught.
            string mSaveText = System.IO.File.ReadAllText(mFilePath);

            try
            {
                JSONObject mInfoObj = new JSONObject(mSaveText, -2, false, false);
                Dictionary<string, string> mTempDictionary = mInfoObj.ToDictionary();

                // A failed or null parse keeps the current container instead of clearing it.
                if (mTempDictionary != null)
                {
                    mInfoContainer = mTempDictionary;
                }
            }
            catch (Exception)
            {
                Debug.Log("Exception e");
            }
        }
        else
        {
            Debug.Log("Load DATA --> File Not Exists");
        }
    }


    bool isChanged = false;
    public void AutoSaveFile()
    {
        // 로컬 파일은 서버에 데이터 저장과 관계없이 무조건 저장한다.
        if (mInfoContainer.Count > 0)
        {
            if (isChanged == true)
            {
                SaveData(false, false, true);
                // isChanged is set only by SetStringData, so a run with nothing changed writes
                // nothing.
                isChanged = false;
            }            
        }
    }


    public void CheckRepeaterGooglePID()
    {
        if (IsEnableSaveCloud() == false)
        {
            Debug.Log("CheckRepeaterGooglePID !IsEnableSaveCloud()");
            // 저장된 값이 없는경우 불러와서 적용
            LoadUserPidFromGooglePlay();

            if (IsInvoking("CheckRepeaterGooglePID"))
            {
                CancelInvoke("CheckRepeaterGooglePID");
            }

            // Retries every 60 seconds until a cloud UID is known. The cancel above keeps a single
            // pending retry.
            Invoke("CheckRepeaterGooglePID", 60.0f);
        }
        else
        {
            Debug.Log("CheckRepeaterGooglePID IsEnableSaveCloud()");            
            CancelInvoke("CheckRepeaterGooglePID");
        }
    }


    public void SaveToCloud() 
    {
        if (Social.localUser.authenticated == false)
        {
            Debug.Log("SaveToCloud NOT LOGIN");
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // Save and load use the same slot name, and both return silently when the user is not
        // signed in.
        savedGameClient.OpenWithAutomaticConflictResolution("USER_PID_DATA_SAVED_GOOGLE",
                                                            DataSource.ReadCacheOrNetwork,
                                                            ConflictResolutionStrategy.UseLongestPlaytime,
                                                            OnSavedGameOpenedToSave);

        Debug.Log("SaveToCloud TRY SAVE");
    }

    public void LoadUserPidFromGooglePlay() 
    {
        if (Social.localUser.authenticated == false)
        {
            Debug.Log("SaveToCloud NOT LOGIN");
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.OpenWithAutomaticConflictResolution("USER_PID_DATA_SAVED_GOOGLE",
                                                            DataSource.ReadCacheOrNetwork,
                                                            ConflictResolutionStrategy.UseLongestPlaytime,
                                                            OnSavedGameOpenedToRead);

        Debug.Log("SaveToCloud TRY LOAD");
    }

    #region Save PID To Google Drive

    void OnSavedGameOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {

            string uid = csStringUtill.GetUniqueKey();            
            // The device UID is stored as UTF-8 bytes.
            byte[] savedData = System.Text.Encoding.UTF8.GetBytes(uid);

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();

            builder = builder.WithUpdatedPlayedTime(DateTime.Now.TimeOfDay)
                             .WithUpdatedDescription("Saved game at " + DateTime.Now);

            SavedGameMetadataUpdate updatedMetadata = builder.Build();

            savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
            Debug.Log("OnSavedGameOpenedToSave TRY SAVE");
        }
        else
        {
            Debug.Log("OnSavedGameOpenedToSave 파일 열기 실패!!");
            // handle error
        }
    }

    // 구글드라이브를 읽는건 항상 자기 폰에서 가지고 있는 구글계정으로 읽는다.
    void OnSavedGameOpenedToRead(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
            Debug.Log("OnSavedGameOpenedToRead TRY SAVE");
        }
        else
        {
            Debug.Log("OnSavedGameOpenedToRead  파일 열기 실패");
            // handle error
        }
    }

    void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Reads the slot back after writing, so the read path sets the cloud UID and starts
            // the server check.
            LoadUserPidFromGooglePlay();
            Debug.Log("OnSavedGameWritten 데이터 저장이 완료되었습니다.");
        }
        else
        {
            Debug.Log("OnSavedGameWritten 데이터 저장에 실패 했습니다.");
            // handle error
        }
    }

    void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            string uidParsing = System.Text.Encoding.Default.GetString(data);
            Debug.Log("OnSavedGameDataRead  불러오기 성공 Data ====(" + uidParsing + ")");

            if (uidParsing == string.Empty) /** 금방 설치한 케이스 */
            {
                // Save, written, load and read run in sequence until the slot returns a non-empty
                // UID.
                SaveToCloud();  // 기기생성된 UID 세이브 시도
            }
            else /** 접속된 케이스 */
            {
                csStringUtill.SetUniqueKeyCloud(uidParsing);
                CheckSavedDataServer_First();
            }
        }
        else
        {
            Debug.Log("OnSavedGameDataRead  파일 읽기 실패");
        }
    }
    
    #endregion Save PID To Google Drive

    public bool IsEnableSaveCloud()
    {
        return csStringUtill.GetUniqueKeyCloud() == string.Empty ? false : true;
    }

    #region 서버 저장 데이터 체크

    public void CheckSavedDataServer_First()
    {
        string uid = csStringUtill.GetUniqueKeyCloud();
        if (uid == string.Empty)
        {
            return;
        }

        // Blocks repeated server checks for 30 seconds. On "N" the block is released early; on "Y"
        // it is held for the full 30 seconds.
        if (mBlockReloading == true)
        {
            return;
        }
        mBlockReloading = true;
        Invoke("BlockReloading_Change_STATE", 30.0f);

        WWWForm form = new WWWForm();

        form.AddField("uid", csStringUtill.GetUniqueKeyCloud());
        StartCoroutine(CheckSavedDataServer_First_Result(new WWW("https://gamedb1.example/project/game/CloudSalary/CloudLoadNew.php", form)));
    }

    public void CheckSavedDataServer_First_Dispatch(string _result)
    {        
        JSONObject mInfoObj = new JSONObject(_result, -2, false, false);
        Dictionary<string, string> result = mInfoObj.ToDictionary();

        // A response missing RESULT or data_version throws KeyNotFoundException.
        string serverData = result["RESULT"];
        string currentdataVersion = result["data_version"];

        Debug.Log("data_version  : " + currentdataVersion);
        Debug.Log("CheckSavedDataServer_First_Dispatch -- Result === " + _result);        

        if (serverData == "Y") /** 서버에 데이터가 있을 경우 */
        {
            JSONObject serverDataInfoObj = new JSONObject(WWW.UnEscapeURL(result["DATA"]), -2, false, false);
            mFirstTempContainer = serverDataInfoObj.ToDictionary();
            // The server copy is held apart from mInfoContainer until RefreshGameSceneNewData
            // applies it, and it carries the server data version stored under the encrypted key.
            mFirstTempContainer[csDataReadWriteManager.SimpleEncrypt("Current_Player_Data_Version")] = csDataReadWriteManager.SimpleEncrypt(currentdataVersion);
            
            GameObject introObj = GameObject.Find("Intro");
            GameObject mainObj = GameObject.Find("MainController");
            GameObject storyObj = GameObject.Find("StorySceneController");

            if (introObj != null)
            {
                introObj.GetComponent<csIntroController>().ShowMessagePopup(LO.UILabelString("Text_1_330"), this, "CHECK_HAVE_ORIGIALDATA", LO.UILabelString("Text_1_29"));
                // Applies the server data after 5 seconds even if the popup button is never
                // pressed. Listener cancels this timer when the button is pressed first.
                Invoke("RefreshGameSceneNewData", 5.0f);
                Debug.Log("IntroObj != null");
            }
            else if (mainObj != null)
            {
                mainObj.GetComponent<csMainGameController>().ShowMessagePopup(LO.UILabelString("Text_1_330"), this, "CHECK_HAVE_ORIGIALDATA", LO.UILabelString("Text_1_29"));
                Invoke("RefreshGameSceneNewData", 5.0f);
                Debug.Log("MainObj != null");
            }
            else if (storyObj != null)
            {
                storyObj.GetComponent<csStorySceneController>().ShowMessagePopup(LO.UILabelString("Text_1_330"), this, "CHECK_HAVE_ORIGIALDATA", LO.UILabelString("Text_1_29"));
                Invoke("RefreshGameSceneNewData", 5.0f);
                Debug.Log("StoryObj != null");
            }
            else
            {
                // 마인컨트롤러를 찾을 수 없는 경우 (예: 로딩씬에서 로딩하는 경우)
                Invoke("RefreshGameSceneNewData", 5.0f);
            }


        }
        else if (serverData == "N") /** 서버에 데이터가 없을 경우 */
        {
            // 신계정 1차적으로 플레이시 서버에 저장하기 위해 변경
            csEncryptedPlayerPrefs.SetString("PLAYER_SAVED_SERVER_EXPERIENCE", "Y");

            if (IsInvoking("BlockReloading_Change_STATE"))
                CancelInvoke("BlockReloading_Change_STATE");

            PlayerPrefs.Save();

            // PID 동기화
            csStringUtill.SetCurrentUserDataVersion(currentdataVersion);
            mBlockReloading = false;
        }
    }

    IEnumerator CheckSavedDataServer_First_Result(WWW _www)
    {
        while (_www.isDone == false)
        {
            yield return _www;
        }


        string resultText = _www.text; 
        CheckSavedDataServer_First_Dispatch(resultText);    // 리턴 결과 처리기
    }

    #endregion 서버 저장 데이터 체크

    public void BlockReloading_Change_STATE()
    {
        mBlockReloading = false;
    }

    public void RefreshGameSceneNewData()
    {
        /*  
            로컬에 저장되어 있는 모든 정보를                
            서버에 저장되어 있는거로 덮어씌운다. 
        */

        mInfoContainer = mFirstTempContainer;
        // After this assignment mInfoContainer and mFirstTempContainer refer to the same
        // dictionary.
        SaveData(false, false, true);
        csEncryptedPlayerPrefs.SetString("PLAYER_SAVED_SERVER_EXPERIENCE", "Y");

        GameObject playerInfoManager = GameObject.Find("PlayerInfoManager");
        if (playerInfoManager != null)
        {
            // These objects are removed so they do not carry old state into the reloaded intro
            // scene.
            Destroy(playerInfoManager);
        }

        GameObject mainController = GameObject.Find("csGameInfoController");
        if (mainController != null)
        {
            Destroy(mainController);
        }

        csPlayerSecure.GetInstance().SetString("LoadState", "Y");

        csTimerCheckedUtill.GetInstance().CustomInit();

        SceneManager.LoadScene("SceneIntro");
    }

    #region 암/복호화 관련
    
    static public string SimpleEncrypt(string toEncrypt) 
    {
        // Rijndael accepts only 16, 24 or 32 key bytes; any other length makes the Key setter
        // throw. Changing this key makes every stored key and value unreadable.
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        // PKCS7 always pads up to the next 16-byte block: a 5-byte input becomes 16 bytes (24
        // Base64 chars), and a 16-byte input becomes 32 bytes (44 chars).
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    static public string SimpleDecrypt(string toDecrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
        // Input that is not Base64 throws FormatException, and wrong padding throws
        // CryptographicException. Neither is caught here or in GetStringData.
        byte[] toEncryptArray = System.Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        
        return UTF8Encoding.UTF8.GetString(resultArray);
    }
    #endregion 암/복호화 관련

    public void ClearAllDataReload()
    {        
        PlayerPrefs.DeleteAll();
        mInfoContainer.Clear();
        mFirstTempContainer.Clear();
        // Files are emptied before LoadData so the reload cannot bring back the old data.
        System.IO.File.WriteAllText(mFilePath, string.Empty);
        System.IO.File.WriteAllText(mBackupFilePath, string.Empty);
        LoadData();
    }


    public Dictionary<string, string> GetDictionaryFromXML(string _xmlString)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;

        Debug.Log("ServerDate Server Start");

        Dictionary<string, string> nameValue = new Dictionary<string, string>();

        if (_xmlString != string.Empty)
        {
            // Malformed XML throws XmlException.
            xmlDoc.LoadXml(_xmlString);

            XmlNode node = xmlDoc.DocumentElement;
            if (node.HasChildNodes)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode subNode = node.ChildNodes[i];
                    // Only direct children of the root are read, and a repeated element name
                    // throws ArgumentException.
                    nameValue.Add(subNode.Name, subNode.InnerXml);
                }
            }
            return nameValue;
        }
        else
        {
            return nameValue;
        }     
    }
}
