/*
 * Runs a two-step hero reveal for class S or SS. ShowRandomHeroRolling stores the won hero, fills
 * the candidate name labels and shows the first panel. ButtonActionRolling switches to the second
 * panel, and a "RollingHeroEnd" event then shows the won hero's icon, class and name.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroRollingController : csEventReceiver
{
    public GameObject mS_FirstObj;
    public GameObject mS_SecondObj;
    public GameObject mSS_FirstObj;
    public GameObject mSS_SecondObj;
    public GameObject mGetHeroObj;
    public UILabel mGetHeroClassLabel;
    public UISprite mGetHeroSprite;
    public UILabel mGetHeroNameLabel;

    private string mKey = string.Empty;
    private string mClass = string.Empty;

    public List<UILabel> mClassSName = new List<UILabel>();
    public List<UILabel> mClassSSName = new List<UILabel>();

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "RollingHeroEnd")
        {
            mS_SecondObj.SetActive(false);
            mSS_SecondObj.SetActive(false);
            string mTempLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if (mTempLanguage == string.Empty)
            {
                mTempLanguage = "kr";
            }
            mGetHeroObj.SetActive(true);
            mGetHeroClassLabel.text = "[FDB349FF]" + mClass;
            mGetHeroSprite.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mKey, "Icon");
            // The localized "Name_" field is followed by a fixed UI string.
            mGetHeroNameLabel.text = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mKey, "Name_" + mTempLanguage) + LO.UILabelString("Text_1_131");
        }
    }

    /// <summary>
    /// Must be called before ButtonActionRolling and the end event, which read the stored key and
    /// class.
    /// </summary>
    public void ShowRandomHeroRolling(string _key, string _class)
    {
        mKey = _key;
        mClass = _class;
        string mTempLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        if(mTempLanguage == string.Empty)
        {
            mTempLanguage = "kr";
        }
        if(_class == "S")
        {
            mS_FirstObj.SetActive(true);
            // S candidates come from consecutive keys starting at Hero_49, one per label; e.g.
            // three labels read Hero_49, Hero_50 and Hero_51.
            for (int mCount = 0; mCount < mClassSName.Count; mCount++)
            {
                string mTemp = "Hero_" + (mCount + 49).ToString();
                string mName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mTemp,
                                                "Name_" + mTempLanguage);
                mClassSName[mCount].text = mName;
            }
        }
        else
        {
            // Any class other than "S" uses the SS panel, with keys starting at Hero_59.
            mSS_FirstObj.SetActive(true);
            for (int mCount = 0; mCount < mClassSSName.Count; mCount++)
            {
                string mTemp = "Hero_" + (mCount + 59).ToString();
                string mName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mTemp,
                                                "Name_" + mTempLanguage);
                mClassSSName[mCount].text = mName;
            }
        }
    }

    public void ButtonActionRolling()
    {
        if(mClass == "S")
        {
            mS_FirstObj.SetActive(false);
            mS_SecondObj.SetActive(true);
        }
        else
        {
            mSS_FirstObj.SetActive(false);
            mSS_SecondObj.SetActive(true);
        }
    }

    public void ButtonActionClose()
    {
        Destroy(gameObject);
    }
}
