/*
 * Shows the house item inventory: the gem and rainbow balances, the purchased item rows, and the
 * price of further rows, which are sold for gems. Each purchased row holds 7 items; item data
 * comes from csGameInfoController, while counts and balances come from csCashItemInfoManager. Each
 * cell's button calls back into ShowItemInfo to open the item info panel, and ButtonActionClose
 * closes that panel first if it is open, otherwise the whole inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cs house item list controller.
/// </summary>
public class csHouseItemListController : MonoBehaviour
{
    /// <summary>
    /// The m main controller.
    /// </summary>
    public csMainGameController mMainController;

    /// <summary>
    /// The gem label.
    /// </summary>
    public UILabel mGemLabel;
    /// <summary>
    /// The rainbow label.
    /// </summary>
    public UILabel mRainbowLabel;
    /// <summary>
    /// The m item list.
    /// </summary>
    public List<csHouseItemInfo> mItemList =  new List<csHouseItemInfo>();
    /// <summary>
    /// The m cover object.
    /// </summary>
    public List<GameObject> mCoverObj =  new List<GameObject>();
    /// <summary>
    /// The m count label.
    /// </summary>
    public UILabel mCountLabel;

    /// <summary>
    /// Price labels on the locked rows; all show the same price, the cost of the next row.
    /// </summary>
    public List<UILabel> mLockPrice =  new List<UILabel>();

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable(){
        // Rows and balances are redrawn every time the panel is enabled.
        RefreshHouseItem();
        RefreshCharge();
    }

    /// <summary>
    /// Refreshs the charge.
    /// </summary>
    private void RefreshCharge(){
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
        mRainbowLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentRainBow");
    }
    /// <summary>
    /// Refreshs the house item.
    /// </summary>
    public void RefreshHouseItem(){
        // HouseItemInventoryCount is the number of purchased rows; their covers are hidden and the
        // capacity is 7 per row, e.g. 2 rows give 14 cells. mCoverObj and mItemList must be at
        // least that long.
        int count = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount"));

        for( int i = 0; i < count; i++){
            mCoverObj[i].SetActive(false);
        }

        count *= 7;

        int haveItem = int.Parse(csGameInfoController.GetInstance().GetItemCount("HouseItem"));


        mCountLabel.text = LO.UILabelString("Text_1_356")+" ( "+haveItem.ToString()+"/"+count.ToString() + " )";

        for( int i = 0; i < count; i++){
            // Cells below the held item count show the i-th HouseItem with its icon, grade and
            // level; the remaining purchased cells are drawn as locked.
            if( haveItem > i ){
                Dictionary<string, string> dic = csGameInfoController.GetInstance().GetItemInfo("HouseItem", i);
                Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item",dic["Key"]);
                mItemList[i].RefreshItemInfo(false, i, itemInfo["Icon"], itemInfo["Class"], dic["Level"]);
            }else{
                mItemList[i].RefreshItemInfo(true, 0, string.Empty, string.Empty, string.Empty);
            }
        }

        int buyCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount"));
        buyCount--;
        // The next row costs 40 gems plus 20 per row bought beyond the first, switching at 4 extra
        // rows to 150 plus 50 each. E.g. with 2 rows the next costs 60, with 5 rows 150, with 6
        // rows 200. ButtonActionSlotOpen repeats this rule.
        int price = 40+buyCount*20;
        if( buyCount >= 4 ){
            price = 150;
            price +=(buyCount-4)*50;
        }

        for( int i = 0; i < mLockPrice.Count; i++){
            mLockPrice[i].text = price.ToString();
        }
    }

    /// <summary>
    /// Buttons the action slot open.
    /// </summary>
    public void ButtonActionSlotOpen(){
        int buyCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount"));
        buyCount--;
        int price = 40+buyCount*20;
        if( buyCount >= 4 ){
            price = 150;
            price +=(buyCount-4)*50;
        }

        int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

        // With enough gems the price is taken and one row added, then this panel's and the main
        // balance labels and the rows are redrawn; otherwise only a message is shown.
        if( gem >= price ){
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", price.ToString());
            csCashItemInfoManager.GetInstance().AddItemCount("HouseItemInventoryCount", "1");
            RefreshCharge();
            mMainController.RefreshCharge();
            RefreshHouseItem();
        }else{
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
        }
    
    }

    /// <summary>
    /// Shows the item info.
    /// </summary>
    /// <param name="_index">Index.</param>
    public void ShowItemInfo(int _index){
        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel");
        obj.transform.parent = mMainController.mAnchor_Center;
        obj.transform.localScale = new Vector3 (1, 1, 1);
        obj.transform.position = Vector3.zero;
        // The panel is placed under the centre anchor and wired to the main and item controllers.
        // It is registered on the popup controller so ButtonActionClose can find it.
        obj.GetComponent<csItemInfoController>().mMainController = mMainController;
        obj.GetComponent<csItemInfoController>().mItemController = mMainController.mItemButtonController;
        obj.GetComponent<csItemInfoController>().ShowItemInfo(_index, true);
        obj.GetComponent<csItemInfoController>().mHouseItemController = this;
        mMainController.mPopupController.mItemInfoController = obj.GetComponent<csItemInfoController>();
        mMainController.mPopupState = true;
    }

    /// <summary>
    /// Buttons the action close.
    /// </summary>
    public void ButtonActionClose(){
        // An open item info panel is dismissed first through its exit handler; only when none is
        // open does closing clear the popup state and destroy this panel.
        if( mMainController.mPopupController.mItemInfoController != null ){
            mMainController.mPopupController.mItemInfoController.ButtonActionExit();
        }else{
            mMainController.mPopupState = false;
            Destroy(gameObject);
        }
    }
}
