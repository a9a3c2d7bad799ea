/*
 * Runs the in-game mailbox: it loads mail records from the mail server controller, lists them
 * three per page, opens one mail in a read popup and grants its reward to the player. Each mail is
 * a string dictionary whose Type decides both how the popup draws it and how ButtonActionGetItem
 * pays it out. The server controller is told when a mail is read, rewarded or deleted, and each of
 * those calls returns the updated mail list, which replaces mMailDataContailner before the page is
 * redrawn. Hero rewards go through HeroGetSetting and HeroGet, and random-hero mails first pick a
 * candidate through HeroKeySettig, sharing state through mRandomHerokey and mRandomHeroState.
 * ShowReadPopup must run before ButtonActionGetItem, because the claim works on the mail stored in
 * mSelectMail.
 */
using UnityEngine; 
using System.Collections.Generic;

/// <summary>
/// Unity component for the mail popup; UI buttons call its public ButtonAction methods, and the
/// mail server controller calls RefreshDataList back once mail data has loaded.
/// </summary>
public class csMailPopupController : MonoBehaviour 
{
	public csMainGameController			mMainController 		= null;
	public csMailGetPopup	mGetPopup				= null;
	public csSolrofenMailController		mMailServerController 	= null;

	public UILabel mListLabel = null;
	/// <summary>
	/// Row slots for one page; each one carries a csMailList component that draws a single mail,
	/// and slot i shows the mail at (page start + i).
	/// </summary>
	public List<GameObject>		mListObj	= new List<GameObject>();
	
	public GameObject	mEmptyLabel			= null;

	public GameObject	mReadPopupObj		= null;
	public UIButton		mGetButton			= null;


	/// <summary>
	/// Current mail records, each with keys such as Message, Type, STATE, Count, Desc and Pid; it
	/// is replaced wholesale by whatever list the server controller returns.
	/// </summary>
	public List<Dictionary<string, string>>	mMailDataContailner 	= new List<Dictionary<string, string>>();
	
	/// <summary>
	/// One-based page used to slice the list in RefreshList; it is 0 while the mailbox is empty.
	/// </summary>
	private int			mPageIndex			= 1;
	/// <summary>
	/// One-based page number shown in the label and checked by the next/previous buttons; it moves
	/// in step with mPageIndex.
	/// </summary>
	private int 		mMinPageIndex		= 1;
	/// <summary>
	/// Page count, computed as the mail count divided by three and rounded up; it is 0 when the
	/// mailbox is empty.
	/// </summary>
	private int 		mMaxpageIndex		= 1;

	

	public UILabel		mMessageLabel		= null; 

	public UISprite		mMoneySprite		= null;
	public UISprite		mChestTopSprite		= null;
	public UISprite 	mChestBottomSprite	= null;
	public UISprite		mHeroSprite			= null;
	public UISprite 	mHeroRandom			= null;
	public UISprite 	mItemSprite			= null;
	
	public GameObject	mCompleteObj		= null;
	/// <summary>
	/// Reward views in the read popup: index 0 is the currency or package icon, 1 the chest, 2 the
	/// hero, 3 the item; ShowReadPopup turns on one of them per mail type.
	/// </summary>
	public List<GameObject> mItemList		= new List<GameObject>();
	public List<UILabel>	mItemCountLabel	= new List<UILabel>();

	/// <summary>
	/// Candidate hero number picked for a RandomHero mail; HeroKeySettig may replace it while it
	/// rerolls.
	/// </summary>
	private string		mRandomHerokey 		= string.Empty;
	/// <summary>
	/// Result left by the deepest HeroKeySettig call; true means the current mRandomHerokey can
	/// still be granted.
	/// </summary>
	private bool		mRandomHeroState 	= false;
	/// <summary>
	/// Set to false while a RandomHero claim runs, so that a second press during the claim is
	/// ignored.
	/// </summary>
	private bool mGetButtonState 			= true;

	/// <summary>
	/// Hero numbers that a RandomHero mail can give for each grade letter C, B, A, S and SS; Awake
	/// fills them.
	/// </summary>
	private List<int>	mRandomCList		= new List<int>();
	private List<int>	mRandomBList		= new List<int>();
	private List<int>	mRandomAList		= new List<int>();
	private List<int>	mRandomSList		= new List<int>();
	private List<int>   mRandomSSList		= new List<int>();

	/// <summary>
	/// Mail currently open in the read popup; ShowReadPopup sets it, and ButtonActionGetItem and
	/// HeroGetSetting read it.
	/// </summary>
	private Dictionary<string, string> mSelectMail	= new Dictionary<string, string>();

	/// <summary>
	/// Builds the random-hero pools and then asks the server controller to load mail, passing
	/// RefreshDataList as the callback that receives the list.
	/// </summary>
	private void Awake()
	{
		// Numbers 0–20 go to C, 21–36 to B, 37–47 to A and 48–58 to S; SS gets 59–64 and then 69,
		// because at 65 the index jumps by four to 69, which also ends the loop after that add.
		for(int i=0; i<69; i++)
		{
			if(i < 21)
			{
				mRandomCList.Add(i);
			}
			else if(i < 37)
			{
				mRandomBList.Add(i);
			}
			else if(i < 48)
			{
				mRandomAList.Add(i);
			}
			else if(i < 59)
			{
				mRandomSList.Add(i);
			}
			else
			{
				if(i >= 65)
					i += 4;

				if(i == 71)
					i = 73;
				if(i == 72)
					i = 75;

				mRandomSSList.Add(i);
			}
		}
		// This call comes after the pools are filled, so the pools are ready before any mail is
		// shown or claimed.
		mMailServerController.LoadMailData(RefreshDataList);
		csAndroidPlugInManager.GetInstance ();
	}

