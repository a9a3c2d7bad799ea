/*
 * Drives a popup that lists box slots. It shows the gem and honor totals, the held box count
 * against the allowed count, and fills a fixed row of five list entries. RefreshList first calls
 * RefreshCharge and RefreshCount. It then fills entries from the "AddBox" item list, then fills
 * empty open slots up to the count stored in secure player storage, then calls OpenSlot on the
 * rest. Closing is gated by mCloseStat and hands the popup state back to the main controller
 * before the object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using P31RestKit;

public class csAddBoxPopupController : MonoBehaviour
{
    // 이중 팝업 방지 & 닫기 방지
    public bool mCloseStat = true;


    // Main Controller 
    public csMainGameController mMainController = null;
    public csItemButtonController mItemController = null;
    public UIScrollView mScrollView = null;

    public UILabel mGemLabel = null;
    public UILabel mHonorLabel = null;

    public UILabel mCountLabel = null;
    // List
    public List<csAddBoxList> mListButton = new List<csAddBoxList>();



    void OnEnable()
    {
        // Resets the scroll position to the start each time the popup is enabled, so it never
        // reopens scrolled part way down.
        mScrollView.SetDragAmount(0.0f, 0.0f, false);
    }
    
    public void RefreshCharge()
    {
        // 골드 
        string gold = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        string honor = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
        mGemLabel.text = gold;
        mHonorLabel.text = honor;
    }

    public void RefreshCount()
    {
        // 가능한 카운트 개수 
        string count = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
        // The stored value carries a "Count_" prefix, so "Count_3" becomes "3", and an empty
        // result falls back to one slot.
        count = count.Replace("Count_", string.Empty);
        if (count == string.Empty)
            count = "1";

        // 현재 가지고 있는 개수 
        string current = csGameInfoController.GetInstance().GetItemCount("AddBox");
        // Shows the held count against the allowed count, for example the label text followed by "
        // ( 2 / 3 )".
        mCountLabel.text = LO.UILabelString("Text_1_249") + " ( " + current + " / " + count + " )";
    }

	// 리스트를 갱신해 준다. 
	public void RefreshList()
    {
        RefreshCharge();
        RefreshCount();

        mItemController.RefreshAddBoxCount();

        // 리스트를 뽑아낸다. 
        List<Dictionary<string, string>> getList = csGameInfoController.GetInstance().GetItemTypeList("AddBox");
        // 짤리는 부분은 짤라준다.
        int listIndex = 0;

        string openCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
        openCount = openCount.Replace("Count_", string.Empty);
        if (openCount == string.Empty)
            openCount = "1";
        // int.Parse throws if the stored value is not a plain integer once the prefix is removed.
        int openSlot = int.Parse(openCount);

        // mListButton must have at least as many entries as the "AddBox" list, or the index goes
        // out of range.
        for (int count = 0; count < getList.Count; count++)
        {
            // 리스트를 아이템을 Active를 한다.
            mListButton[count].gameObject.SetActive(true);

            // 리스트에 아이템을 적용한다.
            mListButton[count].mInfo = getList[count];
            mListButton[count].mListIndex = count;
            mListButton[count].mIndex = count;
            mListButton[count].RefreshInfo("Box");
            mListButton[count].mMainController = mMainController;
            mListButton[count].mItemController = mItemController;

            ++listIndex;
        }

        // 가능한 수량보다 적다면
        if (listIndex < openSlot)
        {
            // The loop indexes by listIndex, which advances in step with count. For example, with
            // 2 boxes and openSlot 3, entry 2 becomes an empty slot and entries 3 and 4 are left
            // for the next loop.
            for (int count = listIndex; count < openSlot; count++)
            {
                mListButton[listIndex].gameObject.SetActive(true);
                mListButton[listIndex].EmptySlot();
                mListButton[listIndex].mListIndex = listIndex;
                mListButton[listIndex].mMainController = mMainController;
                mListButton[listIndex].mItemController = mItemController;
                ++listIndex;
            }
        }
        
        // 최대 개수보다 적으면 잠금 슬롯 넣기 
        if (listIndex < 5)
        {
            // Pads the list to exactly five entries, so mListButton needs at least five elements.
            // If five or more are already filled, nothing is added.
            for (int count = listIndex; count < 5; count++)
            {
                mListButton[listIndex].gameObject.SetActive(true);
                mListButton[listIndex].OpenSlot();
                mListButton[listIndex].mListIndex = listIndex;
                mListButton[listIndex].mMainController = mMainController;
                mListButton[listIndex].mItemController = mItemController;
                
                ++listIndex;
            }
        }
    }

    // --------------------------------------- Button Action 

    // 닫기
    public void ButtonActionClose(bool _popup = false)
    {
        // While mCloseStat is false, the close button is ignored.
        if (mCloseStat == true)
        {
            // The main controller's popup state takes the caller's flag, which is false by
            // default, before the object goes away.
            mMainController.mPopupState = _popup;
            Destroy(this.gameObject);
        }
    }

}
