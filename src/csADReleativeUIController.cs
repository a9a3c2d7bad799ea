/*
 * Holds inspector-set references to an ad base object and to UI objects grouped into one-line top
 * and centre lists and a two-line centre list, and calls the static RefreshUIState each time the
 * component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class csADReleativeUIController : MonoBehaviour {

    public GameObject mAdBaseObject;

    //One Line Control 
    public List<GameObject> mTopUIContainer = new List<GameObject>();
    public List<GameObject> mCenterUIContainer = new List<GameObject>();

    //Two Line Control 
    public List<GameObject> mCenterUIContainer_half = new List<GameObject>();

    void Start()
    {
    }



    void Update()
    {
    }
    void OnEnable() 
    {
        RefreshUIState();
    }


    public static void RefreshUIState()
    {
	}
	
}
