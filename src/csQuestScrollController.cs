/*
 * Rolls and displays one new quest offer on a scroll popup. ShowQuestScroll picks the quest kind
 * and key from a saved offer counter, loads that row from the Quest table, rolls a target count
 * and reward, and finds the map where the target appears. It collects all of this in mQuestInfo
 * while filling the labels and icons. The Ok button spends one QuestCount and hands mQuestInfo to
 * the player's quest list. Both buttons clear the main controller's popup flag, ask it to set up
 * the next offer while QuestCount stays above zero, and destroy the scroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class csQuestScrollController : MonoBehaviour
{
	public csMainGameController 					mMainController;
	public UISprite									mMiddleSprite;
	public UISprite									mMonstersprite;
	public UILabel									mInfoLabel;
	public UISprite									mMoneySprite;
	public UILabel									mRewardLabel;

	/// <summary>
	/// Quest fields built by ShowQuestScroll with Add, so the dictionary must start empty and be
	/// filled by a single call; its keys match those RefreshRightPage in the quest popup reads.
	/// </summary>
	Dictionary<string, string>						mQuestInfo = new Dictionary<string, string>();

	//=============================================================================================
	// METHOD
	//=============================================================================================
	// Show Scroll ------------------------------------------------------------------------
	public void ShowQuestScroll()
	{
		csPlayerSecure.GetInstance().SetString("WhiteDoveCreateState", "N");

		string			l_QuestKey		= string.Empty;
		string			l_QuestType		= string.Empty;

		int				l_Ran			= 0;

		// Quest - 확률로 나오기
		string 			l_Count			= csPlayerSecure.GetInstance().GetString("FirstQuestCount");
		// The counter is stored as Count_N; an empty stored value is treated as 0.
		l_Count							= l_Count.Replace("Count_", string.Empty);

		if(l_Count == string.Empty)
		{
			l_Count = "0";
		}

		int 			l_I_Count 		= int.Parse(l_Count);

		// The first eight offers are scripted. Offers 0 to 5 roll 0 and give monster quests, offer
		// 6 rolls 60 and gives a boss quest, and offer 7 rolls 90 and reaches the wave branch.
		// Later offers roll 0 to 99 at random.
		if(l_I_Count < 8)
		{
			if(l_I_Count == 7)
			{
				l_Ran = 90;
			}
			else if(l_I_Count == 6)
			{
				l_Ran = 60;
			}
			else
			{
				l_Ran = 0;
			}
		}
		else
		{
			l_Ran = Random.Range(0, 100);
		}

		// With a random roll, 0 to 50 gives a monster quest (51 in 100), 51 to 80 a boss quest (30
		// in 100) and 81 to 99 the wave branch (19 in 100).
		if(l_Ran <= 50)
		{
			int l_MKey = 1;

			// Early offers step through Monster01 to Monster06, e.g. offer 3 gives Monster04.
			// Otherwise the key is 1 to 32, since Random.Range on ints excludes the upper bound.
			if(l_I_Count < 6)
			{
				l_MKey += l_I_Count;
			}
			else
			{
				l_MKey = Random.Range(1, 33);
			}

			l_QuestKey         = l_MKey.ToString();

			// Single digits are zero-padded so keys read Monster01, not Monster1.
			if(l_QuestKey.Length == 1) l_QuestKey = "0" + l_QuestKey;

			l_QuestKey = "Monster" + l_QuestKey;

			l_QuestType = "Monster";
		}
		else if(l_Ran > 50 && l_Ran <= 80)
		{
			int l_MidKey = 1;

			// The scripted offer 6 always gets Middle01; other boss offers draw 1 to 25.
			if(l_I_Count != 6)
			{
				l_MidKey            = Random.Range(1, 26);
			}

			l_QuestKey          = l_MidKey.ToString();

			if(l_QuestKey.Length == 1) l_QuestKey = "0" + l_QuestKey;

			l_QuestKey = "Middle" + l_QuestKey;

			l_QuestType = "Middle";
		}
		else
		{
			bool l_WaveCheck = false;

			// Only one wave quest is held at a time; if the player already has one, a random
			// monster quest is offered instead.
			for( int i = 0; i < csPlayerInfoManager.GetInstance().GetQuestCount(); i++ )
			{
				if( csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type") == "Wave" )
				{
					l_WaveCheck = true;
					break;
				}
			}

			if( l_WaveCheck )
			{
				int l_MKey = Random.Range(1, 33);
				
				l_QuestKey         = l_MKey.ToString();
				
				if(l_QuestKey.Length == 1) l_QuestKey = "0" + l_QuestKey;
				
				l_QuestKey = "Monster" + l_QuestKey;
				
				l_QuestType = "Monster";
			}
			else
			{
				int l_WkKey = 1;

				// The scripted offer 7 gets Wave01; other wave offers draw 1 to 10.
				if(l_I_Count != 7)
				{
					l_WkKey = Random.Range(1, 11);
				}

				l_QuestKey         = l_WkKey.ToString();

				if(l_QuestKey.Length == 1) l_QuestKey = "0" + l_QuestKey;

				l_QuestKey = "Wave" + l_QuestKey;

				// Wave quests share the Monster kind here; the later branch tells them apart by
				// the Wave in the key.
				l_QuestType = "Monster";
			}
		}

		// The counter advances and is saved as Count_N before the data load, so each shown scroll
		// moves the script forward whether it is accepted or declined.
		l_I_Count++;

		csPlayerSecure.GetInstance().SetString("FirstQuestCount", "Count_" + l_I_Count.ToString());

		// Data Load
		Dictionary<string, string> l_Dic = csGameInfoController.GetInstance().GetItemXmlInfo("Quest", l_QuestKey);

		mQuestInfo.Add("Key", l_QuestKey);

		// Lan
		string l_Lan = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

		if( l_Lan == string.Empty )
		{
			l_Lan = "kr";
		}

		// YearSalary picks the reward column suffix: 60,000,000 or more gives 6000, 20,000,000 or
		// more gives 2000, 5,000,000 or more gives 500, otherwise 0. For example, 25,000,000 reads
		// Reword_Gold_2000.
		int 				l_YearSalart 	= int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
		string 				l_Check			= "0";

		if(l_YearSalart >= 60000000)
		{
			l_Check = "6000";
		}
		else if(l_YearSalart >= 20000000)
		{
			l_Check = "2000";
		}
		else if(l_YearSalart >= 5000000)
		{
			l_Check = "500";
		}

		// Every new quest starts with zero progress; ButtonActionGet in the quest popup compares
		// this against Count.
		mQuestInfo.Add("CurrentCount", "0");

		if(l_QuestType == "Monster")
		{
			mMonstersprite.gameObject.SetActive(true);
			mMiddleSprite.gameObject.SetActive(false);

			string l_Data = string.Empty;

			// The table's Count is a min-max range; Random.Range on ints excludes the max, so
			// 10-20 yields 10 to 19.
			string[]	l_SplitString	= l_Dic["Count"].Split('-');
			int			l_Min			= int.Parse(l_SplitString[0]);
			int			l_Max			= int.Parse(l_SplitString[1]);
			int			l_RanCount		= Random.Range(l_Min, l_Max);

			if(l_QuestKey.Contains("Wave") == true)
			{
				mQuestInfo.Add("Type", "Wave");
				mQuestInfo.Add("Count", l_RanCount.ToString());
				// Wave quests store an empty Map so the key exists.
				mQuestInfo.Add("Map", string.Empty);

				l_Data = l_QuestKey.Replace("Wave", string.Empty);

				mMonstersprite.spriteName = "Ui_Icon_Tower";

				mInfoLabel.text = LO.UILabelString("Text_1_183") + " " + l_RanCount.ToString() + LO.UILabelString("Text_1_157");

				mMoneySprite.spriteName = "Ui_Icon_Badge";
				mRewardLabel.text = "[FFF9D4FF]" + l_Dic["Reword_Honor_" + l_Check];
				mQuestInfo.Add("RewardValue", l_Dic["Reword_Honor_" + l_Check] );
			}
			else
			{
				mQuestInfo.Add("Type", "Monster");
				mQuestInfo.Add("Count", l_RanCount.ToString());
				mQuestInfo.Add("EnemyKey", l_Dic["EnemyKey"]);

				Dictionary<string,Dictionary<string,string>> 	l_MapXmllist = csPlayerInfoManager.GetInstance().GetXmlData("Map");

				// This uses the same map scan as the quest popup: the first map whose
				// MonsterComing parts contain the enemy key is stored as Map in dashed form.
				foreach(string l_Key in l_MapXmllist.Keys)
				{
					string 	l_MonsterKey = l_MapXmllist[l_Key]["MonsterComing"];

					if(l_MonsterKey != "NULL")
					{
						string[]	l_SpitString = l_MonsterKey.Split('_');

						if(l_Dic["EnemyKey"] == l_SpitString[0])
						{
							string 	l_Replace = l_Key.Replace("Map_", string.Empty);
							l_Replace = l_Replace.Replace("_", "-");
							mQuestInfo.Add("Map", l_Replace);
							break;
						}
						else if(l_Dic["EnemyKey"] == l_SpitString[1])
						{
							string 	l_Replace = l_Key.Replace("Map_", string.Empty);
							l_Replace = l_Replace.Replace("_", "-");
							mQuestInfo.Add("Map", l_Replace);
							break;
						}
					}
				}

				l_Data = l_Dic["EnemyKey"].Replace("Monster", string.Empty);
				mMonstersprite.spriteName = "Icon_Monster_" + l_Data;

				mInfoLabel.text = "< " + mQuestInfo["Map"] + " >  " + l_RanCount.ToString() + LO.UILabelString("Text_1_218");

				mMoneySprite.spriteName = "Ui_Icon_Gold";
				mRewardLabel.text = "[FFF9D4FF]" + l_Dic["Reword_Gold_" + l_Check];
				mQuestInfo.Add("RewardValue", l_Dic["Reword_Gold_" + l_Check] );
			}
		}
		else
		{
			mMonstersprite.gameObject.SetActive(false);		
			mMiddleSprite.gameObject.SetActive(true);

			string l_Data = string.Empty;

			l_Data = l_QuestKey.Replace("Middle", string.Empty);
			
			mMiddleSprite.spriteName = "Icon_Middle_" + l_Data;

			string[]	l_SplitString	= l_Dic["Count"].Split('-');
			int			l_Min			= int.Parse(l_SplitString[0]);
			int			l_Max			= int.Parse(l_SplitString[1]);
			int			l_RanCount		= Random.Range(l_Min, l_Max);

			mQuestInfo.Add("Type", "Middle");
			mQuestInfo.Add("Count", l_RanCount.ToString());
			mQuestInfo.Add("EnemyKey", l_Dic["EnemyKey"]);

			Dictionary<string,Dictionary<string,string>> 	l_MapXmllist = csPlayerInfoManager.GetInstance().GetXmlData("Map");

			foreach(string l_Key in l_MapXmllist.Keys)
			{
				string 	l_BossKey = l_MapXmllist[l_Key]["BossComing"];

				if(l_BossKey != "NULL")
				{
					// Boss quests match the row's EnemyKey directly against each map's BossComing
					// value, with no second EnemyKey lookup here.
					if(l_Dic["EnemyKey"] == l_BossKey)
					{
						string 	l_Replace = l_Key.Replace("Map_", string.Empty);
						l_Replace = l_Replace.Replace("_", "-");
						mQuestInfo.Add("Map", l_Replace);
					
						break;
					}
				}
			}

			// If no map matched, the enemy key is written to the log.
			if( mQuestInfo.ContainsKey("Map") == false )
			{
				Debug.Log(l_Dic["EnemyKey"] + "=====EnemyKey");
				Debug.Log("Quest Map Key NotFind");
			}

			mInfoLabel.text = "< " + mQuestInfo["Map"] + " >  " + l_RanCount.ToString() + LO.UILabelString("Text_1_218");
			
			// Boss rewards are a coin flip: 0 pays Gem from the Reword_Zem column and 1 pays
			// Honor. RewardType is stored only for boss quests.
			int	 l_TempRan = Random.Range(0, 2);
			
			if(l_TempRan == 0)
			{
				mMoneySprite.spriteName = "Ui_Icon_Dia";
				mRewardLabel.text = "[50ECFFFF]" + l_Dic["Reword_Zem_" + l_Check];

				mQuestInfo.Add("RewardType", "Gem");
				mQuestInfo.Add("RewardValue", l_Dic["Reword_Zem_" + l_Check] );
			}
			else
			{
				mMoneySprite.spriteName = "Ui_Icon_Badge";
				mRewardLabel.text = "[FFF9D4FF]" + l_Dic["Reword_Honor_" + l_Check];

				mQuestInfo.Add("RewardType", "Honor");
				mQuestInfo.Add("RewardValue", l_Dic["Reword_Honor_" + l_Check] );
			}
		}
	}

	//=============================================================================================
	// ButtonAction
	//=============================================================================================
	// Ok Btn -----------------------------------------------------------------------------
	public void ButtonActionOk()
	{
		// Accepting spends one QuestCount and adds the offer to the player's quests. The popup
		// flag is cleared before a possible next offer is set up, and the scroll destroys itself
		// last.
		csCashItemInfoManager.GetInstance().SubItemCount("QuestCount", "1");

		mMainController.mPopupState = false;
		
		csPlayerInfoManager.GetInstance().AddQuestInfo( mQuestInfo );

		int	l_QuestCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));

		if(l_QuestCount > 0)
		{
			mMainController.WhiteDoveCreateSetting();
		}

		Destroy( this.gameObject );
	}

	// No Btn -----------------------------------------------------------------------------
	public void ButtonActionNo()
	{
		// Declining keeps QuestCount and sets the main controller's mWhiteDoveMaxTime to 360. Like
		// accepting, it sets up another offer while QuestCount is above zero.
		mMainController.mPopupState = false;
		mMainController.mWhiteDoveMaxTime = 360;

		int	l_QuestCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("QuestCount"));

		if(l_QuestCount > 0)
		{
			mMainController.WhiteDoveCreateSetting();
		}

		Destroy( this.gameObject );
	}
}
