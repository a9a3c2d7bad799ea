using System;
using UnityEngine;

/// <summary>
/// Cs house item info.
/// </summary>
public class csHouseItemInfo : MonoBehaviour
{
    /// <summary>
    /// The m controller.
    /// </summary>
    public csHouseItemListController mController;
    /// <summary>
    /// The m un lock object.
    /// </summary>
    public GameObject mUnLockObj;
    /// <summary>
    /// The m lock object.
    /// </summary>
    public GameObject mLockObj;
    /// <summary>
    /// The m item sprite.
    /// </summary>
    public UISprite mItemSprite;
    /// <summary>
    /// The m item class.
    /// </summary>
    public UILabel mItemClass;
    /// <summary>
    /// The m item background sprite.
    /// </summary>
    public UISprite mItemBgSprite;
    /// <summary>
    /// The m level label.
    /// </summary>
    public UILabel mLevelLabel;
    /// <summary>
    /// The index of the m.
    /// </summary>
    private int mIndex;

    /// <summary>
    /// Refreshs the item info.
    /// </summary>
    /// <param name="_lock">If set to <c>true</c> lock.</param>
    /// <param name="_index">Index.</param>
    /// <param name="_item">Item.</param>
    /// <param name="_class">Class.</param>
    /// <param name="_level">Level.</param>
    public void RefreshItemInfo(bool _lock, int _index, string _item, string _class, string _level ){
        // A locked cell shows only the lock cover and keeps its previous index.
        if( _lock ){
            mUnLockObj.SetActive(false);
            mLockObj.SetActive(true);
        }else{
            mUnLockObj.SetActive(true);
            mLockObj.SetActive(false);
            mIndex = _index;
            mItemSprite.spriteName = _item;
            mItemBgSprite.spriteName = "Item_Bg_" + _class;
            mItemClass.text = ConverterClass (_class);
            mLevelLabel.text = "Lv. "+_level;
        }
    }

    /// <summary>
    /// Converters the class.
    /// </summary>
    /// <returns>The class.</returns>
    /// <param name="_class">Class.</param>
    private string ConverterClass (string _class)
    {
        // Same NGUI colour tags as the hero list; unknown grades pass through unchanged.
        if (_class == "C") {
            _class = "[E8CA97FF]C" ;
        } else if (_class == "B") {
            _class = "[21BFFAFF]B";
        } else if (_class == "A") {
            _class = "[FA4826FF]A";
        } else if (_class == "S") {
            _class = "[FDB349FF]S";
        } else if (_class == "SS") {
            _class = "[FE27E8FF]SS";
        }
        return _class;
    }

    /// <summary>
    /// Buttons the action show info popup.
    /// </summary>
    public void ButtonActionShowInfoPopup(){
        // Opens details for the inventory index set by the last unlocked refresh.
        mController.ShowItemInfo(mIndex);
    }
}
