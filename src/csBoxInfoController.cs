/*
 * Shows the detail popup for one placed box (chest) and handles opening it early. ShowBoxInfo must
 * run first: it reads the box and its XML row, fills the labels, sets the gem price from the box
 * class and stores the key, index and type that opening needs. ButtonActionGemOpen needs a network
 * connection. If TimeSetting has marked the timer finished, it opens the chest at once for free;
 * otherwise it checks the gem balance and shows a confirmation popup with this object as listener.
 * Listener handles the "GemOpenYes" reply by charging the price shown on the label and opening the
 * chest panel. Every open path ends by destroying this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBoxInfoController : csEventReceiver 
{
	public csMainGameController mMainController;

	public UISprite mBoxTopSprite;
	public UISprite mBoxBottomSprite;
	public UISprite mGemSprite;

	public UILabel mMapNameLabel;
	public UILabel mBoxClassName;
	public UILabel mGoldLabel;
	public UILabel mHonorLabel;
	public UILabel mGemLabel;
	public UILabel mItemClasslabel;
	public UILabel mTimeLabel;
	public UILabel mPriceGemLabel;

	/// <summary>
	/// When true, closing or opening through Listener calls mMainController.ButtonActionAddBox.
	/// When false, ButtonActionClose only clears mPopupState.
	/// </summary>
	public bool mAddBoxPopup = false;

	/// <summary>
	/// mKey, mType and mIndex are set only by ShowBoxInfo and passed on to ShowChestOpen, so
	/// opening before ShowBoxInfo would pass empty values.
	/// </summary>
	private string mKey = string.Empty;
	private string mType = string.Empty;
	private int mIndex =0;
	/// <summary>
	/// Becomes true only through TimeSetting with _end true. It selects the free, no-confirmation
	/// branch in ButtonActionGemOpen.
	/// </summary>
	private bool mTimeSetting = false;

	public void TimeSetting(string _time, bool _end = false)
	{
		mTimeLabel.text =_time;
		mTimeSetting = _end;

		// 다시 방문하니 상자 시간이랑 깡통 이랑 맞지않으니 시간이 꺼졋으면 열기 요청을 무료로 바꿔차
		if (mTimeSetting) 
		{
			mPriceGemLabel.text = "0";
		}
	}

	public void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (!mAddBoxPopup)
		{
			mMainController.mPopupState = false;
		}
		else 
		{
			mMainController.ButtonActionAddBox ();
		}
		
		Destroy (this.gameObject);
	}

	public void ShowBoxInfo(string _type, int _index)
	{
		// Each dictionary lookup below throws KeyNotFoundException if its key is missing from the
		// box info or the XML row.
		Dictionary<string, string> _boxInfo = csGameInfoController.GetInstance ().GetItemInfo (_type, _index);

		mKey = _boxInfo["Key"];
		mIndex = _index;
		mType = _type;

		Dictionary<string, string> _boxXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Box", _boxInfo["Key"]);

		mBoxTopSprite.spriteName = _boxInfo ["Top"];
		mBoxBottomSprite.spriteName = _boxInfo ["Bottom"];

		// The value stays 1 if the class matches none of the cases below.
		int _priceGem = 1;

		mMapNameLabel.text = _boxInfo ["Name"];

		mGemSprite.spriteName = "Ui_Icon_Dia";

		// Price ladder by class: C 1, B 2, A 4, S 8, SS 10, W 20. Class W also swaps the currency
		// icon sprite.
		if (_boxInfo ["Class"] == "C") 
		{
			mBoxClassName.text = LO.UILabelString("Text_1_150");
			_priceGem = 1;
		}
		else if (_boxInfo ["Class"] == "B") 
		{
			mBoxClassName.text = LO.UILabelString("Text_1_151");
			_priceGem = 2;
		}
		else if (_boxInfo ["Class"] == "A") 
		{
			mBoxClassName.text = LO.UILabelString("Text_1_152");
			_priceGem = 4;
		}
		else if (_boxInfo ["Class"] == "S") 
		{
			mBoxClassName.text = LO.UILabelString("Text_1_153");
			_priceGem = 8;
		}
		else if (_boxInfo ["Class"] == "SS") 
		{
			mBoxClassName.text = LO.UILabelString("Text_1_376");
			_priceGem = 10;
		}
		else if (_boxInfo ["Class"] == "W") 
		{
			mGemSprite.spriteName = "Ui_Icon_Rainbow";
			mBoxClassName.text = LO.UILabelString("Text_1_378");
			_priceGem = 20;
		}

		mGoldLabel.text = _boxXmlInfo["Gold"];
		mHonorLabel.text = _boxXmlInfo["Honor"];
		mGemLabel.text = _boxXmlInfo["Gem"];

		string _Tresuer_B_Rank = _boxXmlInfo["Tresuer_B"];
		// Any value other than "0" shows "B-S".
		if(_Tresuer_B_Rank != "0") 
		{
			mItemClasslabel.text = "B-S";
		}
		else 
		{
			mItemClasslabel.text = "-";
		}

		// SS and W override the result above regardless of the Tresuer_B value.
		if (_boxInfo ["Class"] == "SS" || _boxInfo ["Class"] == "W") 
		{
			mItemClasslabel.text = "B-SS";
		}

		// An EndTime of 0 makes the open free. For example, an A-class box with EndTime "0" shows
		// 0 instead of 4.
		int _isLanding = int.Parse(_boxInfo["EndTime"]);

		// 배치해놓은 상자, 상태 체크후에 시간이 다지나면 바로 오픈 가능하게
		if (_isLanding == 0)
		{
			mPriceGemLabel.text = "0";
		}
		else 
		{
			mPriceGemLabel.text = _priceGem.ToString();
		}
	}
	
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "GemOpenYes") 
		{
			// The charge is read back from the label text, so it is whatever ShowBoxInfo or
			// TimeSetting last wrote there.
			int _priceGem = int.Parse(mPriceGemLabel.text);
			
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _priceGem.ToString(), false);
			mMainController.RefreshCharge();

			GameObject _ChestOpenPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);

			_ChestOpenPanel.transform.parent = mMainController.mAnchor_Center;

			_ChestOpenPanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			_ChestOpenPanel.transform.localPosition = Vector3.zero;

			_ChestOpenPanel.GetComponent<csChestOpenController>().mMainController = mMainController;
			_ChestOpenPanel.GetComponent<csChestOpenController>().ShowChestOpen(mKey, mIndex, mType);

			mMainController.mPopupState = true;

			// Runs after the chest panel is created and the popup state is set.
			mMainController.BoxOpenSaveData();

			// Destroy is deferred until the end of the frame, so the ButtonActionAddBox call below
			// still runs.
			Destroy(this.gameObject);

			//가열렸을때 창이 하나 더있으면 껏다 켜줌 
			if (mAddBoxPopup) 
			{
				mMainController.ButtonActionAddBox();
			}
		}
	}
	
	private bool CheckNetwork()
	{
		// Carrier data and local network both count as online. Any other state, such as
		// NotReachable, returns false.
		NetworkReachability _reachability = Application.internetReachability;
		switch(_reachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork: return true;		// 3G
		case NetworkReachability.ReachableViaLocalAreaNetwork: return true;		// Wifi
		default: return false;
		}
	}
	
	public void ButtonActionGemOpen()										// 상자 바로 여는 버튼
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (CheckNetwork()) 
		{
			if(!mTimeSetting)
			{
				int _gemCount = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
				// int.Parse throws if the balance string or the label text is not a plain integer.
				int _priceGem = int.Parse(mPriceGemLabel.text);
				
				if(_gemCount >= _priceGem)
				{
					GameObject _SlotExtend = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
					
					_SlotExtend.transform.parent = mMainController.mAnchor_Center;
					_SlotExtend.transform.position = Vector3.zero;
					_SlotExtend.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					// Passes this object as listener with the tags "GemOpenYes" and "GemOpenNo".
					// Listener acts only on "GemOpenYes".
					_SlotExtend.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemOpenYes", "GemOpenNo", false);


					mMainController.mPopupController.mSlotBuyPopup = _SlotExtend.GetComponent<csSlotBuyPopup>();
				}
				else
				{
					 // "보유 다이아가 충분하지 않습니다"
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
				}
			}
			else 						// 시간이 다 돈 깡통일 때
			{
				// This free path charges no gems and shows no confirmation. Otherwise it builds
				// the chest panel the same way Listener does.
				GameObject _ChestOpenPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
				
				_ChestOpenPanel.transform.parent = mMainController.mAnchor_Center;
				
				_ChestOpenPanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				_ChestOpenPanel.transform.localPosition = Vector3.zero;
				
				_ChestOpenPanel.GetComponent<csChestOpenController>().mMainController = mMainController;
				_ChestOpenPanel.GetComponent<csChestOpenController>().ShowChestOpen(mKey, mIndex, mType);
				
				mMainController.mPopupState = true;

				mMainController.BoxOpenSaveData();

				Destroy(this.gameObject);
			}
		} 
		else
		{
			// 인터넷 연결이 불안정합니다.
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}
		
	
}
