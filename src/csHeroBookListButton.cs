/*
 * A button handler that asks the book controller to show mHeroKey, passing an empty second
 * argument.
 */
using UnityEngine;

public class csHeroBookListButton : MonoBehaviour {
	public csHeroInfoBookController mBookController = null;

	public string mHeroKey = string.Empty;

	public void ButtonActionShow()
	{
		mBookController.ShowMaxHeroBookInfo( mHeroKey, string.Empty );
	}
}
