/*
 * Opens and tracks the game's UI popups. Each Create method instantiates a panel prefab by path,
 * parents it under a UI anchor and resets its scale. It then hands the panel mMainController and
 * stores its controller component in the matching field, and most of these methods also set
 * mMainController.mPopupState. Those fields also record what is open: on Escape, Update treats a
 * non-null field as an open popup and closes the first one it finds in a fixed order. When none of
 * the listed popups is open, Escape toggles an exit confirmation, and its Exit_Yes and Exit_No
 * tags come back through Listener to save and quit or to resume auto-save.
 */
using UnityEngine;
using System.Collections.Generic;

public class csPopupController : csEventReceiver
{
	/// <summary>
	/// Each popup reference stays null until its Create method runs. Unity's overloaded == also
	/// reports a destroyed component as null, so the guards here and the checks in Update treat a
	/// closed popup as null.
	/// </summary>
	public csMainGameController mMainController;			// 메인 컨트롤러
	public csSlotBuyPopup mSlotBuyPopup;					// 슬롯 구매표시 팝업
	public csItemDevelopController mDevelopController;		// 아이템 개발 팝업
	public csVillageController mVillageController;			// 아지트 일하기 팝업
	public csBlackDoveCreatePopup mBlackDovePopupController;// 검은비둘기 팝업
	public csOptionPopupSetting mOptionPopupController;		// 설정팝업
	public csQuestScrollController mQuestScrollPopup;		// 스크롤 퀘스트
	public csRespawnPopup mRespawnPopup;					// 부활 팝업
	public csHeroBuyController mHeroBuyController;			// 히어로 구매
	public csItemInfoController mItemInfoController;		// 아이템 정보 팝업
	public csTowerPopupController mTowerPopupController;	// 탑 팝업
	public csGoldMineEnterController mGoldMineEnterController;// 광산 진입
	public csBoxInfoController mBoxInfoController;			// 상자 정보 팝업
	public csHeroEventPopupController mEventPopupController;// 스틸 문명 이벤트
	public csDealController mDealController;				// 매물 팝업
	public csIncentiveController mIncentiveController;		// 히어로 보상형 광고
	public csShopController mShopController;					// 발굴
	public csHeroInfoBookController mInfoBookController;	// 영웅 정보 팝업
	public csAllDiePopupController mAllDiePopup;			// 모두 사망 팝업
	public csQuestPopupController mQuestPopupController;	// 퀘스트 팝업
	public csEnhanceController mEnhanceController;          // 강화 팝업
	public csHouseItemListController mHouseItemController;  // 히어로의 방 아이템 관리 팝업
	/// <summary>
	/// Holds the blocking panel made by DontClosePoopupCreate. Nothing in this class destroys it,
	/// and Escape handling in Update does not look at it.
	/// </summary>
	private GameObject mDontCloseObj;						// 닫지 못하게 막는 은폐용 오브젝트
	public GameObject mQuestNewObj;							// 퀘스트 신규 아이템 표식
	public csUnityAddGetItemPopup mAddGetGoldPopup;			// 골드 증가 팝팝
	public csMailPopupController mMailController;			// 메일 팝업
	public csAutoPopupController mAutoPopupControlelr;		// 자동 전투 팝업
	public csBlackMarketController mBlackMarketController;	// 암시장 팝업
	public csBlackMarketController mDungeonEnterController;	// 2층 드물 전용 입장 팝업
	public csHeroHousePopupController mHousePopupController;// 잠겨있는 저택
	public csAddBoxPopupController mAddBoxPopupController;	// 상자 조각 증가 팝업
	public csItemBreakController mItemBreakController;		// 아이템 분해 팝업
	public csRankPopupController mRankPopupController;		// 랭킹 팝업
	public csMacroPopup mMacroPopupController;				// 매크로 팝업
	/// <summary>
	/// Parent for most popups. BoxInfo, QuestScroll and Deal use mMainController.mAnchor_Center
	/// instead, and the shop uses mUiCameraTransform.
	/// </summary>
	public Transform mAnchor_Center;
	public Transform mUiCameraTransform;
	/// <summary>
	/// Non-null only while the exit confirmation made by ExitPopup exists; ExitPopup checks it to
	/// decide whether to open or destroy the dialog.
	/// </summary>
	private GameObject mExitPopup;
	
