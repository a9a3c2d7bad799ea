/*
 * Spawns one house hero object for each hero in the player's house and handles the buttons and
 * scene-change event of the house screen. Start syncs the secure store's hero count with the
 * player info manager. It then spawns one prefab per house hero and fills in that hero's class,
 * image, icon, index and cameras. mHouseHeroList keeps those objects in house-index order, and
 * RefreshHero renumbers them after the count changes. Listener reacts to the MoveMent event and,
 * depending on two state flags, loads another scene or hides the move animation. The test buttons
 * copy inspector fields or label text into the item list, the hero list or the secure store.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHouseController : csEventReceiver
{
	public csMainGameController mMainController;

	public csHeroButtonController mHeroButtonController;

	public Camera mUiCam;
	public Camera mMainCam;

	/// <summary>
	/// Filled by Start in the same order as the house hero indices, so entry i is the object for
	/// house hero i; RefreshHero depends on that order.
	/// </summary>
	public List<GameObject> mHouseHeroList = new List<GameObject>();
	public GameObject mUnderBlackCover;

	public UISprite mDragSprite;

	public bool mPopupState;

	/// <summary>
	/// Read by Listener on the MoveMent event: true means leave this scene, false means only hide
	/// the move animation.
	/// </summary>
	public bool mSceneMoveState;
	/// <summary>
	/// Only consulted when mSceneMoveState is true; true picks the dragon scene instead of the
	/// battle scene.
	/// </summary>
	public bool mDragonMoveState;

	public GameObject mDungeonLockObj;

	/// <summary>
	/// House hero count taken from the player info manager in Start and again in RefreshHero.
	/// </summary>
	private int	mHouseCount;


	public UILabel mTestHeroAtk;
	public UILabel mTestHeroHp;

	public UILabel mTestItemAtk;
	public UILabel mTestItemHp;

	/// <summary>
	/// Appended to "Item_Type_" to form the item key used by ButtonActionTestItemAdd.
	/// </summary>
	public string mTestItemIndex = string.Empty;
	public string mTestItemLevel = "1";

	/// <summary>
	/// Appended to "Hero_" by ButtonActionTestHeroAdd, which stores mTestHeroGrade as that hero's
	/// HeroUpGradeCount.
	/// </summary>
	public string mTestHeroIndex = string.Empty;
	public string mTestHeroGrade = "0";


	public string mYearSalary = "0";


	private void Start()
	{
		mHouseCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();

		// The secure store keeps the count as "Count_" plus the number, e.g. "Count_3"; stripping
		// the prefix leaves "3", and a missing value ends up as "" and is read as 0 below.
		string currentHsCount = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
		currentHsCount = currentHsCount.Replace("Count_", "");

		if(currentHsCount == string.Empty) currentHsCount = "0";

		int nCurrentHouseCount = int.Parse(currentHsCount);

		// The info manager's count wins: when the stored copy differs it is rewritten, e.g. stored
		// "Count_2" with 3 house heroes becomes "Count_3".
		if(nCurrentHouseCount != mHouseCount)
		{
			nCurrentHouseCount = mHouseCount;

			csPlayerSecure.GetInstance().SetString("HouseHeroCount", "Count_" + nCurrentHouseCount.ToString());
		}


		for(int i = 0 ; i < mHouseCount ; ++i)
		{
			string heroClass = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "Class");
			string heroImageIndex = csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "ImageIndex");
			
			GameObject heroObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/HouseHeroBase", string.Empty);

			// Each hero spawns at a random x between -0.8 and 0.8 on the ground line, so the
			// heroes spread across the house.
			float fLImitWidth = Random.Range(-0.8f, 0.8f);

			heroObject.transform.position = new Vector3(fLImitWidth, 0.0f, 0.0f);

			csHouseHeroController houseHeroController = heroObject.GetComponent<csHouseHeroController>();

			// Single-digit image indices get a leading zero, "7" becoming "07", so they match
			// two-digit names.
			if(heroImageIndex.Length == 1)
				heroImageIndex = "0" + heroImageIndex;

			houseHeroController.mClass = heroClass;
			houseHeroController.mImageIndex = heroImageIndex;


			houseHeroController.mHouseContoller = this;


			// The hero's Key selects its row in the Hero XML data, whose Icon column gives the
			// icon name.
			string strKey =  csPlayerInfoManager.GetInstance().GetHouseHeroInfo(i, "Key");
			
			houseHeroController.mIconName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", strKey, "Icon");

			// mHouseIndex must equal the hero's position both in mHouseHeroList and in the info
			// manager's house list.
			houseHeroController.mHouseIndex = i;
			houseHeroController.mUiCam = mUiCam;
			houseHeroController.mMainCam = mMainCam;

			mHouseHeroList.Add(heroObject);
		}

		
		// The key built here is "Map_6_1_State"; the dungeon lock is hidden only when that state
		// is "Y", otherwise it stays as placed in the scene.
		string sCurrentState = csPlayerSecure.GetInstance().GetString("Map_" + "6" + "_" + "1" + "_State");
		
		if(sCurrentState == "Y")
		{
			mDungeonLockObj.SetActive(false);
		}


	}

	/// <summary>
	/// Renumbers mHouseIndex after the house list changes; it expects mHouseHeroList to hold at
	/// least as many objects as the new count, already in matching order.
	/// </summary>
	public void RefreshHero()
	{
		mHouseCount = csPlayerInfoManager.GetInstance().GetHouseHeroCount();

		for(int i = 0 ; i < mHouseCount ; ++i)
		{
			mHouseHeroList[i].GetComponent<csHouseHeroController>().mHouseIndex = i;
		}
	}


	#region Interface Functions

	/// <summary>
	/// Only the "MoveMent" tag is handled; any other tag does nothing.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "MoveMent")
		{
			if(mSceneMoveState)
			{
				if(mDragonMoveState == false)
				{
					// HouseState is set to "N" only on the way to the battle scene, not to the
					// dragon scene.
					csPlayerSecure.GetInstance().SetString("HouseState", "N");
					
					UnityEngine.SceneManagement.SceneManager.LoadScene("SceneBattle");
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("SceneDragon");
				}
			}
			else
			{
				mMainController.mSceneMoveAnim.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region Button Action
	
	public void ButtonActionTestItemAdd()
	{
		Dictionary<string, string> itemDic = new Dictionary<string, string>();
		
		itemDic.Add("Key", "Item_Type_" + mTestItemIndex);
		itemDic.Add("Level", mTestItemLevel);
		
		csGameInfoController.GetInstance().AddItemInfo("Item", itemDic);
	}
	
	
	/// <summary>
	/// Builds a hero record with the same layout as HeroGet in the in-app controller, except that
	/// HeroUpGradeCount comes from mTestHeroGrade and HeroLockState is set to UnLock.
	/// </summary>
	public void ButtonActionTestHeroAdd()
	{
		string strHerokey = "Hero_" + mTestHeroIndex;
		
		
		// A result of -1 means the hero is not in the player's hero list, so a fresh record is
		// built; any other value is the existing record's index.
		int _nIndex =  csPlayerInfoManager.GetInstance().HaveHeroState(strHerokey);
		
		if(_nIndex == -1)
		{
			Dictionary<string, string> heroXmlData = csPlayerInfoManager.GetInstance().GetXmlData("Hero", strHerokey);
			
			Dictionary<string, string> heroPlayerData = new Dictionary<string, string>();
			
			heroPlayerData.Add("Key", strHerokey);
			
			
			heroPlayerData.Add("Level", "1");	//기본 1
			//========================Hero 전투정보
			
			heroPlayerData.Add("BattleState", "Ready");
			
			heroPlayerData.Add("CurrentDieTimeIng", "0");			//사망후 대기시간
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + strHerokey, "Time_0");
			
			heroPlayerData.Add("DieServerTime", "0");
			
			heroPlayerData.Add("AttackType", heroXmlData["AttackType"]);
			heroPlayerData.Add("AttackCount", heroXmlData["AttackCount"]);
			
			heroPlayerData.Add("HeroLockState", "UnLock");
			
			// Short and Sturn use the Attack trigger and Spear uses Degger, all on
			// char/Character_Base. Gold uses Attack on char/CharacterGold_Base. Every other type
			// uses char/CharacterArrow_Base, with Arrow for Long, Magic for Magic and no trigger
			// key for any other type.
			if(heroXmlData["AttackType"] == "Short" || 
			   heroXmlData["AttackType"] == "Sturn" || 
			   heroXmlData["AttackType"] == "Spear")
			{
				if(heroXmlData["AttackType"] == "Short" ||
				   heroXmlData["AttackType"] == "Sturn")
					heroPlayerData.Add("AttackTriger", "Attack");
				else if(heroXmlData["AttackType"] == "Spear")
					heroPlayerData.Add("AttackTriger", "Degger");
				
				heroPlayerData.Add("HeroObjName", "char/Character_Base");
			}
			else if(heroXmlData["AttackType"] == "Gold")
			{
				heroPlayerData.Add("AttackTriger", "Attack");
				heroPlayerData.Add("HeroObjName", "char/CharacterGold_Base");
			}
			else
			{
				if(heroXmlData["AttackType"] == "Long")
					heroPlayerData.Add("AttackTriger", "Arrow");
				else if(heroXmlData["AttackType"] == "Magic")
					heroPlayerData.Add("AttackTriger", "Magic");
				
				heroPlayerData.Add("HeroObjName", "char/CharacterArrow_Base");
			}
			
			// Current HP starts at the XML MaxHp and is stored with an "Hp_" prefix, e.g. MaxHp
			// 120 gives "Hp_120".
			csPlayerSecure.GetInstance().SetString("CurrentHp_" + strHerokey, "Hp_" + heroXmlData["MaxHp"]);
			
			
			heroPlayerData.Add("DieTimeAddCount", "0");
			heroPlayerData.Add("CurrentDieTime", heroXmlData["DieTime"]);
			
			
			heroPlayerData.Add("HeroCount", "0");
			
			heroPlayerData.Add("HeroUpGradeCount", mTestHeroGrade);
			
			heroPlayerData.Add("Class", heroXmlData["Class"]);
			
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(heroPlayerData);
			
		}
		else
		{
			// For a hero already owned, HeroCount is read and written back through SetHeroInfo.
			int nCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_nIndex, "HeroCount"));
			
			csPlayerInfoManager.GetInstance().SetHeroInfo(_nIndex, "HeroCount", nCount.ToString());
		}
		
	}
	
	/// <summary>
	/// Each of the four status buttons copies its label's current text, unparsed, into the secure
	/// store under a fixed Test key.
	/// </summary>
	public void ButtonActionTestHeroStatusAtk()
	{
		string sStatusAtk = mTestHeroAtk.text;
		
		csPlayerSecure.GetInstance().SetString("TestHeroStatusAtk", sStatusAtk);
	}
	
	public void ButtonActionTestHeroStatusHp()
	{
		string sStatusHp = mTestHeroHp.text;
		
		csPlayerSecure.GetInstance().SetString("TestHeroStatusHp", sStatusHp);
	}
	
	public void ButtonActionTestItemStatusAtk()
	{
		string sStatusAtk = mTestItemAtk.text;
		
		csPlayerSecure.GetInstance().SetString("TestItemStatusAtk", sStatusAtk);
	}
	
	public void ButtonActionTestItemStatusHp()
	{
		string sStatusHp = mTestItemHp.text;
		
		csPlayerSecure.GetInstance().SetString("TestItemStatusHp", sStatusHp);
	}
	
	
	
	
	public void ButtonActionTestYearSalary()
	{
		csPlayerSecure.GetInstance().SetString("YearSalary", mYearSalary);
	}

	
	
	#endregion
	
	
}
