/*
 * Fills a package box popup with honor and gem amounts and a count, and picks the box sprites from
 * the class: class "3" uses box_3_2 on top and box_3_1 below. Closing destroys the popup object.
 */
using UnityEngine;

public class csPackageBoxPopup : MonoBehaviour 
{
    public UILabel mHonorLabel;
    public UILabel mGemLabel;
    public UISprite mTopBoxSprite;
    public UISprite mBottomBoxSprite;
    public UILabel mBoxCountLabel;

    public void ShowPopup(string _honor, string _gem,string _class, string _count)
    {
        mHonorLabel.text = _honor;
        mGemLabel.text = _gem;
        mTopBoxSprite.spriteName = "box_" + _class + "_2";
        mBottomBoxSprite.spriteName = "box_" + _class + "_1";
        mBoxCountLabel.text = _count;
    }

    public void ButtonActionClose()
    {
        Destroy(this.gameObject);
    }
}
