/*
 * Entry popup for the three gold mines. On enable it shows each mine's gold reward, raised by a
 * bonus percent from item 14's level, along with each mine enemy's MaxHp from the Enemy XML.
 * SetTime supplies the timer text and whether entry is open. Each mine button needs that open flag
 * and a network connection; it then enters the mine through the map controller, clears the main
 * popup flag and destroys the popup. Close clears the same flag without entering.
 */
using UnityEngine;

public class csGoldMineEnterController : MonoBehaviour
{
    public csMapButtonController mMapController;
    public UILabel mTimeLabel;
    public UILabel mGoldSmallLabel;
    public UILabel mGoldMediumLabel;
    public UILabel mGoldBigLabel;
    public UILabel mGoldSmallHp;
    public UILabel mGoldSmallMaxHp;
    public UILabel mGoldMediumHp;
    public UILabel mGoldMediumMaxHp;
    public UILabel mGoldBiglHp;
    public UILabel mGoldBiglMaxHp;

    private bool mStart;


    private void OnEnable()
    {
        // Item level 0 means no bonus; above 0 the percent is the base Value plus Value_Add for
        // each level after the first.
        int itemLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_14_Level"));

        float itemClearvalue = 0.0f;
        if (itemLevel > 0)
        {
            int itemValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value"));
            int itemValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_14", "Value_Add"));
            itemValue += (itemLevel - 1) * itemValueAdd;
            itemClearvalue = itemValue;
        }
        // Converts the percent to a fraction and rounds it up to two decimals; with Value 5,
        // Value_Add 2 and level 3 the percent is 9, giving 0.09 and a small-mine reward of 8000 +
        // 720 = 8720.
        itemClearvalue *= 0.01f;
        itemClearvalue = Mathf.Ceil(itemClearvalue / 0.01f) * 0.01f;

        int gold = 0;        
        gold = 8000;
        if (itemClearvalue > 0)
        {
            // The cast to int drops any fraction of the bonus gold.
            gold += (int)(gold * itemClearvalue);
        }
        mGoldSmallLabel.text = "+" + gold.ToString() + "G";

        gold = 24000;
        if (itemClearvalue > 0)
        {
            gold += (int)(gold * itemClearvalue);
        }
        mGoldMediumLabel.text = "+" + gold.ToString() + "G";

        gold = 60000;
        if (itemClearvalue > 0)
        {
            gold += (int)(gold * itemClearvalue);
        }
        mGoldBigLabel.text = "+" + gold.ToString() + "G";

        string MaxHp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_1", "MaxHp");

        // Current and max HP labels both show MaxHp, so each mine starts at full health.
        mGoldSmallHp.text = MaxHp;
        mGoldSmallMaxHp.text = "/" + MaxHp;

        MaxHp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_2", "MaxHp");
        mGoldMediumHp.text = MaxHp;
        mGoldMediumMaxHp.text = "/" + MaxHp;

        MaxHp = csPlayerInfoManager.GetInstance().GetXmlData("Enemy", "Gold_3", "MaxHp");
        mGoldBiglHp.text = MaxHp;
        mGoldBiglMaxHp.text = "/" + MaxHp;
    }

    public void ButtonActionClose()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mMapController.mMainController.mPopupState = false;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// mStart controls whether the mine buttons allow entry; the text is shown as given.
    /// </summary>
    public void SetTime(string _time, bool _start)
    {
        mTimeLabel.text = _time;
        mStart = _start;
    }

    /// <summary>
    /// Both LAN and carrier data count as online; NotReachable and any other value count as
    /// offline.
    /// </summary>
    private bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.NotReachable:
            default:
                return false;
        }
    }

    /// <summary>
    /// Entry is checked first, then the network; on success the popup flag is cleared and this
    /// popup destroyed after GoldMineMapEnter. The buttons for mines 2 and 3 follow the same steps.
    /// </summary>
    public void ButtonActionGoldMine1()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (mStart)
        {
            if (CheckNetwork())
            {
                mMapController.GoldMineMapEnter("1");
                mMapController.mMainController.mPopupState = false;
                Destroy(this.gameObject);
            }
            else
            {
                mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
            }
        }
        else
        {
            mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"));
        }
    }

    public void ButtonActionGoldMine2()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (mStart)
        {
            if (CheckNetwork())
            {
                mMapController.GoldMineMapEnter("2");
                mMapController.mMainController.mPopupState = false;
                Destroy(this.gameObject);
            }
            else
            {
                mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
            }
        }
        else
        {
            mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"));
        }
    }

    public void ButtonActionGoldMine3()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (mStart)
        {
            if (CheckNetwork())
            {
                mMapController.GoldMineMapEnter("3");
                mMapController.mMainController.mPopupState = false;
                Destroy(this.gameObject);
            }
            else
            {
                mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
            }
        }
        else
        {
            mMapController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_130"));
        }
    }
}
