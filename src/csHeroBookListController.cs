/*
 * Pages a hero book through 24 buttons. Each page maps a range of hero numbers to Hero_NN keys and
 * sets each button's key and normal sprite from the Hero XML data. There are four pages, and page
 * 4 shows only four heroes, so its last 20 buttons are hidden and the right-arrow object is turned
 * off. OnEnable always restarts at page 1, and the page buttons shift the 1-based range by 24.
 */
using System.Collections.Generic;
using UnityEngine;

public class csHeroBookLIstController : MonoBehaviour
{
    public GameObject mRighObj;
    public UILabel mPageNumber;
    public List<UIButton> mListButton = new List<UIButton>();
    private int mListIndex;
    private Dictionary<string, Dictionary<string, string>> mHeroXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();

    private int mListMinIndex = 1;
    private int mListMaxIndex = 24;

    private int mPageIndex = 1;
    /// <summary>
    /// Number of buttons hidden on the last page: page 4 covers 73 to 96 minus 20, which is 73 to
    /// 76.
    /// </summary>
    private int mSubCount = 20;

    private void OnEnable()
    {
        mHeroXmlInfoContainer = csPlayerInfoManager.GetInstance().GetXmlData("Hero");
        mListMinIndex = 1;
        mListMaxIndex = 24;
        mPageIndex = 1;
        mPageNumber.text = mPageIndex + " / 4";
        mRighObj.SetActive(true);

        for(int i = 0; i < 24; ++i)
        {
            mListButton[i].gameObject.SetActive(true);
        }
        SettingList(mListMinIndex, mListMaxIndex);
    }

    private void SettingList(int _start, int _end)
    {
        mListIndex = 0;
        for (int i = _start; i <= _end; ++i)
        {
            string index = i.ToString();
            if (index.Length == 1)
            {
                // Pads to two digits, so 5 gives Hero_05; numbers of 100 and up would stay three
                // digits.
                index = "0" + index;
            }
            if (mListButton.Count <= mListIndex)
            {
                Debug.Log("ArgumentOut");
            }
            // Heroes 67 and 68 swap places, so the slot for 67 shows Hero_68 and the next slot
            // shows Hero_67.
            if (index == "67")
            {
                index = "68";
            }
            else if (index == "68")
            {
                index = "67";
            }
            mListButton[mListIndex].GetComponent<csHeroBookListButton>().mHeroKey = "Hero_" + index;
            // Throws if the Hero data lacks this key or its SlotIcon entry.
            mListButton[mListIndex].normalSprite = mHeroXmlInfoContainer["Hero_" + index]["SlotIcon"];
            mListIndex++;
        }
    }

    public void ButtonActionNextPage()
    {
        if (mPageIndex < 4)
        {
            csBGMManager.PlayEffect("Sound_0_08_Illustrated");
            mPageIndex++;
            mListMinIndex += 24;
            mListMaxIndex += 24;
            if(mPageIndex == 4)
            {
                mRighObj.SetActive(false);
                // From page 3 (49 to 72) the range first becomes 73 to 96 and then 73 to 76, which
                // fills buttons 0 to 3.
                mListMaxIndex -= mSubCount;
                for (int i = 24 - mSubCount; i < 24; ++i)
                {
                    mListButton[i].gameObject.SetActive(false);
                }
            }
            mPageNumber.text = mPageIndex + " / 4";
            SettingList(mListMinIndex, mListMaxIndex);
        }
    }

    public void ButtonActionPrevPage()
    {
        if (mPageIndex > 1)
        {
            csBGMManager.PlayEffect("Sound_0_08_Illustrated");
            if (mPageIndex == 4)
            {
                mRighObj.SetActive(true);
                // Undoes the page 4 cut first: 76 becomes 96, so subtracting 24 below restores
                // page 3 as 49 to 72.
                mListMaxIndex += mSubCount;
                for (int i = 24 - mSubCount; i < 24; ++i)
                {
                    mListButton[i].gameObject.SetActive(true);
                }
            }
            mPageIndex--;
            mRighObj.SetActive(true);
            mListMinIndex -= 24;
            mListMaxIndex -= 24;
            mPageNumber.text = mPageIndex + " / 4";
            SettingList(mListMinIndex, mListMaxIndex);
        }
    }
}
