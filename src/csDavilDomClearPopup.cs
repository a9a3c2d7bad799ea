/*
 * Shows a clear popup whose title, message and sprites depend on the type, and on confirm reports
 * the clear to csEnemyCreateController before closing.
 */
using UnityEngine;

public class csDavilDomClearPopup : MonoBehaviour
{
	public csEnemyCreateController mEnemyCreateController;
	public UILabel mTitle;
	public UILabel mMsg;
	public UISprite mTitleSprite;
	public UISprite mWingLeft;
	public UISprite mWingRight;

	public void ShowPopup(int _type)
	{
		// Type 7 uses the dark title and wing sprites with Text_1_362; every other type uses
		// Text_1_373.
		if (_type == 7)
		{
			mTitle.text = LO.UILabelString("Text_1_362") + " CLEAR";

			string tmpText = LO.UILabelString("Text_1_390");
			// [VALUE] in the shared Text_1_390 template is replaced with the same name used in the
			// title.
			tmpText = tmpText.Replace("[VALUE]", LO.UILabelString("Text_1_362"));

			mMsg.text = tmpText;
			mTitleSprite.spriteName = "Ui_Title_Label2";
			mWingLeft.spriteName = "Ui_Title_Darkwing";
			mWingRight.spriteName = "Ui_Title_Darkwing";
		}
		else
		{
			mTitle.text = LO.UILabelString("Text_1_373") + " CLEAR";

			string tmpText = LO.UILabelString("Text_1_390");
			tmpText = tmpText.Replace("[VALUE]", LO.UILabelString("Text_1_373"));

			mMsg.text = tmpText;
			mTitleSprite.spriteName = "Ui_Title_Label";
			mWingLeft.spriteName = "Ui_Title_wing";
			mWingRight.spriteName = "Ui_Title_wing";
		}
	}

	public void ButtonActionOk()
	{
		mEnemyCreateController.GoldMineClear();

		Destroy(this.gameObject);
	}
}
