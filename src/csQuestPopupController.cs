/*
 * Drives the quest list popup. ShowQuestPopup binds eight slot rows to this controller, marks each
 * row as filled or empty from the player's quest count and the saved slot-open flags, then fills
 * the right-hand detail page for the first quest. RefreshRightPage loads one quest's stored fields
 * and draws its icon, target text and reward. It also writes derived Map and EnemyKey values back
 * to the player's quest data, so later views skip the lookup. mSelectQuest, mSelectIndex and the
 * reward fields carry the selection to the claim and give-up buttons, which remove the quest and
 * call ShowQuestPopup again to redraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class csQuestPopupController : MonoBehaviour
{
	public csMainGameController 		mMainController;
	public GameObject 					mGiveUpPopup;
	public GameObject 					mEmptyObj;
	public GameObject 					mHaveObj;
	public UISprite						mMiddleSprite;
	public UISprite						mMonsterSprite;
	public UILabel						mInfoLabel;
	public UISprite						mMoneyType;
	public UILabel						mRewardLabel;

	/// <summary>
	/// Index of the quest shown on the detail page; the claim and give-up buttons remove the quest
	/// at this index.
	/// </summary>
	private int							mSelectIndex 	= 0;
	/// <summary>
	/// Highest slot index whose QuestSlotOpen flag is Y, handed to each empty slot row.
	/// </summary>
	private int							mOpenCount	 	= 0;

	public List<csQuestList>			mQuestList		= new List<csQuestList>();
	/// <summary>
	/// Fields of the shown quest, or null when the page shows the empty state; ButtonActionGet
	/// treats null as nothing selected.
	/// </summary>
	private Dictionary<string,string>	mSelectQuest 	= new Dictionary<string, string>();

	/// <summary>
	/// Currency name and amount granted on claim, set by RefreshRightPage; the type is one of
	/// Honor, Gold or Gem.
	/// </summary>
	public string						mRewardType		= string.Empty;
	public string 						mRewardValue	= string.Empty;


	void Enable()
	{
		ShowQuestPopup();
	}

	public void ShowQuestPopup()
	{
		int l_QuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();

		string l_Check = "N";

		// Slot rows 0 to 7 are addressed directly, so mQuestList must hold at least eight entries.
		for( int i = 0; i < 8; i++ )
		{
			mQuestList[i].mQuestControlelr = this;

			string l_Open = csPlayerSecure.GetInstance().GetString("QuestSlotOpen_" + i.ToString());

			// mOpenCount is updated before the row is filled, so each empty row receives the
			// highest open index up to its own; e.g. with slots 0, 1 and 3 open, row 2 gets 1 and
			// rows 3 to 7 get 3.
			if( l_Open == "Y" )
			{
				mOpenCount = i;
			}

			// Quests fill slots from the front, so the first l_QuestCount rows are filled and the
			// rest are shown empty.
			if( l_QuestCount > i )
			{
				mQuestList[i].RefreshList(i, "Y");

				if( i == 0 )
				{
					l_Check = "Y";
				}
			}
			else
			{
				mQuestList[i].mOpenCount = mOpenCount;
				mQuestList[i].RefreshList(i, "N");
			}
		}

		// The detail page always starts on quest 0, and shows the empty state when there are no
		// quests.
		RefreshRightPage(0, l_Check);
	}

	public void RefreshRightPage(int _index, string _state = "N")
	{
		string l_Lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

		if( l_Lan == string.Empty )
		{
			l_Lan = "kr";
		}

		// N clears the selection, so ButtonActionGet reports that nothing is chosen.
		if( _state == "N" )
		{
			mSelectQuest = null;

			mEmptyObj.SetActive(true);
			mHaveObj.SetActive(false);
		}
		else
		{
			mSelectIndex = _index;

			// mSelectIndex is set before validation so the give-up fallback below removes this
			// same quest.
			mSelectQuest = csPlayerInfoManager.GetInstance().GetQuestInfo(_index);

			if(mSelectQuest["Type"] == "Wave")
			{
				// A quest missing required fields is discarded through the give-up path, which
				// refunds one QuestCount, removes the quest and redraws from quest 0; that redraw
				// repeats the check on the new first quest.
				if(mSelectQuest.ContainsKey("Count") == false || mSelectQuest.ContainsKey("RewardValue") == false)
				{
					// 예외 처리 
					ButtonActionGiveUpOk();
					return;
				}

				mMiddleSprite.gameObject.SetActive(false);
				mMonsterSprite.gameObject.SetActive(true);

				mMonsterSprite.spriteName = "Ui_Icon_Tower";

				mInfoLabel.text = mSelectQuest["Count"] + LO.UILabelString("Text_1_145") + " Clear";

				mMoneyType.spriteName = "Ui_Icon_Badge";
				mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];

				mRewardType = "Honor";
				mRewardValue = mSelectQuest["RewardValue"];
			}
			else if(mSelectQuest["Type"] == "Monster")
			{
				if(mSelectQuest.ContainsKey("Key") == false || mSelectQuest.ContainsKey("EnemyKey") == false || 
				   mSelectQuest.ContainsKey("RewardValue") == false || mSelectQuest.ContainsKey("Count") == false)
				{
					// 예외 처리 
					ButtonActionGiveUpOk();
					return;
				}

				mMiddleSprite.gameObject.SetActive(false);
				mMonsterSprite.gameObject.SetActive(true);

				// The icon name reuses the quest key's number, e.g. Key Monster07 gives
				// Icon_Monster_07.
				string l_TempKey = mSelectQuest["Key"];
				l_TempKey = l_TempKey.Replace("Monster", string.Empty);

				mMonsterSprite.spriteName = "Icon_Monster_" + l_TempKey;

				// A stored Map value is reused; otherwise it is found once from the map table and
				// saved back to the quest.
				if(mSelectQuest.ContainsKey("Map") == true)
				{
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}
				else
				{
					Dictionary<string,Dictionary<string,string>> 	l_MapXmllist = csPlayerInfoManager.GetInstance().GetXmlData("Map");

					foreach(string l_Key in l_MapXmllist.Keys)
					{
						// MonsterComing is split on underscores and the enemy key is compared with
						// the first two parts; on a match the map key loses its Map_ prefix and
						// its underscores become dashes, e.g. Map_2_3 shows as 2-3.
						string 	l_MonsterKey = l_MapXmllist[l_Key]["MonsterComing"];

						if(l_MonsterKey != "NULL")
						{
							string[]	l_SpitString = l_MonsterKey.Split('_');

							if(mSelectQuest["EnemyKey"] == l_SpitString[0])
							{
								string 	l_Replace = l_Key.Replace("Map_", string.Empty);
								l_Replace = l_Replace.Replace("_", "-");
								mSelectQuest.Add("Map", l_Replace);
								break;
							}
							else if(mSelectQuest["EnemyKey"] == l_SpitString[1])
							{
								string 	l_Replace = l_Key.Replace("Map_", string.Empty);
								l_Replace = l_Replace.Replace("_", "-");
								mSelectQuest.Add("Map", l_Replace);
								break;
							}
						}
					}

					// Saving the map into the player's quest data means the next view of this
					// quest takes the stored-Map branch.
					csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex, "Map", mSelectQuest["Map"]);

					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}

				mInfoLabel.text += mSelectQuest["Count"] + LO.UILabelString("Text_1_218");

				mMoneyType.spriteName = "Ui_Icon_Gold";
				mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];

				mRewardType = "Gold";
				mRewardValue = mSelectQuest["RewardValue"];
			}
			else if(mSelectQuest["Type"] == "Middle")
			{
				if(mSelectQuest.ContainsKey("Key") == false || mSelectQuest.ContainsKey("EnemyKey") == false || 
				   mSelectQuest.ContainsKey("RewardValue") == false || mSelectQuest.ContainsKey("Count") == false)
				{
					// 예외 처리 
					ButtonActionGiveUpOk();
					return;
				}

				mMiddleSprite.gameObject.SetActive(true);
				mMonsterSprite.gameObject.SetActive(false);

				string l_TempKey = mSelectQuest["Key"];
				l_TempKey = l_TempKey.Replace("Middle", string.Empty);

				mMiddleSprite.spriteName = "Icon_Middle_" + l_TempKey;

				if(mSelectQuest.ContainsKey("Map") == true)
				{
					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";
				}
				else
				{
					// For boss quests, EnemyKey is first replaced by the EnemyKey field of the
					// Quest table row named by the current value. That replaced value is saved and
					// then compared against each map's BossComing entry.
					mSelectQuest["EnemyKey"] = csGameInfoController.GetInstance().GetItemXmlInfo( "Quest", mSelectQuest["EnemyKey"], "EnemyKey" );
					csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex, "EnemyKey", mSelectQuest["EnemyKey"]);

					Dictionary<string,Dictionary<string,string>> 	l_MapXmllist = csPlayerInfoManager.GetInstance().GetXmlData("Map");

					foreach(string l_Key in l_MapXmllist.Keys)
					{
						string 	l_BossKey = l_MapXmllist[l_Key]["BossComing"];

						if(l_BossKey != "NULL")
						{
							if(mSelectQuest["EnemyKey"] == l_BossKey)
							{
								string 	l_Replace = l_Key.Replace("Map_", string.Empty);
								l_Replace = l_Replace.Replace("_", "-");
								mSelectQuest.Add("Map", l_Replace);
								break;
							}
						}
					}

					l_TempKey = mSelectQuest["Key"];
					l_TempKey = l_TempKey.Replace("Middle", string.Empty);

					mMiddleSprite.spriteName = "Icon_Middle_" + l_TempKey;

					csPlayerInfoManager.GetInstance().SetQuestInfo(mSelectIndex, "Map", mSelectQuest["Map"]);

					mInfoLabel.text = "< " + mSelectQuest["Map"] + " >  ";

				}

				mInfoLabel.text += mSelectQuest["Count"] + LO.UILabelString("Text_1_218");

				// Only boss quests carry RewardType; Gem pays Gem, any other value pays Honor.
				if(mSelectQuest["RewardType"] == "Gem")
				{
					mMoneyType.spriteName = "Ui_Icon_Dia";
					mRewardLabel.text = "[50ECFFFF]" + mSelectQuest["RewardValue"];

					mRewardType = "Gem";
					mRewardValue = mSelectQuest["RewardValue"];
				}
				else
				{
					mMoneyType.spriteName = "Ui_Icon_Badge";
					mRewardLabel.text = "[FFF9D4FF]" + mSelectQuest["RewardValue"];

					mRewardType = "Honor";
					mRewardValue = mSelectQuest["RewardValue"];
				}
			}
		}
	}

	/// <summary>
	/// Claims the selected quest once CurrentCount has reached Count. It adds mRewardValue to the
	/// item named Current plus mRewardType (e.g. CurrentGold), refreshes the main currency display,
	/// removes the quest and redraws. Otherwise it shows a message for an unfinished or unselected
	/// quest.
	/// </summary>
	public void ButtonActionGet()
	{
		if(mSelectQuest != null)
		{
			int l_CurrentCount 	= int.Parse(mSelectQuest["CurrentCount"]);
			int l_Count 		= int.Parse(mSelectQuest["Count"]);

			if(l_CurrentCount >= l_Count)
			{
				csCashItemInfoManager.GetInstance().AddItemCount("Current" + mRewardType, mRewardValue);

				mMainController.RefreshCharge();

				csPlayerInfoManager.GetInstance().RemoveQuestInfo(mSelectIndex);

				ShowQuestPopup();
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_221"));
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_326"));
		}
	}

	/// <summary>
	/// Opens the confirmation popup only when the player has at least one quest.
	/// </summary>
	public void ButtonActionGiveUp()
	{				
		int l_Count = csPlayerInfoManager.GetInstance().GetQuestCount();

		if( l_Count > 0 )
		{
			mGiveUpPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Confirms giving up: one QuestCount is added back, the quest at mSelectIndex is removed and
	/// the list is redrawn. RefreshRightPage also uses this to drop quests with missing fields.
	/// </summary>
	public void ButtonActionGiveUpOk()
	{
		int l_Count = csPlayerInfoManager.GetInstance().GetQuestCount();

		if( l_Count > 0 )
		{
			csCashItemInfoManager.GetInstance().AddItemCount("QuestCount", "1");

			csPlayerInfoManager.GetInstance().RemoveQuestInfo(mSelectIndex);

			ShowQuestPopup();

			mGiveUpPopup.SetActive(false);
		}
	}

	public void ButtonActionGiveUpNo()
	{
		mGiveUpPopup.SetActive(false);
	}

	/// <summary>
	/// Back works in two steps: the first press closes an open give-up confirmation, the next
	/// clears the main controller's popup flag and destroys this popup.
	/// </summary>
	public void ButtonActionClose()
	{
		if( mGiveUpPopup.activeSelf )
		{
			ButtonActionGiveUpNo();
		}
		else
		{
			mMainController.mPopupState = false;

			Destroy( this.gameObject );
		}
	}
}
