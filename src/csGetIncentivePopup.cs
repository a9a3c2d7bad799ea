/*
 * A reward popup that shows an item, hero or chest panel chosen by _type, and appends a localized
 * suffix to the name. An unknown type shows no panel but still sets the name label.
 */
using UnityEngine;

public class csGetIncentivePopup : MonoBehaviour {
	public UILabel mTilteLabel = null;

	public GameObject mHeroObj = null;

	public UILabel mHeroClassLabel = null;

	public UISprite mHeroSprite = null;

	public GameObject mItemObj = null;

	public UISprite mItemSprite = null;

	public UISprite mItemTypeSprite = null;

	public UILabel mItemValueLabel = null;

	public GameObject mChestObj = null;

	public UISprite mTopSprite = null;

	public UISprite mBottomSprite = null;

	public UILabel mGetItemNameLabel = null;

	/// <summary>
	/// _itemSprite and _class mean different things for each type. For an item, _class is a sprite
	/// name; for a hero, it is label text; for a chest, it is a box sprite part, so "3" gives
	/// "box_3_2" on top and "box_3_1" below. _value is used only for items.
	/// </summary>
	public void ShowPopup( string _type , string _name ,string _itemSprite , string _class  , string _value = "" )
	{
		if( _type == "Item" )
		{
			mItemObj.SetActive( true );

			mItemSprite.spriteName = _itemSprite;

			mItemTypeSprite.spriteName = _class;

			mItemValueLabel.text = _value;
		}
		else if( _type == "Hero" )
		{
			mHeroObj.SetActive( true );

			mHeroSprite.spriteName = _itemSprite;

			mHeroClassLabel.text = _class;
		}
		else if( _type == "Chest" )
		{
			mChestObj.SetActive( true );

			mTopSprite.spriteName = "box_" + _class + "_2";

			mBottomSprite.spriteName = "box_" + _class + "_1";
		}

		mGetItemNameLabel.text = _name +  LO.UILabelString( "Text_1_131");
	}

	public void ButtonActionClose()
	{	
		Destroy( gameObject );
	}
}