	/// <summary>
	/// Takes a freshly loaded list and shows page 1; it sets the page count but leaves
	/// mMinPageIndex alone when there is mail.
	/// </summary>
	public void RefreshDataList (List<Dictionary<string, string>> _dataContainer)
	{
		mMailDataContailner = _dataContainer;
		
		mPageIndex = 1;
		// For an empty mailbox it sets all page counters to 0, shows the empty label and hides
		// every row.
		if(mMailDataContailner.Count == 0)
		{
			mListLabel.text = "0 / 0";
			mMaxpageIndex = 0;
			mMinPageIndex = 0;
			mPageIndex = 0;
			mEmptyLabel.SetActive(true);
			for (int i=0; i<mListObj.Count; i++) 
			{
				mListObj[i].SetActive(false);
			}
		}
		else
		{
			mEmptyLabel.SetActive(false);
			int lowType = mMailDataContailner.Count;
			// Rounds the page count up, so seven mails give 7/3 = 2 with remainder 1, which makes
			// 3 pages.
			mMaxpageIndex = lowType/3;
			float temp = lowType%3;
			if(temp > 0)
			{
				mMaxpageIndex++;
			}
			
			if(mMaxpageIndex < 1)
			{
				mMaxpageIndex = 1;
			}
			
			
			
			mListLabel.text = "1 / " + mMaxpageIndex.ToString();
			
			// Fills the rows from the start of the list and hides any row that has no mail, for
			// example the third row when there are two mails.
			for(int i=0; i<mListObj.Count; i++)
			{
				if(i < lowType)
				{
					mListObj[i].SetActive(true);
					mListObj[i].GetComponent<csMailList>().ShowList(mMailDataContailner[i]);
				}
				else
				{
					mListObj[i].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Redraws the current page after the list changes or the page moves, and clamps the page
	/// counters if the list has shrunk.
	/// </summary>
	public void RefreshList()
	{
		if(mMailDataContailner.Count == 0)
		{
			mListLabel.text = "0 / 0";
			mMaxpageIndex = 0;
			mMinPageIndex = 0;
			mPageIndex = 0;
			mEmptyLabel.SetActive(true);
			for (int i=0; i<mListObj.Count; i++) 
			{
				mListObj[i].SetActive(false);
			}
		}
		else
		{
			mEmptyLabel.SetActive(false);
			int lowType = mMailDataContailner.Count;
			mMaxpageIndex = lowType/3;
			float temp = lowType%3;
			if(temp > 0)
			{
				mMaxpageIndex++;
			}
			
			if(mMaxpageIndex < 1)
			{
				mMaxpageIndex = 1;
			}
			
			// A claim or delete can leave fewer pages than before; without this clamp the page
			// start would point past the end of the list.
			if(mPageIndex > mMaxpageIndex)
			{
				mPageIndex = mMaxpageIndex;
			}
			if(mMinPageIndex > mMaxpageIndex)
			{
				mMinPageIndex = mMaxpageIndex;
			}
			
			mListLabel.text = mMinPageIndex.ToString() + " / " + mMaxpageIndex.ToString();
			
			// Start index of the page: (page − 1) × 3, so page 3 starts at mail 6.
			int tempInt = 0;
			if(mPageIndex > 1)
			{
				tempInt = (mPageIndex-1)*3;
			}
			
			int tempPage = 3;
			// End index (exclusive) is the smaller of page × 3 and the mail count; with 7 mails on
			// page 3 it is 7, so only one row is shown.
			if(lowType > (mPageIndex*3))
			{
				tempPage = (mPageIndex*3);
			}
			else
			{
				tempPage = lowType;
			}
			
			int index = tempInt;
			// Walks the row slots while counting up from the page start; every slot at or past the
			// end index is hidden.
			for(int i=0; i<mListObj.Count; i++)
			{
				
				if(index < tempPage)
				{
					mListObj[i].SetActive(true);
					mListObj[i].GetComponent<csMailList>().ShowList(mMailDataContailner[index]);
				}
				else
				{
					mListObj[i].SetActive(false);
				}
				index++;
			}
		}
	}
	
	/// <summary>
	/// Moves to the next page only while the shown page is below the page count, then redraws.
	/// </summary>
	public void ButtonActionNextPage()
	{
		if(mMinPageIndex < mMaxpageIndex)
		{

			mMinPageIndex++;
			mPageIndex++;
			RefreshList();
		}
	}
	
	/// <summary>
	/// Moves back only while the shown page is above 1, so the page number never drops below 1
	/// here.
	/// </summary>
	public void ButtonActionPrevPage()
	{
		if(mMinPageIndex > 1)
		{
			mMinPageIndex -= 1;
			mPageIndex -= 1;
			RefreshList();
		}
	}
	
	/// <summary>
	/// Opens the read popup for one mail: it shows the message and the reward picture that fits the
	/// mail type, then reports the read to the server.
	/// </summary>
	public void ShowReadPopup(Dictionary<string, string>	_info )
	{
		mSelectMail = _info;

		mReadPopupObj.SetActive(true);

		

		mMessageLabel.text = _info["Message"];

		string tempStr = _info["Type"];

		// The button starts with the enabled sprite; claimed mails and notices switch it to the
		// other sprite below.
		mGetButton.normalSprite = "Ui_Button_List_Popup_able";
		// A claimed mail (STATE GETITEM) shows the completed mark, but notices never do.
		if(_info["STATE"] == "GETITEM")
		{
			if(tempStr != "NOTICE")
				mCompleteObj.SetActive(true);

			mGetButton.normalSprite = "Ui_Button_Popup_01";
		}
		else
		{
			mCompleteObj.SetActive(false);
		}


		// Notices have no reward, so all four reward views are hidden.
		if(tempStr == "NOTICE")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			mGetButton.normalSprite = "Ui_Button_Popup_01";
		}
		else if(tempStr == "Gold" || tempStr == "Gem" || tempStr == "Honor" || tempStr == "RainBow")
		{
			mItemList[0].SetActive(true);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);

			if(tempStr =="Gold")
			{
				mMoneySprite.spriteName = "Ui_Icon_Gold";
			}
			else if(tempStr == "Gem")
			{
				mMoneySprite.spriteName = "Ui_Icon_Dia";
			}
			else if(tempStr == "Honor")
			{
				mMoneySprite.spriteName = "Ui_Icon_Badge";
			}
			else if(tempStr == "RainBow")
			{
				mMoneySprite.spriteName = "Ui_IconDiamond";
			}
			mItemCountLabel[0].text = _info["Count"];
		}
		else if(tempStr == "ItemBox")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(true);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);

			// Desc holds the chest grade; C through SS use the sprite set one letter up (C shows
			// box_D, SS shows box_S), while W, X and XX use their own sets.
			string boxType = _info["Desc"];
			if(boxType == "C")
			{
				mChestBottomSprite.spriteName = "box_D_1";
				mChestTopSprite.spriteName = "box_D_2";
			}
			else if(boxType == "B")
			{
				mChestBottomSprite.spriteName = "box_C_1";
				mChestTopSprite.spriteName = "box_C_2";
			}
			else if(boxType == "A")
			{
				mChestBottomSprite.spriteName = "box_B_1";
				mChestTopSprite.spriteName = "box_B_2";
			}
			else if(boxType == "S")
			{
				mChestBottomSprite.spriteName = "box_A_1";
				mChestTopSprite.spriteName = "box_A_2";
			}
			else if(boxType == "SS")
			{
				mChestBottomSprite.spriteName = "box_S_1";
				mChestTopSprite.spriteName = "box_S_2";
			}
			else if(boxType == "W")
			{
				mChestBottomSprite.spriteName = "box_W_1";
				mChestTopSprite.spriteName = "box_W_2";
			}
			else if(boxType == "X")
			{
				mChestBottomSprite.spriteName = "box_X_1";
				mChestTopSprite.spriteName = "box_X_2";
			}
			else if(boxType == "XX")
			{
				mChestBottomSprite.spriteName = "box_XX_1";
				mChestTopSprite.spriteName = "box_XX_2";
			}

			mItemCountLabel[1].text = "X " +  _info["Count"];
		}
		else if(tempStr == "Hero")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(true);
			mItemList[3].SetActive(false);


			// Desc holds a key like "Hero_5"; removing the prefix and adding a zero gives "05", so
			// the sprite is "Icon_Chara_05".
			string heroKey = _info["Desc"];
			heroKey = heroKey.Replace("Hero_", string.Empty);
			heroKey = "0" + heroKey;
			mHeroSprite.gameObject.SetActive(true);
			mHeroRandom.gameObject.SetActive(false);
			mHeroSprite.spriteName = "Icon_Chara_" + heroKey;

			mItemCountLabel[2].text = "X " + _info["Count"];
		}
		else if(tempStr == "RandomHero")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(true);
			mItemList[3].SetActive(false);
			
