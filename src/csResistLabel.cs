/*
 * Handles brief info labels on buttons: physical and magic tips that exclude each other, and
 * remaining-time labels for a hero speed-up and for auto box opening. Each label hides itself 1
 * second after being shown, through Invoke. The time labels read elapsed seconds stored in
 * csPlayerSecure with a "Time_" prefix and print the remaining time as HH:MM.
 */
using UnityEngine;

public class csResistLabel : MonoBehaviour 
{
    public GameObject mPhysicalObj;
    public GameObject mMagicObj;
    public UILabel mSpeedUpLabel;
    public UILabel mAutoBoxOpenLabel;

    public void ButtonActionPhysical()
    {
        // Showing one tip hides the other and cancels its pending hide, so only one tip is
        // visible.
        mPhysicalObj.SetActive(true);
        mMagicObj.SetActive(false);
        if (IsInvoking("MagicDisable"))
        {
            CancelInvoke("MagicDisable");
        }

        // The hide is scheduled only if none is pending, so repeated presses still hide the tip 1
        // s after the first press.
        if (!IsInvoking("PhysicalDisable"))
        {
            Invoke("PhysicalDisable", 1f);
        }
    }

    public void ButtonActionMagic()
    {
        mPhysicalObj.SetActive(false);
        mMagicObj.SetActive(true);
        if (IsInvoking("PhysicalDisable"))
        {
            CancelInvoke("PhysicalDisable");
        }

        if (!IsInvoking("MagicDisable"))
        {
            Invoke("MagicDisable", 1f);
        }
    }

    void PhysicalDisable()
    {
        mPhysicalObj.SetActive(false);
    }

    void MagicDisable()
    {
        mMagicObj.SetActive(false);
    }

    public void ButtonActionSpeedUpTime()
    {
        mSpeedUpLabel.gameObject.SetActive(true);

        string _speed_heal = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");


        // A "Y" under HeroSpeedUpState_Always shows 00:00 without reading any timer.
        if (_speed_heal != "Y")
        {

            string _startTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpIngTime");
            _startTime = _startTime.Replace("Time_", string.Empty);

            if (_startTime == string.Empty)
            {
                _startTime = "0";
            }


            int _start = int.Parse(_startTime);

            string _maxTime = csPlayerSecure.GetInstance().GetString("HeroSpeedUpTime");
            _maxTime = _maxTime.Replace("Time_", string.Empty);
            int _limit = int.Parse(_maxTime);

            // Remaining seconds are the stored limit minus the elapsed count, both parsed after
            // removing "Time_".
            int _currnetTime = _limit - _start;

            if (_currnetTime > 0)
            {
                if (_currnetTime > 3600)
                {
                    // Above one hour, prints hours and whole minutes and drops the seconds: 5430 s
                    // left gives 1 h, with 1830 s giving 30 min, shown as "01:30".
                    int _hour = _currnetTime / 3600;
                    _currnetTime -= (_hour * 3600);

                    int _min = _currnetTime / 60;

                    string _text_hour = _hour.ToString();
                    // The argument is already a string, so the D2 format does not pad it; the
                    // length check below adds the leading zero.
                    string _text_mim = string.Format("{0:D2}", _min.ToString());
                    if (_text_mim.Length == 1)
                    {
                        _text_mim = "0" + _text_mim;
                    }

                    if (_text_hour.Length == 1)
                    {
                        _text_hour = "0" + _text_hour;
                    }

                    mSpeedUpLabel.text = _text_hour + ":" + _text_mim;
                }
                else
                {
                    // Under an hour, minutes round down, except that zero becomes 1, so 45 seconds
                    // left shows "00:01" and 540 shows "00:09".
                    int _min = _currnetTime / 60;
                    string _text_mim = string.Format("{0:D2}", _min.ToString());
                    if (_text_mim.Length == 1)
                    {
                        if (_text_mim == "0")
                        {
                            _text_mim = "1";
                        }
                        _text_mim = "0" + _text_mim;
                    }


                    mSpeedUpLabel.text = "00:" + _text_mim;
                }
            }
            else
            {
                mSpeedUpLabel.text = "00:00";
            }
        }
        else
        {
            mSpeedUpLabel.text = "00:00";
        }

        if (!IsInvoking("SpeedUpTimeDisable"))
        {
            Invoke("SpeedUpTimeDisable", 1f);
        }
    }

    void SpeedUpTimeDisable()
    {
        mSpeedUpLabel.gameObject.SetActive(false);
    }

    public void ButtonActionAutoBoxTime()
    {
        mAutoBoxOpenLabel.gameObject.SetActive(true);

        string _startTime = csPlayerSecure.GetInstance().GetString("AutoBoxOpenIngTime");
        _startTime = _startTime.Replace("Time_", string.Empty);

        if (_startTime == string.Empty)
        {
            _startTime = "0";
        }


        int _start = int.Parse(_startTime);

        // Auto box opening counts down from a fixed 86400 seconds (24 hours); 3000 s elapsed
        // leaves 83400, shown as "23:10".
        int _limit = 86400;

        int _currnetTime = _limit - _start;

        if (_currnetTime > 0)
        {
            if (_currnetTime > 3600)
            {
                int _hour = _currnetTime / 3600;
                _currnetTime -= (_hour * 3600);

                int _min = _currnetTime / 60;

                string _text_hour = _hour.ToString();
                string _text_mim = string.Format("{0:D2}", _min.ToString());
                if (_text_mim.Length == 1)
                {
                    _text_mim = "0" + _text_mim;
                }

                if (_text_hour.Length == 1)
                {
                    _text_hour = "0" + _text_hour;
                }

                mAutoBoxOpenLabel.text = _text_hour + ":" + _text_mim;
            }
            else
            {
                int _min = _currnetTime / 60;
                string _text_mim = string.Format("{0:D2}", _min.ToString());
                if (_text_mim.Length == 1)
                {
                    if (_text_mim == "0")
                    {
                        _text_mim = "1";
                    }
                    _text_mim = "0" + _text_mim;
                }


                mAutoBoxOpenLabel.text = "00:" + _text_mim;
            }

        }
        else
        {
            mAutoBoxOpenLabel.text = "00:00";
        }

        if (!IsInvoking("AutoBoxTimeDisable"))
        {
            Invoke("AutoBoxTimeDisable", 1f);
        }
    }

    void AutoBoxTimeDisable()
    {
        mAutoBoxOpenLabel.gameObject.SetActive(false);
    }
}
