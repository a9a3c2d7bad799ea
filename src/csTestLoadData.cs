using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;

/// <summary>
/// Test component that loads data for a fixed uid on Start. It logs every entry whose decrypted key
/// contains CurrentUserItemList.
/// </summary>
public class csTestLoadData : MonoBehaviour {

    // Use this for initialization
    void Start () {

        string _uniqueKey = "TEST_USER_UID";
        WWWForm _form = new WWWForm();
        _form.AddField ("uid", _uniqueKey);
        // This uses CloudLoad.php, whereas csCloudTest loads from CloudLoadNew.php.
        StartCoroutine(CheckSavedDataServer_First_Result(new WWW("http://gamedb1.example/project/game/CloudSalary/CloudLoad.php", _form)));
        
	}
	
#region LoadData
    IEnumerator CheckSavedDataServer_First_Result(WWW _www)
    {
        while (!_www.isDone) { yield return _www; }
        string resultText = _www.text;
        CheckSavedDataServer_First_Dispatch(resultText);
    }
    public void CheckSavedDataServer_First_Dispatch(string _result)
    {
        JSONObject json = new JSONObject(_result);
        Dictionary<string, string> container = json.ToDictionary();
    
        // A reply without RESULT throws here before anything is logged.
        string resultKey = container["RESULT"];
        Debug.Log("CheckSavedDataServer_First_Dispatch -- Result === " + resultKey);

        if (resultKey == "Y")
        {
            JSONObject json2 = new JSONObject(WWW.UnEscapeURL(container["DATA"]));
            Dictionary<string, string> container2 = json2.ToDictionary();
            foreach( string _key in container2.Keys)
            {
                 // Keys are decrypted as well as values, because both are stored encrypted.
                 string realKey = csDataReadWriteManager.SimpleDecrypt( _key);
                 string realData = csDataReadWriteManager.SimpleDecrypt( container2[_key]);

                if( realKey.Contains( "CurrentUserItemList") )
                {
                    Debug.Log("ITEM:" + realKey + "  " + realData);
                }

            }

           
            
        }
        else if (resultKey == "N")
        {
        }



    }
#endregion
    // Update is called once per frame
    void Update () {
	
	}
}
