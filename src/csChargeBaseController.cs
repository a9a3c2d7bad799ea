/*
 * Runs the charge shop panel. On each enable it fills eight price labels from
 * csSolrofenInAppManager, removes every event slot whose ShopEvent_Type flag in csPlayerSecure is
 * "Y", and lays out the grid again. Button presses arrive through Listener as a RESULT string,
 * which picks either an offer-wall call or a PurchaseItem product id. Both paths share the event
 * "Y" flags: a flagged offer loses its slot in Refresh, and Listener refuses its purchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class csChargeBaseController : csEventReceiver
{
    public csShopController mShopController;
    public UIGrid mGrid;
    /// <summary>
    /// Slot i pairs with the flag key ShopEvent_Type_{i+1}. In Unity a destroyed entry compares
    /// equal to null, so later refreshes skip it.
    /// </summary>
    public List<GameObject> mEventSlot = new List<GameObject>();
    /// <summary>
    /// Needs at least eight labels, because Refresh writes indexes 0 to 7 in a fixed product order.
    /// </summary>
    public List<UILabel> mPriceLabel = new List<UILabel>();

    // Use this for initialization
    private void Start()
    {
    }

    private void OnEnable()
    {
        // Runs on every activation, so prices and event slots are rebuilt each time the panel is
        // shown.
        Refresh();
    }

    public void Refresh()
    {
        mPriceLabel[0].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_5500_bonus");
        mPriceLabel[1].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_20000_bonus");
        mPriceLabel[2].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_70000_bonus");
        mPriceLabel[3].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_5500");
        mPriceLabel[4].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_20000");
        mPriceLabel[5].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_70000");
        mPriceLabel[6].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_95000");
        // Label 7 holds the 95000 bonus product and label 6 the plain one, so the bonus labels are
        // indexes 0 to 2 and 7.
        mPriceLabel[7].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_95000_bonus");

        var removeList = new List<GameObject>();

        for (int i = 0; i < mEventSlot.Count; ++i)
        {
            string str = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_" + ((i + 1).ToString()));
            if (str == "Y" && mEventSlot[i] != null)
            {
                // Destroy only takes effect at the end of the frame. Moving the slot out of the
                // grid first keeps Reposition below from still counting it among the grid's
                // children.
                mEventSlot[i].transform.parent = transform;
                removeList.Add(mEventSlot[i]);
            }
        }

        for (int i = 0; i < removeList.Count; ++i)
            Destroy(removeList[i]);

        removeList.Clear();

        // Lays out the remaining slots once the flagged ones have been moved out.
        mGrid.Reposition();
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Other tags are ignored. RESULT is the pressed button's mIndex, as
        // csDefaultButtonListener sends it, and a missing key would throw.
        if (_tag == "ButtonActionListener")
        {
            csBGMManager.PlayEffect("sound_0_08_ui_ok");

            // A RESULT that matches none of the branches below only plays the sound and logs.
            string str = _info["RESULT"];
            Debug.Log("csChargeBaseController Index:" + str);
            if (str == "TNK")
            {
                csSolrofenInAppManager.GetInstance().ShowActionTNK();
            }
            else if (str == "POPCON")
            {
                csSolrofenInAppManager.GetInstance().ShowActionAdPopcon();
            }
            else if (str == "TAPJOY")
            {
                csSolrofenInAppManager.GetInstance().ShowTapJoyOperWall();
            }
            //상점 이벤트
            else if (str == "INAPP_Event_1")
            {
                // A "Y" flag means the offer has already been used, so the press only plays the
                // sound. Refresh removes the same slot on its next run.
                string EventUse = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_1");

                if (EventUse != "Y")
                {
                    csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_5500_bonus");
                }
            }
            else if (str == "INAPP_Event_2")
            {
                string EventUse = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_2");

                if (EventUse != "Y")
                {
                    csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_20000_bonus");
                }
            }
            else if (str == "INAPP_Event_3")
            {
                string EventUse = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_3");

                if (EventUse != "Y")
                {
                    csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_70000_bonus");
                }
            }
            else if (str == "INAPP_Event_4")
            {
                string EventUse = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_4");

                if (EventUse != "Y")
                {
                    // Event 4 maps to the 95000 bonus product, which matches label 7 rather than
                    // label 3.
                    csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_95000_bonus");
                }
            }

            else if (str == "INAPP_5500")
            {
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_5500");
            }
            else if (str == "INAPP_20000")
            {
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_20000");
            }
            else if (str == "INAPP_70000")
            {
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_70000");
            }
            else if (str == "INAPP_95000")
            {
                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_95000");
            }
        }
    }
}
