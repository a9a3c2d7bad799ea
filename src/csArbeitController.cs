/*
 * Assigns arbeit slots to house heroes whose ArbeitState is not "Y", one slot per hero at most.
 * CheckArbeit handles one hero by house index, and RefreshArbeit runs the same check over a list
 * of hero objects. Both hand off to Check, which chooses the range of arbeit item types from the
 * hero's class. For each type, Check tests whether the required stage is cleared, whether another
 * hero in mHouseControler already holds it, and whether the cash-item count allows it. The saved
 * "Arbeit_State_N" flags, the hero info and the hero's ArbeitSetting are kept in step when a slot
 * is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class csArbeitController : MonoBehaviour
{
    /// <summary>
    /// Its mHouseHeroList is scanned in Check to find which arbeit indexes other heroes already
    /// hold.
    /// </summary>
    public csHouseController mHouseControler;

    // Use this for initialization
    private void Start()
    {
    }

    public void CheckArbeit(int _index, csHouseHeroController _house)
    {
        Dictionary<string, string> heroInfo = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(_index);

        // Heroes already on an arbeit are skipped, so calling this again for the same hero assigns
        // nothing new.
        if (heroInfo["ArbeitState"] != "Y")
        {
            string _class = heroInfo["Class"];

            Check(_class, _index, _house);
        }
    }

    public void RefreshArbeit(List<GameObject> _hero)
    {
        for (int i = 0; i < _hero.Count; i++)
        {
            csHouseHeroController house = _hero[i].GetComponent<csHouseHeroController>();
            int houseIndex = house.mHouseIndex;
            Dictionary<string, string> heroInfo = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(houseIndex);

            if (heroInfo["ArbeitState"] != "Y")
            {
                string _class = heroInfo["Class"];

                Check(_class, houseIndex, house);
            }
        }
    }

    /// <summary>
    /// Writes "Arbeit_State_i", the hero info keys ArbeitState and ArbeitIndex, and calls
    /// _house.ArbeitSetting(i) for the first type i that passes every check, then stops. If no type
    /// passes, the hero is left unchanged.
    /// </summary>
    private void Check(string _class, int _houseIndex, csHouseHeroController _house)
    {
        string heroClass = _class;
        // Any class other than B, A, S or SS, including an empty one, falls back to types 1 to 2.
        int start = 1;
        int end = 2;

        if (heroClass == "B")
        {
            start = 3;
            end = 4;
        }
        else if (heroClass == "A")
        {
            start = 5;
            end = 6;
        }
        else if (heroClass == "S")
        {
            start = 7;
            end = 8;
        }
        else if (heroClass == "SS")
        {
            // SS has a single type, so the loop below runs once with i = 9.
            start = 9;
            end = 9;
        }

        for (int i = start; i <= end; i++)
        {
            //스테이지 클리어 체크
            bool stageClear = false;
            Dictionary<string, string> itemInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", "Item_Type_" + i);
            string stage = itemInfo["Stage"];

            // A stage of "0" means the type needs no cleared stage.
            if (stage == "0")
            {
                stageClear = true;
            }
            else
            {
                string[] stageValue = stage.Split(new char[] { '_' });

                // A leading zero in the second part is stripped. For example, stage "2_07" splits
                // into "2" and "07" and becomes the key "Map_2_7_State".
                if (stageValue[1][0] == '0')
                {
                    stageValue[1] = stageValue[1].Replace("0", string.Empty);
                }

                string state = csPlayerSecure.GetInstance().GetString("Map_" + stageValue[0] + "_" + stageValue[1] + "_State");

                if (state == "Y")
                {
                    stageClear = true;
                }
            }

            if (stageClear)
            {
                //Y N
                string arbeitState = csPlayerSecure.GetInstance().GetString("Arbeit_State_" + i);

                // A saved state other than "Y" (for example "N" or not yet set) means the slot is
                // not recorded as taken.
                if (arbeitState != "Y")
                {
                    List<GameObject> heroList = mHouseControler.mHouseHeroList;
                    bool checkArbeit = false;

                    // The whole list is scanned, which also includes _house itself, so any hero
                    // whose mArbeitIndex equals i counts as a holder.
                    for (int j = 0; j < heroList.Count; j++)
                    {
                        csHouseHeroController house = heroList[j].GetComponent<csHouseHeroController>();

                        if (house.mArbeitIndex == i.ToString())
                        {
                            checkArbeit = true;
                        }
                    }

                    if (!checkArbeit)
                    {
                        // int.Parse throws if the stored count is not a number.
                        int arbeitCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + i));

                        if (arbeitCount > 0)
                        {
                            csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitState", "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitIndex", i.ToString());
                            _house.ArbeitSetting(i.ToString());

                            break;
                        }
                    }
                    else
                    {
                        // Another hero already holds this type, so the saved flag is brought in
                        // line with that and the next type is tried.
                        csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "Y");
                        continue;
                    }
                }
                else
                {
                    List<GameObject> heroList = mHouseControler.mHouseHeroList;
                    bool checkArbeit = false;

                    for (int j = 0; j < heroList.Count; j++)
                    {
                        csHouseHeroController house = heroList[j].GetComponent<csHouseHeroController>();

                        if (house.mArbeitIndex == i.ToString())
                        {
                            checkArbeit = true;
                        }
                    }

                    // The flag says taken but no hero holds the type, so it is reset to "N". It is
                    // set back to "Y" below only if the count allows.
                    if (!checkArbeit)
                    {
                        csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "N");

                        int arbeitCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + i));

                        if (arbeitCount > 0)
                        {
                            csPlayerSecure.GetInstance().SetString("Arbeit_State_" + i, "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitState", "Y");
                            csPlayerInfoManager.GetInstance().SetHouseHeroInfo(_houseIndex, "ArbeitIndex", i.ToString());
                            _house.ArbeitSetting(i.ToString());

                            break;
                        }
                    }
                }
            }
        }
    }
}
