using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Drives the map list rows and the map-change flow. Map numbers are saved 1-based as "Number_N",
/// while MapState_ keys are 0-based, so map 4 is stored as MapState_3.
/// </summary>
public class csMapButtonController : csEventReceiver {

	public UILabel mCastleCount;
	public csMainGameController mMainController;
	
	public GameObject mBlackCoverAnim;
	public GameObject mLoading;
	public Animator mSceneMoveAnim;
	public UIScrollView mScrollView;
	
	public List<GameObject> mIngObj = new List<GameObject>();
	public List<GameObject> mWaitObj = new List<GameObject>();
	public List<GameObject> mReadyObj = new List<GameObject>();
	public List<GameObject> mNotObj = new List<GameObject>();
	public List<GameObject> mMapInfoObj = new List<GameObject>();
	
	public List<UILabel> mMapNameLabel = new List<UILabel>();
	public List<csMapButtonList> mMapListButton = new List<csMapButtonList>();
	
	/// <summary>
	/// Holds the row names by slot index. The last entry is the name shown on locked rows, so new
	/// names must be inserted before it.
	/// </summary>
	private List<string> mMapName = new List<string>();
	
	public int mCurrentMapIndex;
	
	private int mCurrentStageIndex;
	private int mSelectMapIndex;
	
	private bool mSceneMoveState;
	
	void Start() {
		
		CustomStart();
		
		RefreshList();
	}
	
	void OnEnable() {
		
	}
	
	public void CustomStart() {
		
		mMapName.Add(LO.UILabelString("Text_1_136"));
		mMapName.Add(LO.UILabelString("Text_1_137"));
		mMapName.Add(LO.UILabelString("Text_1_138"));
		mMapName.Add(LO.UILabelString("Text_1_139"));
		mMapName.Add(LO.UILabelString("Text_1_140"));
		mMapName.Add(LO.UILabelString("Text_1_141"));
		mMapName.Add(LO.UILabelString("Text_1_362"));
		mMapName.Add(LO.UILabelString("Text_1_373"));
        mMapName.Add(LO.UILabelString("Text_1_49")); // 엘리스월드 
        mMapName.Add(LO.UILabelString("Text_1_112"));  //크리스마스 

        // Must stay last, because locked rows read mMapName[mMapName.Count - 1].
        mMapName.Add(LO.UILabelString("Text_1_142"));
		
		// Starts the list scrolled to its beginning.
		mScrollView.SetDragAmount(0.0f, 0.0f, false);
		
		// An empty value falls back to "1". Any other non-numeric leftover makes int.Parse throw.
		string tMapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
		tMapNumber = tMapNumber.Replace("Number_", string.Empty);
		if(tMapNumber == string.Empty) {
			tMapNumber = "1";
		}
		mCurrentMapIndex = int.Parse(tMapNumber);
		
		string tStageNumber = csPlayerSecure.GetInstance().GetString("StageNumber");
		tStageNumber = tStageNumber.Replace("Number_", string.Empty);
		if(tStageNumber == string.Empty) {
			tStageNumber = "1";
		}
		mCurrentStageIndex = int.Parse(tStageNumber);
		
		
		
		RefreshList();
	}
	
