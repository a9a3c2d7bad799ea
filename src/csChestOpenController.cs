/*
 * Runs the chest-opening popup. ShowChestOpen picks the box sprites, ButtonActionBoxOpen fires the
 * open animation once, and a "BoxOpen" tag delivered to Listener calls BoxOpen. BoxOpen rolls the
 * rewards from the box's XML row, grants them at once and queues one display entry per reward in
 * mShowList. The first entry is shown immediately and ButtonActionNextItem steps through the rest
 * using mShowItemIndex. When all are shown the Yes button appears, and ButtonActionYes refreshes
 * any open shop popups and destroys the popup. ShowChestOpen must run before the open so that
 * mBoxKey, mIndex and mType are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class csChestOpenController : csEventReceiver
{
	public csMainGameController mMainController;
	public GameObject mBoxObj;
	public GameObject mTapObj;
	public UISprite mBoxTopSprite;
	public UISprite mBoxBottomSprite;
	public Animator mBoxAnimator;
	public GameObject mFailObj;
	public GameObject mLightObj;
	public GameObject mGoldObj;
	public UILabel mGoldLabel;
	public GameObject mGemObj;
	public UILabel mGemLabel;
	public GameObject mHonorObj;
	public UILabel mHonorLabel;
	public GameObject mRainBowObj;
	public UILabel mRainBowLabel;
	public GameObject mItemObj;
	public UISprite mItemSprite;
	public UILabel mItemNameLabel;
	public UILabel mItemClassLabel;
	public GameObject mYesObj;
	public GameObject mNextButton;

	/// <summary>
	/// Row key into the "Box" XML table; BoxOpen reads drop chances and ranges from this row, and
	/// treats "Box_7_5" and "Box_8_5" specially.
	/// </summary>
	private string mBoxKey = string.Empty;
	/// <summary>
	/// Zero or more means an owned box, looked up by mType and sold when opened; -1 to -6 select
	/// fixed store sprites.
	/// </summary>
	private int mIndex;
	private string mType = string.Empty;
	/// <summary>
	/// Index of the next mShowList entry to display; it equals mShowList.Count once everything has
	/// been shown.
	/// </summary>
	private int mShowItemIndex;
	/// <summary>
	/// Set by the first tap and never reset, so the open animation can be triggered at most once
	/// per popup.
	/// </summary>
	private bool mIsBoxOpen;

	/// <summary>
	/// One entry per granted reward, in grant order: Type plus Value for currencies, or Type plus
	/// Key and Level for items.
	/// </summary>
	private List<Dictionary<string, string>> mShowList = new List<Dictionary<string, string>>();

	/// <summary>
	/// Index values below -6 match no branch and leave the box sprites unchanged.
	/// </summary>
	public void ShowChestOpen (string _boxKey, int _index, string _type)
	{
		csBGMManager.PlayEffect("Sound_0_02_boxopen");

		mBoxKey = _boxKey;

		mBoxObj.SetActive(true);

		mIndex = _index;
		mType = _type;

		// New Box
		if (_index > -1)
		{
			// Owned boxes take their Top and Bottom sprite names from the stored item info.
			Dictionary<string, string> tmpBoxInfo = csGameInfoController.GetInstance().GetItemInfo(_type, _index);

			mBoxTopSprite.spriteName = tmpBoxInfo["Top"];
			mBoxBottomSprite.spriteName = tmpBoxInfo["Bottom"];
		}

		// Store
		else if (_index == -1)
		{
			// Each store index from -1 to -6 maps to its own fixed pair of top and bottom sprites.
			mBoxTopSprite.spriteName = "box_A_2";
			mBoxBottomSprite.spriteName = "box_A_1";
		}
		else if (_index == -2)
		{
			mBoxTopSprite.spriteName = "box_B_2";
			mBoxBottomSprite.spriteName = "box_B_1";
		}
		else if (_index == -3)
		{
			mBoxTopSprite.spriteName = "box_S_2";
			mBoxBottomSprite.spriteName = "box_S_1";
		}
		else if (_index == -4)
		{
			mBoxTopSprite.spriteName = "box_W_2";
			mBoxBottomSprite.spriteName = "box_W_1";
		}
		else if (_index == -5)
		{
			mBoxTopSprite.spriteName = "box_X_2";
			mBoxBottomSprite.spriteName = "box_X_1";
		}
		else if (_index == -6)
		{
			mBoxTopSprite.spriteName = "box_XX_2";
			mBoxBottomSprite.spriteName = "box_XX_1";
		}
	}


	/// <summary>
	/// Only the "BoxOpen" tag is handled; any other tag is ignored.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string > _info = null, Transform _transform = null)
	{
		// Box Open 연출 끝나고
		if (_tag == "BoxOpen")
		{
			mBoxObj.SetActive(false);

			BoxOpen();
		}
	}

	public void ButtonActionYes()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		// Tutorial
		string tmpTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		// Any value other than "Y" means the tutorial is still running, so the tutorial listener
		// is told the box step is done.
		if (tmpTutorialState != "Y")
		{
			mMainController.mTutorialListener.Listener("BoxOpenClear", null, null);
		}


		// Popup state is cleared only when no shop, black market or add-box popup remains open.
		if (mMainController.mPopupController.mShopController == null && 
			mMainController.mPopupController.mBlackMarketController == null && 
			mMainController.mPopupController.mAddBoxPopupController == null)
		{
			mMainController.mPopupState = false;
		}

		// 상점 켜져 있으면
		if (mMainController.mPopupController.mBlackMarketController != null)
		{
			// Open shop popups are refreshed after the grant so they reflect the new amounts.
			mMainController.mPopupController.mBlackMarketController.RefreshCharge();
		}
		if (mMainController.mPopupController.mShopController != null)
		{
			mMainController.mPopupController.mShopController.RefreshCharge(false);
		}
		
		// Destroys the whole popup GameObject, so each chest needs a new instance.
		Destroy(gameObject);
	}

	public void ButtonActionBoxOpen()
	{
		if (!mIsBoxOpen)
		{
			csBGMManager.PlayEffect("Sound_0_01_button1");

			mIsBoxOpen = true;

			// The animator's Open trigger plays the opening; the popup waits for the "BoxOpen" tag
			// before granting anything.
			mBoxAnimator.SetTrigger("Open");

			mTapObj.SetActive(false);
		}
	}

	private void BoxOpen()
	{
		csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

		// 새것이라면
		if (mIndex > -1)
		{
			// An owned box is consumed: its stored info is fetched and passed to SellItem before
			// the rewards are rolled.
			Dictionary<string, string> tmpBoxInfo = csGameInfoController.GetInstance().GetRealItemInfo(mType, mIndex);
			csGameInfoController.GetInstance().SellItem(mType, tmpBoxInfo);
		}

		mLightObj.SetActive(true);

		Debug.Log ("BoxKey === " + mBoxKey);
		// A missing key in this row, or a non-numeric value, makes the dictionary lookups or
		// float.Parse below throw.
		Dictionary<string, string> tmpBoxInfomation = csGameInfoController.GetInstance().GetItemXmlInfo("Box", mBoxKey);

		float tmpGoldPer = float.Parse (tmpBoxInfomation["GoldPer"]);
		float tmpGemPer = float.Parse (tmpBoxInfomation["GemPer"]);
		float tmpHonorPer = float.Parse (tmpBoxInfomation["HonorPer"]);

		// Treasure chances are stacked into cumulative upper bounds for one shared roll; e.g.
		// B=50, A=30, S=15, SS=5 give bands 0–49 B, 50–79 A, 80–94 S and 95–99 SS.
		float tmpTreasureBPer = float.Parse (tmpBoxInfomation["Tresuer_B"]);
		float tmpTreasureAPer = tmpTreasureBPer + float.Parse (tmpBoxInfomation["Tresuer_A"]);
		float tmpTreasureSPer = tmpTreasureAPer + float.Parse (tmpBoxInfomation["Tresuer_S"]);

		// Stays 0 when the row's Tresuer_SS is "0", so the SS band then matches no roll.
		float tmpTreasureSSPer = 0f;

		if (tmpBoxInfomation["Tresuer_SS"] != "0")
		{
			tmpTreasureSSPer = tmpTreasureSPer + float.Parse (tmpBoxInfomation["Tresuer_SS"]);
		}

		// Each roll is an integer from 0 to 99 because the int overload excludes the upper bound;
		// currencies roll independently, so one box can grant several.
		int tmpTakeGoldPer = Random.Range(0, 100);
		int tmpTakeGemPer = Random.Range(0, 100);
		int tmpTakeHonorPer = Random.Range(0, 100);
		int tmpTakeItemPer = Random.Range(0, 100);

		string tmpNowLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

		// An empty language setting falls back to "kr" for the Name_ column lookup.
		if (tmpNowLanguage == string.Empty)
		{
			tmpNowLanguage = "kr";
		}

		// tutorial 
		string tmpTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		// While the tutorial runs the rolls are ignored and a fixed 20000 gold, 10 gems and 500
		// honor are granted, with no item.
		if (tmpTutorialState != "Y")
		{
			// 금 드록
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "20000", false);

			// show 에 금 드롭 보여주기 정보 기록
			Dictionary<string, string> tmpItem = new Dictionary<string, string>();
			tmpItem.Add("Type", "Gold");
			tmpItem.Add("Value", "20000");
			
			mShowList.Add(tmpItem);
			
			
			// 젬 드록
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "10", false);
			
			// show 에 젬 드롭 보여주기 정보 기록
			tmpItem = new Dictionary<string, string>();
			tmpItem.Add("Type", "Gem");
			tmpItem.Add("Value", "10");
			
			mShowList.Add(tmpItem);

			// 명예 드록
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500", false);
			
			// show 에 명예 드롭 보여주기 정보 기록
			tmpItem = new Dictionary<string, string>();
			tmpItem.Add("Type", "Honor");
			tmpItem.Add("Value", "500");
			
			mShowList.Add(tmpItem);
		}
		else
		{
			// The check is inclusive, so a GoldPer of 30 passes on rolls 0 through 30.
			if (tmpGoldPer >= tmpTakeGoldPer)
			{
				string tmpGoldPerString = tmpBoxInfomation["Gold"];
				// The Gold field holds a "min-max" range; Random.Range's int overload excludes
				// max, so "100-200" yields 100 to 199.
				string[] tmpGoldPerSplitString = tmpGoldPerString.Split('-');
				
				int tmpDropGold = Random.Range(int.Parse(tmpGoldPerSplitString[0]), int.Parse(tmpGoldPerSplitString[1]));
				
				// 금 드록
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", tmpDropGold.ToString(), false);
				
				// show 에 금 드롭 보여주기 정보 기록
				Dictionary<string, string> tmpItem = new Dictionary<string, string>();
				tmpItem.Add("Type", "Gold");
				tmpItem.Add("Value", tmpDropGold.ToString());
				
				mShowList.Add(tmpItem);
			}
			
			if (tmpGemPer >= tmpTakeGemPer)
			{
				string tmpGemPerString = tmpBoxInfomation["Gem"];
				string[] tmpGemPerSplitString = tmpGemPerString.Split('-');
				
				int tmpDropGem = Random.Range(int.Parse(tmpGemPerSplitString[0]), int.Parse(tmpGemPerSplitString[1]));
				
				Dictionary<string, string> tmpItem = new Dictionary<string, string>();
				
				// Box_8_5 grants RainBow instead of gems, using the same rolled amount and range,
				// and queues a RainBow entry.
				if (mBoxKey != "Box_8_5")
				{
					// 젬 드록
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", tmpDropGem.ToString(), false);
					
					// show 에 젬 드롭 보여주기 정보 기록
					tmpItem.Add("Type", "Gem");
					tmpItem.Add("Value", tmpDropGem.ToString());
				}
				// 9 단계일경우
				else
				{
					// 레인보우 드록
					csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", tmpDropGem.ToString(), false);
					
					// show 에 레인보우 드롭 보여주기 정보 기록
					tmpItem.Add("Type", "RainBow");
					tmpItem.Add("Value", tmpDropGem.ToString());
				}
								
				
				mShowList.Add(tmpItem);
			}
			
			if (tmpHonorPer >= tmpTakeHonorPer)
			{
				string tmpHonorPerString = tmpBoxInfomation["Honor"];
				string[] tmpHonorPerSplitString = tmpHonorPerString.Split('-');
				
				int tmpDropHonor = Random.Range(int.Parse(tmpHonorPerSplitString[0]), int.Parse(tmpHonorPerSplitString[1]));
				
				// 명예 드록
				csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", tmpDropHonor.ToString(), false);
				
				// show 에 명예 드롭 보여주기 정보 기록
				Dictionary<string, string> tmpItem = new Dictionary<string, string>();
				tmpItem.Add("Type", "Honor");
				tmpItem.Add("Value", tmpDropHonor.ToString());
				
				mShowList.Add(tmpItem);
			}
			
			// Items are considered when the B chance is positive or an SS chance exists; a roll
			// past the last band grants no item.
			if (tmpTreasureBPer > 0 || tmpBoxInfomation["Tresuer_SS"] != "0")
			{
				// 템을 추가 할지 판단.
				if (tmpTakeItemPer < tmpTreasureBPer)
				{
					Dictionary<string, string> tmpItem = new Dictionary<string, string>();
					
					int tmpRandomKey = 0;
					string[] tmpTreasureCodeSplitString = new string[0];
					
					// 안의 전체 타입 사용하는 것일 경우
					if (tmpBoxInfomation["Tresuer_Code_B"] != "all")
					{
						// Type 코드
						tmpTreasureCodeSplitString = tmpBoxInfomation["Tresuer_Code_B"].Split('_');
						
						// 무기, 옷, 장신구 랜덤으로 선정
						tmpRandomKey = Random.Range(0, tmpTreasureCodeSplitString.Length);
						
						tmpItem.Add("Key", "Item_Type_" + tmpTreasureCodeSplitString[tmpRandomKey]);
						tmpItem.Add("Level", "1");
					}
					else
					{
						// k runs from 1 to 27: 1 stays 1 and others become (k-1)*3+1, giving 4, 7
						// … 79; k=9 gives 25, which the check below turns into 23.
						tmpRandomKey = Random.Range(1, 28);
						
						if (tmpRandomKey > 1)
						{
							int tmpNum = tmpRandomKey - 1;
							tmpRandomKey = tmpNum * 3 + 1;
						}

						if (tmpRandomKey == 87)
						{
							tmpRandomKey = 86;
						}
						else if (tmpRandomKey == 25 || tmpRandomKey == 26 || tmpRandomKey == 27)
						{
							tmpRandomKey = 23;
						}
						
						string tmpKeyValue = tmpRandomKey.ToString();
						
						// Single-digit numbers get a leading zero, e.g. 4 becomes "Item_Type_04";
						// longer numbers are used as is.
						if (tmpKeyValue.Length == 1)
						{
							tmpKeyValue = "0" + tmpKeyValue;
						}
						
						tmpItem.Add("Key", "Item_Type_" + tmpKeyValue);
						tmpItem.Add("Level", "1");
					}
					
					
					// Type is added only after the item is recorded; the display code uses it to
					// choose the item panel.
					csGameInfoController.GetInstance().AddItemInfo("Item", tmpItem, false);
					
					tmpItem.Add("Type", "Item");
					mShowList.Add(tmpItem);					
				}
				else if (tmpTakeItemPer >= tmpTreasureBPer && tmpTakeItemPer < tmpTreasureAPer)
				{
					Dictionary<string, string> tmpItem = new Dictionary<string, string>();
					
					int tmpRandomKey = 0;
					string[] tmpTreasureCodeSplitString = new string[0];
					
					// 안의 전체 타입 사용하는 것일 경우
					if (tmpBoxInfomation["Tresuer_Code_A"] != "all")
					{
						// Type 코드
						tmpTreasureCodeSplitString = tmpBoxInfomation["Tresuer_Code_A"].Split('_');
						
						// 무기, 옷, 장신구 랜덤으로 선정
						tmpRandomKey = Random.Range(0, tmpTreasureCodeSplitString.Length);
						
						tmpItem.Add("Key", "Item_Type_" + tmpTreasureCodeSplitString[tmpRandomKey]);
						tmpItem.Add("Level", "1");
					}
					else
					{
						// k runs from 1 to 27: 1 becomes 2 and others become k*3-1, giving 5, 8 …
						// 80; k=9 gives 26, which is replaced by 23 below.
						tmpRandomKey = Random.Range(1, 28);
						
						if (tmpRandomKey > 1)
						{
							tmpRandomKey = tmpRandomKey * 3 - 1;
						}
						else
						{
							tmpRandomKey = 2;
						}

						if (tmpRandomKey == 87)
						{
							tmpRandomKey = 86;
						}
						else if (tmpRandomKey == 25 || tmpRandomKey == 26 || tmpRandomKey == 27)
						{
							tmpRandomKey = 23;
						}
						
						string tmpKeyValue = tmpRandomKey.ToString();
						
						if (tmpKeyValue.Length == 1)
						{
							tmpKeyValue = "0" + tmpKeyValue;
						}
						
						tmpItem.Add("Key", "Item_Type_" + tmpKeyValue);
						tmpItem.Add("Level", "1");
					}
					
					
					csGameInfoController.GetInstance().AddItemInfo("Item", tmpItem, false);
					
					tmpItem.Add("Type", "Item");
					mShowList.Add(tmpItem);
				}
				else if (tmpTakeItemPer >= tmpTreasureAPer && tmpTakeItemPer < tmpTreasureSPer)
				{
					Dictionary<string, string> tmpItem = new Dictionary<string, string>();
					
					int tmpRandomKey = 0;
					string[] tmpTreasureCodeSplitString = new string[0];
					
					// 안의 전체 타입 사용하는 것일 경우
					if (tmpBoxInfomation["Tresuer_Code_S"] != "all")
					{
						// Type 코드
						tmpTreasureCodeSplitString = tmpBoxInfomation["Tresuer_Code_S"].Split('_');
						
						// 무기, 옷, 장신구 랜덤으로 선정
						tmpRandomKey = Random.Range(0, tmpTreasureCodeSplitString.Length);
						
						tmpItem.Add("Key", "Item_Type_" + tmpTreasureCodeSplitString[tmpRandomKey]);
						tmpItem.Add("Level", "1");
					}
					else
					{
						// k runs from 3 to 38: 3 stays 3, 4–29 become 3k-6 (6, 9 … 81), 30–38 add
						// 52 (82–90); k=11 gives 27 and k=35 gives 87, replaced by 23 and 86
						// below.
						tmpRandomKey = Random.Range(3, 39);
						
						if (tmpRandomKey > 3)
						{
							if (tmpRandomKey >= 30)
							{
								tmpRandomKey = tmpRandomKey + 52;
							}
							else
							{
								int tmpNum = tmpRandomKey - 3;
								tmpRandomKey = tmpRandomKey + (tmpNum * 2);
							}
						}

						if (tmpRandomKey == 87)
						{
							tmpRandomKey = 86;
						}
						else if (tmpRandomKey == 25 || tmpRandomKey == 26 || tmpRandomKey == 27)
						{
							tmpRandomKey = 23;
						}
						
						string tmpKeyValue = tmpRandomKey.ToString();
						
						if (tmpKeyValue.Length == 1)
						{
							tmpKeyValue = "0" + tmpKeyValue;
						}
						
						tmpItem.Add("Key", "Item_Type_" + tmpKeyValue);
						tmpItem.Add("Level", "1");
					}
					
					
					csGameInfoController.GetInstance().AddItemInfo("Item", tmpItem, false);
					
					tmpItem.Add("Type", "Item");
					mShowList.Add(tmpItem);
				}
				else if (tmpTakeItemPer >= tmpTreasureSPer && tmpBoxInfomation["Tresuer_SS"] != "0" && tmpTakeItemPer < tmpTreasureSSPer)
				{
					Dictionary<string, string> tmpItem = new Dictionary<string, string>();
					
					int tmpRandomKey = 0;
					string[] tmpTreasureCodeSplitString = new string[0];
					
					// 안의 전체 타입 사용하는 것일 경우
					if (tmpBoxInfomation["Tresuer_Code_SS"] != "all")
					{
						// Type 코드
						tmpTreasureCodeSplitString = tmpBoxInfomation["Tresuer_Code_SS"].Split('_');
						
						// 무기, 옷, 장신구 랜덤으로 선정
						tmpRandomKey = Random.Range(0, tmpTreasureCodeSplitString.Length);
						
						tmpItem.Add("Key", "Item_Type_" + tmpTreasureCodeSplitString[tmpRandomKey]);
						tmpItem.Add("Level", "1");
					}
					else
					{
						// 11 레벨 박스일 경우
						if (mBoxKey == "Box_7_5")
						{
							tmpRandomKey = Random.Range(91, 98);
						}
						// 12 레벨 박스일 경우
						else if (mBoxKey == "Box_8_5")
						{
							tmpRandomKey = Random.Range(98, 103);
						}
						
						string tmpKeyValue = tmpRandomKey.ToString();
						
						if (tmpKeyValue.Length == 1)
						{
							tmpKeyValue = "0" + tmpKeyValue;
						}
						
						tmpItem.Add("Key", "Item_Type_" + tmpKeyValue);
						tmpItem.Add("Level", "1");
					}
					
					
					csGameInfoController.GetInstance().AddItemInfo("Item", tmpItem, false);
					
					tmpItem.Add("Type", "Item");
					mShowList.Add(tmpItem);
				}
				
				// Runs whenever the item section was entered, even when the roll fell outside
				// every band.
				mMainController.HeroItemRefresh();
			}
		}
		
		// Entries always arrive in the order gold, gem or rainbow, honor, item;
		// ButtonActionNextItem relies on this when hiding earlier panels.
		if (mShowList.Count > 0)
		{
			// 버튼 활성화
			mNextButton.gameObject.SetActive(true);

			// 첫 타자 놈 보여주기
			if (mShowList[0]["Type"] == "Gold")
			{
				mGoldObj.gameObject.SetActive(true);
				mGoldLabel.text = mShowList[0]["Value"];
			}
			if (mShowList[0]["Type"] == "Gem")
			{
				mGemObj.gameObject.SetActive(true);
				mGemLabel.text = mShowList[0]["Value"];
			}
			if (mShowList[0]["Type"] == "Honor")
			{
				mHonorObj.gameObject.SetActive(true);
				mHonorLabel.text = mShowList[0]["Value"];
			}
			if (mShowList[0]["Type"] == "RainBow")
			{
				mRainBowObj.gameObject.SetActive(true);
				mRainBowLabel.text = mShowList[0]["Value"];
			}
			if (mShowList[0]["Type"] == "Item")
			{
				mItemObj.gameObject.SetActive(true);
				
				Dictionary<string, string> tmpItemInfomation = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mShowList[0]["Key"]);

				mItemClassLabel.text = ConverterClass(tmpItemInfomation["Class"]);
				
				mItemNameLabel.text = tmpItemInfomation["Name_" + tmpNowLanguage];
				
				mItemSprite.spriteName = tmpItemInfomation["Icon"];
				mItemObj.GetComponent<UISprite>().spriteName = 
					"Item_Bg_" + tmpItemInfomation["Class"];
			}

			// The index moves past the entry just shown; with a single reward it already equals
			// Count, so Yes appears without any Next step.
			mShowItemIndex++;

			if (mShowItemIndex == mShowList.Count)
			{
				mNextButton.gameObject.SetActive(false);
				mYesObj.gameObject.SetActive(true);

				if (mMainController.mItemButtonController != null)
				{
					mMainController.mItemButtonController.RefreshList();
				}
				if (mMainController.mPopupController.mAddBoxPopupController != null)
				{
					mMainController.mPopupController.mAddBoxPopupController.RefreshList();
				}
			}
		}
		else
		{
			// With no reward at all, the failure panel is shown together with the Yes button.
			mFailObj.gameObject.SetActive(true);
			mYesObj.gameObject.SetActive(true);

			if (mMainController.mItemButtonController != null)
			{
				mMainController.mItemButtonController.RefreshList();
			}
			if (mMainController.mPopupController.mAddBoxPopupController != null)
			{
				mMainController.mPopupController.mAddBoxPopupController.RefreshList();
			}
		}

		// RefreshCharge on the main controller runs after every open, whether or not anything was
		// granted.
		mMainController.RefreshCharge();
	}
	
	/// <summary>
	/// Prefixes the known grades C, B, A, S and SS with an NGUI colour tag for the label; any other
	/// grade is returned unchanged.
	/// </summary>
	private string ConverterClass (string _class)
	{
		if (_class == "C")
		{
			_class = "[E8CA97FF]C";
		}
		else if (_class == "B")
		{
			_class = "[21BFFAFF]B";
		}
		else if (_class == "A")
		{
			_class = "[FA4826FF]A";
		}
		else if (_class == "S")
		{
			_class = "[FDB349FF]S";
		}
		else if (_class == "SS")
		{
			_class = "[FE27E8FF]SS";
		}
		
		return _class;
	}

	public void ButtonActionNextItem()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		// Gold can only be the first entry, so it has no branch here; each branch hides just the
		// panels whose types can come before it.
		if (mShowItemIndex < mShowList.Count)
		{
			csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

			// 젬 보여주기
			if (mShowList[mShowItemIndex]["Type"] == "Gem")
			{
				mGoldObj.gameObject.SetActive(false);
				mGemObj.gameObject.SetActive(true);
				mGemLabel.text = mShowList[mShowItemIndex]["Value"];
			}
			else if (mShowList[mShowItemIndex]["Type"] == "RainBow")
			{
				mGoldObj.gameObject.SetActive(false);
				mRainBowObj.gameObject.SetActive(true);
				mRainBowLabel.text = mShowList[mShowItemIndex]["Value"];
			}
			// 명예 보여주기
			else if (mShowList[mShowItemIndex]["Type"] == "Honor")
			{
				mGoldObj.gameObject.SetActive(false);
				mGemObj.gameObject.SetActive(false);
				mRainBowObj.gameObject.SetActive(false);
				mHonorObj.gameObject.SetActive(true);
				mHonorLabel.text = mShowList[mShowItemIndex]["Value"];
			}
			// Item
			else if (mShowList[mShowItemIndex]["Type"] == "Item")
			{
				mGoldObj.gameObject.SetActive(false);
				mGemObj.gameObject.SetActive(false);
				mRainBowObj.gameObject.SetActive(false);
				mHonorObj.gameObject.SetActive(false);
				mItemObj.gameObject.SetActive(true);
				
				
				string tmpNowLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
				
				if (tmpNowLanguage == string.Empty)
				{
					tmpNowLanguage = "kr";
				}
				
				Dictionary<string, string> tmpItemInfomation = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mShowList[mShowItemIndex]["Key"]);
				
				mItemClassLabel.text = ConverterClass(tmpItemInfomation["Class"]);
				
				mItemNameLabel.text = tmpItemInfomation["Name_" + tmpNowLanguage];
				
				mItemSprite.spriteName = tmpItemInfomation["Icon"];
				mItemObj.GetComponent<UISprite>().spriteName = 
					"Item_Bg_" + tmpItemInfomation["Class"];
			}

			mShowItemIndex++;
		}

		// Once the last entry has been shown, Next is swapped for Yes and the item lists are
		// refreshed.
		if (mShowItemIndex == mShowList.Count)
		{
			mNextButton.gameObject.SetActive(false);
			mYesObj.gameObject.SetActive(true);
			
			if (mMainController.mItemButtonController != null)
			{
				mMainController.mItemButtonController.RefreshList();
			}
			if (mMainController.mPopupController.mAddBoxPopupController != null)
			{
				mMainController.mPopupController.mAddBoxPopupController.RefreshList();
			}
		}
	}
}
