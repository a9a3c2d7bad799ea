/*
 * Drives one quest slot row. RefreshList gives the row a state. A slot whose open flag is not "Y"
 * is Close and shows a price. An open slot with _state other than "Y" is Open. Otherwise the row
 * is Ing or Complete, comparing CurrentCount with Count in the quest info, and the icon and text
 * follow the quest Type (Wave, Monster or Middle). ButtonActionList reacts to a tap according to
 * mState. ButtonActionSlotOpen spends gems to open the slot after mOpenCount and rebuilds the
 * quest popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class csQuestList : MonoBehaviour 
{
    // Quest State 
    // Complete : 퀘스트 만족
    // Ing : 퀘스트 달성 중
    // Open : 퀘스트 슬롯 오픈
    // Close : 퀘스트 슬롯 닫혀있음


    public csQuestPopupController mQuestControlelr = null;
    /// <summary>
    /// Set by RefreshList and reused by the button handlers to refer to this quest.
    /// </summary>
    int mQuestIndex = 0;
    // MainObject
    public GameObject mLockObj = null;
    public GameObject mUnLockObj = null;
    public UILabel mPriceLabel = null;

    public GameObject mDisableObj = null;
    public GameObject mEnableObj = null;

    public GameObject mCompleteObj = null;
    public UIProgressBar mCompleteProgress = null;
    public UILabel mCompleteCountLabel = null;

    public GameObject mIngObj = null;
    public UIProgressBar mIngProgress = null;
    public UILabel mIngCountLabel = null;
    public UISprite mMonsterSprite = null;
    public UISprite mMiddleSprite;

    public UILabel mInfoLabel;

    public int mOpenCount = 0;

    private Dictionary<string, string> mInfo = new Dictionary<string, string>();

    // 현재 상태 정보
    private string mState = string.Empty;
    /// <summary>
    /// Overwritten by RefreshSlotPrice whenever the slot is shown as closed.
    /// </summary>
    private int mPrice = 10;

    // Function 
    public void RefreshList(int _index, string _state = "N")
    {
        mQuestIndex = _index;
        
        // Each slot has its own open flag, for example "QuestSlotOpen_2".
        string open = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + _index.ToString());
        if(open =="Y")
        {
            // 문구이가 한 슬롯 
            mLockObj.SetActive(false);
            mUnLockObj.SetActive(true);

            if (_state == "Y")
            {
                mEnableObj.SetActive(true);
                mDisableObj.SetActive(false);

                // 지금 퀘스트를 달성했는지 안했는지 확인 
                mInfo = csPlayerInfoManager.GetInstance().GetQuestInfo(mQuestIndex);
                // int.Parse throws if either count is not a plain integer.
                int nowCount = int.Parse(mInfo["CurrentCount"]);
                int count = int.Parse(mInfo["Count"]);

                // 퀘스트 달성 
                if(nowCount >= count)
                {
                    mState = "Complete";
                    mCompleteObj.SetActive(true);
                    mIngObj.SetActive(false);
                    mCompleteCountLabel.text = nowCount.ToString() + "/" + count.ToString();
                    mCompleteProgress.value = 1.0f;
                }
                else
                {
                    mState = "Ing";
                    mCompleteObj.SetActive(false);
                    mIngObj.SetActive(true);
                    mIngCountLabel.text = nowCount.ToString() + "/" + count.ToString();
                    // The division only runs when nowCount is below count. For example, 3 of 10
                    // gives a value of 0.3.
                    mIngProgress.value = ((float)nowCount) / ((float)count);
                }

                if (mInfo["Type"] == "Wave")
                {
                    mMiddleSprite.gameObject.SetActive(false);
                    mMonsterSprite.gameObject.SetActive(true);
                    mMonsterSprite.spriteName = "Ui_Icon_Tower";

                    string lang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                    if (lang == string.Empty) lang = "kr";
                    string wave = LO.UILabelString("Text_1_145");
                    // For a count of 5, the text is "5" followed by the wave text and " Clear".
                    mInfoLabel.text = count.ToString() + wave + " Clear";

                }

                if (mInfo["Type"] == "Monster")
                {
                    mMiddleSprite.gameObject.SetActive(false);
                    mMonsterSprite.gameObject.SetActive(true);
                    string temp = mInfo["EnemyKey"];
                    // An enemy key like "Monster03" maps to the sprite "Icon_Monster_03".
                    temp = temp.Replace("Monster", string.Empty);
                    mMonsterSprite.spriteName = "Icon_Monster_" + temp;

                    mInfoLabel.text = count.ToString() + LO.UILabelString("Text_1_218");
                  
                }

                if(mInfo["Type"] == "Middle")
                {
                    mMiddleSprite.gameObject.SetActive(true);
                    mMonsterSprite.gameObject.SetActive(false);

                    // 맵이 없으면 만들어 준다. 
                    if (!mInfo.ContainsKey("Map"))
                    {
                        // 몬스터를 찾아 준다. 
                        mInfo["EnemyKey"] = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", mInfo["EnemyKey"], "EnemyKey");
                        csPlayerInfoManager.GetInstance().SetQuestInfo(mQuestIndex, "EnemyKey", mInfo["EnemyKey"]);

                        Dictionary<string, Dictionary<string, string>> mapList = csPlayerInfoManager.GetInstance().GetXmlData("Map");
                        foreach (string mapKey in mapList.Keys)
                        {
                            string bossName = mapList[mapKey]["BossComing"];
                            // A BossComing value of "NULL" marks maps with no boss, and the first
                            // map whose boss matches wins.
                            if (bossName != "NULL" && mInfo["EnemyKey"] == bossName)
                            {
                                // A key such as "Map_1_3" becomes "1-3".
                                string mapNum = mapKey.Replace("Map_", string.Empty);
                                mapNum = mapNum.Replace("_", "-");
                                mInfo.Add("Map", mapNum);
                                break;
                            }
                        }

                        csPlayerInfoManager.GetInstance().SetQuestInfo(mQuestIndex, "Map", mInfo["Map"]);
                        mInfoLabel.text = "< " + mInfo["Map"] + " >  ";
                    }

                    // A key like "Middle02" maps to the sprite "Icon_Middle_02".
                    string temp = mInfo["Key"];
                    temp = temp.Replace("Middle", string.Empty);
                    mMiddleSprite.spriteName = "Icon_Middle_" + temp;

                    mInfoLabel.text = count.ToString() + LO.UILabelString("Text_1_218");
                }
            }
            else
            {
                mState = "Open";
                mEnableObj.SetActive(false);
                mDisableObj.SetActive(true);
            }
        }
        else
        {
            // 구입해서 열라고 메세지 출력 
            mState = "Close";
            mLockObj.SetActive(true);
            mUnLockObj.SetActive(false);

            // 슬롯 구입하기 
            RefreshSlotPrice();
        }
    }

    // 슬롯 가격을 정해 준다. 
    private void RefreshSlotPrice()
    {
        // The price rises by 10 for each open slot beyond the first. For example, mOpenCount 3
        // gives 20, and mOpenCount 1 gives 0.
        int slotCount = mOpenCount-1;
        mPrice = slotCount * 10;
        mPriceLabel.text = mPrice.ToString();
    }

    // 슬롯을 입력했을때 호출되면 
    public void ButtonActionList()
    {
        // 완료되었을때나, 진행중일때만 퀘스트안의 내용을 보여준다. 
        if (mState == "Complete" || mState == "Ing")
        {
            // Only completed or in-progress quests open the right-hand detail page.
            mQuestControlelr.RefreshRightPage(mQuestIndex, "Y");
        }
        else if (mState == "Open")
        {
            mQuestControlelr.mMainController.ShowSysMessage(LO.UILabelString("Text_1_241"));
        }
        else if (mState == "Close")
        {
            mQuestControlelr.mMainController.ShowSysMessage(LO.UILabelString("Text_1_240"));
        }
    }

    // 퀘스트 슬롯 오픈 
    public void ButtonActionSlotOpen()
    {
        // 구입 할려면 돈이 있어야 한다. 
        int gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
        // The price is read back from the label that RefreshSlotPrice wrote, so the label must
        // hold a plain integer.
        int price = int.Parse(mPriceLabel.text);

        if (gem >= price)
        {
            // 젹용하고 슬롯을 오픈한다. 
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", price.ToString(), false);

            // 요한테 새로운 슬롯이 생성되었따고 알려 줌. 
            csPlayerSecure.GetInstance().SetString("QuestSlotOpen_" + (mOpenCount + 1).ToString(), "Y");

            // The gem display is refreshed, and then the whole quest popup is rebuilt so every row
            // rereads its open flag.
            mQuestControlelr.mMainController.RefreshCharge();
            mQuestControlelr.ShowQuestPopup();
        }
        else
        {
            mQuestControlelr.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
        }
    }
}
