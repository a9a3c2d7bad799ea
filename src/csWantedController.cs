/*
 * Spawns a single boosted "wanted" enemy from a prefab and derives its stats from hero XML data.
 * Start loads the XML row and calls CreateWanted. CreateWanted wires the spawned csHeroBase to the
 * cameras and controller, fills its stats through HeroValueSetting, and attaches an HP bar that
 * shows the computed money. HeroValueSetting scales attack and HP by mWantedLevel and
 * mWantedStrongLevel, unlocks skills by open level, and picks the attack animation key. The helper
 * methods round their scaled values up.
 */
using UnityEngine;
using System.Collections.Generic;
public class csWantedController : csEventReceiver
{
	public csMainGameController mMainController;
	public Camera mUiCam;
	public Camera mMainCam;
	public Transform mHeroHpbarPanel;
	public Animator mMapMoveAnim;
	public Animator mMapAnim;

	public csHeroBase mWantedBase;
	public List<GameObject> mHeroObj;
	public List<GameObject> mEnemyContainer;
	public string mWantedKey = string.Empty;
	public Dictionary<string, string> mXml = new Dictionary<string, string>();
	/// <summary>
	/// Drives the base scaling factor in HeroValueSetting as (level - 1) * 0.1, and is also the
	/// level compared against each skill's OpenLevel.
	/// </summary>
	public int mWantedLevel = 99;
	/// <summary>
	/// Strong level; any value above zero adds a second stat bonus, extra money and extra skill
	/// chance.
	/// </summary>
	public int mWantedStrongLevel = 12;
	public float mDamageDown;
	public float mMagicDamageDown;

