/*
 * Runs one village list row that holds its XML info, index and count. Its reset button opens the
 * charge popup under the main controller's center anchor and passes on the row's index and its
 * Count from the XML.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


#region PUBLIC 클래스 = csVillageList (Village List 인스턴스와 붙는) 1개의 단위
public class csVillageList : MonoBehaviour
{
	#region OBJECT - 오브젝트
    public csVillageController mVillageController = null;

    // Main Object
    public GameObject mLockObj = null;
    public GameObject mUnLockObj = null;
    public UILabel mLockOpenLabel = null;
    public UILabel mNameLabel = null;
    public UILabel mCountLabel = null;
    public UILabel mTimeLabel = null;
    public UISprite mGetValueSprite = null;    // 결과 
    public UILabel mGetValueLabel = null;

    // xml이랑 연결하는 친구 
    public Dictionary<string, string> mXmlInfo = new Dictionary<string, string>();

    // Index
    public string mIndex = string.Empty;
    public string mCount = string.Empty;    // 리스트가 가지고 있는 Count 
	#endregion OBJECT - 오브젝트
	
	#region PUBLIC - 버튼 액션
    public void ButtonActionCountReset()
    {
        // mCount is reloaded from the XML on every press, so any earlier value is overwritten, and
        // a missing "Count" key throws.
        mCount = mXmlInfo["Count"];

        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitChargePopupPanel", string.Empty);
        obj.transform.parent = mVillageController.mMainController.mAnchor_Center;
        obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The popup is parented first, then reset to unit scale and the world origin, before
        // ShowPopup is given the row's data.
        obj.transform.position = Vector3.zero;
        obj.GetComponent<csArbeitChargePopup>().ShowPopup(mVillageController.mMainController, mIndex, mCount );
    }
	#endregion PUBLIC - 버튼 액션
}
#endregion PUBLIC 클래스 = csVillageList (Village List 인스턴스와 붙는) 1개의 단위
