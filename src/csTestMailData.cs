using UnityEngine;
using System.Collections.Generic;



public class csTestMailData : MonoBehaviour {

    public string deleteMailString = string.Empty;

	// Use this for initialization
	void Start () {
        // Needs a csSolrofenMailController on the same GameObject, which hands the loaded mail
        // list to RefreshDataList.
        gameObject.GetComponent<csSolrofenMailController>().LoadMailData(RefreshDataList);

        csAndroidPlugInManager.GetInstance();

        // Calls TEST immediately and then once every second.
        InvokeRepeating("TEST", 0.0f, 1.0f);
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void RefreshDataList(List<Dictionary<string, string>> _dataContainer)
    {
    }

    public void ButtonAcionLocalMail()
    {
        csSolrofenMailController.AddLocalMail("냉무2", "냉무2", "Gem", "C" , "10");
    }

    public void ButtonAcionDeleteMail()
    {
        if (deleteMailString != null)
        {
            gameObject.GetComponent<csSolrofenMailController>().DeleteMail( deleteMailString);
             
        }
    }
}