	public void RefreshList() {
		
		// Every list here, and mMapName, needs at least mIngObj.Count entries.
		for(int i = 0; i < mIngObj.Count; i++) {
			
			int tEventIndex = i;
			// Slots 8 and 9 read saved state indexes 10 and 11. For example, slot 8 reads
			// MapState_10 and counts as current when mCurrentMapIndex is 11.
			if(i == 8)
				tEventIndex = 10;
			else if(i == 9)
				tEventIndex = 11;

			string tState = csPlayerSecure.GetInstance().GetString("MapState_" + tEventIndex.ToString());
			
			// The current map wins over any stored state.
			if(tEventIndex == mCurrentMapIndex - 1) {
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(true);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(false);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(tState == "Ready") {
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(tState == "Wait") {
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(true);
				mReadyObj[i].SetActive(false);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
				mMapListButton[i].TimeStart();
			}
			else if(i == 9) {
				csPlayerSecure.GetInstance().SetString("MapState_" + tEventIndex.ToString(), "Ready");
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(i == 8) {
				csPlayerSecure.GetInstance().SetString("MapState_" + tEventIndex.ToString(), "Ready");
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(i == 0) {
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else if(tState == "Battle") {
				mMapNameLabel[i].text = mMapName[i];
				mIngObj[i].SetActive(false);
				mWaitObj[i].SetActive(false);
				mReadyObj[i].SetActive(true);
				mNotObj[i].SetActive(false);
				mMapInfoObj[i].SetActive(true);
			}
			else {
				// Slots 8 and 9 never reach this branch, so i equals tEventIndex here.
				string tClearState = csPlayerSecure.GetInstance().GetString("MapClearState_" + i.ToString());
				if(tClearState == "Y") {
					mMapNameLabel[i].text = mMapName[i];
					mIngObj[i].SetActive(false);
					mWaitObj[i].SetActive(false);
					mReadyObj[i].SetActive(true);
					mNotObj[i].SetActive(false);
					mMapInfoObj[i].SetActive(true);
				}
				else {
					// Locked rows show the last name and hide the info object.
					mMapNameLabel[i].text = mMapName[mMapName.Count - 1];
					mIngObj[i].SetActive(false);
					mWaitObj[i].SetActive(false);
					mReadyObj[i].SetActive(false);
					mNotObj[i].SetActive(true);
					mMapInfoObj[i].SetActive(false);
				}
			}
		}
	}
	
    /// <summary>
    /// Switches to the gold mine. It is state index 10, map number 11, and shown on slot 8.
    /// </summary>
    public void GoldMineMapEnter(string _level)
    {
        csBGMManager.PlayEffect("Sound_0_14_next_map");

        // Cancels a pending CreateEnemySetting on this component before the map changes.
        if (IsInvoking("CreateEnemySetting")) { CancelInvoke("CreateEnemySetting"); }

        csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (mCurrentMapIndex - 1).ToString());

        // The map being left becomes Wait, which RefreshList shows with the wait object and a
        // started timer.
        csPlayerSecure.GetInstance().SetString("MapState_" + (mCurrentMapIndex - 1).ToString(), "Wait");

        csPlayerSecure.GetInstance().SetString("MapState_" + (10).ToString(), "Battle");

        mCurrentMapIndex = 11;
        csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + (11).ToString());
        csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
        csPlayerSecure.GetInstance().SetString("GoldMineLevel", "Level_" + _level.ToString());

        mMainController.mEnemyCreateController.mMapChange = true;
        mMainController.mEnemyCreateController.mBossCreating = false;

        mMainController.mEnemyCreateController.EnemyAllDelete(true, false);
        mMainController.mEnemyCreateController.RefreshTime();

        // Refreshes now so slot 8 shows as current before the cover appears.
        RefreshList();


        mBlackCoverAnim.SetActive(true);
        mLoading.SetActive(true);

    }
	
	public override void Listener( string _tag = "" ,Dictionary<string , string> _info = null , Transform _transform = null) {
		
		int mTagNumber = 0;
		
		// RESULT is the 0-based map state index of the pressed row. It is 0 when missing, and
		// int.Parse throws on non-numeric text.
		if(_info != null && _info.ContainsKey("RESULT")) {
			mTagNumber = int.Parse(_info["RESULT"]);
		}
		
		if(_tag == "ButtonReady") {

			csBGMManager.PlayEffect("Sound_0_01_button1");
			
			// On map 12, choosing another map goes through TowerGiveUp, with the target stored in
			// WaveGiveUpChangeMap. Tags 6, 7, 8 and 10 are refused there.
			if(mCurrentMapIndex != 12) {
				// Tags 0 to 5 are plain map moves. Tags 10, 11 and 20 open other content instead.
				if(mTagNumber < 6) {
                    // Leaving map 7 or 8 marks it Ready rather than Wait, sends heroes to the
                    // bottom slots and sets the dungeon rank.
                    if (mCurrentMapIndex == 7 || mCurrentMapIndex == 8)
                    {
                        csPlayerSecure.GetInstance().SetString("MapState_" + (mCurrentMapIndex - 1).ToString(), "Ready");
                        // Iterates over a copy so the loop is unaffected if InBottomSlot changes
                        // mHeroObj.
                        List<GameObject> tHeroList = new List<GameObject>(mMainController.mEnemyCreateController.mHeroObj);
                        for (int i = 0; i < tHeroList.Count; i++)
                        {
                            tHeroList[i].GetComponent<csHeroBase>().InBottomSlot();
                        }
                        if (mCurrentMapIndex == 7)
                            mMainController.mEnemyCreateController.DungeonRankSet("M", false);
                        else if (mCurrentMapIndex == 8)
                            mMainController.mEnemyCreateController.DungeonRankSet("C", false);
                    }
					mMainController.mEnemyCreateController.InvokeTimeStop();
					
					// Stored as "Count_N", with empty treated as 0. It counts both story and
					// direct moves.
					string tCount = csPlayerSecure.GetInstance().GetString("MapMoveCount");
					tCount = tCount.Replace("Count_", string.Empty);
					if(tCount == string.Empty) {
						tCount = "0";
					}
					int tStageNumber = int.Parse(tCount);
					tStageNumber++;
					
					csPlayerSecure.GetInstance().SetString("MapMoveCount", "Count_" + tStageNumber.ToString());
					
					string tState = csPlayerSecure.GetInstance().GetString("StoryState_" + (mTagNumber).ToString());
					
					// The first visit to tag N plays story scene N + 1 and marks StoryState_N. For
					// example, tag 2 gives "Number_3". No MapMove runs on this path.
					if(tState != "Y") {
						csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_" + (mTagNumber + 1).ToString());
						csPlayerSecure.GetInstance().SetString("StoryState_" + (mTagNumber).ToString(), "Y");
						Application.LoadLevel("SceneStory");
					}
					else {
                        csBGMManager.PlayEffect("Sound_0_14_next_map");

                        mBlackCoverAnim.SetActive(true);
                        mLoading.SetActive(true);

                        mMainController.mEnemyCreateController.mMapChange = true;
                        mMainController.mEnemyCreateController.mBossCreating = false;

                        mMainController.mEnemyCreateController.EnemyAllDelete(false, false);

                        // MapMove runs 0.5 s later. mSelectMapIndex is set below but before the
                        // delay ends, so MapMove sees it.
                        Invoke("MapMove", 0.5f);

                        mSelectMapIndex = mTagNumber;
					}
				}
				else {
					if(mTagNumber == 10) {
                        if (mCurrentMapIndex != 7 && mCurrentMapIndex != 8)
                        {
							mMainController.mPopupState = true;

							GameObject tGoldMinePopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineEnterPanel", string.Empty);
							tGoldMinePopup.transform.parent = mMainController.mAnchor_Center;
							tGoldMinePopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
							tGoldMinePopup.transform.position = Vector3.zero;
							tGoldMinePopup.GetComponent<csGoldMineEnterController>().mMapController = this;
							
							mMainController.mPopupController.mGoldMineEnterController = tGoldMinePopup.GetComponent<csGoldMineEnterController>();
							
							// Slot 8 is the gold mine row.
							mMapListButton[8].mGoldMineEnterPopup = tGoldMinePopup.GetComponent<csGoldMineEnterController>();
							mMapListButton[8].GoldMineTimeSetting();
							
						}
						else {
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
						}
					}
					else if(mTagNumber == 11) {
                        if (mCurrentMapIndex != 11 && mCurrentMapIndex != 7 && mCurrentMapIndex != 8)
                        {
                            mMainController.mEnemyCreateController.ButtonActionCastleBattle();
						}
						else {
							mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
						}
					}
					else if(mTagNumber == 20) {
                        if (mCurrentMapIndex != 11 && mCurrentMapIndex != 7 && mCurrentMapIndex != 8)
                        {
                            mMainController.mEnemyCreateController.ButtonActionChristmasBattle();
                        }
                        else
                        {
                            mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
                        }
                    }
				}
			}
			else {
				if(mTagNumber == 10 || mTagNumber == 6 || mTagNumber == 7 || mTagNumber == 8) {
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
				}
				else {
					csPlayerSecure.GetInstance().SetString("WaveGiveUpState", "Y");
					csPlayerSecure.GetInstance().SetString("WaveGiveUpChangeMap", "Map_" + mTagNumber.ToString());
					mMainController.mEnemyCreateController.TowerGiveUp();
				}
			}
		}
        else if (_tag == "ButtonWait")
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");

            // A waiting gold mine row still opens its popup, while other waiting rows only show a
            // message.
            if (mTagNumber == 10)
            {
                if (mCurrentMapIndex != 7 && mCurrentMapIndex != 12 && mCurrentMapIndex != 8)
                {
                    mMainController.mPopupState = true;

                    GameObject tGoldMinePopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GoldMineEnterPanel", string.Empty);
                    tGoldMinePopup.transform.parent = mMainController.mAnchor_Center;
                    tGoldMinePopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    tGoldMinePopup.transform.position = Vector3.zero;
                    tGoldMinePopup.GetComponent<csGoldMineEnterController>().mMapController = this;
                    mMapListButton[8].mGoldMineEnterPopup = tGoldMinePopup.GetComponent<csGoldMineEnterController>();
                    mMapListButton[8].GoldMineTimeSetting();

                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"));
            }
        }
		else if(_tag == "ButtonIng") {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_143"));
		}
		else if(_tag == "ButtonNot") {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_144"));
		}
		
		else if(_tag == "MoveMent") {
			// Loads SceneHouse only after ButtonActionHouseMove has set mSceneMoveState. Otherwise
			// it just hides the move animation.
			if(mSceneMoveState) {
                UnityEngine.SceneManagement.SceneManager.LoadScene("SceneHouse");
			}
			else {
				mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
	}
	
	public void ButtonActionHouseMove() {
		
		
		// The key is read exactly as spelled. It must match wherever it is written.
		string tTutorial = csPlayerSecure.GetInstance().GetString("TutorialSate");
		
		if(tTutorial != "Y") {
			mMainController.mTutorialListener.Listener( "TutorialEnd" );
		}
		else {
			// The house is refused while on maps 7, 8, 11 or 12.
			if(mCurrentMapIndex != 11 && mCurrentMapIndex != 12 && mCurrentMapIndex != 7 && mCurrentMapIndex != 8) {
				
				mSceneMoveState = true;
				
				csPlayerSecure.GetInstance().SetString("HouseState", "Y");
				
				mSceneMoveAnim.gameObject.SetActive(true);
				mSceneMoveAnim.SetTrigger("On");
			}
			else {
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
			}
		}
	}
	
	/// <summary>
	/// Completes a plain move chosen in Listener. For example, mSelectMapIndex 3 leads to
	/// MapState_3 Battle and map number 4.
	/// </summary>
	void MapMove() {
		
		csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + (mCurrentMapIndex - 1).ToString());
		// Maps 7 and 8 are left as Ready, so their rows start no wait timer.
		if(mCurrentMapIndex != 7 && mCurrentMapIndex != 8) {
			csPlayerSecure.GetInstance().SetString("MapState_" + (mCurrentMapIndex - 1).ToString(), "Wait");
		}
		else if(mCurrentMapIndex == 7 || mCurrentMapIndex == 8) {
			csPlayerSecure.GetInstance().SetString("MapState_" + (mCurrentMapIndex - 1).ToString(), "Ready");
		}

		
		csPlayerSecure.GetInstance().SetString("MapState_" + (mSelectMapIndex).ToString(), "Battle");
		
		mCurrentMapIndex = mSelectMapIndex + 1;
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + (mSelectMapIndex + 1).ToString());
		csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
		
		RefreshList();
		
		// Map 12 gets no CreateMap call.
		if(mCurrentMapIndex != 12) {
			mMainController.mEnemyCreateController.CreateMap();
		}
		
	}
}
