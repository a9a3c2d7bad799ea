/*
 * Drives one hero living in a house. The hero wanders sideways, can be dragged downward to join
 * the battle roster, and can run a timed job (arbeit) that pays a currency. Start either resumes a
 * saved job or asks the arbeit controller to assign one. ArbeitSetting builds the floating UI and
 * starts a one-second RefreshArbeit loop, which saves elapsed time until a reward button appears.
 * ArbeitEnd pays out, caps gold at GoldMaxValue, spends one job count, and then either restarts
 * the job or removes its label.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class csHouseHeroController : MonoBehaviour
{	
	public csHouseController mHouseContoller 		= null ;
	public SpriteRenderer mHeroImage 				= null ;
	public csHeroAnimation mAnimation				= null ;
	
	/// <summary>
	/// Index of the current job; empty means none. Start compares it across all house heroes to
	/// decide whether a saved job is already taken.
	/// </summary>
	public string mArbeitIndex						= string.Empty ;
	public string mClass							= string.Empty ;
	public string mImageIndex						= string.Empty ;
	public string mIconName							= string.Empty ;
	public GameObject mArbeitObjPos					= null ;
	public bool mArbeitState 						= false ;
	public GameObject mArbeitObj					= null ;
	public GameObject mArbeitTimeObj 				= null ;
	public UILabel mArbeitTimeLabel					= null ;
	public Camera mUiCam 							= null ;
	public Camera mMainCam							= null ;
	
	/// <summary>
	/// This hero's slot in the house. It keys every house-hero info read and write, and is also the
	/// position removed from mHouseHeroList when the hero is dragged out.
	/// </summary>
	public int mHouseIndex							= 0 ;
	
	/// <summary>
	/// True from a touch that began on this hero until that touch ends; it gates both the drag
	/// preview and the drop handling.
	/// </summary>
	private bool mClickMe							= false ;
	/// <summary>
	/// Wander target in local space. Only x is ever assigned, so y stays 0.
	/// </summary>
	private Vector3 mMovePos 						= Vector3.zero ;
	private bool mMoveState  						= false ;
	
	private bool mIsPlay							= false ;
	
	/// <summary>
	/// Elapsed seconds and total duration of the current job, cached so RefreshArbeit can count
	/// down without reading stored info each tick.
	/// </summary>
	private int mArbeitIngTime	= 0	;
	private int mArbeitEndTiem  = 0;
	void Start()
	{
		// Frame name prefixes follow the pattern "chara_<class>_move_<image>_"; the idle sprite
		// below uses frame "_01" of the move set.
		mAnimation.mMoveString = "chara_" + mClass + "_move_" + mImageIndex + "_";
		mAnimation.mAttackString = "chara_" + mClass + "_attack_" + mImageIndex + "_";
		
		mAnimation.mAnimator.SetTrigger("Drop");
		
		mHeroImage.sprite = Resources.Load("images/HeroImage/Character/CharacterImage/chara_" + mClass + "_move_" + mImageIndex + "_01" , typeof(Sprite)) as Sprite;
		
        // Update does nothing until PlayUpdate sets mIsPlay, one second after Start.
        Invoke("PlayUpdate", 1f);	
		
		// "Y" means a job was running when the info was saved.
		string mState = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex , "ArbeitState");
		if(mState == "Y")
		{
			// This local shadows the field. The loop therefore compares the saved index against
			// every hero's field, this hero's included, whose field still holds whatever it had
			// before Start.
			string mArbeitIndex = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex , "ArbeitIndex");
			
			List<GameObject> objlist = mHouseContoller.mHouseHeroList ;
			
			bool check = false ;
			foreach(GameObject hero in objlist)
			{
				csHouseHeroController controller = hero.GetComponent<csHouseHeroController>() ;
				
				if(controller.mArbeitIndex == mArbeitIndex.ToString())
				{
					check = true ;	
				}
			}
			
			// No hero holds the job, so its global state is cleared. It is reclaimed and restarted
			// only while its count is above zero.
			if(check == false)
			{
				csPlayerSecure.GetInstance().SetString("Arbeit_State_" + mArbeitIndex.ToString() , "N");
				string ct = csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + mArbeitIndex.ToString());
				int count = int.Parse(ct);
				if(	count > 0 )
				{
					csPlayerSecure.GetInstance().SetString("Arbeit_State_" + mArbeitIndex.ToString() , "Y");
					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , "ArbeitState" , "Y");
					csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , "ArbeitIndex" , mArbeitIndex.ToString());
					ArbeitSetting(mArbeitIndex.ToString()) ;
				}
			}
			else
			{
				// Another hero already holds this job, so this hero gives up its claim.
				csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , "ArbeitState" , "N");
			}
		}
		else
		{
			// With no saved job, the arbeit controller decides whether to give this hero one.
			mHouseContoller.mMainController.mArbeitController.CheckArbeit(mHouseIndex,this) ;
		}
		
		
	}
	
	void PlayUpdate()
	{
		mIsPlay = true ;
		mAnimation.PlayMove();
	}
	
	void Update()
	{
		if(mIsPlay)	
		{
			HeroThouch() ;
			MoveRrandom();
		}
	}
	
	public void ArbeitSetting(string _index)
	{
		//3. 아르바이트가 진행이 가능한 상황이다.
		mArbeitIndex = _index;
		// Three inputs: the server time at which the job started (0 when unknown), the seconds
		// elapsed at the last save, and the job's total duration from the item XML.
		int data = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex , "ArbeitServerStartTime")) ;
		int mageIng = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex , "ArbeitIngTime")) ;
		int mageEnd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit" , "Item_Type_" + _index , "Time" )) ;
		int current = 0 ;
		int servertime = csTimerCheckedUtill.GetInstance().GetTime();
		
		// Unknown start but known server time: the start is worked out backwards and stored. For
		// example, 120 s elapsed at server time 5000 stores a start of 4880.
		if(data == 0 && servertime != 0)
		{
			data = servertime - mageIng ;
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , "ArbeitServerStartTime" , data.ToString()) ;
			current = mageEnd - mageIng ;
		}
		else if(servertime == 0)
		{
			// Without server time, the saved elapsed seconds are trusted.
			current = mageEnd - mageIng ;
		}
		else
		{
			// Elapsed time is rebuilt from the server clock. With start 1000, server time 1250 and
			// a 600 s duration, elapsed is 250 and remaining is 350, shown as "05:50".
			mageIng = servertime - data;
			current = mageEnd - mageIng ;
		}	
		
		mArbeitIngTime = mageIng;
		mArbeitEndTiem = mageEnd ;
				
		// The job has already finished: the reward button and a label frozen at "00:00" are
		// created, and no refresh loop starts.
		if(current <= 0)
		{
			if(current < 0)
				current = 0 ;
			
			string valueType = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit" , "Item_Type_" + mArbeitIndex , "ValueType");
			
			
			GameObject mGetObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitGetButton" , string.Empty);
			mGetObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center ;
			mGetObj.transform.localScale = new Vector3(1f , 1f , 1f);
			mGetObj.transform.position = mArbeitObjPos.transform.position ;
			mGetObj.GetComponent<UIFollowTarget>().target = mArbeitObjPos.transform ;
			mGetObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			mGetObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			
			// The reward icon follows ValueType; anything other than Gold or Gem gets the badge
			// icon.
			if(valueType == "Gold")
				mGetObj.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "small_coin"  ;
			else if(valueType == "Gem")
				mGetObj.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Dia_Noline"  ;
			else
				mGetObj.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Badge_Noline"  ;
			
			// The button holds this controller; ArbeitEnd is public and takes a position, which
			// fits being called from the button.
			mGetObj.GetComponent<csArbeitGetButton>().mHeroController = this ;
			
			//시간을 보여준다.
			GameObject mTimeObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitTimeLabel" , string.Empty);
			mTimeObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center ;
			mTimeObj.transform.localScale = new Vector3(1f , 1f , 1f);
			mTimeObj.transform.position = mArbeitObjPos.transform.position ;
			mTimeObj.GetComponent<UIFollowTarget>().target = mArbeitObjPos.transform ;
			mTimeObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			mTimeObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			mArbeitTimeObj = mTimeObj ;
			mArbeitTimeLabel = mTimeObj.GetComponentInChildren<UILabel>();
			ArbeitLabelSetting(current ) ;			
		}
		else
		{
			// The job is still running. Its sprite and label are created only if missing, so
			// repeated calls from ArbeitEnd reuse them.
			if(mArbeitObj == null)
			{
				//아바이트 모습
				GameObject mInputObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitSprite" , string.Empty);
				mInputObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center ;
				mInputObj.transform.localScale = new Vector3(1f , 1f , 1f);
				mInputObj.transform.position = mArbeitObjPos.transform.position ;
				mInputObj.GetComponent<UIFollowTarget>().target = mArbeitObjPos.transform ;
				mInputObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				mInputObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				mInputObj.GetComponentInChildren<UISprite>().spriteName = "Arbeit_" + mArbeitIndex.ToString() ;
				mArbeitObj = mInputObj;
			}
			
			if(mArbeitTimeLabel == null)
			{
				GameObject mInputObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitTimeLabel" , string.Empty);
				mInputObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center ;
				mInputObj.transform.localScale = new Vector3(1f , 1f , 1f);
				mInputObj.transform.position = mArbeitObjPos.transform.position ;
				mInputObj.GetComponent<UIFollowTarget>().target = mArbeitObjPos.transform ;
				mInputObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
				mInputObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
				mArbeitTimeObj = mInputObj ;
				mArbeitTimeLabel = mInputObj.GetComponentInChildren<UILabel>();
			}
			
			ArbeitLabelSetting( current) ;
			
			
			// The guard keeps a single one-second tick pending at any time.
			if(IsInvoking("RefreshArbeit") == false)
				Invoke("RefreshArbeit" , 1f) ;
			
			
		}	
	}
	
	private void RefreshArbeit()
	{
		// Each tick counts as one second. The count is rebased from server time only when
		// ArbeitSetting runs again.
		mArbeitIngTime += 1 ;
		int current = mArbeitEndTiem - mArbeitIngTime;
		if(current < 0)
		{
			current = 0 ;
		}
		ArbeitLabelSetting(current ) ;
		
		// Elapsed time is saved only while the job is running, so a reload resumes from the last
		// saved second.
		if(current > 0)//시간이 초과되지 않았으면 플레이 타임을 업데이트한다.
		{
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , "ArbeitIngTime" , mArbeitIngTime.ToString()) ;
			if(IsInvoking("RefreshArbeit") == false)
				Invoke("RefreshArbeit" , 1f) ;
		}
		else// 시간이 초과됐다. 보상을 보여줘야한다. 
		{
			//모습을 제거
			GameObject.Destroy(mArbeitObj);
			
			//보상 이미지 추가
			string valueType = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit" , "Item_Type_" + mArbeitIndex , "ValueType");
			
			
			// Same reward button as in ArbeitSetting's finished path. The tick chain stops here,
			// leaving the label at "00:00".
			GameObject mGetObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitGetButton" , string.Empty);
			mGetObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center ;
			mGetObj.transform.localScale = new Vector3(1f , 1f , 1f);
			mGetObj.transform.position = mArbeitObjPos.transform.position ;
			mGetObj.GetComponent<UIFollowTarget>().target = mArbeitObjPos.transform ;
			mGetObj.GetComponent<UIFollowTarget>().uiCamera = mUiCam;
			mGetObj.GetComponent<UIFollowTarget>().gameCamera = mMainCam;
			
			if(valueType == "Gold")
				mGetObj.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "small_coin"  ;
			else if(valueType == "Gem")
				mGetObj.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Dia_Noline"  ;
			else
				mGetObj.GetComponent<csArbeitGetButton>().mGetItemSprite.spriteName = "Ui_Icon_Badge_Noline"  ;
			
			mGetObj.GetComponent<csArbeitGetButton>().mHeroController = this ;
		}
	}
	
	/// <summary>
	/// Formats remaining seconds as minutes:seconds.
	/// </summary>
	private void ArbeitLabelSetting(int _remaining)
	{
		int time = _remaining / 60 ;
		int second = _remaining % 60 ;
		// The format receives a string, so the two-digit form comes from the length checks below.
		// For example, 125 gives "2" and "5", which become "02:05".
		string timeString = string.Format("{0:D2}" , time.ToString() ) ;
		string secondString = string.Format("{0:D2}" , second.ToString() ) ;
		
		if(timeString.Length == 1)
			timeString = "0" + timeString ;
		
		if(secondString.Length == 1)
			secondString = "0" + secondString ;
		
		
		mArbeitTimeLabel.text = timeString + ":" + secondString ;
	}
		
	/// <summary>
	/// Pays the finished job's reward, then shows a floating "+value" label at _pos.
	/// </summary>
	public void ArbeitEnd(Vector3 _pos)
	{
		//시간 정보를 초기화 시키고 정보 저장 서버에도 EndTime을 초기화 시킨다.
		List<string> keyList = new List<string>();
		List<string> valueList = new List<string>();
		
		keyList.Add("ArbeitIngTime");
		keyList.Add("ArbeitServerStartTime");
		
		valueList.Add("0");
		valueList.Add("0");
		
		// Both timers are reset to 0 before ArbeitSetting may run again. ArbeitSetting then treats
		// the start as unknown and recomputes it from the current server time.
		csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , keyList , valueList) ;
		
		//해당 아르바이트를 했을때 얻는 이익을 내 계정에 추가한다.
		string valueType = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit" , "Item_Type_" + mArbeitIndex , "ValueType");
		string value = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit" , "Item_Type_" + mArbeitIndex , "Value");
		
		if(valueType == "Gold")
		{
			//얻는 방법이 골드 이면 골드 맥스치를 체크해서 그것을 넘지 않는 선에서 골드량을 추가해서 위의 상태로 강제로 변경하여 화면에 보여준다.
			int maxGold = GoldMaxValue() ;
			int currentGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold")) ;
			
			// Gold is never added once the cap is reached; a message is shown instead.
			if(maxGold <= currentGold)
			{
				//골드 맥스치에 도달했다.	
				//골드 추가가 불가능하다는 메세지 팝업
				mHouseContoller.mMainController.ShowSysMessage(LO.UILabelString("Text_1_313"));
			}
			else
			{
				int insertCount = int.Parse(value);
				int check = insertCount + currentGold;
				// The amount is trimmed to fit the cap. With a cap of 5000, current gold of 4800
				// and a reward of 500, only 200 is added.
				if(check > maxGold )
				{
					insertCount = maxGold - currentGold;
				}
				csCashItemInfoManager.GetInstance().AddItemCount("Current" + valueType , insertCount.ToString() , false ) ;
			}
		}
		else//보석을 주는거면 바로 지급
		{
			// Currencies other than gold are added without a cap.
			csCashItemInfoManager.GetInstance().AddItemCount("Current" + valueType , value , false ) ;
		}
		
		//화면에 반영
		mHouseContoller.mMainController.RefreshCharge();
		
		//Arbeit_Count_0 라는 키에 ( 해당 아르바이트의 횟수 ) 에 1을 줄인다. 모두 소모했다면 ArbeitState를 False로 전환한다.
		string checkCount = csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + mArbeitIndex);
		// checkCount was read before the subtraction, so "1" means this was the last run. A
		// reading of "0" is handled the same way.
		csCashItemInfoManager.GetInstance().SubItemCount("Arbeit_Count_" + mArbeitIndex , "1" , false);
		
		if(checkCount == "1" || checkCount == "0" )
		{
			//도달했다. State는 저장해준다 그리고 보여주는 오브젝트만 제거한다.
			csPlayerInfoManager.GetInstance().SetHouseHeroInfo(mHouseIndex , "ArbeitState" , "N");
			csPlayerSecure.GetInstance().SetString("Arbeit_State_" + mArbeitIndex , "N") ;
			// Removes the label's parent object, which is the instantiated time-label prefab.
			GameObject.Destroy(mArbeitTimeLabel.transform.parent.gameObject);
			mArbeitIndex = string.Empty;
		}
		else
		{
			//아직남았다. 숫자르 ㄹ보여준다.
			
			ArbeitSetting(mArbeitIndex) ;
		}
		
		// The colour prefix uses NGUI [RRGGBBAA] markup: one tint for gems, another for everything
		// else.
		string color = string.Empty ;
		if(valueType == "Gem")
		{	
			color = "[50ECFFFF]" ;
		}
		else
		{	
			color = "[FEEBBDFF]" ;		
		}
		
		GameObject mTimeObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitGetLabel" , string.Empty);
		mTimeObj.transform.parent = mHouseContoller.mMainController.mAnchor_Center ;
		mTimeObj.transform.localScale = new Vector3(1f , 1f , 1f);
		mTimeObj.transform.position = _pos ;
		mTimeObj.GetComponentInChildren<UILabel>().text = color + "+" + value.ToString() ;
	}
	
	/// <summary>
	/// Gold cap = base + Value_Add × Item_01 level, then raised by up to three percentage bonuses.
	/// Each bonus applies to the already-raised total, so the bonuses compound.
	/// </summary>
	private int GoldMaxValue()
	{
		string mBuild = csCashItemInfoManager.GetInstance().GetItemCount("Item_01_Level");
		int currentBuildLevel = int.Parse(mBuild);
		string goldMaxValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_01" , "Value");
		string maxUpGradeValue = csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_01" , "Value_Add");
		int value1 = int.Parse(goldMaxValue);
		int value2 = int.Parse(maxUpGradeValue);
		// For example, a base of 1000, Value_Add of 100 and level 2 give 1200 before any bonus.
		value1 = value1 + (value2 * currentBuildLevel);

		string time = csCashItemInfoManager.GetInstance().GetItemCount("Item_11_Level");
		if(time != "0")
		{
			int timeLevel = int.Parse(time);
			int timeMax = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_11" , "Value"));
			int timeValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_11" , "Value_Add"));
			// The bonus percentage starts at Value for level 1 and grows by Value_Add per extra
			// level.
			timeMax = timeMax + ((timeLevel - 1) * timeValue) ;
			
			float value = (float)timeMax ;
			value *= 0.01f ;
			
			// The percentage is rounded up to hundredths, and the added gold is rounded up to a
			// whole number. A 10% bonus on 1200 adds about 120.
			value = Mathf.Ceil(value / 0.01f) * 0.01f;
			float aa = value1 * value ;
			aa = Mathf.Ceil(aa);
			value1 += (int)aa ;
		}
		
		string health = csCashItemInfoManager.GetInstance().GetItemCount("Item_21_Level");
		int mCheckLevel = int.Parse(health)  ;
		// Level 0 means no bonus. Item_2_01 below skips on any level of 0 or less.
		if(mCheckLevel != 0)
		{
			int healthLevel = mCheckLevel        ;
			int healthMax = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_21" , "Value"));
			int healthValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem" , "Item_21" , "Value_Add"));
			healthMax = healthMax + ((healthLevel - 1) * healthValue) ;
			
			float value = (float)healthMax ;
			value *= 0.01f ;
			
			value = Mathf.Ceil(value / 0.01f) * 0.01f;
			float aa = value1 * value ;
			aa = Mathf.Ceil(aa);
			value1 += (int)aa ;
		}
		
		health = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_01_Level");
		mCheckLevel = int.Parse(health)  ;
		if(mCheckLevel > 0)
		{
			int healthLevel = mCheckLevel        ;
			int healthMax = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2" , "Item_2_01" , "Value"));
			int healthValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2" , "Item_2_01" , "Value_Add"));
			healthMax = healthMax + ((healthLevel - 1) * healthValue) ;
			
			float value = (float)healthMax ;
			value *= 0.01f ;
			
			value = Mathf.Ceil(value / 0.01f) * 0.01f;
			float aa = value1 * value ;
			aa = Mathf.Ceil(aa);
			value1 += (int)aa ;
		}
		
		return value1 ;
	}
	
	
	
	
	private void MoveRrandom()
	{
		// Moves toward the target at 0.2 local units per second. Once it arrives, a new target is
		// picked on the next frame.
		if(mMoveState)
		{
			// The hero faces right when the target lies to the right and is mirrored with a 180°
			// turn around y otherwise.
			if(mMovePos.x > transform.position.x)
			{
				transform.rotation = Quaternion.Euler(0f,0f,0f);
			}
			else
			{
				transform.rotation = Quaternion.Euler(0f,180f,0f);
			}
			
			Vector2 mCurrentPos =  Vector2.MoveTowards(new Vector3(transform.localPosition.x , transform.localPosition.y) , mMovePos , Time.deltaTime * 0.2f ) ;
			transform.localPosition = new Vector3(mCurrentPos.x , mCurrentPos.y , 0f);
			
			float mDis = Vector2.Distance(transform.position , mMovePos) ;
			
			// Arrival is declared within 0.01 units; the target is then reset to the origin before
			// a new x is drawn.
			if(mDis < 0.01f)
			{
				mMovePos = Vector3.zero ;
				mMoveState = false ;
			}
		}
		else
		{
			// The new x is drawn from -0.8 to 0.8; y stays 0.
			float mRndX = UnityEngine.Random.Range(-0.8f , 0.8f);
			mMovePos.x = mRndX;
			mMoveState = true ;
		}
	}
	
	
	
	/// <summary>
	/// Handles only the first touch and ignores input while a popup is open. A touch that begins on
	/// this hero starts a drag; releasing it below world y 0 sends the hero to battle.
	/// </summary>
	public virtual void HeroThouch()
	{
		if( mHouseContoller.mMainController.mPopupState == false )
		{			
		    if( Input.touchCount > 0 )
		    {
		        int fingerCount = Input.touchCount;
		        Touch toch = Input.touches[0];
		        Vector3 tochPos = toch.position;
		        
		        // Used for both the drop test and the drag preview position.
		        Vector2 tochonWorld = mUiCam.ScreenToWorldPoint( tochPos );

		        if( !mClickMe && toch.phase == TouchPhase.Began )
		        {
		            Ray ray = mUiCam.ScreenPointToRay (tochPos);
		            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
		            
		            // The hit must be this exact object, so touching another hero with the same
		            // tag does nothing here.
		            if (hit.collider != null && hit.collider.tag == "hero" && hit.collider.gameObject == gameObject ) 
		            {
						mHouseContoller.mUnderBlackCover.SetActive( true );
		                mClickMe = true;
		                
		                // Slows the game almost to a stop while dragging; the release branch
		                // restores the speed.
		                Time.timeScale = 0.01f ;
		                Invoke("DragTimeOut", 0.05f);  
		            }
		        }

		        if( toch.phase == TouchPhase.Ended )
		        {		        	
	                if( mClickMe)
	                {
						mHouseContoller.mUnderBlackCover.SetActive(false);
						mHouseContoller.mDragSprite.gameObject.SetActive(false);
						
						mClickMe = false;
						
						int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount() ;
						string mSlotState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount.ToString());
						string mSpeedOn = csPlayerSecure.GetInstance().GetString("SpeedUpState");
						
						// Restores normal speed, or double speed when the speed-up option is on.
						if(mSpeedOn == "Y")
						{
							Time.timeScale = 2f ;
						}
						else
						{
							Time.timeScale = 1f ;
						}
						
						// A drop counts only when the battle slot at index heroCount is open.
						if(mSlotState == "Y")
						{
							//사냥터 영역보다 밑에서 손가락을 놓았을때만 
							if(tochonWorld.y < 0f)
							{
								// The pending tick is cancelled because this object is destroyed
								// below.
								if(IsInvoking("RefreshArbeit"))
									CancelInvoke("RefreshArbeit") ;
								
								//아르바이트 상황을 저장
								
								string arbeit = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex , "ArbeitState");
								// Frees the job so another hero can claim it.
								if(arbeit == "Y")
								{
									csPlayerSecure.GetInstance().SetString("Arbeit_State_" + mArbeitIndex , "N") ;
								}
								Dictionary<string, string> data = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(mHouseIndex) ;
								
								
								//1. 수집온 key를 그대로 저장한다.
								string key = data["Key"] ;
								
								//2. 캐릭터가 레벨이 있으면 스텟을 구해서 level에개 계산해서 HP 스텟을 저장한다.
								Dictionary<string, string> xmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero" , key) ;
																
								// Builds a fresh battle-roster entry: the key, level and upgrade
								// data are copied from the house entry, and the rest is reset or
								// read from the hero XML.
								Dictionary<string, string> dataInput = new Dictionary<string, string>();
								dataInput.Add("Key" , key);
								dataInput.Add("Level" , data["Level"]);
								dataInput.Add("BattleState" , "Ready");
								dataInput.Add("CurrentDieTimeIng" , "0");
								
								csPlayerSecure.GetInstance().SetString("DieTimeIng_" + key , "Time_0") ;
								
								dataInput.Add("DieServerTime" , "0");
								dataInput.Add("AttackType" , xmlData["AttackType"]);
								dataInput.Add("AttackCount" , xmlData["AttackCount"]);
								// Lock state and status points carry over when present; otherwise
								// the hero is unlocked and the status fields are omitted.
								if(data.ContainsKey("HeroLockState"))
								{
									//전의 정보를 그래도 상속한다.
									dataInput.Add("HeroLockState" , data["HeroLockState"]);
								}
								else
								{
									dataInput.Add("HeroLockState" , "UnLock");
								}
								
								if(data.ContainsKey("StatusCount"))
								{
									dataInput.Add("StatusCount" , data["StatusCount"]);
									dataInput.Add("StatusHp" , data["StatusHp"]);
									dataInput.Add("StatusGold" , data["StatusGold"]);
									dataInput.Add("StatusAtk" , data["StatusAtk"]);
									dataInput.Add("StatusCri" , data["StatusCri"]);
								}
								
								// AttackType picks the animation trigger and prefab. Types not
								// named below end in the last branch with the arrow prefab; only
								// Long and Magic get a trigger there.
								if(xmlData["AttackType"] == "Short" || xmlData["AttackType"] == "Sturn" || xmlData["AttackType"] == "Spear")
								{
									if(xmlData["AttackType"] == "Short" || xmlData["AttackType"] == "Sturn")
										dataInput.Add("AttackTriger" , "Attack");
									else if(xmlData["AttackType"] == "Spear")
										dataInput.Add("AttackTriger" , "Degger");
									
									dataInput.Add("HeroObjName" , "char/Character_Base");
								}
								else if(xmlData["AttackType"] == "Gold")
								{
									dataInput.Add("AttackTriger" , "Attack");
									dataInput.Add("HeroObjName" , "char/CharacterGold_Base");
								}
								else// 장궁과 기프트이면 Arrow
								{
									if(xmlData["AttackType"] == "Long")
										dataInput.Add("AttackTriger" , "Arrow");
									else if(xmlData["AttackType"] == "Magic")
										dataInput.Add("AttackTriger" , "Magic");
									
									dataInput.Add("HeroObjName" , "char/CharacterArrow_Base");
								}
								
								// Growth factor = (Level − 1) × 0.1, so level 1 gives 0 and keeps
								// the base HP.
								float reCheck = float.Parse(data["Level"]);
								reCheck = reCheck - 1;
								reCheck *= 0.1f;								
								
								//성장 계산 부분도 레벨이 있을때만 계산
								int att = int.Parse(xmlData["Att"]);
								int hp = int.Parse(xmlData["MaxHp"]);
								
								// For example, Level 11 gives a factor of 1.0, and a MaxHp of 100
								// becomes 200.
								if(reCheck != 0)
								{
									hp = MultiplicationInfo(hp , reCheck);									
								}
								
								int maxHp = int.Parse(xmlData["MaxHp"])  ;
								
								int upGrade =int.Parse(data["HeroUpGradeCount"]);
								
								// Upgrades add ceil(hpAtMaxLevel × 0.1 × upgrades). hpAtMaxLevel
								// uses the XML MaxLevel plus the class's bonus levels.
								if(upGrade > 0)
								{
									float upGradeMax = upGrade * 0.1f;
									int classLevelUp = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" +xmlData["Class"]+"_MaxLevelPlus"));
									
									float maxStat = float.Parse(xmlData["MaxLevel"]) + classLevelUp -1 ;
									maxStat *= 0.1f;
									int level1000Value = int.Parse(xmlData["MaxHp"]);
									level1000Value = MultiplicationInfo(level1000Value , maxStat);
									
									maxHp = UpGradeValue(level1000Value , upGradeMax);
									hp += maxHp;
								}
								
								// Current HP is stored with an "Hp_" prefix under the hero key.
								csPlayerSecure.GetInstance().SetString("CurrentHp_"+key , "Hp_" + (hp).ToString());
								
								dataInput.Add("DieTimeAddCount" , data["DieTimeAddCount"]);
								dataInput.Add("CurrentDieTime" , xmlData["DieTime"]);
								dataInput.Add("HeroCount" , data["HeroCount"]);
								dataInput.Add("HeroUpGradeCount" , data["HeroUpGradeCount"]);
								dataInput.Add("Class" , xmlData["Class"]);
								csPlayerInfoManager.GetInstance().AddHeroInfoDic(dataInput);
								
								//파괴 주기전에 리프레쉬 목록을 지운다.
								mHouseContoller.mHeroButtonController.RefreshList(false);
								
								// Removes by slot index, so the slots of later heroes shift down;
								// RefreshHero runs after the destroy.
								mHouseContoller.mHouseHeroList.RemoveAt(mHouseIndex);
								
								csPlayerInfoManager.GetInstance().SellHouseHero(mHouseIndex);
								GameObject.Destroy(gameObject) ;
								
								mHouseContoller.RefreshHero();
								
								
								// The count is stored as "Count_N". An empty remainder counts as
								// 0, so "Count_3" becomes "Count_2".
								string count = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
								count = count.Replace("Count_" , string.Empty ); ;
								if(count == string.Empty)
									count = "0" ;
									
								int counting = int.Parse(count);
								counting -- ;
								
								csPlayerSecure.GetInstance().SetString("HouseHeroCount" , "Count_" + counting.ToString());
							}
						}
						else
						{
							mHouseContoller.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
						}
	                }
		        }
		        
		        // While dragging, the icon follows the finger only below world y 0, the same zone
		        // where a drop is accepted.
		        if(toch.phase == TouchPhase.Moved)
		        {
		        	if(mClickMe)
		        	{
						if(tochonWorld.y < 0f)
						{
							mHouseContoller.mDragSprite.gameObject.SetActive(true);
							mHouseContoller.mDragSprite.spriteName = mIconName ;
							mHouseContoller.mDragSprite.transform.position = tochonWorld ;
						}
						else
						{
							mHouseContoller.mDragSprite.gameObject.SetActive(false);
						}
		        	} 
		        }
		        
		    }
		}
	}
	
	/// <summary>
	/// Returns ceil(_value × _add), the added amount alone.
	/// </summary>
	private int UpGradeValue(int _value , float _add)
	{
		float value = _value * _add;
		value = Mathf.Ceil(value) ;
		_value = (int)value ;
		return _value;
	}
	/// <summary>
	/// Returns _value + ceil(_value × _add). For example, 100 with 0.4 gives 140.
	/// </summary>
	private int MultiplicationInfo(int _value , float _add)
	{
		float value = _value * _add;
		
		value = Mathf.Ceil(value) ;
		
		_value += (int)value ;
		
		return _value ;
	}
	
}
