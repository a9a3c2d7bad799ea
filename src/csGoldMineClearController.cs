/*
 * Result popup for a gold mine run: OK plays the button sound, reports the clear to the enemy
 * controller and destroys the popup; the TimeOverEnd event swaps the time-over view for the fail
 * view.
 */
using System.Collections.Generic;
using UnityEngine;

public class csGoldMineClearController : csEventReceiver
{
    public csEnemyCreateController mEnemyCreateController;
    public UILabel mGoldLabel;
    public GameObject mTimeOverObj;
    public GameObject mFailObj;

    public void ButtonActionOk()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mEnemyCreateController.GoldMineClear();
        Destroy(this.gameObject);
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "TimeOverEnd")
        {
            mTimeOverObj.SetActive(false);
            mFailObj.SetActive(true);
        }
    }
}
