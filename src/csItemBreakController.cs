/*
 * Runs a popup that breaks one inventory or house item: it removes the item and grants random gold
 * plus, by chance, rainbow currency, with amounts scaled by the item's class. ShowItemBreak must
 * run first, because it stores the index, the inventory kind and the class that later steps read.
 * The break button opens a yes/no popup whose "ItemBreakYes" answer comes back to Listener.
 * Listener sells the item, rolls the rewards and sets the state to "Ing", and both buttons are
 * ignored in that state. BreakIng shows the result panel, and BreakEnd sets "End" and refreshes
 * the other views, after which either button closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemBreakController : csEventReceiver
{
	public csMainGameController mMainController;
	public csItemButtonController mItemController;
	public csHouseItemListController mHouseItemController;
	public UILabel mNameLabel;
	public UILabel mClassLabel;
	public UISprite mClassBgSprite;
	public UISprite mItemSprite;
	public UILabel mCurrentLevelLabel;
	public UILabel mMaxLevellabel;
	public UILabel mRainbowCountLabel;
	public UILabel mRainbowPerlabel;
	public GameObject mItemObj;
	public GameObject mResultOneObj;
	public GameObject mResultTowObj;
	public UILabel mOneGoldLabel;
	public UILabel mTowGoldLabel;
	public UILabel mTowRainbowLabel;
	public UILabel mButtonActionLabel;
	public Animator mAnimator;

	/// <summary>
	/// mIndex is the item's position in the chosen list; mIsHouseInventory picks the "HouseItem"
	/// list over the "Item" list in every lookup.
	/// </summary>
	private int mIndex;
	private bool mIsHouseInventory = false;
	/// <summary>
	/// Set to true only when the rainbow roll succeeds; it decides which result panel BreakIng
	/// shows.
	/// </summary>
	private bool mTowState;
	private int mGetGold;
	private int mGetRainbow;
	private string mClass = string.Empty;
	/// <summary>
	/// Empty before confirmation, "Ing" after the reward roll and "End" after BreakEnd; both button
	/// handlers branch on it.
	/// </summary>
	private string mBreakState = string.Empty;
	
	public void ShowItemBreak(int _index, bool _popup)
	{
		mIndex = _index;
		mIsHouseInventory = _popup;
			
		Dictionary<string, string> _Info = new Dictionary<string, string>();
		if(mIsHouseInventory == true)
			_Info = csGameInfoController.GetInstance().GetItemInfo("HouseItem", mIndex);
		else
			_Info = csGameInfoController.GetInstance().GetItemInfo("Item", mIndex);
		
		// Both inventory kinds read their static data from the "Item" table, using the "Key" field
		// of the player's entry.
		Dictionary<string, string> _XmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", _Info["Key"]);
		mItemSprite.spriteName = _XmlInfo["Icon"];
		mClass = _XmlInfo["Class"];
		mClassLabel.text = ConverterClass(mClass);
		mClassBgSprite.spriteName = "Item_Bg_" + mClass;

		string _lanauage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		// Falls back to "kr" when no language is stored, so the data must have a matching "Name_"
		// column.
		if(_lanauage == string.Empty) _lanauage = "kr";

		mNameLabel.text = _XmlInfo["Name_" + _lanauage];
		int _level = int.Parse(_Info["Level"]);
		mCurrentLevelLabel.text = _Info["Level"];
		mMaxLevellabel.text = "/ " + _XmlInfo["MaxLevel"];
		
		//무지개 확률 1~?
		// B 1~1
		// A 1~2
		// S 1~3
		// SS 1~4

		if(mClass == "B")
		{
			mRainbowCountLabel.text = " 1 - 1";
			mRainbowPerlabel.text = "/ 1%";
		}
		else if(mClass == "A")
		{
			mRainbowCountLabel.text = " 1 - 2";
			mRainbowPerlabel.text = "/ 5%";
		}
		else if(mClass == "S")
		{
			mRainbowCountLabel.text = " 1 - 3";
			mRainbowPerlabel.text = "/ 20%";
		}
		else if(mClass == "SS")
		{
			mRainbowCountLabel.text = " 1 - 4";
			mRainbowPerlabel.text = "/ 70%";
		}
	}

	public void ButtonActionBreak()
	{
		// Nothing happens while "Ing". In the initial state the button asks for confirmation, and
		// in "End" it closes the popup.
		if(mBreakState != "Ing")
		{
			if(mBreakState != "End")
			{
					GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
					
					_obj.transform.parent = mMainController.mAnchor_Center;
					_obj.transform.position = Vector3.zero;
					_obj.transform.localScale = new Vector3(1,1,1);
					
					mMainController.mPopupController.mSlotBuyPopup = _obj.GetComponent<csSlotBuyPopup>();
					// The popup reports the answer back to this object's Listener under the given
					// yes and no tags.
					_obj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_430"), "ItemBreakYes", "ItemBreakNo");
			}
			else
			{
				// For the regular inventory it only clears the popup flag; for a house item it
				// reopens the house inventory.
				if(mIsHouseInventory == false)
				{
					mMainController.mPopupState = false;
				}else{
					mMainController.ButtonActionHouseInventory();
				}
				
				Destroy(gameObject);
			}
		}
	}
	
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		
		// Only the confirm tag is handled, so "ItemBreakNo" and any other tag leave the state
		// untouched.
		if(_tag == "ItemBreakYes")
		{
			mAnimator.SetTrigger("Break");

			Dictionary<string, string> _Info = new Dictionary<string, string>();
			
			// The entry passed to SellItem comes from GetRealItemInfo, not from the GetItemInfo
			// lookup used for display.
			if(mIsHouseInventory == true)
				_Info = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem", mIndex);
			else
				_Info = csGameInfoController.GetInstance().GetRealItemInfo("Item", mIndex);
			
			if(mIsHouseInventory == true)
			{
				csGameInfoController.GetInstance().SellItem("HouseItem", _Info);
			}
			else
			{
				csGameInfoController.GetInstance().SellItem("Item", _Info);
			}

			// B 1 ~ 100 ~ 600
			// A 5 ~ 300 ~ 2000
			// S 20 ~ 3000 ~ 14000
			// SS 70 ~ 8000 ~ 38000

			int _towPer = 1;
			// These defaults cover class B and any class not listed below, including C.
			int _goldMin = 100;
			int _goldMax= 600;
			int _rainbowMin= 1;
			int _rainbowMax= 2;

			if(mClass == "A")
			{
				_towPer = 5;
				_goldMin = 300;
				_goldMax= 2000;
				_rainbowMin= 1;
				_rainbowMax= 3;
			}
			else if(mClass == "S")
			{
				_towPer = 20;
				_goldMin = 3000;
				_goldMax= 14000;
				_rainbowMin= 1;
				_rainbowMax= 4;
			}
			else if(mClass == "SS")
			{
				_towPer = 70;
				_goldMin = 8000;
				_goldMax= 38000;
				_rainbowMin= 1;
				_rainbowMax= 5;
				
			}

			// Unity's integer Random.Range excludes its maximum. For class B, the rainbow roll
			// Range(1,2) is always 1 and gold runs from 100 to 599. _towPercount runs from 0 to
			// 99, so class A succeeds when it rolls 0 to 4, which is 5 in 100.
			int _towPercount = Random.Range(0, 100);
			int _towGoldCount = Random.Range(_goldMin, _goldMax);
			int _towRainbowCount = Random.Range(_rainbowMin, _rainbowMax);

			mGetGold = _towGoldCount;
			mGetRainbow = _towRainbowCount;

			// Gold is always granted; rainbow currency is granted only on a successful roll.
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", _towGoldCount.ToString(), false);

			if(_towPercount < _towPer)
			{
				mTowState = true;
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", _towRainbowCount.ToString(), false);
			}

			// This state blocks both buttons until BreakEnd moves it to "End".
			mBreakState = "Ing";
		}
	}

	public void BreakIng()
	{
		// Hides the item card and shows the two-reward panel or the gold-only panel, depending on
		// the roll.
		mItemObj.SetActive(false);
		if(mTowState == true)
		{
			mResultTowObj.SetActive(true);
			mTowGoldLabel.text = mGetGold.ToString() + " G";
			mTowRainbowLabel.text = LO.UILabelString("Text_1_396") + " X " + mGetRainbow.ToString();
		}else{
			mResultOneObj.SetActive(true);
			mOneGoldLabel.text = mGetGold.ToString() + " G";
		}
	}

	public void BreakEnd()
	{

		mBreakState = "End";
		// The break button's label changes because in "End" it now closes the popup.
		mButtonActionLabel.text = LO.UILabelString("Text_1_29");
		mItemController.RefreshList();
		mMainController.HeroItemRefresh();
		mMainController.RefreshCharge();

		// The house list controller is optional and is refreshed only when it is assigned.
		if(mHouseItemController != null)
		{
			mHouseItemController.RefreshHouseItem();
		}

	}

	public void ButtonActionClose()
	{
		if(mBreakState != "Ing")
		{
			if(mBreakState == "End")
			{
				if(mIsHouseInventory == false)
				{
					mMainController.mPopupState = false;
				}else{
					mMainController.ButtonActionHouseInventory();
				}
				Destroy(gameObject);
			}else{
				// Before the break, closing returns to the item info panel. If the stored index is
				// no longer inside the list (for example, count 3 and index 3), the views are
				// refreshed and the popup closes instead.
				int _itemCount = 0;
				if(mIsHouseInventory == true)
				{
					_itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("HouseItem"));
					if(_itemCount <= mIndex)
					{
						mItemController.RefreshList();
						mMainController.HeroItemRefresh();
						mMainController.RefreshCharge();

						if(mHouseItemController != null)
						{
							mHouseItemController.RefreshHouseItem();
						}

						mMainController.ButtonActionHouseInventory();
						Destroy(gameObject);
						return;
					}
				}else{
					_itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
					if(_itemCount <= mIndex)
					{
						mItemController.RefreshList();
						mMainController.HeroItemRefresh();
						mMainController.RefreshCharge();

						if(mHouseItemController != null)
						{
							mHouseItemController.RefreshHouseItem();
						}

						mMainController.mPopupState = false;
						Destroy(gameObject);
						return;
					}
				}
				
				// Reopens the info panel for the same index; its controller references must be set
				// before ShowItemInfo runs.
				GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel", string.Empty);
				
				_obj.transform.parent = mMainController.mAnchor_Center;
				_obj.transform.localScale = new Vector3(1,1,1);
				_obj.transform.position = Vector3.zero;
				
				_obj.GetComponent<csItemInfoController>().mMainController = mMainController;
				_obj.GetComponent<csItemInfoController>().mItemController= mItemController;
				_obj.GetComponent<csItemInfoController>().ShowItemInfo(mIndex, mIsHouseInventory);
				
				mMainController.mPopupController.mItemInfoController= _obj.GetComponent<csItemInfoController>();
				mMainController.mPopupState = true;	

				Destroy(gameObject);
			}
		}
	}

	
	/// <summary>
	/// Prefixes known classes with an NGUI colour tag for the label; any other value is returned
	/// unchanged.
	/// </summary>
	private string ConverterClass(string _class)
	{
		if(_class == "C")
		{
			_class = "[E8CA97FF]C";
		}else if(_class == "B")
		{
			_class = "[21BFFAFF]B";
		}else if(_class == "A")
		{
			_class = "[FA4826FF]A";
		}else if(_class == "S")
		{
			_class = "[FDB349FF]S";
		}else if(_class == "SS")
		{
			_class = "[FE27E8FF]SS";
		}

		return _class;
	}
}
