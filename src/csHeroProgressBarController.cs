/*
 * Updates a hero's floating HP and gold bars and their labels, with a white companion bar for HP
 * changes.
 */
using UnityEngine;

public class csHeroProgressBarController : UIFollowTarget {

	public UILabel mMoneyLabel;
	public UISlider mHpBar;
	public UISlider mGoldBar;
	public csHpBarWhite mWhtie;

    public UILabel mMaxHpLabl;
    public UILabel mHpLabel;

	public void SetHpProgressBar(float _maxHp, float _currentHp)
	{
		float fill = _currentHp/_maxHp;

		if( _currentHp < 0.0f)
		{
			_currentHp = 0.0f;
			fill = 0.0f;
		}
		// A rising fill goes only to mWhtie.HpAdd and leaves the slider as it is, while a falling
		// fill sets the slider at once.
		if( fill > mHpBar.value )
		{
			mWhtie.HpAdd( fill );
		}
		else 
		{
			mHpBar.value = fill;
			mWhtie.Show(fill);
		}

        // Only mHpLabel is checked, so mMaxHpLabl must be set whenever it is.
        if ( null != mHpLabel)
        {
            // Casting truncates, so 37.9 HP shows as "37".
            mHpLabel.text = ((int)_currentHp).ToString();
            mMaxHpLabl.text = "/ " + ((int)_maxHp).ToString();
        }
	}

	public void SetGoldProgressBar(float _maxGold, float _currentGold)
	{
		float fill = _currentGold/_maxGold;
		mGoldBar.value = fill;
		SetMoneyLabel( _maxGold.ToString(), _currentGold.ToString() );
	}

	public void SetMoneyLabel(string _max, string _current)
	{
		mMoneyLabel.text = _current + "/" + _max;
	}
}
