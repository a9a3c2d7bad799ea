/*
 * Counts down a map's wait time once per second and marks the map Ready when the wait runs out.
 * Elapsed seconds are kept in mIngTime and saved to csPlayerSecure as "Time_N" under MapWaitTime_
 * plus mIndex, so the countdown resumes from the stored value. TimeStart reads that value, shows
 * the remaining mm:ss and schedules TimeRefresh, which reschedules itself with Invoke until
 * mIngTime reaches mEndTime. For mIndex "10" with mServerTime set, elapsed time comes from the
 * server clock and a stored start time instead. On expiry the state is set to Ready, the wait is
 * reset to Time_0 and mController.RefreshList is called.
 */
using UnityEngine;

public class csMapButtonList : MonoBehaviour
{
    public csMapButtonController mController;
    public csGoldMineEnterController mGoldMineEnterPopup;

    public UILabel mTimeLabel;
    public string mIndex = "0";
    /// <summary>
    /// Length of the wait in seconds; the time shown is mEndTime minus mIngTime.
    /// </summary>
    public int mEndTime = 120;
    public bool mServerTime = false;
    private int mIngTime;
    /// <summary>
    /// Server time at which the bonus map's wait began, stored under BonusMapWaitStartTime; 0 means
    /// it is not known yet.
    /// </summary>
    private int mStartTime;
   
    public void GoldMineTimeSetting()
    {
        // A pending TimeRefresh means the countdown is running, so the popup gets the label's
        // current text with false. Otherwise it gets 00:00 with true.
        if(!IsInvoking("TimeRefresh"))
        {
            mGoldMineEnterPopup.SetTime("00:00", true);
        }
        else
        {
            mGoldMineEnterPopup.SetTime(mTimeLabel.text, false);
        }
    }

    public void TimeStart()
    {
        string time = csPlayerSecure.GetInstance().GetString("MapWaitTime_" + mIndex);
        // Stored values carry a Time_ prefix. An empty value counts as 0 seconds, and a negative
        // one is reset to 0 and saved.
        time = time.Replace("Time_", string.Empty);
        if(time == string.Empty)
        {
            time = "0";
        }
        mIngTime = int.Parse(time);
        if (mIngTime < 0)
        {
            mIngTime = 0;
            csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_0");
        }
        if(mIndex == "10")
        {
            if(!mServerTime)
            {
                // With mEndTime 120 and mIngTime 45 this leaves 75 seconds, which is shown as
                // 01:15.
                int _time = mEndTime - mIngTime;
                if (_time > 0)
                {
                    int min = _time / 60;
                    int sec = _time % 60;
                    string convMin = string.Format("{0:D2}", min.ToString());
                    string convSec = string.Format("{0:D2}", sec.ToString());
                    // The length checks pad single digits, so 1 and 5 become 01 and 05.
                    if (convMin.Length == 1)
                        convMin = "0" + convMin;

                    if (convSec.Length == 1)
                        convSec = "0" + convSec;

                    mTimeLabel.text = convMin + ":" + convSec;

                    // Cancelling first keeps only one TimeRefresh pending when TimeStart is called
                    // again.
                    if (IsInvoking("TimeRefresh"))
                    {
                        CancelInvoke("TimeRefresh");
                    }
                    Invoke("TimeRefresh", 1.0f);
                }
                else
                {
                    // The wait is already over, so the map is marked Ready at once instead of
                    // starting the timer.
                    mTimeLabel.text = "00:00";
                    csPlayerSecure.GetInstance().SetString("MapState_" + mIndex, "Ready");
                    csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_0");
                    mController.RefreshList();
                }
            }
            else
            {
                int serverTime = csTimerCheckedUtill.GetInstance().GetTime();
                string startTime = csPlayerSecure.GetInstance().GetString("BonusMapWaitStartTime");
                startTime = startTime.Replace("Time_", string.Empty);
                if (startTime == string.Empty)
                {
                    startTime = "0";
                }
                mStartTime = int.Parse(startTime);
                // A negative start, or one later than a nonzero server time, is reset to 0 so that
                // it gets recomputed.
                if (mStartTime < 0)
                {
                    mStartTime = 0;
                    csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_0");
                }
                if (serverTime > 0)
                {
                    if(mStartTime > serverTime)
                    {
                        mStartTime = 0;
                        csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_0");
                    }
                }
                ServerTime(serverTime, mStartTime);
            }
        }
        else
        {
            int _time = mEndTime - mIngTime;
            if (_time > 0)
            {
                int min = _time / 60;
                int sec = _time % 60;
                string convMin = string.Format("{0:D2}", min.ToString());
                string convSec = string.Format("{0:D2}", sec.ToString());
                if (convMin.Length == 1)
                    convMin = "0" + convMin;

                if (convSec.Length == 1)
                    convSec = "0" + convSec;

                mTimeLabel.text = convMin + ":" + convSec;

                if (IsInvoking("TimeRefresh"))
                {
                    CancelInvoke("TimeRefresh");
                }
                Invoke("TimeRefresh", 1.0f);
            }
            else
            {
                mTimeLabel.text = "00:00";
                csPlayerSecure.GetInstance().SetString("MapState_" + mIndex, "Ready");
                csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_0");
                mController.RefreshList();
            }
        }
    }
    
