using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class csSolrofenICloudController : MonoBehaviour 
{

    public static csSolrofenICloudController _instance = null;
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static csSolrofenICloudController GetInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("SolrofenICloudController");
            go.AddComponent<csSolrofenICloudController>();
            _instance = go.GetComponent<csSolrofenICloudController>();
            _instance.CustomInit();
        }

        return _instance;
    }

    public void CustomInit()
    {
        // Handlers are attached before init() so the first callbacks are not missed. GetInstance
        // ensures they are attached only once.
        iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedAction;
		iCloudManager.OnCloudInitAction += OnCloudInitAction;        
        
        iCloudManager.OnStoreDidChangeExternally += OnCloudDataChanged; // From other(from save key or self store key data)
        
        ISN_Singleton<iCloudManager>.Instance.init();

        Debug.Log("csSolrofenICloudController  CustomInit");
    }

	void Update () 
	{        
	}

    public void ButtonActionSave()
    {
        Debug.Log("ButtonActionSave");
        ISN_Singleton<iCloudManager>.Instance.setString("CurrentUserDataKey", "ThisKeyIS_TEST");
    }

    public void ButtonActionLoad()
    {
        Debug.Log("ButtonActionLoad  --> ");
    }

    public void CheckCloudUserData()
    {      
    }

	void OnCloudInitAction(ISN_Result result)
	{
        if (result.IsSucceeded)
		{
            Debug.Log("Success");
            string mUniquekey = csStringUtill.GetUniqueKeyCloud();

            if (mUniquekey == string.Empty)
            {
                // Asks iCloud for the UID only when none is stored locally.
                ISN_Singleton<iCloudManager>.Instance.requestDataForKey("CurrentUserDataKey");
            }
            else
            {
                // 저장된 정보가 있음 - > To do nothing
            }
		} else {
            Debug.Log("Failed");
		}
	}

    void OnCloudDataReceivedAction(iCloudData data)
    {
        // iCloud에 키가 없으면 로컬데이터의 값으로 고유키를 생성하고 
        // pid 와 키를 연결하여 데이터 관리 서버에 저장한다. 

        if (data.IsEmpty == true)
        {
            // An empty iCloud value means this device's UID becomes the shared key.
            string UniqueKey = csStringUtill.GetUniqueKey();

            ISN_Singleton<iCloudManager>.Instance.setString("CurrentUserDataKey", UniqueKey);
        }
        else
        {            
            csStringUtill.SetUniqueKeyCloud(data.stringValue);
            // The cloud UID is set before the server check, which returns early without it.
            csDataReadWriteManager.GetInstance().CheckSavedDataServer_First();  // PID를 받고 할 수 있는 일
        }
    }

    void OnCloudDataChanged(List<iCloudData> _changedData)
    {
        // 기기가 클라우드에 접근할 때 클라우드에 이미 데이터가 있다면 여기에 들어옴
        // 즉, 이경우 iCloud에 저장되어 있던 고유키를 관리하면 됨.
        foreach (var data in _changedData)
        {   
            if(data.key == "CurrentUserDataKey" && data.stringValue != string.Empty)
            {
                Debug.Log("OnCloudDataChanged:" + data.stringValue);  

                // 어차피 여기는 게임시작과 동시에 처음 호출되는 함수이므로 따로 키를 비교할 필요는 없음, 
                ISN_Singleton<iCloudManager>.Instance.requestDataForKey("CurrentUserDataKey");
            }            
        }
    }

}
