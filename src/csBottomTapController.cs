/*
 * Runs the bottom tab bar that switches the main screen between three panels (hero, item and map)
 * and keeps one count label per tab up to date. The tabs are numbered 0, 1 and 2, and that index
 * is shared by mSelectIndex and by every parallel list: on and off button objects, colliders,
 * scroll views and count labels. Each tap handler does the same steps in order: it returns early
 * if the tab is already selected, plays a click, shows one panel, stores the new index, then
 * resizes and moves the buttons and colliders. Count labels combine a current number with a limit
 * read from csPlayerSecure, after the "Count_" prefix is stripped from that limit. While the
 * stored tutorial flag is anything but "Y", each tap also forwards a tag to the main controller's
 * tutorial listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBottomTapController : csEventReceiver
{
	public csMainGameController mMainController;

	public GameObject mHeroObj;
	public GameObject mItemObj;
	public GameObject mMapObj;

	/// <summary>
	/// These lists are read by tab index. The loops run to mOnObjList.Count and use the same i for
	/// mOffObjLsit and mBoxCollider, so those two lists must be at least as long as mOnObjList.
	/// </summary>
	public List<GameObject> mOnObjList = new List<GameObject>();
	public List<GameObject> mOffObjLsit = new List<GameObject>();
	/// <summary>
	/// Needs at least three labels, because HeroCount, ItemCount and MapCount write to indices 0, 1
	/// and 2.
	/// </summary>
	public List<UILabel> mListCountLabel = new List<UILabel>();
	public List<BoxCollider> mBoxCollider = new List<BoxCollider>();
	public List<UIScrollView> mScrollView = new List<UIScrollView>();

	/// <summary>
	/// Starts at 0, so the hero tab counts as selected at launch and a first tap on it returns at
	/// once.
	/// </summary>
	public int mSelectIndex = 0;

	void Start ()
	{
		// Only the hero label is filled at startup. The item label is set by ButtonActionTapItem,
		// and MapCount is not called from this class.
		HeroCount ();
	}

	public void HeroCount()
	{
		string _OpenHeroButtonSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
		// A stored value of "Count_20" becomes "20". With 5 heroes the label reads "(5/20)".
		_OpenHeroButtonSlotCount = _OpenHeroButtonSlotCount.Replace("Count_", string.Empty);

		// 오픈된 영웅의 숫자
		int _HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();

		mListCountLabel[0].text = "(" + _HeroCount.ToString() + "/" + _OpenHeroButtonSlotCount + ")";
	}

	public void ItemCount()
	{
		// 보물 보관함 현존 갯수
		string _OpenHeroButtonSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_OpenHeroButtonSlotCount = _OpenHeroButtonSlotCount.Replace("Count_", string.Empty);

		// int.Parse throws if either count string is not a plain integer.
		int _itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
		int _boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
		// Items and boxes share one limit. For example, 3 items and 2 boxes under "Count_30" give
		// "(5/30)".
		int _resultCount = (_itemCount + _boxCount);

		mListCountLabel[1].text = "(" + _resultCount.ToString() + "/" + _OpenHeroButtonSlotCount + ")";
	}

	public void MapCount()
	{
		string _MapOpenCount = csPlayerSecure.GetInstance().GetString("MapOpenCount");
		_MapOpenCount = _MapOpenCount.Replace("Count_", string.Empty);

		// The upper bound 7 is fixed in the text. "Count_3" shows as "( 3 / 7 )".
		mListCountLabel[2].text = "( " + _MapOpenCount + " / 7 )";
	}

	public void ButtonActionRePositionEnd()
	{
		// Drags the scroll view of the currently selected tab to its far end on both axes.
		mScrollView[mSelectIndex].SetDragAmount(1.0f, 1.0f, false);
	}

	public void ButtonActionTapHero()
	{
		// A repeat tap on the open tab returns before the sound, the layout and the tutorial
		// notification.
		if(mSelectIndex == 0)
		{
			return;
		}

		csBGMManager.PlayEffect("Sound_0_01_button1");

		mHeroObj.SetActive(true);
		mItemObj.SetActive(false);
		mMapObj.SetActive(false);

		mSelectIndex = 0;

		// The selected button gets the tall 120x110 collider and the others get 120x70, so the
		// layout always matches the stored index.
		for(int i=0; i<mOnObjList.Count; i++) 
		{
			if(mSelectIndex == i)
			{
				mOnObjList[i].SetActive(true);
				mOffObjLsit[i].SetActive(false);
				mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
				mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
			}
			else
			{
				mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
				mOnObjList[i].SetActive(false);
				mOffObjLsit[i].SetActive(true);

				// Puts the item off-button and its collider center back at the origin, undoing the
				// offsets ButtonActionTapMap sets for index 1.
				if(i == 1)
				{
					mOffObjLsit[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
				}

			}
		}

		string _TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");

		if (_TutorialState != "Y") 
		{
			// 튜토리얼 중일때만 동작해줌.
			mMainController.mTutorialListener.Listener("HeroTapClick", null, null);
		}

		HeroCount();
	}

	public void ButtonActionTapItem()
	{
		if(mSelectIndex == 1)
		{
			return;
		}

		// Hides the main controller's marker object for the item tab when that tab opens.
		mMainController.mTapItemNewObj.SetActive(false);

		csBGMManager.PlayEffect("Sound_0_01_button1");

		mHeroObj.SetActive(false);
		mItemObj.SetActive(true);
		mMapObj.SetActive(false);

		mSelectIndex = 1;
		
		for(int i=0; i<mOnObjList.Count; i++) 
		{
			if(mSelectIndex == i)
			{
				mOnObjList[i].SetActive(true);
				mOffObjLsit[i].SetActive(false);
				mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
				mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
			}
			else
			{
				mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
				mOnObjList[i].SetActive(false);
				mOffObjLsit[i].SetActive(true);

				// When the item tab is selected, the hero button's collider center moves up 20.
				// The map tab applies the same shift.
				if(i == 0)
				{
					mBoxCollider[i].center = new Vector3(0.0f, 20.0f, 0.0f);
				}
			}
		}
		ItemCount();

		string _TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		
		if (_TutorialState != "Y") 
		{
			// 튜토리얼 중일때만 동작해줌.
			mMainController.mTutorialListener.Listener("ItemTapClick", null, null);
		}
	}

	public void ButtonActionTapMap()
	{
		if(mSelectIndex == 2)
		{
			return;
		}

		mMainController.mTapMapNewObj.SetActive(false);

		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		mHeroObj.SetActive(false);
		mItemObj.SetActive(false);
		mMapObj.SetActive(true);
		
		mSelectIndex = 2;
		
		for(int i=0; i<mOnObjList.Count; i++) 
		{
			if(mSelectIndex == i)
			{
				mOnObjList[i].SetActive(true);
				mOffObjLsit[i].SetActive(false);
				// The collider center of the selected map button is not set here, so it keeps
				// whatever center it had before.
				mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
			}
			else
			{
				mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
				mOnObjList[i].SetActive(false);
				mOffObjLsit[i].SetActive(true);

				if(i == 0)
				{
					mBoxCollider[i].center = new Vector3(0.0f, 20.0f, 0.0f);
				}
				else if(i == 1)
				{
					// With the map selected, the item off-button is raised 37 and its collider
					// center 40. These stay until ButtonActionTapHero resets index 1;
					// ButtonActionTapItem resets only the collider center.
					mOffObjLsit[i].transform.localPosition = new Vector3(0.0f, 37.0f, 0.0f);
					mBoxCollider[i].center = new Vector3(0.0f, 40.0f, 0.0f);
				}
			}
		}
		
		string _TutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		
		if (_TutorialState != "Y") 
		{
			// 튜토리얼 중일때만 동작해줌.
			mMainController.mTutorialListener.Listener("TutorialGoTown", null, null);
		}
	}
}
