/*
 * Runs a sixteen-tier reward ladder gated by the player's YearSalary item count. Each tier unlocks
 * once that count reaches the tier's threshold, and only the next unclaimed tier can ever be
 * claimed, so tiers are taken strictly in order. Progress lives in csPlayerSecure as the
 * GetIncentiveCount key, stored as Count_N, plus one GetIncentiveState_i flag per tier. OnEnable
 * and ShowIncentivePopup run GetStateSetting, which loads the next tier index and decides
 * eligibility, and then RefreshList, which switches claimed tiers to their done buttons.
 * ButtonActionGet grants the current tier's currency, chests or hero through the shop and main
 * controllers, shows a result popup and recomputes state; HeroGet performs hero grants, turning
 * duplicates into copies or currency.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Listener is overridden so this controller can be handed to ShowMessagePopup as the receiver for
/// the tier-12 message and react to its PopupOk tag.
/// </summary>
public class csIncentiveController : csEventReceiver
{
    /// <summary>
    /// Gives access to the main controller (center anchor, message popups, system messages, chest
    /// grants, item list) and to RefreshCharge, which runs after every claim attempt and again
    /// inside HeroGet when a duplicate hero is paid out as currency.
    /// </summary>
    public csShopController mShopController;

    /// <summary>
    /// One claim button per tier, indexed 0 to 15 to match the GetIncentiveState_i flags.
    /// RefreshList indexes this list and mDoneButton up to 15, so each list needs at least 16
    /// entries or the List indexer throws.
    /// </summary>
    public List<GameObject> mGetButton = new List<GameObject>();
    /// <summary>
    /// Done markers paired index for index with mGetButton; for a claimed tier RefreshList
    /// activates the marker and hides the claim button.
    /// </summary>
    public List<GameObject> mDoneButton = new List<GameObject>();

    /// <summary>
    /// True only when the YearSalary threshold of tier mGetIndex is met. GetStateSetting sets it;
    /// ButtonActionGet clears it after every attempt and immediately recomputes it through
    /// ShowIncentivePopup.
    /// </summary>
    bool mGetState = false;
    /// <summary>
    /// Number of tiers claimed so far, which is also the index of the next tier to claim. Loaded
    /// from GetIncentiveCount and raised by one only when a branch in ButtonActionGet succeeds.
    /// </summary>
    int mGetIndex = 0;

    /// <summary>
    /// Unity calls this each time the object becomes active, so the ladder is re-read from storage
    /// whenever the popup is opened.
    /// </summary>
    private void OnEnable()
    {
        ShowIncentivePopup();
    }

    /// <summary>
    /// Public entry that reloads eligibility and then the button list. ButtonActionGet calls it at
    /// the end of every attempt so that mGetState and the buttons follow what was just written to
    /// storage.
    /// </summary>
    public void ShowIncentivePopup()
    {
        GetStateSetting();
        RefreshList();
    }

    /// <summary>
    /// Only the PopupOk tag is handled, which is the tag tier 12 passes together with this
    /// controller to ShowMessagePopup; handling it hides the main controller's message popup. Other
    /// tags, the info dictionary and the transform are ignored.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "PopupOk")
        {
            mShopController.mMainController.mMessagePopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Works out which tier is next and whether the YearSalary count has reached that tier's
    /// threshold. Only the threshold for the current mGetIndex is tested; earlier thresholds no
    /// longer matter because those tiers are already claimed.
    /// </summary>
    void GetStateSetting()
    {
        // int.Parse throws if the stored count is not a whole number or is beyond int range; the
        // largest threshold below, 2,000,000,000, still fits in an int.
        int month = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
        string getIndextxt = csPlayerSecure.GetInstance().GetString("GetIncentiveCount");
        // Progress is stored as Count_N, so stripping the prefix leaves N. If nothing remains, the
        // player is treated as having claimed zero tiers.
        getIndextxt = getIndextxt.Replace("Count_", string.Empty);
        if (getIndextxt == string.Empty) getIndextxt = "0";
        mGetIndex = int.Parse(getIndextxt);
        // Reset before the checks so that only a matching threshold can turn it on. Once mGetIndex
        // reaches 16 no line matches and it stays false, which ends the ladder.
        mGetState = false;

        // At most one of these lines can match, the one for the current index. Thresholds rise
        // with the tier: at mGetIndex 3 a count of 4,000,000 leaves mGetState false because tier 3
        // needs 5,000,000, while a count of exactly 5,000,000 makes it true.
        if (mGetIndex == 0 && month >= 1000000) mGetState = true;
        if (mGetIndex == 1 && month >= 2000000) mGetState = true;
        if (mGetIndex == 2 && month >= 3000000) mGetState = true;
        if (mGetIndex == 3 && month >= 5000000) mGetState = true;
        if (mGetIndex == 4 && month >= 8000000) mGetState = true;
        if (mGetIndex == 5 && month >= 15000000) mGetState = true;
        if (mGetIndex == 6 && month >= 22000000) mGetState = true;
        if (mGetIndex == 7 && month >= 30000000) mGetState = true;
        if (mGetIndex == 8 && month >= 40000000) mGetState = true;
        if (mGetIndex == 9 && month >= 60000000) mGetState = true;
        if (mGetIndex == 10 && month >= 100000000) mGetState = true;
        if (mGetIndex == 11 && month >= 300000000) mGetState = true;
        if (mGetIndex == 12 && month >= 500000000) mGetState = true;
        if (mGetIndex == 13 && month >= 800000000) mGetState = true;
        if (mGetIndex == 14 && month >= 1200000000) mGetState = true;
        if (mGetIndex == 15 && month >= 2000000000) mGetState = true;
    }

    /// <summary>
    /// Syncs the per-tier buttons with storage for all sixteen tiers. A tier is shown as done when
    /// its flag is Y, or when its index is below the stored claim count, in which case the missing
    /// flag is written as Y. Tiers that match neither case are left untouched: this method only
    /// ever switches buttons to the done state, never back.
    /// </summary>
    void RefreshList()
    {
        for (int i = 0; i < 16; i++)
        {
            // Y marks a claimed tier; any other stored value, including nothing, falls through to
            // the count check.
            string getStatetxt = csPlayerSecure.GetInstance().GetString("GetIncentiveState_" + i.ToString());
            if (getStatetxt == "Y")
            {
                mGetButton[i].SetActive(false);
                mDoneButton[i].SetActive(true);
            }
            else
            {
                // The count is re-read from storage for each unflagged tier instead of taken from
                // mGetIndex, so this method does not depend on GetStateSetting having run first.
                string getIndextxt = csPlayerSecure.GetInstance().GetString("GetIncentiveCount");
                getIndextxt = getIndextxt.Replace("Count_", string.Empty);
                if (getIndextxt == string.Empty) getIndextxt = "0";
                int getIndex = int.Parse(getIndextxt);

                // Back-fills flags from the count. With Count_4 stored, tiers 0 to 3 are marked Y
                // and shown as done even if their individual flags were never written.
                if (i < getIndex)
                {
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_" + i, "Y");
                    mGetButton[i].SetActive(false);
                    mDoneButton[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Handles a press of the claim button. When eligible, exactly one branch runs, chosen by
    /// mGetIndex. A successful branch raises mGetIndex, stores it as Count_N, sets that tier's
    /// flag, grants the reward and shows a result; a branch whose room or slot check fails shows a
    /// system message and writes nothing. Whatever happens, the state is cleared and recomputed at
    /// the end.
    /// </summary>
    public void ButtonActionGet()
    {
        // mGetState comes from the last GetStateSetting run; when it is false the press only shows
        // the Text_1_213 system message.
        if (mGetState)
        {
            // Tiers 0, 1, 2, 5 and 11 grant a fixed currency amount with no further check; the
            // amount string given to AddItemCount is the same string shown in the popup.
            if (mGetIndex == 0)
            {
                // The index and stored count advance before the reward is granted; the stored
                // count is what RefreshList and GetStateSetting read back later.
                mGetIndex++;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_0", "Y");
                // The result popup is built from a prefab, parented under the main controller's
                // center anchor, scaled to one and placed at the world origin; every granting
                // branch except tier 12 repeats this setup.
                GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                // SetParent keeps world scale by default, so the local scale is set back to one
                // after parenting.
                resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                resultPopup.transform.position = Vector3.zero;
                csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                // Gold goes to the CurrentGold item; the false argument is passed the same way in
                // every AddItemCount call in this class.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "30000", false);
                popup.ShowPopup("Item", LO.UILabelString("Text_1_210"), "Ui_Icon_Shop_Gold", "Ui_Icon_Gold", "30000");
            }
            else if (mGetIndex == 1)
            {
                mGetIndex++;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_1", "Y");
                GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                resultPopup.transform.position = Vector3.zero;
                csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                // Tier 1 pays 30 gems into CurrentGem, displayed with the gem icon pair.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "30", false);
                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", "30");
            }
            else if (mGetIndex == 2)
            {
                mGetIndex++;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_2", "Y");
                GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                resultPopup.transform.position = Vector3.zero;
                csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                // Tier 2 pays 500 into CurrentHonor, displayed with the badge icon pair.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500", false);
                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", "500");
            }
            else if (mGetIndex == 3)
            {
                // Chest tier granting one S chest, but only if a slot is free. getType records
                // which slot pool has room; it is not passed on and only decides whether the grant
                // happens at all.
                string getType = string.Empty;
                // The AddBox pool is considered only once tier 12's flag is Y; tier 12's claim
                // does nothing but set that flag and show a message.
                string openstate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (openstate == "Y")
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    // With no stored AddBox slot count, one slot is assumed. Example: 1 slot and 0
                    // AddBox carried gives 1 > 0, so there is room.
                    if (buttonSlotCounttxt == string.Empty) buttonSlotCounttxt = "1";
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    if (buttonSlotCount > buttonSlotCarryCount)
                    {
                        getType = "AddBox";
                    }
                }
                if (getType == string.Empty)
                {
                    // Fallback pool: the OpenHeroItemButtonSlotCount slots are shared by boxes and
                    // items, so both carried counts are added. Example: 6 slots holding 3 boxes
                    // and 2 items gives 6 > 5, room for one chest.
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int buttonSlotCarryCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                    if (buttonSlotCount > buttonSlotCarryCount + buttonSlotCarryCount2)
                    {
                        getType = "Box";
                    }
                }
                // With no room in either pool the tier stays unclaimed and Text_1_122 is shown;
                // the next press runs the same checks again.
                if (getType != string.Empty)
                {
                    mGetIndex++;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_3", "Y");
                    GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                    resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                    resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                    resultPopup.transform.position = Vector3.zero;
                    csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                    // One chest is granted through the main controller; the item list is refreshed
                    // afterwards only if its controller currently exists.
                    mShopController.mMainController.BoxGet(null, "S", 0, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    // The chest popup receives the grade label as its fourth argument and empty
                    // icon and amount strings.
                    popup.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "A", string.Empty);
                }
                else
                {
                    // Nothing was written, so mGetIndex and the stored count still point at tier
                    // 3.
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
                }
            }
            else if (mGetIndex == 4)
            {
                // Hero tier for Hero_54. heroCount selects which OpenHeroButtonSlot_ flag is read:
                // the one keyed by the current number of heroes.
                int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                string buttonstate = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount);
                // Ownership is searched in the roster, then the house, then the house popup; -1
                // from all three means the hero is held nowhere. The result is used only when the
                // roster has 12 or more heroes.
                int getHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_54");
                if (getHeroIndex == -1)
                {
                    getHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_54");
                    if (getHeroIndex == -1)
                    {
                        getHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_54");
                    }
                }

                // Below 12 heroes the claim needs the slot flag for the current count to be Y. At
                // 12 or more it needs the hero already held somewhere, so HeroGet adds a copy or
                // pays currency instead of adding a roster entry. Example: heroCount 12 with
                // Hero_54 found nowhere shows Text_1_132 and leaves the tier unclaimed.
                if (heroCount < 12)
                {
                    if (buttonstate == "Y")
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_4", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        // HeroGet returns Hero when it added a new hero or a copy, otherwise the
                        // currency name it paid out in. Gem selects the gem popup; any other
                        // result falls through to the badge popup.
                        string bt = HeroGet("Hero_54");
                        if (bt == "Hero")
                        {
                            popup.ShowPopup("Hero", LO.UILabelString("Text_1_208"), "Icon_Chara_052", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            // BuyPrice is read here only for display; HeroGet has already added
                            // this same amount to the player's currency.
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_54", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        // The slot flag for the current hero count is not Y, so Text_1_133 is
                        // shown and nothing is granted.
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                    }
                }
                else
                {
                    // With a full roster the hero must already be held, which sends HeroGet down
                    // its copy or currency path.
                    if (getHeroIndex != -1)
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_4", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_54");
                        if (bt == "Hero")
                        {
                            popup.ShowPopup("Hero", LO.UILabelString("Text_1_208"), "Icon_Chara_052", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_54", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
                    }
                }
            }
            else if (mGetIndex == 5)
            {
                // Tier 5 follows the fixed-grant pattern of tiers 0 to 2 and pays 80 gems.
                mGetIndex++;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_5", "Y");
                GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                resultPopup.transform.position = Vector3.zero;
                csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "80", false);
                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", "80");
            }
            else if (mGetIndex == 6)
            {
                // Same room check as tier 3, but two S chests are granted, so each pool is
                // compared against carried count plus one, meaning at least two free slots.
                string getType = string.Empty;
                string openstate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (openstate == "Y")
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    if (buttonSlotCounttxt == string.Empty) buttonSlotCounttxt = "1";
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    // Example: 3 AddBox slots with 1 carried gives 3 > 2, room for two chests.
                    if (buttonSlotCount > buttonSlotCarryCount + 1)
                    {
                        getType = "AddBox";
                    }
                }
                if (getType == string.Empty)
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int buttonSlotCarryCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

                    // Example: 6 slots holding 3 boxes and 2 items gives 6 > 6, which is false;
                    // only one slot is free, so the claim is refused.
                    if (buttonSlotCount > buttonSlotCarryCount + buttonSlotCarryCount2 + 1)
                    {
                        getType = "Box";
                    }
                }
                if (getType != string.Empty)
                {
                    mGetIndex++;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_6", "Y");
                    GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                    resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                    resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                    resultPopup.transform.position = Vector3.zero;
                    csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                    // Two calls, one per chest, matching the two free slots required above.
                    mShopController.mMainController.BoxGet(null, "S", 0, "Incentive", true);
                    mShopController.mMainController.BoxGet(null, "S", 0, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    popup.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "A", string.Empty);
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
                }
            }
            else if (mGetIndex == 7)
            {
                // Same hero flow as tier 4, applied to Hero_58 with its own name label and icon.
                int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                string buttonstate = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount);
                int getHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_58");
                if (getHeroIndex == -1)
                {
                    getHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_58");
                    if (getHeroIndex == -1)
                    {
                        getHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_58");
                    }
                }

                // As in tier 4, the slot flag decides below 12 heroes and prior ownership decides
                // at 12 or more.
                if (heroCount < 12)
                {
                    if (buttonstate == "Y")
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_7", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_58");
                        if (bt == "Hero")
                        {
                            popup.ShowPopup("Hero", LO.UILabelString("Text_1_207"), "Icon_Chara_063", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_58", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                    }
                }
                else
                {
                    if (getHeroIndex != -1)
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_7", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_58");
                        if (bt == "Hero")
                        {
                            popup.ShowPopup("Hero", LO.UILabelString("Text_1_207"), "Icon_Chara_063", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_58", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
                    }
                }
            }
            else if (mGetIndex == 8)
            {
                // Hero_60 follows the tier 4 flow; its popup shows the SS grade label instead of
                // S.
                int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                string buttonstate = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount);
                int getHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_60");
                if (getHeroIndex == -1)
                {
                    getHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_60");
                    if (getHeroIndex == -1)
                    {
                        getHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_60");
                    }
                }

                // Below 12 heroes, OpenHeroButtonSlot_ for the current count must be Y; otherwise
                // Hero_60 must already be held.
                if (heroCount < 12)
                {
                    if (buttonstate == "Y")
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_8", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_60");
                        if (bt == "Hero")
                        {
                            popup.ShowPopup("Hero", LO.UILabelString("Text_1_209"), "Icon_Chara_057", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_60", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                    }
                }
                else
                {
                    if (getHeroIndex != -1)
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_8", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_60");
                        if (bt == "Hero")
                        {
                            popup.ShowPopup("Hero", LO.UILabelString("Text_1_209"), "Icon_Chara_057", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_60", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
                    }
                }
            }
            else if (mGetIndex == 9)
            {
                // Hero_64 uses the tier 4 checks; here the ownership lookup runs before the slot
                // flag is read, which cannot change the result because neither step writes
                // anything.
                int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                int getHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_64");

                string buttonstate = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount);
                if (getHeroIndex == -1)
                {
                    getHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_64");
                    if (getHeroIndex == -1)
                    {
                        getHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_64");
                    }
                }

                // Same split on a roster of 12 heroes as the earlier hero tiers.
                if (heroCount < 12)
                {
                    if (buttonstate == "Y")
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_9", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_64");
                        if (bt == "Hero")
                        {
                            // The hero name comes from the XML column Name_ plus the stored
                            // language code, falling back to kr when no language is stored,
                            // instead of from a UI label key.
                            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (language == string.Empty) language = "kr";
                            string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "Name_" + language);
                            popup.ShowPopup("Hero", heroName, "Icon_Chara_064", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                    }
                }
                else
                {
                    // At 12 or more heroes, the lookup result computed above decides whether the
                    // grant can go ahead.
                    if (getHeroIndex != -1)
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_9", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_64");
                        if (bt == "Hero")
                        {
                            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (language == string.Empty) language = "kr";
                            string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "Name_" + language);
                            popup.ShowPopup("Hero", heroName, "Icon_Chara_064", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
                    }
                }
            }
            else if (mGetIndex == 10)
            {
                // Chest tier granting two SS chests, with the same two-free-slot rule as tier 6.
                string getType = string.Empty;
                string openstate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (openstate == "Y")
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    if (buttonSlotCounttxt == string.Empty) buttonSlotCounttxt = "1";
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    // Both pools again require carried plus one, so a single free slot is not
                    // enough.
                    if (buttonSlotCount > buttonSlotCarryCount + 1)
                    {
                        getType = "AddBox";
                    }
                }
                if (getType == string.Empty)
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int buttonSlotCarryCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                    if (buttonSlotCount > buttonSlotCarryCount + buttonSlotCarryCount2 + 1)
                    {
                        getType = "Box";
                    }
                }
                // The two BoxGet calls below differ from tier 6 only in grade and numeric
                // argument; the popup shows the S label.
                if (getType != string.Empty)
                {
                    mGetIndex++;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_10", "Y");
                    GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                    resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                    resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                    resultPopup.transform.position = Vector3.zero;
                    csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                    mShopController.mMainController.BoxGet(null, "SS", 7, "Incentive", true);
                    mShopController.mMainController.BoxGet(null, "SS", 7, "Incentive", true);
                    if(mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    popup.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "S", string.Empty);
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
                }
            }
            else if (mGetIndex == 11)
            {
                // Tier 11 pays a fixed 30000 into CurrentHonor.
                mGetIndex++;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_11", "Y");
                GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                resultPopup.transform.position = Vector3.zero;
                csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "30000", false);
                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", "30000");
            }
            else if (mGetIndex == 12)
            {
                // Tier 12 grants no item. It advances the count and sets GetIncentiveState_12, the
                // flag that opens the AddBox pool in the chest tiers, then shows a message popup
                // whose OK tag is handled by Listener.
                mGetIndex++;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_12", "Y");
                mShopController.mMainController.ShowMessagePopup(LO.UILabelString("Text_1_391"), this, "PopupOk", LO.UILabelString("Text_1_29"));
            }
            else if (mGetIndex == 13)
            {
                // Chest tier granting two W chests, with the same room rules as tier 6.
                string getType = string.Empty;
                string openstate = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (openstate == "Y")
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    if (buttonSlotCounttxt == string.Empty) buttonSlotCounttxt = "1";
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    // AddBox needs two free slots, as in the other two-chest tiers.
                    if (buttonSlotCount > buttonSlotCarryCount + 1)
                    {
                        getType = "AddBox";
                    }
                }
                if (getType == string.Empty)
                {
                    string buttonSlotCounttxt = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    buttonSlotCounttxt = buttonSlotCounttxt.Replace("Count_", string.Empty);
                    int buttonSlotCount = int.Parse(buttonSlotCounttxt);
                    int buttonSlotCarryCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int buttonSlotCarryCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));

                    // Shared Box and Item slots must also leave at least two free.
                    if (buttonSlotCount > buttonSlotCarryCount + buttonSlotCarryCount2 + 1)
                    {
                        getType = "Box";
                    }
                }
                if (getType != string.Empty)
                {
                    mGetIndex++;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_13", "Y");
                    GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                    resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                    resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                    resultPopup.transform.position = Vector3.zero;
                    csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                    // Two W chests, one per call, followed by the optional item list refresh.
                    mShopController.mMainController.BoxGet(null, "W", 8, "Incentive", true);
                    mShopController.mMainController.BoxGet(null, "W", 8, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    popup.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "W", string.Empty);
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"));
                }
            }
            else if (mGetIndex == 14)
            {
                // Hero_73 follows the tier 4 flow; like tier 9 it reads the hero name from the
                // language column.
                int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                int getHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_73");
                string buttonstate = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount);
                if (getHeroIndex == -1)
                {
                    getHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_73");
                    if (getHeroIndex == -1)
                    {
                        getHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_73");
                    }
                }

                // Below 12 heroes the slot flag decides; at 12 or more Hero_73 must already be
                // held.
                if (heroCount < 12)
                {
                    if (buttonstate == "Y")
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_14", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_73");
                        if (bt == "Hero")
                        {
                            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (language == string.Empty) language = "kr";
                            string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "Name_" + language);
                            popup.ShowPopup("Hero", heroName, "Icon_Chara_072", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                    }
                }
                else
                {
                    // Full-roster path: only a hero already held can be granted, as a copy or as
                    // currency.
                    if (getHeroIndex != -1)
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_14", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_73");
                        if (bt == "Hero")
                        {
                            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (language == string.Empty) language = "kr";
                            string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "Name_" + language);
                            popup.ShowPopup("Hero", heroName, "Icon_Chara_064", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
                    }
                }
            }
            else if (mGetIndex == 15)
            {
                // Final tier, Hero_72. Once it is claimed mGetIndex becomes 16, no threshold in
                // GetStateSetting matches, and further presses only show Text_1_213.
                int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                int getHeroIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_72");
                string buttonstate = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount);
                if (getHeroIndex == -1)
                {
                    getHeroIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_72");
                    if (getHeroIndex == -1)
                    {
                        getHeroIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_72");
                    }
                }
                // Same split on a roster of 12 heroes as the other hero tiers.
                if (heroCount < 12)
                {
                    if (buttonstate == "Y")
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_15", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_72");
                        if (bt == "Hero")
                        {
                            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (language == string.Empty) language = "kr";
                            string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "Name_" + language);
                            popup.ShowPopup("Hero", heroName, "Icon_Chara_072", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"));
                    }
                }
                else
                {
                    // Full-roster path for the last tier, using the ownership lookup from above.
                    if (getHeroIndex != -1)
                    {
                        mGetIndex++;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_15", "Y");
                        GameObject resultPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup");
                        resultPopup.transform.SetParent(mShopController.mMainController.mAnchor_Center);
                        resultPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                        resultPopup.transform.position = Vector3.zero;
                        csGetIncentivePopup popup = resultPopup.GetComponent<csGetIncentivePopup>();
                        string bt = HeroGet("Hero_72");
                        if (bt == "Hero")
                        {
                            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (language == string.Empty) language = "kr";
                            string heroName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "Name_" + language);
                            popup.ShowPopup("Hero", heroName, "Icon_Chara_072", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "BuyPrice");
                            if (bt == "Gem")
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", buyPrice);
                            }
                            else
                            {
                                popup.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", buyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"));
                    }
                }
            }

            // Runs after every branch, whether it granted or refused: eligibility is cleared, the
            // shop's currency display refreshed, and ShowIncentivePopup recomputes mGetState for
            // the new mGetIndex from storage and updates the buttons.
            mGetState = false;
            mShopController.RefreshCharge(true);
            ShowIncentivePopup();
        }
        else
        {
            // Not eligible for the next tier, or no tiers remain; nothing is written.
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_213"));
        }
    }

    /// <summary>
    /// Grants one unit of the given hero and reports what was given. A hero held nowhere becomes a
    /// new level-1 roster entry; a held hero gains one copy while its remaining upgrades still need
    /// more copies than it has; otherwise the hero's BuyPrice is paid out in its BuyPriceType
    /// currency. Returns Hero for the first two cases and the currency name otherwise.
    /// </summary>
    string HeroGet(string _key)
    {
        string _itemType = string.Empty;
        // These record which collection the hero was found in, so the copy count is read from and
        // written back to that same collection.
        bool houseState = false;
        bool popupState = false;

        // Same three-stage search as in ButtonActionGet: roster, then house, then house popup,
        // with -1 meaning not found.
        int haveInex = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
        if (haveInex == -1)
        {
            haveInex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
            if (haveInex != -1)
            {
                houseState = true;
            }
            else
            {
                haveInex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
                if (haveInex != -1)
                {
                    popupState = true;
                }
            }
        }

        // The hero's static table row; the Dictionary indexer throws if a column used below, such
        // as AttackType, MaxHp, DieTime, Class or GradeMax, is missing.
        Dictionary<string, string> HeroData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);

        // The hero is held nowhere, so it is created rather than duplicated.
        if (haveInex == -1)
        {
            //보유중이지 않은 상태
            _itemType = "Hero";
            // New roster entry with starting values: level 1, ready for battle, no running death
            // timer, zero copies and zero upgrades; attack data, death time and class come from
            // the table.
            Dictionary<string, string> NewTableData = new Dictionary<string, string>();
            NewTableData.Add("Key", _key);
            NewTableData.Add("Level", "1");
            NewTableData.Add("BattleState", "Ready");
            NewTableData.Add("CurrentDieTimeIng", "0");
            // The death timer and current HP are kept in csPlayerSecure under per-hero keys with
            // Time_ and Hp_ prefixes, not in the entry itself.
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_" + 0);
            NewTableData.Add("DieServerTime", "0");
            NewTableData.Add("AttackType", HeroData["AttackType"]);
            NewTableData.Add("AttackCount", HeroData["AttackCount"]);
            // AttackType picks the attack trigger and body prefab. An unlisted type gets only the
            // arrow prefab and no AttackTriger key at all.
            if (HeroData["AttackType"] == "Short")
            {
                NewTableData.Add("AttackTriger", "Attack");
                NewTableData.Add("HeroObjName", "char/Character_Base");
            }
            else if (HeroData["AttackType"] == "Long")
            {
                NewTableData.Add("AttackTriger", "Arrow");
                NewTableData.Add("HeroObjName", "char/CharacterArrow_Base");
            }
            else if (HeroData["AttackType"] == "Magic")
            {
                NewTableData.Add("AttackTriger", "Magic");
                NewTableData.Add("HeroObjName", "char/CharacterArrow_Base");
            }
            else if (HeroData["AttackType"] == "Sturn")
            {
                NewTableData.Add("AttackTriger", "Attack");
                NewTableData.Add("HeroObjName", "char/Character_Base");
            }
            else if (HeroData["AttackType"] == "Gold")
            {
                NewTableData.Add("AttackTriger", "Attack");
                NewTableData.Add("HeroObjName", "char/CharacterGold_Base");
            }
            else if (HeroData["AttackType"] == "Spear")
            {
                NewTableData.Add("AttackTriger", "Degger");
                NewTableData.Add("HeroObjName", "char/Character_Base");
            }
            else
            {
                NewTableData.Add("HeroObjName", "char/CharacterArrow_Base");
            }

            // HP starts at the table's MaxHp, stored with the Hp_ prefix.
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + HeroData["MaxHp"]);
            NewTableData.Add("DieTimeAddCount", "0");
            NewTableData.Add("CurrentDieTime", HeroData["DieTime"]);
            NewTableData.Add("HeroCount", "0");
            NewTableData.Add("HeroUpGradeCount", "0");
            NewTableData.Add("Class", HeroData["Class"]);
            csPlayerInfoManager.GetInstance().AddHeroInfoDic(NewTableData);
        }
        else
        {
            // Copy and upgrade counts are read from whichever collection the lookup found the hero
            // in.
            int haveCount = 0;
            int upGradeCount = 0;
            if (houseState == false)
            {
                if (popupState == false)
                {
                    haveCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(haveInex, "HeroCount"));
                    upGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(haveInex, "HeroUpGradeCount"));
                }
                else
                {
                    haveCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(haveInex, "HeroCount"));
                    upGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(haveInex, "HeroUpGradeCount"));
                }
            }
            else
            {
                haveCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(haveInex, "HeroCount"));
                upGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(haveInex, "HeroUpGradeCount"));
            }
            // needCount totals the copies required to raise the hero from its current upgrade
            // level up to GradeMax.
            int gradeMax = int.Parse(HeroData["GradeMax"]);
            int needCount = 0;

            // Steps below 9 cost their index plus one; later steps cost 9 + (i - 8) * 5 for HONOR
            // heroes and 10 otherwise. Example: upgrade 0 and GradeMax 10 on a non-HONOR hero
            // gives 1 + 2 + ... + 9 = 45, plus 10, so 55. An HONOR hero at upgrade 8 with GradeMax
            // 11 needs 9 + 14 + 19 = 42.
            for (int i = upGradeCount; i < gradeMax; i++)
            {
                if (i < 9)
                {
                    needCount += (i + 1);
                }
                else if (HeroData["BuyPriceType"] == "HONOR")
                {
                    needCount += (9 + (i - 8) * 5);
                }
                else
                {
                    needCount += 10;
                }
            }

            // While the copies held are fewer than needCount, one more copy is granted. Example:
            // 54 held against 55 needed adds the 55th copy; with 55 held, the next grant pays
            // currency instead.
            if (needCount > haveCount)
            {
                _itemType = "Hero";
                // The raised count is written to the same collection it was read from, chosen by
                // houseState and popupState.
                haveCount++;
                if (houseState == true)
                {
                    csPlayerInfoManager.GetInstance().SetHouseHeroInfo(haveInex, "HeroCount", haveCount.ToString());
                }
                else
                {
                    if (popupState == false)
                    {
                        csPlayerInfoManager.GetInstance().SetHeroInfo(haveInex, "HeroCount", haveCount.ToString());
                    }
                    else
                    {
                        csPlayerInfoManager.GetInstance().SetHousePopupInfo(haveInex, "HeroCount", haveCount.ToString());
                    }
                }
            }
            else
            {
                // Table codes are mapped to the suffix of the Current currency items: HONOR
                // becomes Honor and ZEM becomes Gem; RainBow and any other value pass through
                // unchanged.
                string buyPriceType = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPriceType");

                if (buyPriceType == "HONOR")
                {
                    buyPriceType = "Honor";
                }
                else if (buyPriceType == "ZEM")
                {
                    buyPriceType = "Gem";
                }
                else if (buyPriceType == "RainBow")
                {
                    buyPriceType = "RainBow";
                }

                // The returned value is the mapped currency name, which ButtonActionGet compares
                // with Gem to choose its popup.
                _itemType = buyPriceType;
                string buyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice");
                // Adds BuyPrice to the Current-prefixed item and refreshes the shop's currency
                // display; ButtonActionGet re-reads BuyPrice only to show the same amount.
                csCashItemInfoManager.GetInstance().AddItemCount("Current" + buyPriceType, buyPrice, false);
                mShopController.RefreshCharge(false);
            }
        }

        return _itemType;
    }
}
