/*
 * Shows an addition question with three answer buttons. RefreshQuest puts the sum under one random
 * button and smaller decoys under the other two. A right answer grants 10 to 50 honor and sets
 * csTimerCheckedUtill's popup end time to 3600. A wrong answer sets it to 300, or, once a miss is
 * already stored, turns the popup state off and asks mMainController for a popup that cannot be
 * closed. The miss count is kept in csPlayerSecure.
 */
using UnityEngine;
using System.Collections.Generic;

public class csMacroPopup : MonoBehaviour 
{
    public csMainGameController mMainController;

    public List<UILabel> mButtonLabel = new List<UILabel>();
    public UILabel mQuestLabel;
    public GameObject mGetHonorPopup;
    public UILabel mHonorContLabel;
    public UILabel mGetHonorLabel;
    private int mSuccess = 0;

    private int mButton_1 = 0;
    private int mButton_2 = 0;
    private int mButton_3 = 0;

    int TempIndex = 0;
	// Use this for initialization
	void Start () {
        RefreshQuest();
	}

    void RefreshQuest()
    {
        // Random.Range with ints excludes the upper bound, so each operand is 1 to 50 and the sum
        // is 2 to 100.
        int _num_1 = Random.Range(1, 51);
        int _num_2 = Random.Range(1, 51);

        mQuestLabel.text = _num_1.ToString() + " + " + _num_2.ToString() + " = ?";
        mSuccess = _num_1 + _num_2;
        int _random = Random.Range(0, 3);

        if (_random == 0)
        {
            mButton_1 = mSuccess;
            // Decoys are 1 to 29 below the answer, so they never equal it, but they may equal each
            // other or be zero or negative.
            mButton_2 = mSuccess - Random.Range(1, 30);
            mButton_3 = mSuccess - Random.Range(1, 30);
        }
        else if (_random == 1)
        {
            mButton_1 = mSuccess - Random.Range(1, 30);
            mButton_2 = mSuccess;
            mButton_3 = mSuccess - Random.Range(1,30);
        }
        else if (_random == 2)
        {
            mButton_1 = mSuccess - Random.Range(1, 30);
            mButton_2 = mSuccess - Random.Range(1, 30); ;
            mButton_3 = mSuccess;
        }

        mButtonLabel[0].text = mButton_1.ToString();
        mButtonLabel[1].text = mButton_2.ToString();
        mButtonLabel[2].text = mButton_3.ToString();
    }

    public void ButtonAction_1()
    {
        if (mSuccess == mButton_1)
        {
            Success();
        }
        else
        {
            Fail();
        }
    }

    public void ButtonAction_2()
    {
        if (mSuccess == mButton_2)
        {
            Success();
        }
        else
        {
            Fail();
        }
    }

    public void ButtonAction_3()
    {
        if (mSuccess == mButton_3)
        {
            Success();
        }
        else
        {
            Fail();
        }
    }

    void Success()
    {
        csTimerCheckedUtill.GetInstance().mMacroPopupEndTime = 3600;
        csTimerCheckedUtill.GetInstance().mMacroPoupIngTime = 0;
        mMainController.mPopupState = false;
        int _num = Random.Range(10, 51);
        mGetHonorPopup.SetActive(true);
        mHonorContLabel.text = _num.ToString();
        mGetHonorLabel.text = "명예 " + _num.ToString() + "을 획득하셨습니다.";
        csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _num.ToString(), false);
        mMainController.RefreshCharge();
    }

    void Fail()
    {
        // Stored as "Count_" plus a number, and an empty value counts as 0; Success leaves this
        // count as it is.
        string _miss = csPlayerSecure.GetInstance().GetString("MacroQuestFailCount");
        _miss = _miss.Replace("Count_", string.Empty);


        if (_miss == string.Empty)
        {
            _miss = "0";
        }
        

        int _missCount = int.Parse(_miss);
        // The first miss is recorded and sets the end time to 300 instead of the 3600 a success
        // gives; any later miss ends through DontClosePopupCreate.
        if (_missCount < 1)
        {
            _missCount++;
            csPlayerSecure.GetInstance().SetString("MacroQuestFailCount","Count_" + _missCount.ToString());

            csTimerCheckedUtill.GetInstance().mMacroPopupEndTime = 300;
            csTimerCheckedUtill.GetInstance().mMacroPoupIngTime = 0;
            mMainController.mPopupState = false;
            ButtonActionClose();
        }
        else
        {
            csTimerCheckedUtill.GetInstance().mMacroPopupState = false;
            mMainController.DontClosePopupCreate();
            ButtonActionClose();
        }
    }

    public void ButtonActionClose()
    {
        Destroy(this.gameObject);
    }
}
