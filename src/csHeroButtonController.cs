/*
 * Binds the player's hero records to a fixed row of hero buttons in a scroll view and keeps each
 * dead hero's stored death timer in step with a game timer. Enabling scrolls back to the start and
 * rebuilds the buttons. RefreshList reads the records, fills one button per record, links heroes
 * in battle to their spawned hero objects, and shows the remaining buttons as empty slots or as
 * the next slot to open. DieServerTime sets or advances the stored elapsed time for heroes whose
 * state is "Die".
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroButtonController : MonoBehaviour
{
    public csMainGameController mMainController;

    public csEnemyCreateController mEnemyController;

    public csDragonMapController mDragonMapController;

    public UILabel mCountLabel;

    public UIScrollView mScrollView;

    /// <summary>
    /// Buttons in display order; their count limits how many rows RefreshList touches.
    /// </summary>
    public List<csHeroButtonDragDrop> mListButton = new List<csHeroButtonDragDrop>();

    /// <summary>
    /// Latest records from the player info manager, each read through the keys "Key", "BattleState"
    /// and "DieServerTime".
    /// </summary>
    private List<Dictionary<string, string>> mHeroInfo = new List<Dictionary<string, string>>();

    private void OnEnable()
    {
        this.mScrollView.SetDragAmount(0f, 0f, false);
        this.RefreshList(false);
    }

    /// <summary>
    /// Clears the server-time flag on every button; the flag itself lives on the button class.
    /// </summary>
    public void DieTimeRefresh()
    {
        for (int i = 0; i < this.mListButton.Count; i++)
        {
            this.mListButton[i].mServerTimeState = false;
        }
    }

    public void RefreshList(bool _add = false)
    {
        this.mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
        // The stored value carries a "Count_" prefix; stripping it leaves the open slot count,
        // shown as for example "(3/5)" and parsed again for the empty rows.
        string str = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        str = str.Replace("Count_", string.Empty);
        this.mCountLabel.text = "(" + this.mHeroInfo.Count.ToString() + "/" + str + ")";
        List<GameObject> mHeroObj = new List<GameObject>();
        // The enemy controller wins over the dragon map; with neither, the list stays empty and
        // battle heroes get no link from it.
        if (this.mEnemyController != null)
        {
            mHeroObj = this.mEnemyController.mHeroObj;
        }
        else if (this.mDragonMapController != null)
        {
            mHeroObj = this.mDragonMapController.mHeroList;
        }
        // Every row below the record count adds one, so num equals i for those rows and stops at
        // the record count afterwards.
        int num = 0;
        for (int i = 0; i < this.mListButton.Count; i++)
        {
            this.mListButton[i].InvokeReset();
            this.mListButton[i].mListIndex = i;
            if (_add)
            {
                this.mListButton[num].mHeroBase = null;
            }
            if (this.mHeroInfo.Count > i)
            {
                this.mListButton[i].gameObject.SetActive(true);
                // Heroes in battle get the same button data as others plus a two-way link to their
                // hero object.
                string str2 = this.mHeroInfo[i]["BattleState"];
                if (str2 != "Battle")
                {
                    this.mListButton[num].mHeroInfo = this.mHeroInfo[i];
                    this.mListButton[num].mIndex = i;
                    this.mListButton[num].mKey = this.mHeroInfo[i]["Key"];
                    this.mListButton[num].RefreshInfo();
                    num++;
                }
                else if (this.mHeroInfo[i]["BattleState"] == "Battle")
                {
                    // Matching is by key; if several objects match, the last one found stays
                    // linked.
                    for (int j = 0; j < mHeroObj.Count; j++)
                    {
                        csHeroBase component = mHeroObj[j].GetComponent<csHeroBase>();
                        if (component.mHeroKey == this.mHeroInfo[i]["Key"])
                        {
                            this.mListButton[num].mHeroBase = component;
                            component.mIndex = i;
                            component.mHeroButton = this.mListButton[num];
                        }
                    }
                    // Wanted-mode heroes are checked after the field list, so a match here
                    // replaces one found above.
                    if (this.mMainController.mWantedController != null)
                    {
                        List<GameObject> list2 = this.mMainController.mWantedController.mHeroObj;
                        for (int k = 0; k < list2.Count; k++)
                        {
                            csHeroBase component2 = list2[k].GetComponent<csHeroBase>();
                            if (component2.mHeroKey == this.mHeroInfo[i]["Key"])
                            {
                                this.mListButton[num].mHeroBase = component2;
                                component2.mIndex = i;
                                component2.mHeroButton = this.mListButton[num];
                            }
                        }
                    }
                    this.mListButton[num].mHeroInfo = this.mHeroInfo[i];
                    this.mListButton[num].mIndex = i;
                    this.mListButton[num].mKey = this.mHeroInfo[i]["Key"];
                    this.mListButton[num].RefreshInfo();
                    num++;
                }
            }
            else
            {
                // Example with str "5" and three heroes: rows 3 and 4 are below 5, so they are
                // saved as "Y" and shown empty; at row 5, if not yet marked, the slot-open button
                // shows and the loop stops, leaving later buttons as they were.
                int num4 = int.Parse(str);
                string str4 = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + i.ToString());
                if ((str4 == string.Empty) || (str4 == "N"))
                {
                    if (num4 > i)
                    {
                        csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_" + i.ToString(), "Y");
                        this.mListButton[i].gameObject.SetActive(true);
                        this.mListButton[i].EmptySlot();
                    }
                    else
                    {
                        this.mListButton[i].gameObject.SetActive(true);
                        this.mListButton[i].SlotOpen();
                        break;
                    }
                }
                else
                {
                    // A slot already marked with anything other than empty or "N" shows as empty
                    // without stopping the loop.
                    this.mListButton[i].gameObject.SetActive(true);
                    this.mListButton[i].EmptySlot();
                }
            }
        }
    }

    public void DieServerTime()
    {
        this.mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo();
        for (int i = 0; i < this.mHeroInfo.Count; i++)
        {
            if (this.mHeroInfo[i]["BattleState"] == "Die")
            {
                string str = this.mHeroInfo[i]["Key"];
                // A "DieServerTime" of "0" means no base time yet: the base becomes now minus the
                // stored elapsed value, e.g. now 1000 and "Time_30" give 970.
                if (this.mHeroInfo[i]["DieServerTime"] == "0")
                {
                    string src = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + str);
                    src = src.Replace("Time_", string.Empty);
                    // A missing entry counts as zero elapsed.
                    if (src == string.Empty)
                    {
                        src = "0";
                    }
                    int num2 = int.Parse(src);
                    int num3 = csTimerCheckedUtill.GetInstance().GetTime();
                    num3 -= num2;
                    csPlayerInfoManager.GetInstance().SetHeroInfo(i, "DieServerTime", num3.ToString());
                }
                else
                {
                    string str3 = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + str);
                    str3 = str3.Replace("Time_", string.Empty);
                    if (str3 == string.Empty)
                    {
                        str3 = "0";
                    }
                    int num4 = int.Parse(str3);
                    int num5 = csTimerCheckedUtill.GetInstance().GetTime();
                    int num6 = int.Parse(this.mHeroInfo[i]["DieServerTime"]);
                    num5 -= num6;
                    // Elapsed is now minus base; the stored value only grows to it, e.g. now 1100,
                    // base 970, stored 30 gives 100 extra and a new stored 130.
                    num5 -= num4;
                    if (num5 > 0)
                    {
                        num4 += num5;
                    }
                    csPlayerSecure.GetInstance().SetString("DieTimeIng_" + str, "Time_" + num4.ToString());
                }
            }
        }
    }
}
