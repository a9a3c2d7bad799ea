/*
 * Drives a white overlay on an HP bar: Show and HpAdd set the white sprite's fill, and Hide copies
 * that fill onto the HP sprite only if HpAdd ran since the last Hide.
 */
using UnityEngine;

public class csHpBarWhite : MonoBehaviour
{
    public UISprite mHpSprite;
    public UISprite mWhiteSprite;

    private bool mIsHpAdd = false;
    public void Show(float _value)
    {
        mWhiteSprite.fillAmount = _value;
        gameObject.SetActive(true);
    }

	public void Hide()
	{
		if (mIsHpAdd)
		{
			mIsHpAdd = false;
			mHpSprite.fillAmount = mWhiteSprite.fillAmount;
		}
		gameObject.SetActive(false);
	}

    public void HpAdd(float _value)
    {
        gameObject.SetActive(true);

        mIsHpAdd = true;
        mWhiteSprite.fillAmount = _value;
    }
}