	private void Start()
	{
		mWantedKey = csPlayerSecure.GetInstance().GetString("WantedKey");
		mWantedKey = "Hero_15";
		
		// Every later mXml lookup indexes this dictionary directly, so each key read below must
		// exist in the returned row.
		mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mWantedKey);
		CreateWanted();
		mMapMoveAnim.SetTrigger("Off");
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "Movement")
		{
			
		}
	}

	private void CreateWanted()
	{
		GameObject _obj = null;
		_obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/WantedEnemy_Base");
		_obj.transform.localScale = new Vector3(0.26f, 0.26f, 1);
		_obj.transform.position = new Vector3(0, 0.02f, 0);
		mWantedBase = _obj.GetComponent<csHeroBase>();
		mWantedBase.mUiCam = mUiCam;
		mWantedBase.mMainCam = mMainCam;
		mWantedBase.mMainController = mMainController;
		mWantedBase.mHeroKey = mWantedKey;
		
		mWantedBase.mEnemyDamageDown = mDamageDown;
		mWantedBase.mMagicDamageDown = mMagicDamageDown;
		
		// Stats are written into mWantedBase before Setting() runs. The returned money string is
		// later shown on the HP bar.
		string _money = HeroValueSetting(false);
		mWantedBase.Setting();
		
		GameObject hpbarObj  = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar");
		hpbarObj.transform.parent = mHeroHpbarPanel;
		hpbarObj.transform.localScale = new Vector3(1,1,1);
		hpbarObj.transform.position = Vector3.zero;
		hpbarObj.GetComponent<csHeroProgressBarController>().target = _obj.transform;
		hpbarObj.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
		hpbarObj.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
		hpbarObj.GetComponent<csHeroProgressBarController>().SetMoneyLabel(_money, "0");
		// The progress controller is assigned before HeroMoneyAdd and HeroHpItemAdd run.
		mWantedBase.mProgressController = hpbarObj.GetComponent<csHeroProgressBarController>();
		
		mWantedBase.HeroMoneyAdd();
		mWantedBase.HeroHpItemAdd();
		
		mMainController.mHeroButtonController.RefreshList(true);
	}

	private string HeroValueSetting(bool _levelup)
	{
		//wanted levelUp
		float _defualtUp = mWantedLevel - 1;
		// With mWantedLevel 11 the factor is 1.0, so MultiplicationInfo turns 100 attack into 100
		// + 100 = 200.
		_defualtUp *= 0.1f;

		int _att = int.Parse(mXml["Att"]);
		int _maxHp = int.Parse(mXml["MaxHp"]);
		int _money = int.Parse(mXml["Money"]);
		int _hp = int.Parse(mXml["MaxHp"]);
		int _phyAtt = int.Parse(mXml["Att"]);
		int _goldAdd = int.Parse(mXml["Money"]);
		
		int _phyUp = 0;
		int _hpUp = 0;
		int _goldUp = 0;
		
		float _criUp = 0.0f;
		
		int _strongUp = mWantedStrongLevel;
		
		// A level of 1 gives a factor of zero, so the base scaling is skipped and the XML values
		// are kept.
		if (_defualtUp != 0)
		{
			_att = MultiplicationInfo(_att, _defualtUp);
			_maxHp = MultiplicationInfo(_maxHp, _defualtUp);
		}		
		
		if (_strongUp > 0)
		{
			float _defaultPer = _strongUp * 0.1f;
			// The cash item count is parsed as an int, so it must be numeric text.
			int _maxLevel = int.Parse( csCashItemInfoManager.GetInstance().GetItemCount( "Class_" + mXml["Class"] + "_MaxLevelPlus" ));
			float _defualtMaxLevel = float.Parse(mXml["MaxLevel"]);
			_defualtMaxLevel += _maxLevel;

			// Uses the same (level - 1) * 0.1 factor as the wanted level, but at the hero's
			// maximum level plus any purchased levels.
			_defualtMaxLevel -= 1;
			_defualtMaxLevel *= 0.1f;

			int _att2 = int.Parse(mXml["Att"]);
			int _maxHp2 = int.Parse(mXml["MaxHp"]);
			int _money2 = int.Parse(mXml["Money"]);
			_att2 = MultiplicationInfo(_att2, _defualtMaxLevel);
			_maxHp2 = MultiplicationInfo(_maxHp2, _defualtMaxLevel);

			// The bonus is the max-level-scaled value times strongUp * 0.1, rounded up. With
			// strong level 12 that is 1.2 times the scaled stat.
			_phyAtt = UpGradeValue(_att2, _defaultPer);
			_hp = UpGradeValue(_maxHp2, _defaultPer);
			// Integer division halves the money first, so money 15 with strong level 12 adds 7 *
			// 12 = 84.
			_goldAdd = (_money2 / 2) * _strongUp;
			_att += _phyAtt + _phyUp;
			_maxHp += _hp + _hpUp;
			_money += _goldAdd + _goldUp;
		}
		
		#region wanted value		
		mWantedBase.mWantedState = true;
		mWantedBase.mMaxHp = _maxHp;		
		mWantedBase.mCurrHp = _maxHp;
		mWantedBase.mItemMaxHp = _maxHp;
		
		mWantedBase.mCri = float.Parse( mXml["Cri"]);
		mWantedBase.mCri += _criUp;

		mWantedBase.mAttack = _att;
		mWantedBase.mAttackSpeed = float.Parse( mXml["AttSpeed"]);
		mWantedBase.mItemAttackSpeed = float.Parse( mXml["AttSpeed"]);

		mWantedBase.mRange = float.Parse( mXml["Range"]);
		mWantedBase.mIconName = mXml["Icon"];
		mWantedBase.mClass = mXml["Class"];

		mWantedBase.mMaxMoney = _money;
		mWantedBase.mItemMaxMoney = _money;
		mWantedBase.mMoveSpeed = float.Parse( mXml["MoveSpeed"]);
		mWantedBase.mItemMoveSpeed = float.Parse( mXml["MoveSpeed"]);

		#endregion
		
		//Skill Open Check
		mWantedBase.mSkillKey = mXml["SkillType"];
		
		//Skill 2
		string _skill2 = mXml["SkillType2"];
		bool _openSkill2 = false;
		// The literal text "NULL" marks an empty skill slot.
		if (_skill2 != "NULL")
		{
			string _openLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _skill2, "OpenLevel");
			// A skill with no OpenLevel entry is unlocked regardless of level.
			if( _openLevel != "NULL")
			{
				//open level
				int _openLevelInt = int.Parse(_openLevel);
				int _heroOpenLevel = mWantedLevel;
				
				if( _heroOpenLevel >= _openLevelInt)
				{
					_openSkill2 = true;
				}
				
			} else {
				_openSkill2 = true;
			}
		}
		
		//Skill 3
		string _skill3 = mXml["SkillType3"];
		
		bool _openSkill3 = false;
		if (_skill3 != "NULL")
		{
			string _openLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _skill3, "OpenLevel");
			if( _openLevel != "NULL")
			{
				//open level
				int _openLevelInt = int.Parse(_openLevel);
				int _heroOpenLevel = mWantedLevel;
				
				if( _heroOpenLevel >= _openLevelInt)
				{
					_openSkill3 = true;
				}
				
			} else {
				_openSkill3 = true;
			}
		}
		
		#region AttackType
		mWantedBase.mAttackType = mXml["AttackType"];

		string _haftCharKey = string.Empty;
		
		if (mXml["AttackType"] == "Short" || mXml["AttackType"] == "Sturn")
		{
			_haftCharKey = "Attack";
		}
		else if (mXml["AttackType"] == "Spear")
		{
			_haftCharKey = "Degger";
		}
		else if (mXml["AttackType"] == "Gold")
		{
			_haftCharKey = "Degger";
		}
		else if (mXml["AttackType"] == "Long")
		{
			_haftCharKey = "Arrow";
		}
		else if (mXml["AttackType"] == "Magic")
		{
			_haftCharKey = "Magic";
		}
		
		// An attack count of 10, 12 or 21 overrides the key chosen from AttackType. An unlisted
		// AttackType with another count leaves the key empty.
		int _attackCount = int.Parse(mXml["AttackCount"]);
		
		//attack type check
		if (_attackCount == 10)
		{
			_haftCharKey = "Attack_10";			
		}
		else if (_attackCount == 12)
		{
			_haftCharKey = "Attack_12";
		}
		else if (_attackCount == 21)
		{
			_haftCharKey = "Attack_21";
		}
		
		mWantedBase.mAnimation.mAttackType = _haftCharKey;
		mWantedBase.mAnimation.mAttackCount = _attackCount;
		#endregion
		
		
		mWantedBase.mHeroKey = mWantedKey;
		
		//skill per
		if (mXml["SkillType"] != "NULL")
		{
			float _skillPer = float.Parse(mXml["SkillPer"]);			
			float _perPlus = float.Parse( mXml["SkillPerAdd"] );
			
			if ( _strongUp > 0)
			{				
				// Skill chance grows by the full per-level rate for the first nine levels and half
				// the rate beyond that.
				_perPlus = AddSkillPer(_strongUp, _perPlus);
				_skillPer += _perPlus;
			}
			
			mWantedBase.mSkillPer = _skillPer;
		}
		
		if (_openSkill2 == true)
		{
			mWantedBase.mSkillKey_1 = mXml["SkillType2"];
		}
		
		if (_openSkill3 == true)
		{
			mWantedBase.mSkillKey_2 = mXml["SkillType3"];
		}

		string _imgeIndex = mXml["ImageIndex"];
		
		
		// Pads single-digit indices to two characters, so "5" becomes "05". Longer strings are
		// kept as they are.
		if(_imgeIndex.Length == 1)
		{
			_imgeIndex = "0" + _imgeIndex;
		}
		
		mWantedBase.mImageIndex = _imgeIndex;
		return _money.ToString();
	}

	int UpGradeValue(int _value, float _add)
	{
		// Returns only the scaled part, rounded up. MultiplicationInfo adds it onto the original
		// value instead.
		float _fv = _value*_add;
		_fv = Mathf.Ceil(_fv);
		_value = (int)_fv;
		
		return _value;
	}

	int MultiplicationInfo(int _value, float _add)
	{
		// Rounds up before adding, so 10 scaled by 0.25 gives 10 + ceil(2.5) = 13.
		float _fv = _value*_add;
		_fv = Mathf.Ceil(_fv);
		
		_value += (int)_fv;
		
		return _value;
	}

	float AddSkillPer(int _level, float _add)
	{
		// With level 12 and a rate of 2, the result is 2 * 9 + 1 * 3 = 21.
		if (_level > 9)
		{
			float _num = _add / 2;
			_add *= 9;
			_num *= _level - 9;
			_add += _num;
		}
		else
		{
			_add *= _level;
		}
		
		return _add;
	}

	public void HeroDie(GameObject _obj)
	{
		mHeroObj.Remove(_obj);
	}
}