			string heroKey = _info["Desc"];
			mHeroSprite.gameObject.SetActive(false);
			mHeroRandom.gameObject.SetActive(true);
			// For random heroes Desc is a grade letter, which is added straight onto the random
			// icon sprite name.
			mHeroRandom.spriteName = "Ui_Icon_Random" + heroKey;
			
			mItemCountLabel[2].text = "X 1";
		}
		else if(tempStr == "Item")
		{
			mItemList[0].SetActive(false);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(true);

			// The item icon name is looked up by item key in the game's item info instead of being
			// built from the key.
			string itemKey = _info["Desc"];
			mItemSprite.spriteName = csGameInfoController.GetInstance().GetItemXmlInfo("Item", itemKey, "Icon");
		}
		else if(tempStr == "Month" || tempStr == "Starting" || 
		        tempStr == "Legend")
		{
			mItemList[0].SetActive(true);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);

			mMoneySprite.spriteName = "Ui_Icon_Package";
			
			mItemCountLabel[0].text = "1";
		}
		else if(tempStr == "Class_S_Package" || 
		        tempStr == "Class_SS_Package" || 
		        tempStr == "Class_SS_Random" || 
		        tempStr == "Class_S_Random" || 
		        tempStr == "Honor_Package" || 
		        tempStr == "Devil_Package" || 
		        tempStr == "AutoBoxOpen" || 
		        tempStr == "AutoBoxOpen_Coupon")
		{
			mItemList[0].SetActive(true);
			mItemList[1].SetActive(false);
			mItemList[2].SetActive(false);
			mItemList[3].SetActive(false);
			
			mMoneySprite.spriteName = "Ui_Icon_Package";
			mItemCountLabel[0].text = "1";
		}


		// A new mail is marked read on the server. A notice is instead marked rewarded when it is
		// opened as new or read, because it has nothing to claim. Either way the returned list
		// replaces the current one.
		if(mSelectMail["STATE"] == "NEW")
		{
			if(tempStr != "NOTICE")
			{
				mMailDataContailner = mMailServerController.ChangeReadState("key_"+_info["Pid"]);
			}
			else
			{
				mMailDataContailner = mMailServerController.GetRewarded("key_"+_info["Pid"]);
			}
		}
		else if(mSelectMail["STATE"] == "READ" && tempStr == "NOTICE")
		{
			mMailDataContailner = mMailServerController.GetRewarded("key_"+_info["Pid"]);
		}
	}
	
	/// <summary>
	/// Grants the reward of the open mail if the device has a network connection, the mail is not
	/// claimed yet, it is not a notice and no random-hero claim is running.
	/// </summary>
	public void ButtonActionGetItem()
	{
		if(CheckNetwork())
		{
			if(mSelectMail["STATE"] != "GETITEM" && mSelectMail["Type"] != "NOTICE" && mGetButtonState)
			{
				// Pid may already carry the "key_" prefix; it is stripped so that each server call
				// below can add it again exactly once.
				if(mSelectMail["Pid"].Contains("key_"))
				{
					mSelectMail["Pid"] = mSelectMail["Pid"].Replace("key_", string.Empty);
				}
				csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

				string tempStr = mSelectMail["Type"];
				if(tempStr == "Gold" || tempStr == "Gem" || 
				   tempStr == "Honor" || tempStr == "RainBow")
				{
					// Currency mails add Count to the matching "Current" counter, for example
					// CurrentGold, then show the get popup, refresh the currency display and mark
					// the mail rewarded.
					csCashItemInfoManager.GetInstance().AddItemCount("Current" + tempStr, mSelectMail["Count"], false);

					mGetPopup.ShowGetPopup(tempStr, mSelectMail["Count"], string.Empty);
					mMainController.RefreshCharge();
					
					mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);
				}
				else if(tempStr == "ItemBox")
				{
					int count = int.Parse(mSelectMail["Count"]);

					// Chests need free space for all copies: a check "slots > held + count − 1"
					// passes only when at least count slots are free. With 5 slots, 2 held and 3
					// chests, 5 > 4 passes.
					int actionCount = count-1;
					
					
					string boxActionMsg = string.Empty;
					
					// When the extra-box feature is on, the extra-box slots are tried first; an
					// empty slot setting counts as one slot.
					string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
					if(incentiveState == "Y")
					{
						string adboxStr = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
						adboxStr = adboxStr.Replace("Count_", string.Empty);
						if(adboxStr == string.Empty)
						{
							adboxStr = "1";
						}
						int adboxSlot = int.Parse(adboxStr);
						int haveAdBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
						if(adboxSlot > haveAdBoxItemCount + actionCount)
						{
							boxActionMsg = "AddBox";
						}
					}

					// If the extra-box slots have no room, the shared hero/item slots are checked,
					// counting both boxes and items already held.
					if(boxActionMsg == string.Empty)
					{
						string outenrButtonSlotStr = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
						outenrButtonSlotStr = outenrButtonSlotStr.Replace("Count_", string.Empty);
						int outenrButtonSlot = int.Parse(outenrButtonSlotStr);
						int haveBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
						int haveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
						if(outenrButtonSlot > haveBoxItemCount + haveItemCount + actionCount)
						{
							boxActionMsg = "Box";
						}
					}



					// With no room anywhere, the mail stays unclaimed and a system message is
					// shown instead.
					if(string.IsNullOrEmpty(boxActionMsg) == false)
					{
						// One BoxGet call per copy in Count; SS and W chests pass their own third
						// argument, and every other grade passes 0.
						for(int i=0;i<count;++i)
						{
							if(mSelectMail["Desc"] == "SS")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 7, "EVENT", true);
							}
							else if(mSelectMail["Desc"] == "W")
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 8, "EVENT", true);
							}
							else
							{
								mMainController.BoxGet(null, mSelectMail["Desc"], 0, "EVENT", true);				
							}
						}
						mGetPopup.ShowGetPopup(tempStr, mSelectMail["Desc"], string.Empty);
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
					}
				}
				else if(tempStr == "Hero")
				{
					// A hero mail is marked rewarded only if HeroGetSetting actually granted the
					// hero; otherwise it stays claimable.
					bool state = HeroGetSetting(mSelectMail["Desc"]);
					if(state)
					{
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);
					}

				}
				else if(tempStr == "RandomHero")
				{
					// The guard is lowered here and raised again at the end of this branch.
					mGetButtonState = false;
					string key = mSelectMail["Desc"];
					
					// The grade letter picks the matching pool from Awake; the pool is copied so
					// the reroll logic can't change it.
					List<int> tempList = null;
					if(key == "C")
					{
						tempList = new List<int>(mRandomCList);
					}
					else if(key == "B")
					{
						tempList = new List<int>(mRandomBList);
					}
					else if(key == "A")
					{
						tempList = new List<int>(mRandomAList);
					}
					else if(key == "S")
					{
						tempList = new List<int>(mRandomSList);
					}
					else if(key == "SS")
					{
						tempList = new List<int>(mRandomSSList);
					}
					
					// Picks a random starting candidate; HeroKeySettig may then reroll it if that
					// hero is already at full copies.
					int index = Random.Range(0, tempList.Count);
					mRandomHerokey = tempList[index].ToString();
					mRandomHeroState = false;
					
					bool boolState = HeroKeySettig(tempList, index);
					if(boolState)
					{
						// Hero keys use at least two digits, so candidate 7 becomes "Hero_07".
						if(mRandomHerokey.Length == 1)
						{
							mRandomHerokey = "0" + mRandomHerokey;
						}
						
						bool state = HeroGetSetting("Hero_" + mRandomHerokey);
						if(state)
						{
							
							mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);
							
						}
					}
					else
					{
						// When every candidate in the grade is already maxed, the player is told
						// which grade it was, and the mail is still marked rewarded without giving
						// a hero.
						string tempMsg = LO.UILabelString("Text_1_325");
						tempMsg = tempMsg.Replace("[VALUE]", key);
						mMainController.ShowSysMessage(tempMsg);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);
					}
					
					mGetButtonState = true;
				}
				else if(tempStr == "Item")
				{
					// A single item needs one free slot in the shared hero/item slots, which hold
					// boxes and items together.
					string outenrButtonSlotStr = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
					outenrButtonSlotStr = outenrButtonSlotStr.Replace ("Count_",string.Empty);
					int outenrButtonSlot = int.Parse(outenrButtonSlotStr);
					
					int haveBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
					int haveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
					
					if(outenrButtonSlot > haveBoxItemCount + haveItemCount)
					{
						// The new item is added at level 1 and unlocked.
						Dictionary<string, string>	itemInfo = new Dictionary<string, string>();
						itemInfo.Add("Key", mSelectMail["Desc"]);
						itemInfo.Add("Level", "1");
						itemInfo.Add("ItemLockState", "UnLock");
						
						csGameInfoController.GetInstance().AddItemInfo("Item", itemInfo, false);
						
						mGetPopup.ShowGetPopup(tempStr, mSelectMail["Count"], mSelectMail["Desc"]);
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);
						
						if(mMainController.mItemButtonController != null)
						{
							mMainController.mItemButtonController.RefreshList();
						}
					}
					else
					{
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
					}
				}
				else if(tempStr == "Month" || tempStr == "Starting" ||
				        tempStr == "Legend" ||
				        tempStr == "Class_S_Package" || tempStr == "Class_SS_Package" ||
				        tempStr == "Class_SS_Random" || tempStr == "Class_S_Random" ||
				        tempStr == "Honor_Package" || tempStr == "Devil_Package" ||
				        tempStr == "AutoBoxOpen" || tempStr == "AutoBoxOpen_Coupon")
				{
					// Package mails hand the listed product id to the in-app item controller,
					// which is found by its scene object name.
					GameObject inAppObj = GameObject.Find("InAppItemController");
					csInAppItemController temp = inAppObj.GetComponent<csInAppItemController>();
					
					if(tempStr == "Month")
					{
						temp.Listener("salarywarrior_package_month", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "Starting")
					{
						// This package needs three free slots: the check "slots > held + 2" is
						// tried on the extra-box slots first and then on the shared slots.
						bool tempBool = false;
						string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
						if(incentiveState == "Y")
						{
							string adboxStr = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
							adboxStr = adboxStr.Replace ("Count_",string.Empty);
							if(adboxStr == string.Empty)
							{
								adboxStr = "1";
							}
							int adboxSlot = int.Parse(adboxStr);
							
							int haveAdBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
							if(adboxSlot > haveAdBoxItemCount + 2)
							{
								tempBool = true;
							}
						}
						
						if(tempBool == false)
						{
							string outenrButtonSlotStr = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
							outenrButtonSlotStr = outenrButtonSlotStr.Replace ("Count_",string.Empty);
							int outenrButtonSlot = int.Parse(outenrButtonSlotStr);
							
							int haveBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
							int haveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
							if(outenrButtonSlot > haveBoxItemCount + haveItemCount + 2)
							{
								tempBool = true;
							}
						}
						
						if(tempBool)
						{
							temp.Listener("salarywarrior_package_starting", null, null);
							
							mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
							
							ReadPopupClose();
							RefreshList();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
						}
					}
					else if(tempStr == "Legend")
					{
						bool tempBool = false;
						string incentiveState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
						if(incentiveState == "Y")
						{
							string adboxStr = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
							adboxStr = adboxStr.Replace ("Count_",string.Empty);
							if(adboxStr == string.Empty)
							{
								adboxStr = "1";
							}
							int adboxSlot = int.Parse(adboxStr);
							
							int haveAdBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
							// This package needs four free slots, using the same two-step check as
							// the previous branch with 3 added.
							if(adboxSlot > haveAdBoxItemCount + 3)
							{
								tempBool = true;
							}
						}
						
						if(tempBool == false)
						{
							string outenrButtonSlotStr = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
							outenrButtonSlotStr = outenrButtonSlotStr.Replace ("Count_",string.Empty);
							int outenrButtonSlot = int.Parse(outenrButtonSlotStr);
							
							int haveBoxItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
							int haveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
							if(outenrButtonSlot > haveBoxItemCount + haveItemCount + 3)
							{
								tempBool = true;
							}
						}
						
						if(tempBool)
						{
							temp.Listener("salarywarrior_package_legend", null, null);
							
							mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
							
							ReadPopupClose();
							RefreshList();
						}
						else
						{
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
						}
					}
					else if(tempStr == "Class_S_Package")
					{
						// Each of these branches gives a product id to the in-app listener, marks
						// the mail rewarded, shows the result message, closes the popup and
						// redraws the list.
						temp.Listener("salarywarrior_package_rank_s_Coupon", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "Class_SS_Package")
					{
						temp.Listener("salarywarrior_package_rank_ss_Coupon", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "Class_SS_Random")
					{
						temp.Listener("Class_SS_Random", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "Class_S_Random")
					{
						temp.Listener("Class_S_Random", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "Honor_Package")
					{
						temp.Listener("salarywarrior_package_honor", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "Devil_Package")
					{
						temp.Listener("salarywarrior_package_devilbox", null, null);
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "AutoBoxOpen")
					{
						
						// This one is applied here instead of through the listener: it counts one
						// purchase, adds 100 gems, turns on the auto-open flags and starts auto
						// box opening.
						csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
						csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
						csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
						csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
						
						
						mMainController.RefreshCharge();
						mMainController.AutoBoxOpenStart();

						if(mMainController.mPopupController.mShopController != null)
						{
							mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
						}
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					else if(tempStr == "AutoBoxOpen_Coupon")
					{
						// Same as the branch above, but it adds no purchase count and no gems.
						csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
						csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");
						
						
						mMainController.RefreshCharge();
						mMainController.AutoBoxOpenStart();

						if(mMainController.mPopupController.mShopController != null)
						{
							mMainController.mPopupController.mShopController.mEventPopupController.RefreshList();
						}
						
						mMailDataContailner = mMailServerController.GetRewarded("key_"+mSelectMail["Pid"]);		
						mMainController.ShowSysMessage(LO.UILabelString("Text_1_155"));
						
						ReadPopupClose();
						RefreshList();
					}
					
					// Refreshes the currency display after any package branch, including those
					// that changed no currency.
					mMainController.RefreshCharge();
				}
			}
		}
		else
		{
			// With no network, nothing is granted and only a message is shown.
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}
	
	/// <summary>
	/// Hides the read popup and redraws the current page, so that changes in read or claim state
	/// show up.
	/// </summary>
	public void ReadPopupClose()
	{
		mReadPopupObj.SetActive(false);
		RefreshList();
	}
	
	/// <summary>
	/// Deletes every claimed mail on the server and then redraws the list with what remains.
	/// </summary>
	public void ButtonAcionDeleteMail()
	{
		// tempList keeps the reference held before the loop, so reassigning the field inside the
		// loop doesn't change which list is walked.
		List<Dictionary<string, string>> tempList = mMailDataContailner;
		for(int i=0; i<tempList.Count; i++)
		{
			if(tempList[i]["STATE"] == "GETITEM")
			{
				mMailDataContailner = mMailServerController.DeleteMail("key_"+tempList[i]["pid"]);
			}
		}
		
		RefreshList();
	}
	
	/// <summary>
	/// Clears the main controller's popup flag and destroys this popup's whole game object.
	/// </summary>
	public void ButtonActilClose()
	{
		mMainController.mPopupState = false;
		Destroy(gameObject);
	}
	
	
	/// <summary>
	/// Decides whether the candidate at _index can still be given. It is given if the player
	/// doesn't own that hero, or owns it but still needs copies. Otherwise the candidate is removed
	/// and another is picked at random, recursively, until one fits or fewer than two are left.
	/// </summary>
	private bool HeroKeySettig(List<int> _list, int _index)
	{
		// Works on a copy, so removing candidates never changes the caller's list or the pools.
		List<int> tempList = new List<int>(_list);
		
		bool houseState = false;
		
		string herokey = tempList[_index].ToString();
		
		if(herokey.Length == 1)
		{
			herokey = "0" + herokey;
		}
		
		// Looks in the main roster first and then in the house list; -1 means the hero was not
		// found there.
		int index = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + herokey);
		
		
		if(index == -1)
		{
			index = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + herokey);
			if(index != -1)
			{
				houseState = true;
			}
		}

		// An owned hero is a valid pick only while the copies it holds are fewer than it still
		// needs.
		if(index != -1)
		{
			int counts = 0;
			int upCount = 0;
			if(houseState == false)
			{
				counts = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index, "HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index, "HeroUpGradeCount"));
			}
			else
			{
				counts = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index, "HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index, "HeroUpGradeCount"));
			}
			
			Dictionary<string, string> tempXmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_" + herokey);
			
			
			int gradeMax = int.Parse(tempXmlInfo["GradeMax"]);
			
			// Copies still needed from the current upgrade level up to GradeMax: levels below 9
			// need level + 1 copies, and levels 9 and up need 10 each, or 9 + (level − 8) × 5 when
			// the price type is HONOR. From level 7 with GradeMax 11, a non-honor hero needs 8 + 9
			// + 10 + 10 = 37.
			int needCount = 0;
			for (int i=upCount; i<gradeMax; i++)
			{
				if(i < 9)
				{
					needCount += (i+1);
				}
				else
				{
					if(tempXmlInfo["BuyPriceType"] == "HONOR")
					{
						needCount += (9 + (i-8)*5);
					}
					else
					{
						needCount += 10;
					}
				}
			}
			
			if(needCount > counts)//상승 장부 비교
			{
				mRandomHeroState = true;
				return mRandomHeroState;
			}
			else
			{
				// The current candidate is the last one left, so there is nothing to reroll.
				if(tempList.Count < 2)
				{
					mRandomHeroState = false;
					return mRandomHeroState;
				}
				
				// Drops the maxed candidate and picks a new one from those left, storing it in
				// mRandomHerokey before checking it.
				tempList.RemoveAt(_index);
				_index = Random.Range(0, tempList.Count);
				
				mRandomHerokey = tempList[_index].ToString();

				// The recursive result is not read directly; the deepest call sets
				// mRandomHeroState, which the final return passes back.
				HeroKeySettig(tempList, _index);
			}
		}
		else
		{
			// A hero the player doesn't own can always be given.
			mRandomHeroState = true;
			return mRandomHeroState;
		}

		return mRandomHeroState;
	}


	/// <summary>
	/// Grants hero _key if the roster has room, and shows the get popup; it returns false after
	/// showing a message when the hero can't be granted.
	/// </summary>
	private bool HeroGetSetting(string _key)
	{
		int counts = csPlayerInfoManager.GetInstance().GetHeroCount();
		
		// The slot flag read is the one indexed by the current hero count, meaning the slot the
		// new hero would take.
		string openSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + counts);
		
		
		// Searches the roster, then the house, then the house popup list; index ends up -1 only if
		// the hero is in none of them.
		int index = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
		
		if(index == -1)
		{
			index = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
			if(index == -1)
			{
				index = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
			}
		}

		
		// Below 12 heroes the next slot only has to be open. From 12 up, only a hero already owned
		// somewhere can be granted, since that only adds a copy or pays currency.
		if(counts < 12)
		{
			if(openSlot == "Y")
			{
				// HeroGet returns "Hero" when a hero or a copy was added; otherwise it returns a
				// currency name, and the popup shows the price that was paid out.
				string heroType = HeroGet(_key);
				
				if(heroType == "Hero")
				{
					string heroClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Class");
					mGetPopup.ShowGetPopup(heroType, heroClass, _key);
				}
				else
				{
					string needDia = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice");
					// In the currency case the popup gets the mail's Desc as its third argument,
					// not the hero key.
					mGetPopup.ShowGetPopup(heroType, needDia, mSelectMail["Desc"]);
				}
				
				
				return true;
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
				return false;
			}
		}
		else
		{
			if(index != -1)
			{
				string heroType = HeroGet(_key);
				
				if(heroType == "Hero")
				{
					string heroClass = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "Class");
					mGetPopup.ShowGetPopup(heroType, heroClass, _key);
				}
				else
				{
					string needDia = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice");
					mGetPopup.ShowGetPopup(heroType, needDia, mSelectMail["Desc"]);
				}
				
				
				return true;
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"))	;
				return false;
			}
		}
	}
	
	/// <summary>
	/// Applies one hero grant and returns what was given: "Hero" for a new hero or an extra copy,
	/// or a currency name when the hero already has every copy it needs.
	/// </summary>
	private string HeroGet(string _key)
	{
		string heroCountType = string.Empty;
		
		bool houseState = false;
		bool popupState = false;
		
		// Remembers which list holds the hero, so that the copy count is read from and written to
		// that same list.
		int index = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
		
		if(index == -1)
		{
			index = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
			if(index != -1)
			{
				houseState = true;
			}
			else
			{
				index = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
				if(index != -1)
				{
					popupState = true;
				}
			}
		}
		
		Dictionary<string, string> tempXmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);
		
		// A hero not owned anywhere is built from its XML data at level 1, ready for battle, with
		// zero copies and upgrades.
		if(index == -1)
		{
			
			heroCountType = "Hero";
			
			
			Dictionary<string, string> tempDic = new Dictionary<string, string>();
			tempDic.Add("Key", _key);
			tempDic.Add("Level", "1");
			tempDic.Add("BattleState", "Ready");
			tempDic.Add("CurrentDieTimeIng", "0");
			// The die timer and current HP live in the secure store under keys made from the hero
			// key, apart from the roster entry.
			csPlayerSecure.GetInstance().SetString("DieTimeIng_"+_key, "Time_0");
			tempDic.Add("DieServerTime", "0");
			
			
			tempDic.Add("AttackType", tempXmlInfo["AttackType"]);
			tempDic.Add("AttackCount", tempXmlInfo["AttackCount"]);
			// Short and Sturn melee heroes get the Attack trigger, Spear gets Degger, and all
			// three use the base prefab. Gold uses its own prefab. Long and Magic use the arrow
			// prefab with the Arrow or Magic trigger; any other type gets the arrow prefab and no
			// trigger.
			if(tempXmlInfo["AttackType"] == "Short" || tempXmlInfo["AttackType"] == "Sturn" || tempXmlInfo["AttackType"] == "Spear")
			{
				if(tempXmlInfo["AttackType"] == "Short" || tempXmlInfo["AttackType"] == "Sturn")
				{
					tempDic.Add("AttackTriger", "Attack");
				}
				else if(tempXmlInfo["AttackType"] == "Spear")
				{
					tempDic.Add("AttackTriger", "Degger");
				}
				
				tempDic.Add("HeroObjName", "char/Character_Base");
			}
			else
			{
				if(tempXmlInfo["AttackType"] == "Gold")
				{
					tempDic.Add("AttackTriger", "Attack");
					tempDic.Add("HeroObjName", "char/CharacterGold_Base");
				}
				else
				{
					if(tempXmlInfo["AttackType"] == "Long")
					{
						tempDic.Add("AttackTriger", "Arrow");
					}
					else if(tempXmlInfo["AttackType"] == "Magic")
					{
						tempDic.Add("AttackTriger", "Magic");
					}
					tempDic.Add("HeroObjName", "char/CharacterArrow_Base");
				}
			}
			
			// HP starts at the XML MaxHp, stored with the "Hp_" prefix.
			csPlayerSecure.GetInstance().SetString("CurrentHp_"+_key, "Hp_"+tempXmlInfo["MaxHp"]);
			tempDic.Add("DieTimeAddCount", "0");
			tempDic.Add("CurrentDieTime", tempXmlInfo["DieTime"]);
			tempDic.Add("HeroCount", "0");
			tempDic.Add("HeroUpGradeCount", "0");
			tempDic.Add("Class", tempXmlInfo["Class"]);
			
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(tempDic);
			
		}
		else
		{
			// An owned hero reads its copy and upgrade counts from whichever list it was found in.
			int counts = 0;
			int upCount = 0;
			if(houseState)
			{
				counts = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index, "HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index, "HeroUpGradeCount"));
			}
			else if(popupState == true)
			{
				counts = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index, "HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index, "HeroUpGradeCount"));
			}
			else
			{
				counts = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index, "HeroCount"));
				upCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index, "HeroUpGradeCount"));
			}
			
			int gradeMax = int.Parse(tempXmlInfo["GradeMax"]);
			
			// Uses the same formula as in HeroKeySettig for the copies still needed to reach
			// GradeMax.
			int needCount = 0;
			for (int i=upCount; i<gradeMax; i++)
			{
				if(i < 9)
				{
					needCount += (i+1);
				}
				else
				{
					if(tempXmlInfo["BuyPriceType"] == "HONOR")
					{
						needCount += (9 + (i-8)*5);
					}
					else
					{
						needCount += 10;
					}
				}
			}
			
			// While copies are still needed, the grant adds one copy to the list that holds the
			// hero.
			if(needCount > counts)
			{
				heroCountType = "Hero";
				
				counts += 1;
				if(houseState == true)
				{
					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(index, "HeroCount", counts.ToString());
				}
				else if(popupState == true)
				{
					csPlayerInfoManager.GetInstance().SetHousePopupInfo(index, "HeroCount", counts.ToString());	
				}
				else
				{
					csPlayerInfoManager.GetInstance().SetHeroInfo(index, "HeroCount", counts.ToString());
				}
			}
			else
			{
				// A fully upgraded hero is paid out in its buy currency: HONOR, ZEM and GOLD
				// become Honor, Gem and Gold, and any other type passes through unchanged to form
				// the "Current" counter name.
				string type = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPriceType");
				
				heroCountType = type;
				if(heroCountType == "HONOR")
				{
					heroCountType = "Honor";
				}
				else if(heroCountType == "ZEM")
				{
					heroCountType = "Gem";
				}
				else if(heroCountType == "GOLD")
				{
					heroCountType = "Gold";
				}
				else if(heroCountType == "RainBow")
				{
					heroCountType = "RainBow";
				}
				
				string money = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice");
				// Adds the hero's BuyPrice to that counter, then refreshes the currency display.
				csCashItemInfoManager.GetInstance().AddItemCount("Current" + heroCountType, money, false);
				mMainController.RefreshCharge();
			}
		}

		return heroCountType;
	}
	
	
	/// <summary>
	/// Reports whether Unity sees a LAN or mobile data connection; NotReachable and any other value
	/// count as offline.
	/// </summary>
	private bool CheckNetwork()
	{
		switch (Application.internetReachability) 
		{
		        case NetworkReachability.ReachableViaLocalAreaNetwork:
			            return true;
		        case NetworkReachability.ReachableViaCarrierDataNetwork:
			            return true;
		        default:
			            return false;
		}
	}
}
