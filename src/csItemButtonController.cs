/*
 * Fills a fixed pool of item buttons from the player's box and item lists, then with empty
 * unlocked slots and one slot that can be opened, and shows the add-box count. OnEnable reads the
 * house flag, scrolls back to the start and refreshes the list. RefreshList is also called from
 * other controllers after the inventory changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemButtonController : MonoBehaviour
{
	public UIScrollView mScrollView;
	public List<csHeroItemButton> mListButton = new List<csHeroItemButton>();
	public bool mHouseState = false;
	public csBottomTapController mTapController;
	public UILabel mAddBoxCount;
	
	private void OnEnable()
	{
		string _houseState = csPlayerSecure.GetInstance().GetString("HouseState");
		if(_houseState == "Y")
		{
			mHouseState = true;
		}else{
			mHouseState = false;
		}
		// Scrolls back to the start each time the list becomes visible.
		mScrollView.SetDragAmount(0f, 0f, false);
		RefreshList();
	}

	public void RefreshAddBoxCount()
	{
		string _addBox = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		// The stored slot count carries a "Count_" prefix; an empty value counts as one slot.
		_addBox = _addBox.Replace("Count_", string.Empty);
		if(_addBox == string.Empty) _addBox = "1";
		string _addBoxItems = csGameInfoController.GetInstance().GetItemCount("AddBox");
		mAddBoxCount.text = "(" + _addBoxItems + "/" + _addBox + ")";	
	}
	
	public void RefreshList()
	{

		RefreshAddBoxCount();
		mTapController.ItemCount();
		List<Dictionary<string, string> > _itemListInfo = csGameInfoController.GetInstance().GetItemTypeList("Item");
		List<Dictionary<string, string> > _boxListInfo = csGameInfoController.GetInstance().GetItemTypeList("Box");
		
		int _nextButtonIndex = 0;

		string _Count = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_Count = _Count.Replace("Count_", string.Empty);
		// The stored value must parse as an integer once the prefix is removed.
		int _slotCount = int.Parse(_Count);

		// Boxes take the first buttons, and each button's index equals its list position.
		for(int i = 0; i < _boxListInfo.Count; i++)
		{
				
			
			mListButton[i].gameObject.SetActive(true);
			mListButton[i].mItemInfo = _boxListInfo[i];
			mListButton[i].mListIndex = i;
			mListButton[i].mIndex = i;
			mListButton[i].RefreshInfo("Box");

			_nextButtonIndex++;
		}
		
		// Items follow the boxes. With 2 boxes and 3 items, buttons 2–4 get mListIndex 2–4 but
		// mIndex 0–2, the position within the item list.
		for (int i = 0; i < _itemListInfo.Count; i++)
		{
			

			mListButton[_nextButtonIndex].gameObject.SetActive(true);
			mListButton[_nextButtonIndex].mItemInfo = _itemListInfo[i];
			mListButton[_nextButtonIndex].mListIndex = _nextButtonIndex;
			mListButton[_nextButtonIndex].mIndex = i;
			mListButton[_nextButtonIndex].RefreshInfo("Item");
			
			_nextButtonIndex++;
			
		}

		// Remaining unlocked slots up to the stored count show as empty; the loop counter only
		// bounds the repeat.
		if(_nextButtonIndex < _slotCount)
		{
			for(int i = _nextButtonIndex; i < _slotCount; i++)
			{
				mListButton[_nextButtonIndex].gameObject.SetActive(true);
				mListButton[_nextButtonIndex].mListIndex = _nextButtonIndex;
				mListButton[_nextButtonIndex].EmptySlot();
				_nextButtonIndex++;
			}	
		}

		// Below 15 buttons, one more button is shown as a slot that can be opened. The pool must
		// hold enough buttons for every index used here.
		if(_nextButtonIndex < 15)
		{
			mListButton[_nextButtonIndex].gameObject.SetActive(true);
			mListButton[_nextButtonIndex].OpenSlot();
			mListButton[_nextButtonIndex].mListIndex = _nextButtonIndex;
		}
	}
}
