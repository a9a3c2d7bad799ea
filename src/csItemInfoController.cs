/*
 * Runs an item detail window: ShowItemInfo joins one player item entry, taken from the "Item" or
 * the "HouseItem" list by the popup flag, with that item's XML definition and fills the labels.
 * The button handlers then act on the same mIndex and list through csGameInfoController and
 * csCashItemInfoManager. After that they refresh the item list, hero items and, when set, the
 * house list. ShowItemInfo must run before any handler, since it sets mIndex, mIsHouseInventory
 * and the gem price label that the gem level-up reads back. The sell confirmation returns through
 * Listener from a shared popup prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemInfoController : csEventReceiver {
	public csMainGameController					mMainController;
	public csItemButtonController 				mItemController;
	public csHouseItemListController 			mHouseItemController;
	public GameObject 							mInfoObj;
	public GameObject							mStatusObj;
	public csItemStatusOpen						mStatusController;

	public GameObject							mGemLevelUpButton;
	public GameObject							mStatusButton;


	public UILabel								mItemNameLabel;
	public UILabel								mCurrentLevel;
	public UILabel								mMaxLevel;
	public UILabel								mItemGetInfo;
	public UILabel								mItemInfoLabel;
	public UILabel								mItemSellPrice;
	public UILabel								mItemLevelUpPrice;
	public UILabel								mItemGemLevelUpPrice;
	public UILabel								mItemClassLabel;
	public UISprite								mItemClassBg;
	public UISprite								mItemSprite;
	public UISprite								mItemLock;

	public GameObject							mItemLockCover;
	public GameObject							mBreakLockCover;
	public UILabel								mToInventoryLabel;
	
	/// <summary>
	/// Holds the sell confirmation popup made by ButtonActionSell; while it exists,
	/// ButtonActionExit closes it instead of the window.
	/// </summary>
	private	GameObject 							mSellPopupObj;
	/// <summary>
	/// Position of the shown entry in whichever list mIsHouseInventory selects; every handler reads
	/// it again rather than caching the entry.
	/// </summary>
	public 	int									mIndex;
	/// <summary>
	/// True when the window shows a "HouseItem" entry, false for an "Item" entry; set only by
	/// ShowItemInfo.
	/// </summary>
	private bool 								mIsHouseInventory;

	void OnEnable () {

	}

	/// <summary>
	/// Closes one layer at a time: first the sell popup, then the status view, and only then the
	/// whole window.
	/// </summary>
	public void ButtonActionExit() {
		// Unity's overloaded == makes a destroyed popup compare equal to null, so a later call
		// falls through to the next case.
		if(mSellPopupObj != null){
			Destroy(mSellPopupObj);

			// stats have status view mode
		}else if(mStatusObj.activeSelf){
			// The status view's close only works when neither its animation nor its result panel
			// is showing.
			mStatusController.ButtonActionClose();

		}else {

			// 버튼 사운드
			csBGMManager.PlayEffect("Sound_0_01_button1");

			if( !mIsHouseInventory ) {
				// Only the battle item list clears mPopupState; the house path leaves it as it is.
				mMainController.mPopupState = false;
			}

			if( mIsHouseInventory) {
				csGameInfoController.GetInstance().ChangeItemInfo("HouseItem",true);
			} else {
				csGameInfoController.GetInstance().ChangeItemInfo("Item",true);
			}


			// The house list controller is optional, so every refresh of it is null-guarded.
			if(mHouseItemController != null){
				mHouseItemController.RefreshHouseItem();
			}

			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Adds an NGUI colour tag in front of the five known grades C, B, A, S and SS; any other grade
	/// comes back unchanged.
	/// </summary>
	string ConverterClass( string _class ) {

		if( _class == "C" ) {
			_class = "[E8CA97FF]" + "C";
		} else if( _class == "B" ) {
			_class = "[21BFFAFF]" + "B"; 
		} else if( _class == "A" ) {
			_class = "[FA4826FF]" + "A"; 
		} else if( _class == "S" ) {
			_class = "[FDB349FF]" + "S"; 
		} else if( _class == "SS" ) {
			_class = "[FE27E8FF]" + "SS"; 
		}

		return _class;

	}

	/// <summary>
	/// Fills every label for entry _index of "HouseItem" (_popup true) or "Item" (_popup false); it
	/// is called again after each level-up to redraw.
	/// </summary>
	public void ShowItemInfo(int _index, bool _popup = false){


		// Hands the main controller to the status view so that its close can reset mPopupState.
		mStatusController.mMainController = mMainController;

		mIsHouseInventory = _popup;
		
		// text change
		if( mIsHouseInventory ) {
			mToInventoryLabel.text = LO.UILabelString("Text_1_350");
		} else {
			mToInventoryLabel.text = LO.UILabelString("Text_1_351");
		}

		mIndex = _index;

		// 아이템 데이터 가져오기
		Dictionary<string,string> itemInfo = new Dictionary<string,string>();

		if(mIsHouseInventory){
			itemInfo = csGameInfoController.GetInstance().GetItemInfo("HouseItem", mIndex);
		}else {
			itemInfo = csGameInfoController.GetInstance().GetItemInfo("Item", mIndex);
		}

		// Both lists look up their definitions in the "Item" XML table, joined by the entry's
		// "Key".
		Dictionary<string,string> xmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item",itemInfo["Key"]);

		mItemSprite.spriteName = xmlInfo["Icon"];

		string _class = xmlInfo["Class"];
		mItemClassLabel.text = ConverterClass(_class);
		// The grade also picks the background sprite, for example grade "S" gives "Item_Bg_S".
		mItemClassBg.spriteName = "Item_Bg_" + _class;

		string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		// An empty stored language falls back to "kr"; the language picks the Name_, Dec_ and
		// GetMapName_ columns.
		if(language == string.Empty) language = "kr";


		mItemNameLabel.text = xmlInfo["Name_" + language];
		int currentLevel = int.Parse(itemInfo["Level"]);
		mCurrentLevel.text = itemInfo["Level"];
		mMaxLevel.text = "/ " + xmlInfo["MaxLevel"];

		mItemSellPrice.text = "+ " + xmlInfo["Price"];

		int maxLevel = int.Parse(xmlInfo["MaxLevel"]);

		// At max level the gem level-up button is hidden and the status button is shown; below max
		// level neither button is changed here.
		if( currentLevel == maxLevel ) {
			mGemLevelUpButton.SetActive(false);
			mStatusButton.SetActive(true);
		}

		string decString = "[4A4137FF]" + xmlInfo["Dec_" + language];

		float xmlValue = float.Parse(xmlInfo["Value"]);
		float xmlValueAdd = float.Parse(xmlInfo["ValueAdd"]);

		// The effect grows linearly per level: Value 5, ValueAdd 1.5 and level 3 give 5 + 1.5×2 =
		// 8.
		xmlValue = xmlValue + (xmlValueAdd*(currentLevel-1));


		

		// Swaps the "[Value]" placeholder in the description for the computed value, wrapped in
		// its own colour tag.
		decString = decString.Replace("[Value]","[D23303FF]" + xmlValue.ToString() + "[-]");

		// Only enchanted entries carry StatusType; the known types are turned into localized names
		// and unknown ones are shown raw.
		if(itemInfo.ContainsKey("StatusType")){

			string statusType = itemInfo["StatusType"];

			if( statusType == "Atk" ) {
				statusType = LO.UILabelString("Text_1_402");
			} else if( statusType == "Cri" ) {
				statusType = LO.UILabelString("Text_1_403");
			} else if( statusType == "Hp" ) {
				statusType = LO.UILabelString("Text_1_404");
			} else if( statusType == "AtkSpeed" ) {
				statusType = LO.UILabelString("Text_1_405");
			} else if( statusType == "SkillPer" ) {
				statusType = LO.UILabelString("Text_1_406");
			}

			decString = decString + "\n[A407E2FF] ( " + statusType + " + " + itemInfo["StatusValue"] + "% )";
		}

		mItemInfoLabel.text = decString;


		// Gold cost rises by PriceAdd per level above 1: UpgradePrice 100, PriceAdd 20 and level 3
		// give 100 + 20×2 = 140.
		int upgradePrice = int.Parse(xmlInfo["UpgradePrice"]);
		int priceAdd = int.Parse(xmlInfo["PriceAdd"]);
		priceAdd = priceAdd * (currentLevel-1);

		upgradePrice += priceAdd;

		mItemLevelUpPrice.text = upgradePrice.ToString();

		// The gem cost depends only on grade; ButtonActionGemLevelUp parses this label text as the
		// price.
		if( _class == "B" ) {
			mItemGemLevelUpPrice.text = "2";
		} else if( _class == "A" ) {
			mItemGemLevelUpPrice.text = "4";
		} else if( _class == "S" ) {
			mItemGemLevelUpPrice.text = "10";
		} else if( _class == "SS" ) {
			mItemGemLevelUpPrice.text = "15";
		}


		// 획득 방법
		mItemGetInfo.text = xmlInfo["GetMapName_" + language];




		bool lockState = false;

		// An entry counts as locked only when ItemLockState is exactly "Lock"; a missing key or
		// any other value means unlocked.
		if(itemInfo.ContainsKey("ItemLockState")){

			string keyValue = itemInfo["ItemLockState"];

			if( keyValue == "Lock" ){
				lockState = true;
			}
		}

		if( !lockState ) {
			mItemLock.spriteName = "Ui_Button_Unlock";

			// Both covers follow the lock state, so a locked item shows blocking covers.
			mItemLockCover.SetActive(false);


			mBreakLockCover.SetActive(false);
		
		} else {
			mItemLock.spriteName = "Ui_Icon_lock";

			mItemLockCover.SetActive(true);


			mBreakLockCover.SetActive(true);
		}
	}

	/// <summary>
	/// One button moves the item to the other list: house items go to battle, battle items go to
	/// the house.
	/// </summary>
	public void ButtonActionToHouse() {
		if( mIsHouseInventory ) {
			ToBattle();
		} else {
			ToHouse();

		}
	}

	void ToHouse() {

		// House capacity is 7 slots per purchased HouseItemInventoryCount unit, for example 2
		// units give 14 slots.
		int houseItemInventoryCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount"));
		houseItemInventoryCount = houseItemInventoryCount * 7;

		int _myHouseIndex = int.Parse(csGameInfoController.GetInstance().GetItemCount("HouseItem"));

		// The move is allowed only while the house list holds fewer entries than its capacity.
		if( houseItemInventoryCount > _myHouseIndex ) {

			// The entry is copied into "HouseItem" first and then removed from "Item" with
			// SellItem, so mIndex still points at it when it is read.
			Dictionary<string,string> itemInfo = csGameInfoController.GetInstance().GetItemInfo("Item", mIndex);

			csGameInfoController.GetInstance().AddItemInfo("HouseItem", itemInfo, false);


			Dictionary<string,string> itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item",mIndex);
			csGameInfoController.GetInstance().SellItem("Item", itemSettingInfo);
			
			csGameInfoController.GetInstance().ChangeItemInfo("HouseItem", false);
			
			mItemController.RefreshList();
			mMainController.HeroItemRefresh();

			if(mHouseItemController != null){
				mHouseItemController.RefreshHouseItem();
			}

			// Closes the window through ButtonActionExit, so the usual exit refresh and
			// mPopupState rules apply.
			ButtonActionExit();
		} else {
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_352"));
		}

		
	}

	void ToBattle() {

		string slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		// The slot count is stored with a "Count_" prefix, for example "Count_6" parses to 6.
		slotCount = slotCount.Replace("Count_", string.Empty);
		int	maxButtonCount = int.Parse(slotCount);

		int box = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
		int item = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

		// Boxes and items share the battle slots, so both counts are added together against the
		// slot limit.
		if( maxButtonCount > (box + item) ) {
		
			Dictionary<string,string> itemInfo = csGameInfoController.GetInstance().GetItemInfo("HouseItem", mIndex);
			
			// Same copy-then-remove order as ToHouse, but in the opposite direction.
			csGameInfoController.GetInstance().AddItemInfo("Item", itemInfo, false);
			Dictionary<string,string> itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem",mIndex);
			csGameInfoController.GetInstance().SellItem("HouseItem", itemSettingInfo);
			
			csGameInfoController.GetInstance().ChangeItemInfo("Item", false);
			
			mItemController.RefreshList();
			mMainController.HeroItemRefresh();
			
			if(mHouseItemController != null){
				mHouseItemController.RefreshHouseItem();
			}
			
			ButtonActionExit();
		} else {
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
		}


	}

	public void ButtonActionSell() {
		csBGMManager.PlayEffect("Sound_0_01_button1");

		// Reuses the slot-extend popup prefab as a yes/no dialog; its answer tags come back to
		// Listener on this object.
		mSellPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
		mSellPopupObj.transform.parent = mMainController.mAnchor_Center;
		mSellPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
		mSellPopupObj.transform.localPosition = Vector3.zero;
		mSellPopupObj.GetComponent<csSlotBuyPopup>().SettingListener(this,LO.UILabelString("Text_1_353"),"ItemSellYes","ItemSellNo");

		// Registering the popup with the main popup controller lets it be reached from outside
		// this window.
		mMainController.mPopupController.mSlotBuyPopup = mSellPopupObj.GetComponent<csSlotBuyPopup>();
	}
	
	/// <summary>
	/// Only the "ItemSellYes" tag is handled; "ItemSellNo" and other tags do nothing here.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)	{
		if(_tag == "ItemSellYes") {
			if(mSellPopupObj != null){
				Destroy(mSellPopupObj);
			}


			Dictionary<string,string> itemSettingInfo = new Dictionary<string,string>();

			if(mIsHouseInventory){
				itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem",mIndex);
			}else {
				itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item",mIndex);
			}

			Dictionary<string,string> xmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item", itemSettingInfo["Key"]);
			// The XML Price is read from the entry before the entry is removed from its list.
			string value = xmlInfo["Price"];
			
			// Selling pays the XML Price into CurrentHonor, the same amount shown on the sell
			// price label.
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", value, false);

			if(mIsHouseInventory){
				csGameInfoController.GetInstance().SellItem("HouseItem", itemSettingInfo);
			}else {
				csGameInfoController.GetInstance().SellItem("Item", itemSettingInfo);
			}

			mItemController.RefreshList();
			mMainController.HeroItemRefresh();
			mMainController.RefreshCharge();

			if( !mIsHouseInventory) {
				mMainController.mPopupState = false;
			}

			if(mHouseItemController != null){
				mHouseItemController.RefreshHouseItem();
			}

			// Destroys the window directly instead of going through ButtonActionExit, so the house
			// path here does not call ChangeItemInfo.
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// A gold-paid enhancement with a falling chance of success; the gold is spent whether the roll
	/// succeeds or fails.
	/// </summary>
	public void ButtonActionLevelUp() {

		// 아이템 데이터 가져오기
		Dictionary<string,string> itemSettingInfo = new Dictionary<string,string>();

		if(mIsHouseInventory){
			itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem",mIndex);
		}else {
			itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item",mIndex);
		}

		Dictionary<string,string> xmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item",itemSettingInfo["Key"]);

		int upgradePrice = int.Parse(xmlInfo["UpgradePrice"]);
		int priceAdd = int.Parse(xmlInfo["PriceAdd"]);
		int currentLevel = int.Parse(itemSettingInfo["Level"]);
		int maxLevel = int.Parse(xmlInfo["MaxLevel"]);

		priceAdd = priceAdd * (currentLevel-1);
		upgradePrice += priceAdd;

		// Gold is checked before level, so an item at max level with too little gold gets the
		// not-enough-gold message.
		int mine = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));


		if( mine >= upgradePrice ) {

			if(currentLevel<maxLevel){				


				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGold",upgradePrice.ToString(),false);
				mMainController.RefreshCharge();

				// The success chance drops 5 points per level and never goes below 2: level 1
				// gives 100, level 10 gives 55, and level 21 gives 0, which is raised to 2.
				int r = 100 - ((currentLevel - 1) * 5);

				if(r<2) r = 2;

				// The integer Random.Range excludes its upper bound, so this rolls 1 to 100 and
				// "number <= r" succeeds r percent of the time.
				int number = Random.Range(1, 101);

				// 강화 성공
				if ( number <= r ) {

					currentLevel ++;
					// The raised level is written back through SetItemInfo on the list the window
					// is showing.
					itemSettingInfo["Level"] = currentLevel.ToString();

					if(mIsHouseInventory){
						csGameInfoController.GetInstance().SetItemInfo("HouseItem", mIndex, itemSettingInfo,false);
					}else {
						csGameInfoController.GetInstance().SetItemInfo("Item", mIndex, itemSettingInfo,false);
					}


					// 아이템 정보 리프래쉬
					ShowItemInfo(mIndex, mIsHouseInventory);
					mItemController.RefreshList();
					mMainController.HeroItemRefresh();


					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel",string.Empty);
					obj.transform.parent = mMainController.mAnchor_Center;
					obj.transform.localScale = new Vector3(1f,1f,1f);
					obj.transform.localPosition = Vector3.zero;
					obj.GetComponent<csEnhanceController>().ShowEnhant(xmlInfo["Icon"], currentLevel.ToString(), true);

					mMainController.mPopupController.mEnhanceController = obj.GetComponent<csEnhanceController>();


				} else { // 강화 실패

					// On failure the level stays the same and the enhance panel is shown with its
					// success flag false.
					GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel",string.Empty);
					obj.transform.parent = mMainController.mAnchor_Center;
					obj.transform.localScale = new Vector3(1f,1f,1f);
					obj.transform.localPosition = Vector3.zero;
					obj.GetComponent<csEnhanceController>().ShowEnhant(xmlInfo["Icon"], currentLevel.ToString(), false);
					
					mMainController.mPopupController.mEnhanceController = obj.GetComponent<csEnhanceController>();

				}


			} else {// 최고 레벨
				csBGMManager.PlayEffect("Sound_0_01_button1");
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
			}

		} else {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"));
		}
	}

	/// <summary>
	/// A gem-paid level-up that always succeeds, at the price ShowItemInfo put in the gem price
	/// label.
	/// </summary>
	public void ButtonActionGemLevelUp() {
		// 아이템 데이터 가져오기
		Dictionary<string,string> itemSettingInfo = new Dictionary<string,string>();

		if(mIsHouseInventory){
			itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem",mIndex);
		}else {
			itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item",mIndex);
		}

		Dictionary<string,string> xmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Item",itemSettingInfo["Key"]);

		int currentLevel = int.Parse(itemSettingInfo["Level"]);
		int maxLevel = int.Parse(xmlInfo["MaxLevel"]);

		int mine = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		// The price comes from the label text, so it follows the grade mapping set in
		// ShowItemInfo.
		int price = int.Parse(mItemGemLevelUpPrice.text);

		if( mine >= price ) {

			// 강화 성공
			if(currentLevel<maxLevel){				
				
				
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem",price.ToString(),false);
				mMainController.RefreshCharge();
				

				// There is no random roll here: every paid call below max level adds exactly one
				// level.
				currentLevel ++;
				itemSettingInfo["Level"] = currentLevel.ToString();
				
				if(mIsHouseInventory){
					csGameInfoController.GetInstance().SetItemInfo("HouseItem", mIndex, itemSettingInfo,false);
				}else {
					csGameInfoController.GetInstance().SetItemInfo("Item", mIndex, itemSettingInfo,false);
				}
				
				
				// 아이템 정보 리프래쉬
				ShowItemInfo(mIndex, mIsHouseInventory);
				mItemController.RefreshList();
				mMainController.HeroItemRefresh();
				
				
				GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnhancePanel",string.Empty);
				obj.transform.parent = mMainController.mAnchor_Center;
				obj.transform.localScale = new Vector3(1f,1f,1f);
				obj.transform.localPosition = Vector3.zero;
				obj.GetComponent<csEnhanceController>().ShowEnhant(xmlInfo["Icon"], currentLevel.ToString(), true);
				
				mMainController.mPopupController.mEnhanceController = obj.GetComponent<csEnhanceController>();
				
				
			} else {// 최고 레벨
				csBGMManager.PlayEffect("Sound_0_01_button1");
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
			}
			
		} else {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
		}
	}

	/// <summary>
	/// Toggles the lock, updates the icon and covers at once, shows a message and saves the
	/// matching list.
	/// </summary>
	public void ButtonActionLock() {
		// 아이템 데이터 가져오기
		Dictionary<string,string> itemSettingInfo = new Dictionary<string,string>();
		
		if(mIsHouseInventory){
			itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("HouseItem",mIndex);
		}else {
			itemSettingInfo = csGameInfoController.GetInstance().GetRealItemInfo("Item",mIndex);
		}

		bool lockState = false;

		if(itemSettingInfo.ContainsKey("ItemLockState")){
			string keyValue = itemSettingInfo["ItemLockState"];

			if( keyValue == "Lock" ){
				lockState = true;
			}
		}


		string slotMessage = string.Empty;

		if( lockState ) { // 락을 푸는상황
			mItemLock.spriteName = "Ui_Button_Unlock";

			mItemLockCover.SetActive(false);
			mBreakLockCover.SetActive(false);

			 // Unlocking writes "UnLock"; anything other than "Lock" is read as unlocked.
			 itemSettingInfo["ItemLockState"] = "UnLock";

			slotMessage = LO.UILabelString("Text_1_392");
		} else {
			mItemLock.spriteName = "Ui_Icon_lock";

			mItemLockCover.SetActive(true);
			mBreakLockCover.SetActive(true);

			itemSettingInfo["ItemLockState"] = "Lock";
			
			slotMessage = LO.UILabelString("Text_1_393");
		}

		mMainController.ShowSysMessage(slotMessage);

		// The flag is changed in the dictionary from GetRealItemInfo and then SaveItemData is
		// called; SetItemInfo is not used on this path.
		if(mIsHouseInventory){
			csGameInfoController.GetInstance().SaveItemData("HouseItem",false,false);
		}else {
			csGameInfoController.GetInstance().SaveItemData("Item",false,false);
		}
	}

	public void ButtonActionBreak() {

		// Breaking needs a network connection; without one only a message is shown and the window
		// stays open.
		if( CheckNetwork() ) {
			GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemCrashPanel",string.Empty);
			obj.transform.parent = mMainController.mAnchor_Center;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			obj.transform.localPosition = Vector3.zero;
			csItemBreakController controller = obj.GetComponent<csItemBreakController>();
			// The break panel receives the same controllers, index and list flag so that it can do
			// its own refreshes.
			controller.mItemController = mItemController;
			controller.mMainController = mMainController;
			controller.mHouseItemController = mHouseItemController;
			controller.ShowItemBreak(mIndex, mIsHouseInventory );
			
			
			mMainController.mPopupController.mItemBreakController = controller;
			
			// This window is destroyed at once, leaving the break panel in charge.
			Destroy(gameObject);
		} else {
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	/// <summary>
	/// Returns true for a LAN (including Wi-Fi) or carrier data connection, and false when the
	/// device is not reachable.
	/// </summary>
	bool CheckNetwork() {

		switch( Application.internetReachability ) {
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		default:
			return false;

		}

	}

	/// <summary>
	/// Swaps this panel for the status view and tells it which list and index to show; the status
	/// view's close swaps them back.
	/// </summary>
	public void ButtonActionStatusOpen() {
		mInfoObj.SetActive(false);
		mStatusObj.SetActive(true);
		string type = "Item";

		if(mIsHouseInventory){
			type = "HouseItem";
		}


		mStatusController.ShowItemSuatus(type, mIndex);
	}
}