	/// <summary>
	/// Receives the result tags that ExitPopup registered on the confirmation panel; any other tag
	/// does nothing.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "Exit_Yes")
		{
			// Exit_Yes writes the Box and AddBox item data, then the full save, before it
			// schedules the quit.
			csGameInfoController.GetInstance().SaveItemData("Box", true, false);
			csGameInfoController.GetInstance().SaveItemData("AddBox", true, false);
			csDataReadWriteManager.GetInstance().SaveData(false);
			// Invoke finds AppQuit by name, so renaming that method breaks the quit. The call
			// returns at once, and the quit happens 0.7 s after the save calls above.
			Invoke ("AppQuit", 0.7f);
		}
		else if(_tag == "Exit_No")
		{
			// ExitPopup stopped auto-save when the confirmation opened, so declining restarts it
			// here.
			csDataReadWriteManager.GetInstance().ActionAutoSave();
		}
	}

	private void AppQuit()
	{
		// Application.Quit has no effect in the Unity editor.
		Application.Quit ();
	}
	
	void Update()
	{
		// Unity also maps the Android back button to KeyCode.Escape; each press closes at most one
		// popup.
		if(Input.GetKeyDown(KeyCode.Escape ))
		{
			// The key is read under this exact spelling. Escape is acted on only when the value is
			// "Y"; any other value makes the key press do nothing.
			string _state = csPlayerSecure.GetInstance().GetString("TutorialSate");			
			if(_state == "Y")
			{
				// Branch order is the close priority, and only the first non-null popup is closed
				// per press. For example, with both the shop and the option popup open, Escape
				// closes the shop and a second press closes the options. The slot-buy popup is
				// checked first, and ExitPopup also registers the exit dialog there.
				if(mSlotBuyPopup != null)
				{
					mSlotBuyPopup.mNoButton.ButtonAction();
				}
				else if(mShopController != null)
				{
					mShopController.ButtonActionExit();
				}
				else if(mInfoBookController != null)
				{
					mInfoBookController.ButtonActionClose();
				}
				else if(mHeroBuyController != null)
				{
					mHeroBuyController.ButtonActionClose();
				}
				else if(mItemBreakController != null)
				{
					mItemBreakController.ButtonActionClose();
				}
				else if(mItemInfoController != null)
				{
					// When an enhance popup is open together with item info, Escape closes the
					// enhance popup and leaves item info for the next press.
					if(mEnhanceController == null) mItemInfoController.ButtonActionExit();
					else mEnhanceController.ButtonActionClose();
				}
				else if(mRankPopupController != null)
				{
					mRankPopupController.ButtonActionClose();
				}
				else if(mTowerPopupController != null)
				{
					mTowerPopupController.ButtonActionClose();
				}
				else if(mGoldMineEnterController != null)
				{
					mGoldMineEnterController.ButtonActionClose();
				}
				else if(mBoxInfoController != null)
				{
					mBoxInfoController.ButtonActionClose();
				}
				else if(mEventPopupController != null)
				{
					mEventPopupController.ButtonActionClose();
				}
				else if(mAllDiePopup != null)
				{
					mAllDiePopup.ButtonActionClose();
				}
				else if(mQuestPopupController != null)
				{
					mQuestPopupController.ButtonActionClose();
				}
				else if(mVillageController != null)
				{
					mVillageController.ButtonActionClose();
				}
				else if(mDevelopController != null)
				{
					mDevelopController.ButtonActionClose();
				}
				else if(mQuestScrollPopup != null)
				{
					mQuestScrollPopup.ButtonActionNo();
				}
				else if(mBlackDovePopupController != null)
				{
					mBlackDovePopupController.ButtonActionClose();
				}
				else if(mOptionPopupController != null)
				{
					mOptionPopupController.ButtonActionClose();
				}
				else if(mHouseItemController != null)
				{
					mHouseItemController.ButtonActionClose();
				}
				else if(mAddGetGoldPopup != null)
				{
					mAddGetGoldPopup.ButtonActionNo();
				}
				else if(mMailController != null)
				{
					mMailController.ButtonActilClose();
				}
				else if(mBlackMarketController != null)
				{
					mBlackMarketController.ButtonActionClose();
				}
				else if(mDungeonEnterController != null)
				{
					mDungeonEnterController.ButtonActionPopupClose();
				}
				else if(mHousePopupController != null)
				{
					mHousePopupController.ButtonActionClose();
				}
				else if(mAddBoxPopupController != null)
				{
					mAddBoxPopupController.ButtonActionClose(false);
				}
				else
				{
					// Reached only when none of the fields above is set. The auto, macro, deal,
					// respawn and incentive fields are not checked, so those popups do not stop
					// the exit dialog.
					ExitPopup ();
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles the exit confirmation: a call with no dialog creates it, and a call while it exists
	/// destroys it.
	/// </summary>
	private void ExitPopup()
	{
		if(mExitPopup == null)
		{
			// 이곳에서 자동 저장 관련 모두 정지 해야 한다
			csDataReadWriteManager.GetInstance().StopAutoSave();
			// Reuses the slot-extension panel prefab as a yes/no dialog whose answers reach
			// Listener as Exit_Yes or Exit_No.
			mExitPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
			mExitPopup.transform.parent = mAnchor_Center;
			// Assigning transform.parent keeps the world pose, so scale and local position are
			// reset afterwards to seat the panel on the anchor.
			mExitPopup.transform.localScale = new Vector3(1,1,1);
			mExitPopup.transform.localPosition = Vector3.zero;
			mExitPopup.GetComponent<csSlotBuyPopup>().SettingListener (this, LO.UILabelString("Text_1_416"), "Exit_Yes", "Exit_No",false);
			// If mMainController.mPopupController is this controller, the next Escape hits
			// Update's first branch and presses the dialog's No button instead of reaching
			// ExitPopup again.
			mMainController.mPopupController.mSlotBuyPopup = mExitPopup.GetComponent<csSlotBuyPopup>();
		}
		else
		{
			// Unity destroys the object at the end of the frame. The field is cleared at once so
			// the next call builds a new dialog.
			Destroy (mExitPopup);
			mExitPopup = null;
		}
	}
	
	// 매크로팝업
	public void MacroPopupCreate()
	{
		// The guard makes repeat calls do nothing while the macro panel exists. Unlike most
		// popups, this one does not set mPopupState.
		if(mMacroPopupController == null)
		{
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/MacroPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			// Sets the world position to the origin, unlike ExitPopup, which zeroes localPosition
			// relative to the anchor.
			_prefab.transform.position = Vector3.zero;
			mMacroPopupController = _prefab.GetComponent <csMacroPopup>();
			mMacroPopupController.mMainController = mMainController;
		}
	}
	
	// 닫지 못하게 막는 팝업
	public void DontClosePoopupCreate()
	{
		// Only one blocker is kept, and it is stored as a GameObject rather than as a component.
		if(mDontCloseObj == null)
		{
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DontClosePanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mDontCloseObj = _prefab;
		}
	}
	
	// 모두 사망시 호출
	public void AllDiePopupCreate()
	{
		if(mAllDiePopup == null)
		{
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/AllDieHeroPopupPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mAllDiePopup = _prefab.GetComponent<csAllDiePopupController> ();
			mAllDiePopup.mMainController = this.mMainController;
			// mPopupState is set only inside the guard, so a repeat call while the panel exists
			// changes nothing.
			mMainController.mPopupState = true;
		}
	}
	
	// 검은 비둘기가 보낸 아이템
	public void BlackDovePopupCreate()
	{
		if(mBlackDovePopupController == null)
		{
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DovePopupPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			_prefab.GetComponent<csBlackDoveCreatePopup>().mMainController = mMainController;
			
			mBlackDovePopupController = _prefab.GetComponent<csBlackDoveCreatePopup>();
			mMainController.mPopupState = true;
		}
	}
	
	// 골드 상자 강화
	public void GoldBoxUpgradePopupCreate()
	{
		// Builds a new panel on every call with no guard and keeps no reference. Update therefore
		// never closes it, and mPopupState is left unchanged; ShowGoldPlusPopup receives the main
		// controller directly.
		GameObject goldBoxPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldPlusPanel");
		goldBoxPopup.transform.parent = mAnchor_Center;
		goldBoxPopup.transform.localScale = new Vector3(1,1,1);
		goldBoxPopup.transform.position = Vector3.zero;
		goldBoxPopup.GetComponent<csGoldPlusPopup>().ShowGoldPlusPopup(mMainController);
	}
	// 스틸 문명 이벤트
	public void EventPopupCreate()
	{
		// Has no null check, so each call stores "N" under IntroSceneState, builds another event
		// panel and overwrites mEventPopupController.
		mMainController.mPopupState = true;
		csPlayerSecure.GetInstance().SetString("IntroSceneState", "N");
		GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel");
		_prefab.transform.parent = mAnchor_Center;
		_prefab.transform.localPosition = Vector3.zero;
		_prefab.transform.localScale = new Vector3(1,1,1);
		mEventPopupController = _prefab.GetComponent<csHeroEventPopupController>();
		mEventPopupController.mMainController = mMainController;
	}
	
	// 게임 옵션 팝업
	public void OptionPopupCreate()
	{
		if(mOptionPopupController == null)
		{
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/OptionPopupPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mOptionPopupController = _prefab.GetComponent<csOptionPopupSetting>();
			mOptionPopupController.mMainController = mMainController;
			mMainController.mPopupState = true;
		}
	}
	
	// 퀘스트 목록 - 도감
	public void QuestPopupCreate()
	{
		if(mQuestPopupController == null)
		{			
			mMainController.mPopupState = true;
			// Hides the new-quest marker whenever a new quest book is opened.
			if(mQuestNewObj.activeSelf) mQuestNewObj.SetActive(false);
			
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/QuestBookPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mQuestPopupController = _prefab.GetComponent<csQuestPopupController>();
			mQuestPopupController.mMainController = mMainController;
			mQuestPopupController.ShowQuestPopup();
		}
	}
	
	// 히어로 정보 도감
	public void HeroInfoBookPopupCreate(int _index)
	{
		// Both hero book methods share mInfoBookController, so while either book is open a call to
		// either method does nothing. No position is set, so the panel keeps the world position it
		// had after reparenting.
		if(mInfoBookController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroBookPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			mInfoBookController= _prefab.GetComponent<csHeroInfoBookController>();
			mInfoBookController.mMainController = mMainController;
			mInfoBookController.ShowHeroBookInfo (_index);

		}
	}

	/// <summary>
	/// Same panel as HeroInfoBookPopupCreate, but filled by ShowMaxHeroBookInfo with the _key and
	/// _ago strings passed through unchanged.
	/// </summary>
	public void HeroMaxInfoBookPopupCreate(string _key, string _ago)
	{
		if(mInfoBookController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroBookPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			mInfoBookController= _prefab.GetComponent<csHeroInfoBookController>();
			mInfoBookController.mMainController = mMainController;
			mInfoBookController.ShowMaxHeroBookInfo (_key,_ago);
			
		}
	}
	
	// 히어로 구매
	public void HeroBuyPopupCreate()
	{
		if(mHeroBuyController == null)
		{
			// With an enemy controller present, recruiting is refused while mIsDavilStage is true.
			// Without one, the else branch below opens the panel unconditionally.
			if(mMainController.mEnemyCreateController != null)
			{
				if(!mMainController.mEnemyCreateController.mIsDavilStage)
				{
					GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroRecruitPanel");
					_prefab.transform.parent = mAnchor_Center;
					_prefab.transform.localScale = new Vector3(1,1,1);
					mHeroBuyController = _prefab.GetComponent<csHeroBuyController>();
					mHeroBuyController.mMainController = mMainController;
					mHeroBuyController.ShowHeroBuy();
					mMainController.mPopupState = true;
					
					// The tutorial listener receives the new controller and the "HeroBuyPopup" tag
					// whenever TutorialSate holds anything other than "Y".
					string _state = csPlayerSecure.GetInstance().GetString("TutorialSate");
					if(_state != "Y")
					{
						mMainController.mTutorialListener.mHeroBuyController = mHeroBuyController;				
						mMainController.mTutorialListener.Listener("HeroBuyPopup");
					}
				}
				else
				{
					// Builds the refusal text by replacing [VALUE] with one of two strings chosen
					// by mIsHeaven and shows it with ShowSysMessage; no panel is created.
					string message = LO.UILabelString("Text_1_394");
					if(mMainController.mEnemyCreateController.mIsHeaven)
					{
						message = message.Replace("[VALUE]", LO.UILabelString("Text_1_373"));
					}
					else
					{
						message = message.Replace("[VALUE]", LO.UILabelString("Text_1_362"));
					}
					mMainController.ShowSysMessage(message);
				}
			}
			else
			{
				// Same steps as the branch above, for the case with no enemy controller.
				GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroRecruitPanel");
				_prefab.transform.parent = mAnchor_Center;
				_prefab.transform.localScale = new Vector3(1,1,1);
				mHeroBuyController = _prefab.GetComponent<csHeroBuyController>();
				mHeroBuyController.mMainController = mMainController;
				mHeroBuyController.ShowHeroBuy();
				mMainController.mPopupState = true;
				
				string _state = csPlayerSecure.GetInstance().GetString("TutorialSate");
				if(_state != "Y")
				{
					mMainController.mTutorialListener.mHeroBuyController = mHeroBuyController;				
					mMainController.mTutorialListener.Listener("HeroBuyPopup");
				}
			}
		}
	}
	
	// 상자 정보 팝업
	public csBoxInfoController BoxInfoPopupCreate()
	{
		// Has no guard, so every call builds another chest panel and overwrites
		// mBoxInfoController. The controller is returned so the caller can fill it.
		mMainController.mPopupState = true;		
		GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestInfoPanel");
		_prefab.transform.parent = mMainController.mAnchor_Center;
		_prefab.transform.localScale = new Vector3(1,1,1);
		csBoxInfoController _controller = _prefab.GetComponent<csBoxInfoController> ();
		mBoxInfoController = _controller;
		_controller.mMainController = mMainController;
		return _controller;
	}
	
	// 퀘스트 스크롤
	public void QuestScrollPopupCreate()
	{
		// Has no guard: each call builds a new scroll panel, replaces mQuestScrollPopup and sets
		// mPopupState.
		GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/QuestScrollPanel");
		_prefab.transform.parent = mMainController.mAnchor_Center;
		_prefab.transform.localScale = new Vector3(1,1,1);
		_prefab.transform.position = Vector3.zero;
		mQuestScrollPopup = _prefab.GetComponent<csQuestScrollController>();			
		mQuestScrollPopup.mMainController = mMainController;
		mQuestScrollPopup.ShowQuestScroll();
		mMainController.mPopupState = true;
	}

	/// <summary>
	/// Has no guard and no Escape branch in Update. Each call builds a deal panel and replaces
	/// mDealController.
	/// </summary>
	public void DealPopupCreate()
	{
		mMainController.mPopupState = true;
		GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NewDealPanel");
		_prefab.transform.parent = mMainController.mAnchor_Center;
		_prefab.transform.localScale = new Vector3(1,1,1);
		csDealController _controller = _prefab.GetComponent<csDealController>();
		_controller.mMainController = mMainController;
		mDealController = _controller;

	}
	
	public void ShopPopupCreate()
	{
		if(mShopController == null)
		{
			// The button sound plays only when a new shop is actually created.
			csBGMManager.PlayEffect ("Sound_0_01_button1");
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NewShopPanel");
			_prefab.transform.parent = mUiCameraTransform;
			_prefab.transform.localScale = new Vector3(1, 1, 1);
			_prefab.transform.position = Vector3.zero;
			mShopController = _prefab.GetComponent<csShopController>();
			mShopController.mMainController = mMainController;
			mShopController.ShowShop ("Shop");
			mMainController.mPopupState = true;
		}
	}
	
	// 아이템 개발
	public void ItemDevelopPopupCreate()
	{
		if(mDevelopController == null)
		{
			// The prefab path must match the asset name exactly as spelled here.
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItmeDevelopPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mDevelopController = _prefab.GetComponent<csItemDevelopController>();
			mDevelopController.mMainController = mMainController;
			mMainController.mPopupState = true;
		}
	}
	
	// 아지트 팝업
	public void ArbeitPopupCreate()
	{
		if(mVillageController == null)
		{
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/VillagePanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mVillageController = _prefab.GetComponent<csVillageController>();
			mVillageController.mMainController = mMainController;
			mMainController.mPopupState = true;
		}
	}
	
	// 히어로의 방 아이템 관리
	public void HouseItemPopupCreate()
	{
		if(mHouseItemController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SafePanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mHouseItemController = _prefab.GetComponent<csHouseItemListController>();
			mHouseItemController.mMainController = mMainController;
		}
	}
	
	// 메일 박스
	public void CreateMailBox()
	{
		if(mMailController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Message_Panel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mMailController = _prefab.GetComponent<csMailPopupController>();
			mMailController.mMainController = mMainController;
		}
	}
	
	public void CreateAutoPopup()
	{
		// The auto popup is stored, but Update has no branch for it, so Escape passes over it.
		if(mAutoPopupControlelr == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/AutoPopup_Panel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mAutoPopupControlelr = _prefab.GetComponent<csAutoPopupController>();
			mAutoPopupControlelr.mMainController = mMainController;
		}
	}
	
	public void CreateBlackMarket()
	{
		if(mBlackMarketController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BlackMarketPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mBlackMarketController = _prefab.GetComponent<csBlackMarketController>();
			mBlackMarketController.mMainController = mMainController;
			// Only this panel gets a ShowMarket call. The dungeon entry panel below uses the same
			// component type without it.
			mBlackMarketController.ShowMarket();
		}
	}
	
	public void CreateDungeonEnterPopup()
	{
		if(mDungeonEnterController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/DnSEnterPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			// Fetched as csBlackMarketController from the dungeon entry prefab, and Update closes
			// it through ButtonActionPopupClose.
			mDungeonEnterController = _prefab.GetComponent<csBlackMarketController>();
			mDungeonEnterController.mMainController = mMainController;
		}
	}
	
	public void CreateHousePopup()
	{
		if(mHousePopupController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHousePanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mHousePopupController = _prefab.GetComponent<csHeroHousePopupController>();
			mHousePopupController.mMainController = mMainController;
		}
	}
	
	// 상자 조각 획득 추가
	public void CreateAddBoxPopup()
	{
		if(mAddBoxPopupController == null)
		{
			mMainController.mPopupState = true;
			GameObject _prefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/AddBoxSlotPanel");
			_prefab.transform.parent = mAnchor_Center;
			_prefab.transform.localScale = new Vector3(1,1,1);
			_prefab.transform.position = Vector3.zero;
			mAddBoxPopupController = _prefab.GetComponent<csAddBoxPopupController>();
			mAddBoxPopupController.mMainController = mMainController;
			// The item button controller is handed over before RefreshList is called.
			mAddBoxPopupController.mItemController = mMainController.mItemButtonController;
			mAddBoxPopupController.RefreshList();
		}
	}
}