    private void ServerTime(int _serverTime, int _startTime)
    {
        // A server time of 0 falls back to the locally counted mIngTime.
        if (_serverTime == 0)
        {
            int _time = mEndTime - mIngTime;
            if (_time > 0)
            {
                int min = _time / 60;
                int sec = _time % 60;
                string convMin = string.Format("{0:D2}", min.ToString());
                string convSec = string.Format("{0:D2}", sec.ToString());
                if (convMin.Length == 1)
                    convMin = "0" + convMin;

                if (convSec.Length == 1)
                    convSec = "0" + convSec;

                mTimeLabel.text = convMin + ":" + convSec;

                if (IsInvoking("TimeRefresh"))
                {
                    CancelInvoke("TimeRefresh");
                }
                Invoke("TimeRefresh", 1.0f);
            }
            else
            {
                mTimeLabel.text = "00:00";
                if(mIndex == "10")
                {
                    csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_0");
                }
                csPlayerSecure.GetInstance().SetString("MapState_" + mIndex, "Ready");
                csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_0");
                mController.RefreshList();
            }
        }
        else
        {
            // With no start stored yet, it is back-dated by the elapsed seconds: server 1000 and
            // mIngTime 30 give Time_970. mStartTime stays 0, so TimeRefresh records the start
            // again on its next tick.
            if (_startTime == 0)
            {
                int time = _serverTime - mIngTime;
                csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_" + time.ToString());
            }
            else
            {
                // With a known start, elapsed time comes from the server clock, so time spent away
                // counts toward the wait.
                mIngTime = _serverTime - _startTime;
            }
            int _time = mEndTime - mIngTime;
            if (_time > 0)
            {
                int min = _time / 60;
                int sec = _time % 60;
                string convMin = string.Format("{0:D2}", min.ToString());
                string convSec = string.Format("{0:D2}", sec.ToString());
                if (convMin.Length == 1)
                    convMin = "0" + convMin;

                if (convSec.Length == 1)
                    convSec = "0" + convSec;

                mTimeLabel.text = convMin + ":" + convSec;

                if (IsInvoking("TimeRefresh"))
                {
                    CancelInvoke("TimeRefresh");
                }
                Invoke("TimeRefresh", 1.0f);
            }
            else
            {
                if(mIndex == "10")
                {
                    csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_0");
                }
                csPlayerSecure.GetInstance().SetString("MapState_" + mIndex, "Ready");
                csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_0");
                mController.RefreshList();
                mTimeLabel.text = "00:00";
            }
        }
    }

    public void TimeRefresh()
    {
        Debug.Log("MapGoldMineTimeRefresh");
        // Each call adds one second, matching the 1.0f Invoke delay.
        mIngTime += 1;
        int _time = mEndTime - mIngTime;
        if (_time > 0)
        {
            int min = _time / 60;
            int sec = _time % 60;
            string convMin = string.Format("{0:D2}", min.ToString());
            string convSec = string.Format("{0:D2}", sec.ToString());
            if (convMin.Length == 1)
                convMin = "0" + convMin;

            if (convSec.Length == 1)
                convSec = "0" + convSec;

            mTimeLabel.text = convMin + ":" + convSec;

            // The popup is optional; it receives true only once the wait has reached 00:00.
            if (mGoldMineEnterPopup != null)
            {
                mGoldMineEnterPopup.SetTime(mTimeLabel.text, false);
            }
        }
        else
        {
            mTimeLabel.text = "00:00";

            if (mGoldMineEnterPopup != null)
            {
                mGoldMineEnterPopup.SetTime(mTimeLabel.text, true);
            }
        }

        if(mIndex == "10")
        {
            // Records the start the first time a nonzero server time is seen, so later TimeStart
            // calls can take the server path.
            if(mStartTime == 0)
            {
                int serverTime = csTimerCheckedUtill.GetInstance().GetTime();
                if(serverTime != 0)
                {
                    int result = serverTime - mIngTime;
                    csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_" + result.ToString());
                    mStartTime = result;
                }
            }
        }

        // At the end the state is saved as Ready and no new Invoke is scheduled, which stops the
        // countdown.
        if (mIngTime >= mEndTime)
        {
            if(mIndex == "10")
            {
                csPlayerSecure.GetInstance().SetString("BonusMapWaitStartTime", "Time_0");
            }
            csPlayerSecure.GetInstance().SetString("MapState_" + mIndex, "Ready");
            csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_0");
            mController.RefreshList();
        }
        else
        {
            // Saving each second lets TimeStart resume from this value the next time it runs.
            csPlayerSecure.GetInstance().SetString("MapWaitTime_" + mIndex, "Time_" + mIngTime.ToString());

            if (IsInvoking("TimeRefresh"))
            {
                CancelInvoke("TimeRefresh");
            }
            Invoke("TimeRefresh", 1.0f);
        }
    }
}
