/*
 * Drives one slot button in the hero list: it shows the slot as locked, empty, or holding a hero
 * in a Ready, Refresh, Die, Battle or BattleReady state, and it turns a drag or tap into deploying
 * the hero to the field or moving it into the house. The hero record comes from
 * csPlayerInfoManager, static stats come from its "Hero" XML row, and per-hero runtime values
 * (current HP, regen timestamp, elapsed death time) live in csPlayerSecure strings keyed by mKey.
 * When a hero is deployed, HeroValueSetting copies level and upgrade scaled stats into the spawned
 * csHeroBase, then ItemValueAdd layers on item bonuses and SkillAllTypeSetting applies party-wide
 * skill auras. Per-second Unity Invoke loops (RefreshHp, RespawnTime, RefreshBattleReady,
 * HpProgressBar) advance the timed states and call RefreshInfo again when a state ends. Stored
 * numbers carry prefixes such as "Hp_", "Time_" and "Count_", which are stripped before parsing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Derives from csEventReceiver so the slot-purchase popup can report the player's answer back
/// through Listener.
/// </summary>
public class csHeroButtonDragDrop : csEventReceiver
{

	public csHouseController mHouseController;
	public csDragonMapController mDragonMapController;
	public csMainGameController mMainController;
	public csDragArrowController mDragArrowController;
	public UIScrollView mScrollview;
	/// <summary>
	/// Shared floating icon that follows the pointer during a drag; it is also handed to the
	/// spawned hero as mCharDragObj.
	/// </summary>
	public GameObject mCharacterDrag;
	/// <summary>
	/// Parent for the HP bar object that HeroBattle creates over each deployed hero.
	/// </summary>
	public Transform mHeroHpbarPanel;
	public Camera mUiCam;
	public Camera mMainCam;
	public UIGrid mGrid;
	/// <summary>
	/// Dimming layer shown while an icon is being dragged above the list and hidden again on every
	/// drop or cancel path.
	/// </summary>
	public GameObject mBlackPanel;
	public UILabel mStateLabel;
	/// <summary>
	/// Cover shown over the slot while the hero is on the field; mRefreshCover serves the Refresh
	/// and BattleReady states.
	/// </summary>
	public GameObject mBattleCover;
	public GameObject mRefreshCover;
	public UILabel mUnderStateLabel;

	/// <summary>
	/// mInfoObj, mDieObj, mCloseObj and mEmptyObj are the alternative faces of the slot;
	/// RefreshInfo, SlotOpen, EmptySlot and HeroDie each switch the others off before showing their
	/// own.
	/// </summary>
	public GameObject mInfoObj;
	public UILabel  mInfoNameLabel;
	public UILabel  mInfoLevelLabel;
	public UILabel  mInfoMaxLevelLabel;
	public UILabel  mInfoAttLabel;
	public UILabel  mInfoHpLabel;
	public UILabel  mInfoMaxHpLabel;
	public UILabel  mInfoLevelUpLabel;
	public UIButton mInfoCharacterSprite;
	public UISlider mInfoHpProgressbar;
	public GameObject mHealButtonObj;
	public UISprite mLevelUpTypeSprite;

	public GameObject mDieObj;
	public UILabel mNameLabel;
	public UILabel mDieClassLabel;
	public UILabel mTimeLabel;
	public UISlider mTimeSlider;

	public GameObject mCloseObj;
	public UISprite mTypeSprite;
	public UILabel mPriceLabel;

	public GameObject mEmptyObj;

	/// <summary>
	/// Component of the hero spawned by HeroBattle; while it is set, RefreshInfo shows its live HP
	/// instead of the stored value.
	/// </summary>
	public csHeroBase mHeroBase;

	/// <summary>
	/// Index of the hero record in csPlayerInfoManager, used for every GetHeroInfo and SetHeroInfo
	/// call.
	/// </summary>
	public int mIndex;
	/// <summary>
	/// Position of this slot in the list; it names the OpenHeroButtonSlot_ key and is passed to the
	/// respawn popup.
	/// </summary>
	public int mListIndex;

	/// <summary>
	/// True only while an icon is dragged above the drop threshold; OnPress acts on a release only
	/// when it is set.
	/// </summary>
	bool mDragState = false;
	/// <summary>
	/// Marks that wall-clock time since DieServerTime has already been folded into DieTimeIng_, so
	/// RespawnTimeSetting does not add it twice.
	/// </summary>
	public bool mServerTimeState;

	/// <summary>
	/// HP bar fraction gained in the latest RefreshHp tick; HpProgressBar adds a tenth of it every
	/// 0.1 s.
	/// </summary>
	float mHpProgressValue;
	/// <summary>
	/// Bar fraction after the previous RefreshHp tick, used as the baseline for the next tick's
	/// delta.
	/// </summary>
	float mHpPrgressAgoValue;
	/// <summary>
	/// Fraction of max HP (set to 1 after deployment); RefreshInfo converts it to an absolute value
	/// once, stores it, and resets it to 0.
	/// </summary>
	public float mCurrentHpValue = 0.0f;

	/// <summary>
	/// Wanted and house modes change what a drop does in OnPress; Awake sets at most one of them.
	/// </summary>
	public bool mIsWatedState;
	public bool mHouseState;

	/// <summary>
	/// Reads the mode flags once; when both stored flags are "Y", wanted mode wins and house mode
	/// stays off.
	/// </summary>
	void Awake()
	{
		
		string _house_state = csPlayerSecure.GetInstance ().GetString ("HouseState");
		string _wanted_state = csPlayerSecure.GetInstance ().GetString ("WantedState");

		if (_house_state == "Y") {
			if (_wanted_state == "Y") {
				mIsWatedState = true;
			} else {
				mHouseState = true;
			}
		} else if(_wanted_state == "Y") {
			mIsWatedState = true;
			mHouseState = false;
		}
	}

	/// <summary>
	/// Live hero record (Key, Level, BattleState, HeroUpGradeCount, Class and others); mXml is the
	/// static XML row for the same hero key.
	/// </summary>
	public Dictionary<string, string> mHeroInfo = new Dictionary<string, string> ();
	public Dictionary<string, string> mXml = new Dictionary<string, string> ();

	public string mHeroName = string.Empty;
	public string mHeroObjName = string.Empty;
	public string mHeroBattleState = "Off";
	/// <summary>
	/// Suffix for the per-hero csPlayerSecure keys CurrentHp_, HpRefreshTime_ and DieTimeIng_.
	/// </summary>
	public string mKey = string.Empty;

	/// <summary>
	/// Max HP cached by RefreshHp; 0 means it must be recomputed on the next tick, which
	/// RefreshInfo forces on entering Refresh.
	/// </summary>
	public int mMaxHp;
	/// <summary>
	/// Seconds left in the BattleReady state; RefreshBattleReady counts it down by one per second.
	/// </summary>
	public int mBattleReadyTime;

	Vector3 mDropPos = Vector3.zero;
	/// <summary>
	/// True only in the Ready state; it gates dragging in OnDrag and tap deployment in
	/// ButtonActionBattle.
	/// </summary>
	bool mBattleState = true;

	/// <summary>
	/// Base HP regained per RefreshHp tick before item bonuses.
	/// </summary>
	int mRefresHp = 3;
	
	public int mTestLevel = 1;

	/// <summary>
	/// Handles the slot-purchase popup; "ButtonActionYes" charges gold, marks this slot open, bumps
	/// the stored open-slot count and rebuilds the list.
	/// </summary>
	public override void Listener (string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "ButtonActionNo") {
			mMainController.mPopupState = false;
		} else if (_tag == "ButtonActionYes") {
			string _open_hero_slot_count = csPlayerSecure.GetInstance ().GetString ("OpenHeroButtonSlotCount");

			_open_hero_slot_count = _open_hero_slot_count.Replace ("Count_", string.Empty);

			int mCount = int.Parse (_open_hero_slot_count);

			// Price depends on the number of slots already open: Count_4 costs 500, Count_5 costs
			// 500 + 2500 = 3000, Count_6 costs 5500.
			mCount -= 4;

			int _price = 500;

			_price += 2500 * mCount;

			csCashItemInfoManager.GetInstance ().SubItemCount ("CurrentGold", _price.ToString (), false);

			mMainController.RefreshCharge ();

			// The slot is marked open before the count is incremented, so RefreshList sees both
			// changes together.
			csPlayerSecure.GetInstance ().SetString ("OpenHeroButtonSlot_"+mListIndex.ToString(), "Y");

			_open_hero_slot_count = csPlayerSecure.GetInstance ().GetString ("OpenHeroButtonSlotCount");

			_open_hero_slot_count = _open_hero_slot_count.Replace ("Count_", string.Empty);

			// The count is read again rather than reusing mCount, which was reduced by 4 for the
			// price.
			mCount = int.Parse (_open_hero_slot_count);

			mCount++;

			csPlayerSecure.GetInstance ().SetString ("OpenHeroButtonSlotCount", "Count_"+mCount.ToString());

			mMainController.mHeroButtonController.RefreshList (true);

			mMainController.TapCountRefresh ("Hero");

			mMainController.mPopupState = false;
		}
	}

	/// <summary>
	/// Returns only the ceiling of value × add, without the original value; for example 190 × 0.2
	/// gives 38.
	/// </summary>
	int UpGradeValue(int _value, float _add)
	{
		float _add_value = _value * _add;

		_add_value = Mathf.Ceil (_add_value);

		_value = (int)_add_value;

		return _value;
	}

	/// <summary>
	/// Returns value plus the ceiling of value × add; for example 100 with 0.4 gives 140, and a
	/// factor of 0 returns the value unchanged.
	/// </summary>
	int MultiplicationInfo (int _value, float _add)
	{
		float _add_value = _value * _add;

		_add_value = Mathf.Ceil (_add_value);

		_value += (int)_add_value;

		return _value;
	}

	/// <summary>
	/// Scales a per-level skill bonus linearly up to level 9 and at half rate after that; level 4
	/// with add 2 gives 8, level 12 gives 2×9 + 1×3 = 21.
	/// </summary>
	float AddSkillPer(int _level, float _add)
	{
		if (_level > 9) {
			float _value1 = _add / 2.0f;
			_add *= 9.0f;
			_value1 *= (_level - 9);
			_add += _value1;
		} else {
			_add *= _level;
		}

		return _add;
	}

	/// <summary>
	/// Stops all four timer loops; without this, pending callbacks would keep reading and writing
	/// the stored values of whatever mKey this slot holds.
	/// </summary>
	public void InvokeReset()
	{
		CancelInvoke ("RefreshHp");
		CancelInvoke ("RespawnTime");
		CancelInvoke ("HpProgressBar");
		CancelInvoke ("RefreshBattleReady");
	}

	/// <summary>
	/// Rebuilds the whole slot display from mHeroInfo and mXml and picks the face by BattleState;
	/// several timer loops call it again when their state ends.
	/// </summary>
	public void RefreshInfo()
	{
		if (mHeroInfo != null) {
			mInfoObj.SetActive (false);
			mDieObj.SetActive (false);
			mEmptyObj.SetActive (false);

			mXml = csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", mHeroInfo ["Key"]);

			string _language =  csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE" );
			
			// An empty stored language falls back to "kr", which selects the Name_kr column.
			if(_language == string.Empty)
			{
				_language = "kr";
			}

			mHeroName = mXml["Name_" + _language];
			mHeroObjName = mHeroInfo["HeroObjName"];

			mInfoNameLabel.text  = mXml ["Name_" + _language];
			mInfoLevelLabel.text = mHeroInfo ["Level"];
			
			if(mLevelUpTypeSprite != null)
			{
				string _type = mXml["LevelUpType"];
				
				if(_type == "Gold")
				{
					mLevelUpTypeSprite.spriteName = "small_coin";
				}
				else if(_type == "Honor")
				{
					mLevelUpTypeSprite.spriteName = "Ui_Icon_Badge_Noline";
				}
			}

			// Class-wide max-level bonus bought as a cash item; it raises the cap shown and the
			// level used for upgrade bonuses.
			int _plus_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+mXml["Class"]+"_MaxLevelPlus"));

			int _xml_max_level = int.Parse(mXml["MaxLevel"]);

			_xml_max_level += _plus_level;

			mInfoMaxLevelLabel.text = "/" + _xml_max_level;

			// Level scaling factor is (level − 1) × 0.1; level 1 gives 0 and keeps base stats,
			// level 11 gives 1.0 and doubles them.
			float _value = float.Parse (mHeroInfo ["Level"]);

			_value--;

			_value *= 0.1f;

			int _hero_att = int.Parse (mXml ["Att"]);
			int _hero_hp = int.Parse (mXml ["MaxHp"]);

			if (_value != 0) {
				_hero_att = MultiplicationInfo (_hero_att, _value);
				_hero_hp = MultiplicationInfo (_hero_hp, _value);
			}

			int _up_gradehp_value = int.Parse (mXml["MaxHp"]);
			int _up_gradeatt_value = int.Parse (mXml ["Att"]);

			int _hero_up_grade_count = int.Parse (mHeroInfo ["HeroUpGradeCount"]);

			// Upgrade bonus is based on stats at the effective max level, then takes 10% per
			// upgrade; Att 100, MaxLevel 10, no plus, 2 upgrades gives 190 and then a bonus of
			// ceil(190 × 0.2) = 38.
			if (_hero_up_grade_count > 0) {
				float _upgrade_add_value = _hero_up_grade_count * 0.1f;						

				float _value1 = float.Parse (mXml ["MaxLevel"]);

				_value1 += _plus_level;

				_value1--;
				
				_value1 *= 0.1f;

				int _up_att_value = int.Parse (mXml ["Att"]);
				int _up_hp_value = int.Parse (mXml ["MaxHp"]);

				_up_att_value = MultiplicationInfo(_up_att_value, _value1);
				_up_hp_value = MultiplicationInfo(_up_hp_value, _value1);

				_up_gradeatt_value = UpGradeValue (_up_att_value, _upgrade_add_value);
				_up_gradehp_value = UpGradeValue (_up_hp_value, _upgrade_add_value);

				_hero_att += _up_gradeatt_value;
				_hero_hp += _up_gradehp_value;
			}

			mInfoAttLabel.text = _hero_att.ToString ();

			float _hero_current_hp = 0;

			// After deployment the fraction becomes absolute HP, for example 1.0 × 240 = 240;
			// readers remove any "Hp_" prefix, so the bare number stored here still parses.
			if (mCurrentHpValue != 0) {
				float _fill = mCurrentHpValue * _hero_hp;

				_fill = Mathf.Ceil(_fill);

				_hero_current_hp = _fill;

				csPlayerSecure.GetInstance ().SetString ("CurrentHp_"+mKey, _hero_current_hp.ToString());
				mCurrentHpValue = 0;
			} else {
				string _hero_hp_string = csPlayerSecure.GetInstance ().GetString ("CurrentHp_" + mKey);

				if (_hero_hp_string != string.Empty) {
					_hero_hp_string = _hero_hp_string.Replace ("Hp_", string.Empty);

					_hero_current_hp = float.Parse (_hero_hp_string);

					// Stored HP above the newly computed max is clamped and saved, so changed
					// stats never leave HP over the cap.
					if(_hero_current_hp > _hero_hp)
					{
						_hero_current_hp = _hero_hp;
						
						csPlayerSecure.GetInstance ().SetString ("CurrentHp_"+mKey, _hero_current_hp.ToString());
					}
				}
				else
				{
					// No stored HP yet means a fresh hero, so full HP is seeded.
					csPlayerSecure.GetInstance ().SetString ("CurrentHp_"+mKey, _hero_hp.ToString());
				}
			}

			// With no spawned hero the bar is built from stored HP; otherwise it mirrors the live
			// csHeroBase values.
			if (mHeroBase == null) {
				mInfoHpLabel.text = _hero_current_hp.ToString ();
				mInfoMaxHpLabel.text = "/" + _hero_hp.ToString ();

				mHpPrgressAgoValue = _hero_current_hp / _hero_hp;

				mInfoHpProgressbar.value = mHpPrgressAgoValue;
			} else {
				mInfoHpLabel.text = mHeroBase.mCurrHp.ToString ();
				mInfoMaxHpLabel.text = "/" + mHeroBase.mMaxHp.ToString ();

				mHpPrgressAgoValue = (float) mHeroBase.mCurrHp / (float)mHeroBase.mMaxHp;
				
				mInfoHpProgressbar.value = mHpPrgressAgoValue;
			}

			// Level-up price grows 10% of the base per level above 1; UpgradePrice 1000 at level 3
			// gives 1000 + ceil(200) = 1200.
			int _level_up_value = int.Parse (mXml ["UpgradePrice"]);

			float _add_value = float.Parse (mHeroInfo ["Level"]);

			_add_value--;

			if (_add_value > 0) {
				_add_value *= 0.1f;

				float _level_up_add = _level_up_value * _add_value;

				_level_up_add = Mathf.Ceil (_level_up_add);

				_level_up_value += (int)_level_up_add;
			}

			int _current_level = int.Parse (mHeroInfo ["Level"]);

			// The price label is written only in normal mode; ButtonActionHeroLevelUp parses this
			// label as the price, and it checks the level cap first so the "Max" text is never
			// parsed.
			if (!mHouseState) {
				if (mInfoLevelUpLabel != null) {
					if (!mIsWatedState) {
						if (_current_level == _xml_max_level) {
							mInfoLevelUpLabel.text = "Max";
						} else {
							mInfoLevelUpLabel.text = _level_up_value.ToString ();
						}
					}
				}
			}

			mUnderStateLabel.gameObject.SetActive (false);
			mBattleCover.SetActive (false);
			mRefreshCover.SetActive (false);

			string _slot_icon = mXml ["SlotIcon"];

			mInfoCharacterSprite.normalSprite = _slot_icon;

			mHealButtonObj.SetActive (false);

			// A Ready hero is always shown at full HP, and the stored value is raised to match.
			if (mHeroInfo ["BattleState"] == "Ready") {
				mInfoObj.SetActive (true);

				if (!mHouseState) {
					mStateLabel.text = LO.UILabelString ("Text_1_4");
				} else {
					mStateLabel.text = LO.UILabelString ("Text_1_231");
				}

				mBattleState = true;
			
				if(_hero_current_hp < _hero_hp)
				{
					_hero_current_hp = _hero_hp;
				
					csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_"+_hero_current_hp.ToString());
				}
			} else if (mHeroInfo ["BattleState"] == "Refresh") {
				mMaxHp = 0;

				mHealButtonObj.SetActive(true);

				mInfoObj.SetActive (true);

				mRefreshCover.SetActive (true);

				mStateLabel.text = LO.UILabelString ("Text_1_126");

				mUnderStateLabel.gameObject.SetActive (true);

				mUnderStateLabel.text = LO.UILabelString ("Text_1_126");

				mBattleState = false;

				if (!IsInvoking ("RefreshHp")) {
					Invoke ("RefreshHp", 1.0f);
					Invoke ("HpProgressBar", 1.0f);
				}
			} else if (mHeroInfo ["BattleState"] == "Die") {
				mDieObj.SetActive (true);

				mNameLabel.text = mHeroName;
				
				mDieClassLabel.text =  ConverterClass(mXml ["Class"]);

				mBattleState = false;

				RespawnTimeSetting ();
			} else if (mHeroInfo ["BattleState"] == "Battle") {
				mStateLabel.text = LO.UILabelString ("Text_1_357");
				
				mInfoObj.SetActive (true);
				
				mBattleCover.SetActive (true);

				mUnderStateLabel.gameObject.SetActive (true);
				
				mUnderStateLabel.text = LO.UILabelString ("Text_1_124");

				mBattleState = false;
			} else if(mHeroInfo ["BattleState"] == "BattleReady")
			{
				if(mBattleReadyTime != 0)
				{
					mInfoObj.SetActive (true);

					mRefreshCover.SetActive (true);
					
					mUnderStateLabel.gameObject.SetActive (true);
					
					mUnderStateLabel.text = mBattleReadyTime.ToString()+LO.UILabelString("Text_1_349");
					
					mBattleState = false;
					
					if (!IsInvoking ("RefreshBattleReady")) {
						Invoke("RefreshBattleReady", 1.0f);
					}
				}
				else
				{
					mBattleReadyTime = 0;
					
					csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready");
					
					mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
							
					RefreshInfo();
				}
			}
		}
	}

	/// <summary>
	/// Ticks the BattleReady countdown once per second and reschedules itself until it reaches 0,
	/// then switches the hero to Ready.
	/// </summary>
	void RefreshBattleReady()
	{
		mBattleReadyTime--;
		
		mUnderStateLabel.text = mBattleReadyTime.ToString()+LO.UILabelString("Text_1_349");
		
		if(mBattleReadyTime <= 0)
		{
			mBattleReadyTime = 0;
			
			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready");
			
			mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
					
			RefreshInfo();
		}
		else
		{
			Invoke("RefreshBattleReady", 1.0f);
		}
	}

	/// <summary>
	/// Prefixes known class letters with an NGUI color tag for the label; unknown classes are
	/// returned unchanged.
	/// </summary>
	string ConverterClass(string _class)
	{
		if (_class == "C") {
			_class = "[E8CA97FF]C";
		} else if (_class == "B") {
			_class = "[21BFFAFF]B";
		} else if (_class == "A") {
			_class = "[FA4826FF]A";
		} else if (_class == "S") {
			_class = "[FDB349FF]S";
		} else if (_class == "SS") {
			_class = "[FE27E8FF]SS";
		}

		return _class;
	}
	
	/// <summary>
	/// Shows the slot as locked with its purchase price, using the same formula as Listener; the
	/// slot cannot be dragged.
	/// </summary>
	public void SlotOpen()
	{
		mInfoObj.SetActive (false);
		mDieObj.SetActive (false);
		mEmptyObj.SetActive (false);
		
		mCloseObj.SetActive (true);
		
		mBattleState = false;
		
		mDragState = false;

		string _hero_slot_open_count = csPlayerSecure.GetInstance ().GetString ("OpenHeroButtonSlotCount");

		_hero_slot_open_count = _hero_slot_open_count.Replace ("Count_", string.Empty);

		int mCount = int.Parse (_hero_slot_open_count);

		mCount -= 4;

		int _price = 500;

		_price += 2500 * mCount;

		mPriceLabel.text = _price.ToString () + " G";
	}

	/// <summary>
	/// Shows an open slot with no hero; dragging is disabled.
	/// </summary>
	public void EmptySlot()
	{
		mInfoObj.SetActive (false);
		mDieObj.SetActive (false);
		mEmptyObj.SetActive (true);
		
		mCloseObj.SetActive (false);
		
		mBattleState = false;
		
		mDragState = false;
	}

	/// <summary>
	/// Tap on a locked slot; it checks gold before opening the purchase popup, and the gold is only
	/// deducted later in Listener. A stored count of 12 is treated as no more slots to buy.
	/// </summary>
	public void ButtonActionSlotOpen()
	{
		int mCurrent = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));

		string _hero_slot_open_count = csPlayerSecure.GetInstance ().GetString ("OpenHeroButtonSlotCount");

		_hero_slot_open_count = _hero_slot_open_count.Replace ("Count_", string.Empty);

		csBGMManager.PlayEffect ("Sound_0_01_button1");

		if (_hero_slot_open_count != "12") {
			int mCount = int.Parse (_hero_slot_open_count);

			mCount -= 4;
	
			int _price = 500;
			
			_price += 2500 * mCount;

			if(mCurrent >= _price)
			{
				GameObject _slot_open_popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

				// The popup is parented to the main center anchor and registered with the popup
				// controller so it can be managed from there.
				_slot_open_popup.transform.parent	= mMainController.mAnchor_Center;
				_slot_open_popup.transform.position = Vector3.zero;
				_slot_open_popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
				_slot_open_popup.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, string.Empty, string.Empty, false);
			
				mMainController.mPopupState = true;
			
				mMainController.mPopupController.mSlotBuyPopup = _slot_open_popup.GetComponent<csSlotBuyPopup>();
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"));
			}
		} else {

			mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"));
		}
	}

	public void ButtonActionHeroBuy()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");

		mMainController.ShowHeroBuyPopup ();
	}

	/// <summary>
	/// Raises the hero one level when under the effective cap and the player has enough of the
	/// hero's level-up currency, stored as "Current" plus LevelUpType, for example CurrentGold.
	/// </summary>
	public void ButtonActionHeroLevelUp()
	{
		int _plus_level = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+mHeroInfo["Class"]+"_MaxLevelPlus"));

		int _level = int.Parse (mXml ["MaxLevel"]);

		_level += _plus_level;

		int _hero_level = int.Parse (csPlayerInfoManager.GetInstance ().GetHeroInfo (mIndex, "Level"));

		if (_level > _hero_level) {
			// The price is taken from the label RefreshInfo wrote, so RefreshInfo must have run
			// for this hero first.
			int _level_up_value = int.Parse (mInfoLevelUpLabel.text);

			string _levelup_type = mXml["LevelUpType"];

			int _current_money = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current"+_levelup_type));

			if(_current_money >= _level_up_value)
			{
				csBGMManager.PlayEffect ("Sound_0_09_level_up");

				csCashItemInfoManager.GetInstance().SubItemCount("Current"+_levelup_type, _level_up_value.ToString(), false);

				GameObject _levelup_effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup", string.Empty);

				_levelup_effect.transform.position = transform.position;
			
				_hero_level++;
				csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "Level", _hero_level.ToString());
				mMainController.RefreshCharge();

				// A deployed hero gets its stats recomputed with _levelup true, so the party skill
				// auras, which are added with +=, are not applied a second time; an undeployed
				// hero only gets its stored HP refilled.
				if(mHeroBase != null)
				{
					HeroValueSetting(true);

					mHeroBase.HeroHpItemAdd();
					mHeroBase.HeroMoveSpeedAdd();
					mHeroBase.HeroAttSpeedAdd();
					mHeroBase.HeroMoneyAdd();
			
					RefreshInfo ();
				}
				else
				{
					LevelUpHpMax();
				}
			}
			else
			{
				csBGMManager.PlayEffect ("Sound_0_01_button1");

				if(_levelup_type == "Gold")
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"));
				}
				else if(_levelup_type == "Honor")
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"));
				}
			}
		
		}
		else
		{
			csBGMManager.PlayEffect ("Sound_0_01_button1");

			mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"));
		}
	}

	/// <summary>
	/// Recomputes max HP for the current level and upgrades, the same way RefreshInfo does, and
	/// stores it as current HP, which refills HP after a level-up.
	/// </summary>
	void LevelUpHpMax()
	{
		float _value = float.Parse (mHeroInfo["Level"]);

		_value--;
		
		_value *= 0.1f;

		int _hero_att = int.Parse (mXml ["Att"]);
		int _hero_hp = int.Parse (mXml ["MaxHp"]);


		if (_value != 0) {
			_hero_att = MultiplicationInfo (_hero_att, _value);
			_hero_hp = MultiplicationInfo (_hero_hp, _value);
		}
		
		int _up_gradehp_value = int.Parse (mXml["MaxHp"]);
		int _up_gradeatt_value = int.Parse (mXml ["Att"]);

		int _hero_up_grade_count = int.Parse (mHeroInfo ["HeroUpGradeCount"]);

		if (_hero_up_grade_count > 0) {
			float _upgrade_add_value = _hero_up_grade_count * 0.1f;

			int _plus_level = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("Class_" + mHeroInfo ["Class"] + "_MaxLevelPlus"));

			float _value1 = float.Parse (mXml ["MaxLevel"]);

			_value1 += _plus_level;

			_value1--;

			_value1 *= 0.1f;

			int _up_att_value = int.Parse (mXml ["Att"]);

			int _up_hp_value = int.Parse (mXml ["MaxHp"]);

			_up_att_value = MultiplicationInfo (_up_att_value, _value1);
			_up_hp_value = MultiplicationInfo (_up_hp_value, _value1);

			_up_gradeatt_value = UpGradeValue (_up_att_value, _upgrade_add_value);
			_up_gradehp_value = UpGradeValue (_up_hp_value, _upgrade_add_value);

			_hero_att += _up_gradeatt_value;
			_hero_hp += _up_gradehp_value;
		}

		csPlayerSecure.GetInstance ().SetString ("CurrentHp_" + mKey, "Hp_" + _hero_hp.ToString ());
		RefreshInfo ();
	}

	public void ButtonActionShowInfo()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");

		mMainController.ShowHeroInfo (mIndex);
	}

	/// <summary>
	/// Opens the gold heal popup for a hero in Refresh; S and SS classes cost 2000 instead of 1000,
	/// and map numbers 7 and 12 show a message instead.
	/// </summary>
	public void ButtonActionHeal()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");

		int _map_number = 0;

		if (mMainController.mEnemyCreateController != null) {
			_map_number = mMainController.mEnemyCreateController.mMapNumber;
		}

		if (_map_number != 7 && _map_number != 12) {
			string _value = "1000";

			if(mHeroInfo["Class"] == "S" || mHeroInfo["Class"] =="SS") {
				_value = "2000";
			}

			GameObject _object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel", string.Empty);
		
			_object.transform.parent = mMainController.mAnchor_Center;
		
			_object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			_object.transform.localPosition = Vector3.zero;
		
			csRespawnPopup _popup = _object.GetComponent<csRespawnPopup>();
		
			mMainController.mPopupController.mRespawnPopup = _popup;
		
			_popup.ShowRespawnPopup(this, mListIndex.ToString(),"Gold", _value);
		} else {
			mMainController.ShowSysMessage (LO.UILabelString ("Text_1_384"));
		}
	}

	/// <summary>
	/// Opens the gem respawn popup for a dead hero (2 gems for S or SS, otherwise 1); when
	/// mIsDavilStage is set, a message is shown instead, with [VALUE] filled from one of two
	/// strings depending on mIsHeaven.
	/// </summary>
	public void ButtonActionRespawn()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");

		if (mMainController.mEnemyCreateController != null) {
			if (!mMainController.mEnemyCreateController.mIsDavilStage) {
				string _value = "1";
			
				if (mHeroInfo ["Class"] == "S" || mHeroInfo ["Class"] == "SS") {
					_value = "2";
				}
			
				GameObject _object = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/RespawnPopupPanel", string.Empty);
			
				_object.transform.parent = mMainController.mAnchor_Center;
			
				_object.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				_object.transform.localPosition = Vector3.zero;
			
				// Respawn looks up the popup with GetComponentInChildren, while the heal popup
				// uses GetComponent on the root.
				csRespawnPopup _popup = _object.GetComponentInChildren<csRespawnPopup> ();
			
				mMainController.mPopupController.mRespawnPopup = _popup;
			
				_popup.ShowRespawnPopup (this, mListIndex.ToString (), "Gem", _value);
			} else {
			
				string _string_value = LO.UILabelString ("Text_1_386");
			
				if (mMainController.mEnemyCreateController.mIsHeaven) {
					_string_value = _string_value.Replace ("[VALUE]", LO.UILabelString ("Text_1_382"));
				} else {
					_string_value = _string_value.Replace ("[VALUE]", LO.UILabelString ("Text_1_381"));
				}

				mMainController.ShowSysMessage (_string_value);
			}
		} else {
			string _value = "1";
			
			if (mHeroInfo ["Class"] == "S" || mHeroInfo ["Class"] == "SS") {
				_value = "2";
			}
			
			GameObject _object = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("ui/RespawnPopupPanel", string.Empty);
			
			_object.transform.parent = mMainController.mAnchor_Center;
			
			_object.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			_object.transform.localPosition = Vector3.zero;
			
			csRespawnPopup _popup = _object.GetComponentInChildren<csRespawnPopup> ();
			
			mMainController.mPopupController.mRespawnPopup = _popup;
			
			_popup.ShowRespawnPopup (this, mListIndex.ToString (), "Gem", _value);
		}
	}

	/// <summary>
	/// NGUI drag callback, active only in the Ready state; above the UI-world y threshold of −0.2
	/// the scroll view is frozen and the icon follows the pointer, and below it the drag is undone
	/// and the grid re-laid out.
	/// </summary>
	void OnDrag(Vector2 _pos)
	{
		if (mBattleState) {
			Vector3 _touch_pos = mUiCam.ScreenToWorldPoint (Input.mousePosition);

			if (_touch_pos.y > -0.2f) {
				mScrollview.enabled = false;

				if (!mCharacterDrag.activeSelf) {
					mCharacterDrag.SetActive (true);
				}

				mBlackPanel.SetActive (true);

				mCharacterDrag.transform.position = _touch_pos;

				mCharacterDrag.GetComponent<UISprite> ().spriteName = mXml ["Icon"];

				mDragState = true;
			} else {
				mScrollview.enabled = true;

				mDragState = false;

				mGrid.Reposition ();

				mBlackPanel.SetActive (false);
				mCharacterDrag.SetActive (false);
			}
		}
	}

	/// <summary>
	/// NGUI release callback; a drop above the threshold deploys the hero in normal mode, moves it
	/// into the house in house mode, or deploys the shared wanted prefab in wanted mode, and a drop
	/// below simply cancels. The scroll view is re-enabled on every release path.
	/// </summary>
	void OnPress(bool _isDown)
	{
		if (!_isDown && mDragState) {
			if(mCharacterDrag.transform.position.y > -0.2f)
			{
				if(!mHouseState && !mIsWatedState)
				{
					HeroBattle(mCharacterDrag.transform.position.x);
				}
				else if(mHouseState)
				{
					// Flags and overlay are cleared before ButtonActionInHouse; if the house is
					// full, that method sets them back so the hero can be dragged again.
					mBattleState = false;
					
					mDragState = false;
					
					mGrid.Reposition();
					
					mBlackPanel.SetActive(false);
					mCharacterDrag.SetActive(false);
					
					ButtonActionInHouse();
				}
				else if(mIsWatedState)
				{

					// Wanted mode replaces the prefab path before HeroBattle, which instantiates
					// mHeroObjName.
					mHeroObjName = "char/WantedCharacter_Base";

					HeroBattle(mCharacterDrag.transform.position.x);
				}
			}
			else
			{
				mGrid.Reposition();
				
				mBlackPanel.SetActive(false);
				mCharacterDrag.SetActive(false);
			}
				
			mScrollview.enabled = true;
		}
	}

	/// <summary>
	/// Moves the hero into the house if the stored count is below the stored max (defaults 0 and 2
	/// when unset); it copies the record into a new house entry with its job fields reset, spawns
	/// the house character, then removes the hero from the hero list.
	/// </summary>
	public void ButtonActionInHouse()
	{
		Debug.Log ("InHouse");

		string _house_now_list_count = csPlayerSecure.GetInstance ().GetString ("HouseHeroCount");

		_house_now_list_count = _house_now_list_count.Replace ("Count_", string.Empty);

		if (_house_now_list_count == string.Empty) {
			_house_now_list_count = "0";
		}

		int _house_now_count = int.Parse (_house_now_list_count);

		string _house_max_list_count = csPlayerSecure.GetInstance ().GetString ("HouseMaxHeroCount");
		
		_house_max_list_count = _house_max_list_count.Replace ("Count_", string.Empty);
		
		if (_house_max_list_count == string.Empty) {
			_house_max_list_count = "2";
		}
		
		int _house_max_count = int.Parse (_house_max_list_count);

		if (_house_now_count < _house_max_count) {
			_house_now_count++;
			
			csPlayerSecure.GetInstance ().SetString ("HouseHeroCount", "Count_" + _house_now_count.ToString ());

			Dictionary<string, string> _list_dic = new Dictionary<string, string> ();
			
			_list_dic.Add ("Key", mHeroInfo ["Key"]);
			
			_list_dic.Add ("Level", mHeroInfo ["Level"]);
			
			_list_dic.Add ("HeroCount", mHeroInfo ["HeroCount"]);
			
			_list_dic.Add ("HeroUpGradeCount", mHeroInfo ["HeroUpGradeCount"]);
			
			_list_dic.Add ("Class", mXml ["Class"]);
			
			_list_dic.Add ("ImageIndex", mXml ["ImageIndex"]);
			
			_list_dic.Add ("DieTimeAddCount", mHeroInfo ["DieTimeAddCount"]);
			
			_list_dic.Add ("ArbeitIndex", "0");
			
			_list_dic.Add ("ArbeitState", "N");
			
			_list_dic.Add ("ArbeitServerStartTime", "0");
			
			_list_dic.Add ("ArbeitIngTime", "0");
			
			// Optional keys are copied only when present, with UnLock as the default lock state,
			// so older records without them still move.
			if (mHeroInfo.ContainsKey ("HeroLockState") == true) {
				_list_dic.Add ("HeroLockState", mHeroInfo ["HeroLockState"]);
			} else {
				_list_dic.Add ("HeroLockState", "UnLock");
			}
			
			if (mHeroInfo.ContainsKey ("StatusCount") == true) {
				_list_dic.Add ("StatusCount", mHeroInfo ["StatusCount"]);
				
				_list_dic.Add ("StatusHp", mHeroInfo ["StatusHp"]);
				
				_list_dic.Add ("StatusGold", mHeroInfo ["StatusGold"]);
				
				_list_dic.Add ("StatusAtk", mHeroInfo ["StatusAtk"]);
				
				_list_dic.Add ("StatusCri", mHeroInfo ["StatusCri"]);
			}

			GameObject _object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/HouseHeroBase", string.Empty);
			
			csHouseHeroController _hhc = _object.GetComponent<csHouseHeroController>();

			string _value = mXml["ImageIndex"];

			// Image index is zero-padded to two characters, for example "7" becomes "07";
			// HeroValueSetting does the same.
			if(_value.Length == 1)
			{
				_value = "0" + _value;
			}
			
			_hhc.mClass = mXml["Class"];
			_hhc.mImageIndex = _value;
			_hhc.mHouseContoller = mHouseController;
			_hhc.mIconName = mXml["Icon"];
			// Read before AddHouseHeroInfoDic adds the new record, so the index comes from the
			// house count before this hero joins.
			_hhc.mHouseIndex = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
			_hhc.mUiCam = mUiCam;
			_hhc.mMainCam = mMainCam;
			
			mHouseController.mHouseHeroList.Add(_object);
			
			csPlayerInfoManager.GetInstance().AddHouseHeroInfoDic(_list_dic);
			
			// SellHero removes the hero record only after the house copy is stored, and
			// RefreshList then rebuilds the slots without it.
			csPlayerInfoManager.GetInstance().SellHero(mIndex);
			
			mMainController.mHeroButtonController.RefreshList(false);

			mMainController.mArbeitController.CheckArbeit (_hhc.mHouseIndex, _hhc);
		} else {
			mBattleState = true;
			
			mDragState = true;
			
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_257"));
		}
	}

	/// <summary>
	/// Deploys the hero at x = _posx if fewer than the allowed number are in battle (3, or 5 in a
	/// mIsDavilStage stage or with a wanted controller); it spawns the prefab, fills its stats,
	/// registers it with the active controller, and attaches an HP bar.
	/// </summary>
	void HeroBattle(float _posx)
	{
		string _battle_hero_count = csPlayerSecure.GetInstance ().GetString ("BattleHeroCount");
		
		_battle_hero_count = _battle_hero_count.Replace ("Count_", string.Empty);
		
		if (_battle_hero_count == string.Empty) {
			_battle_hero_count = "0";
		}
		
		int _current_count = int.Parse (_battle_hero_count);
		
		int _max_count = 3;
		
		if (mMainController.mEnemyCreateController != null) {
			if (mMainController.mEnemyCreateController.mIsDavilStage) {
				_max_count = 5;
			}
		}
		else if(mMainController.mWantedController != null) 
		{
			_max_count = 5;
		}
		
		if (_current_count < _max_count) {
			mBattleState = false;			
			
			mDragState = false;
			
			mStateLabel.text = LO.UILabelString ("Text_1_124");
			
			GameObject _object = null;

			if(mIsWatedState)
			{
				_object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mHeroObjName, string.Empty);
			}
			else
			{
				_object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mHeroObjName, string.Empty);
			}			
			
			_object.transform.localScale = new Vector3 (0.26f, 0.26f, 1f);
			_object.transform.position   = new Vector3 (_posx, 0.02f, 0f); 
			
			mHeroBase = _object.GetComponent<csHeroBase> ();
			
			mHeroBase.mUiCam = mUiCam;
			
			mHeroBase.mMainCam = mMainCam;
			
			mHeroBase.mMainController = mMainController;			
			
			mHeroBase.mDragArrowController = mDragArrowController;
			
			mHeroBase.mHeroKey = mHeroInfo["Key"];

			// These keys are marked Angel before HeroValueSetting, because ItemValueAdd checks
			// mHeroType when it applies item type 100.
			if (mHeroInfo ["Key"] == "Hero_68" || mHeroInfo ["Key"] == "Hero_72" || mHeroInfo ["Key"] == "Hero_76") {
				mHeroBase.mHeroType = "Angel";
			}

			// Stats are filled before Setting and before the hero is added to any controller list,
			// so SkillAllTypeSetting sees only heroes already on the field and applies this hero's
			// own share separately; the returned money string labels the HP bar.
			string _value = HeroValueSetting(false);
			
			mHeroBase.Setting();
			
			if (mMainController.mEnemyCreateController != null) {
				mMainController.mEnemyCreateController.mHeroObj.Add(_object);
			}
			else if(mMainController.mWantedController != null) 
			{
				mMainController.mWantedController.mHeroObj.Add(_object);
			}
			else if(mDragonMapController != null)
			{
				mDragonMapController.mHeroList.Add(_object);
			}
			
			mGrid.Reposition();
			
			mBlackPanel.SetActive(false);
			mCharacterDrag.SetActive(false);
			
			// The record switches to Battle so later RefreshInfo calls show the battle cover.
			csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Battle");
			
			_object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar", string.Empty);
			
			_object.transform.parent = mHeroHpbarPanel;
			
			_object.transform.localScale = new Vector3(1.0f, 1.0f, 1f);
			_object.transform.position = Vector3.zero;
			
			_object.GetComponent<csHeroProgressBarController>().target = mHeroBase.gameObject.transform;
			
			_object.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
			
			_object.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
			
			_object.GetComponent<csHeroProgressBarController>().SetMoneyLabel(_value, "0");
			
			mHeroBase.mProgressController = _object.GetComponent<csHeroProgressBarController>();
			
			mHeroBase.HeroMoneyAdd();
			mHeroBase.HeroHpItemAdd();
			
			mMainController.mHeroButtonController.RefreshList(true);

			mInfoHpLabel.text = mHeroBase.mMaxHp.ToString ();
			mInfoMaxHpLabel.text = "/" + mHeroBase.mMaxHp.ToString ();
			
			// Full fraction tells the next RefreshInfo to store absolute full HP for this hero.
			mCurrentHpValue = 1.0f;
			
			mInfoHpProgressbar.value = mCurrentHpValue;
		} else {
			// At the limit the drag is cancelled and a message shown, leaving the hero in Ready.
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_125"));
			
			mGrid.Reposition();
		
			mBlackPanel.SetActive(false);
			mCharacterDrag.SetActive(false);
		}
	}
	
	/// <summary>
	/// Computes deployed stats from the XML row and hero record and writes them into mHeroBase,
	/// which must already be set; it returns max money as a string. Attack and HP scale with level,
	/// while money rises only from upgrades.
	/// </summary>
	string HeroValueSetting(bool _levelup)
	{
		Dictionary<string, string> _list = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
		//lvUp
		float _value = float.Parse (mHeroInfo["Level"]);
		
		_value--;
		
		_value *= 0.1f;
		
		int _hero_att = int.Parse (_list ["Att"]);
		int _hero_hp = int.Parse (_list ["MaxHp"]);
		int _hero_money = int.Parse (_list ["Money"]);
		
		int _up_gradehp_value = int.Parse (_list["MaxHp"]);
		int _up_gradeatt_value = int.Parse (_list ["Att"]);
		int _up_grademoney_value = int.Parse (_list ["Money"]);
		
		int _global_att = 0;
		int _global_hp = 0;
		int _global_money = 0;
		
		float _global_cri = 0;
		
		if (_value != 0) {
			_hero_att = MultiplicationInfo (_hero_att, _value);
			_hero_hp = MultiplicationInfo (_hero_hp, _value);
		}
		
		// The upgrade branch works like RefreshInfo and also adds Money / 2 × upgrades, using
		// integer division: Money 50 with 3 upgrades gives 75.
		int _hero_up_grade_count = int.Parse (mHeroInfo ["HeroUpGradeCount"]);
		
		if (_hero_up_grade_count > 0) {
			float _upgrade_add_value = _hero_up_grade_count * 0.1f;
			
			int _plus_level = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("Class_" + mHeroInfo ["Class"] + "_MaxLevelPlus"));

			float _value1 = float.Parse (mXml ["MaxLevel"]);
			
			_value1 += _plus_level;
			
			_value1--;
			
			_value1 *= 0.1f;
			
			int _up_att_value = int.Parse (mXml ["Att"]);
			
			int _up_hp_value = int.Parse (mXml ["MaxHp"]);
			
			int _up_money_value = int.Parse (mXml ["Money"]);
			
			_up_att_value = MultiplicationInfo (_up_att_value, _value1);
			_up_hp_value = MultiplicationInfo (_up_hp_value, _value1);
			
			_up_gradeatt_value = UpGradeValue (_up_att_value, _upgrade_add_value);
			
			_up_gradehp_value = UpGradeValue (_up_hp_value, _upgrade_add_value);
			
			_up_grademoney_value = _up_money_value / 2 * _hero_up_grade_count;		
			
			//GrobalValue
			if(mHeroInfo.ContainsKey("StatusCount"))
			{
				int _global_ability_count = int.Parse(mHeroInfo["StatusCount"]);
				
				if(_global_ability_count > 0)
				{
					float _global_hp_value = float.Parse(mHeroInfo["StatusHp"]);
					
					float _global_gold_value = float.Parse(mHeroInfo["StatusGold"]);
					
					float _global_atk_value = float.Parse(mHeroInfo["StatusAtk"]);
					
					_global_cri = float.Parse(mHeroInfo["StatusCri"]);
					
					if(_global_hp_value > 0)
					{
						_global_hp = (int) Mathf.Ceil(_up_hp_value * _global_hp_value);
					}
					if(_global_gold_value > 0)
					{
						_global_money = (int) Mathf.Ceil(_hero_money * _global_gold_value);
					}
					if(_global_atk_value > 0)
					{
						_global_att = (int) Mathf.Ceil(_up_att_value * _global_atk_value);
					}
				}
			}

			_hero_att += _up_gradeatt_value + _global_att;
			
			_hero_hp += _up_gradehp_value + _global_hp;
			
			_hero_money += _up_grademoney_value + _global_money;
		}
		
		// Max, current and item-base HP all start equal, so a deployed or levelled-up hero is at
		// full HP.
		mHeroBase.mMaxHp	= _hero_hp;
		
		mHeroBase.mCurrHp	= _hero_hp;	
		
		mHeroBase.mItemMaxHp = _hero_hp;
		
		mHeroBase.mCri 		= float.Parse(_list["Cri"]);
		
		mHeroBase.mCri += _global_cri;
		
		mHeroBase.mAttack 	= _hero_att;
		
		mHeroBase.mAttackSpeed = float.Parse(_list["AttSpeed"]);
		mHeroBase.mItemAttackSpeed = float.Parse(_list["AttSpeed"]);
		
		mHeroBase.mRange 	= float.Parse(_list["Range"]);
		
		mHeroBase.mIndex  = mIndex;
		
		mHeroBase.mCharDragObj = mCharacterDrag;
		
		mHeroBase.mIconName = _list["Icon"];
		
		mHeroBase.mClass = _list["Class"];
		
		mHeroBase.mMaxMoney = _hero_money;
		mHeroBase.mItemMaxMoney = _hero_money;
		
		mHeroBase.mMoveSpeed = float.Parse(_list["MoveSpeed"]);
		mHeroBase.mItemMoveSpeed = float.Parse(_list["MoveSpeed"]);
		
		mHeroBase.mSkillKey = _list["SkillType"];

		// The second and third skills are enabled only if their key is not "NULL" and the hero has
		// reached the skill's OpenLevel; an OpenLevel of "NULL" means the skill is always
		// available.
		string _skill_key_2 = _list ["SkillType2"];
		bool _skill_state_1 = false;

		if (_skill_key_2 != "NULL") {
			string _open_level_2 = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _skill_key_2, "OpenLevel");

			if(_open_level_2 != "NULL")
			{
				int _open = int.Parse(_open_level_2);
				
				int _hero_current_level = int.Parse(mHeroInfo["Level"]);
				
				if(_hero_current_level >= _open)
				{
					_skill_state_1 = true;
				}
			}
			else
			{
				_skill_state_1 = true;
			}
		}

		string _skill_key_3 = _list ["SkillType3"];
		bool _skill_state_2 = false;

		if (_skill_key_3 != "NULL") {
			string _open_level_3 = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _skill_key_3, "OpenLevel");

			if(_open_level_3 != "NULL")
			{
				int _open = int.Parse(_open_level_3);
				
				int _hero_current_level = int.Parse(mHeroInfo["Level"]);
				
				if(_hero_current_level >= _open)
				{
					_skill_state_2 = true;
				}
			}
			else
			{
				_skill_state_2 = true;
			}
		}

		mHeroBase.mAttackType = _list ["AttackType"];

		string _attack_trigger = mHeroInfo ["AttackTriger"];

		int _attack_count = int.Parse (_list ["AttackCount"]);

		// These attack counts override the stored trigger name with a matching Attack_ name.
		if (_attack_count == 10) {
			_attack_trigger = "Attack_10";
		} else if (_attack_count == 12) {
			_attack_trigger = "Attack_12";
		} else if (_attack_count == 21) {
			_attack_trigger = "Attack_21";
		}

		mHeroBase.mAnimation.mAttackType = _attack_trigger;
		mHeroBase.mAnimation.mAttackCount = _attack_count;

		// SkillAllTypeSetting compares mHeroKey with specific hero keys, so the value set here is
		// the one it checks.
		mHeroBase.mHeroKey = mKey;

		mHeroBase.mHeroButton = this;

		// Skill chance is SkillPer plus AddSkillPer(upgrades, SkillPerAdd); with SkillPer 10,
		// SkillPerAdd 2 and 4 upgrades it is 18.
		if (_list ["SkillType"] != "NULL")
		{
			float _skill_per = float.Parse(_list["SkillPer"]);

			float _skill_per_add = float.Parse(_list["SkillPerAdd"]);

			if(_hero_up_grade_count > 0)
			{
				_skill_per_add = AddSkillPer(_hero_up_grade_count, _skill_per_add);

				_skill_per += _skill_per_add;
			}

			mHeroBase.mSkillPer = _skill_per;
		}

		if(_skill_state_1)
		{
			mHeroBase.mSkillKey_1 = _list["SkillType2"];
		}

		if(_skill_state_2)
		{
			mHeroBase.mSkillKey_2 = _list["SkillType3"];
		}
		
		string _image_index = _list["ImageIndex"];
		
		if(_image_index.Length == 1) {
			_image_index = "0" + _image_index;
		}
		
		mHeroBase.mImageIndex = _image_index;

		// ItemValueAdd runs after the base stats are set, because it resets and then rebuilds only
		// the additive bonus fields.
		ItemValueAdd (mHeroBase);

		if (!_levelup) {
			SkillAllTypeSetting(_skill_state_1, _skill_state_2);
		}

		return _hero_money.ToString();
	}

	/// <summary>
	/// Applies party skill auras in two passes: it first scans heroes already on the field for who
	/// holds which skill, then gives the new hero's aura to all of them and collects theirs for the
	/// new hero. Skill values are SkillPer × 0.01 rounded up to whole hundredths, so 12.5 becomes
	/// 0.13.
	/// </summary>
	void SkillAllTypeSetting(bool _skill_1_state, bool _skill_2_state)
	{
		Dictionary<string, string> _list = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

		bool _skill_25_state = false;

		bool _skill_34_state = false;

		bool _skill_43_state = false;

		bool _skill_36_state = false;

		bool _skill_36_state_1 = false;

		bool _skill_38_state = false;

		bool _skill_38_state_1 = false;

		bool _skill_39_state = false;

		bool _skill_39_state_1 = false;

		bool _skill_41_state = false;

		bool _skill_45_state_1 = false;

		bool _skill_45_state_2 = false;

		// Hero_71, Hero_63 and Hero_67 pair with Skill_36, Skill_38 and Skill_39 holders; the
		// _state flags cover the new hero being the special key, and the _state_1 flags cover
		// another field hero being it.
		if (mHeroBase.mHeroKey == "Hero_71") {
			_skill_36_state = true;
		}

		if (mHeroBase.mHeroKey == "Hero_63") {
			_skill_38_state = true;
		}

		if (mHeroBase.mHeroKey == "Hero_67") {
			_skill_39_state = true;
		}

		if (mHeroBase.mHeroKey == "Hero_69") {
			_skill_45_state_1 = true;
		}

		// With neither controller present the list stays empty, and only the new hero's own
		// bonuses are applied.
		List<GameObject> _list_obj = new List<GameObject> ();

		if (mMainController.mEnemyCreateController != null) {
			_list_obj = mMainController.mEnemyCreateController.mHeroObj;
		} else if (mDragonMapController != null) {
			_list_obj = mDragonMapController.mHeroList;
		}

		if (_list_obj.Count > 0) {
			for (int i = 0; i < _list_obj.Count; i++) {
				csHeroBase _hero = _list_obj [i].GetComponent<csHeroBase> ();

				if (_hero.mSkillKey_1 == "Skill_25" || _hero.mSkillKey_2 == "Skill_25") {
					_skill_25_state = true;
				}		
	
				if (_hero.mSkillKey_1 == "Skill_34" || _hero.mSkillKey_2 == "Skill_34") {
					_skill_34_state = true;
				}

				if (_hero.mSkillKey_1 == "Skill_43" || _hero.mSkillKey_2 == "Skill_43") {
					_skill_43_state = true;
				}

				if(_hero.mSkillKey_1 == "Skill_36" || _hero.mSkillKey_2 == "Skill_36")
				{					
					if(_skill_36_state)
					{											
						float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));

						_skill_up_value *= 0.01f;
						
						_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
						
						// Pairing bonuses keep the larger value instead of adding, so several
						// sources never stack mDamageUpSkill.
						if(_hero.mDamageUpSkill < _skill_up_value)
						{
							_hero.mDamageUpSkill = _skill_up_value;
						}
					}
				}

				if(_hero.mSkillKey_1 == "Skill_41" || _hero.mSkillKey_2 == "Skill_41")
				{
					_skill_41_state = true;
				}

				if(_hero.mSkillKey_1 == "Skill_45" || _hero.mSkillKey_2 == "Skill_45" || _hero.mHeroKey == "Hero_69")
				{
					_skill_45_state_2 = true;
				}

				if (_hero.mHeroKey == "Hero_71" && _hero != mHeroBase) {
					_skill_36_state_1 = true;
				}

				if(_hero.mSkillKey_1 == "Skill_38" || _hero.mSkillKey_2 == "Skill_38")
				{					
					if(_skill_38_state)
					{
						float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));

						_skill_up_value *= 0.01f;
						
						_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
						
						if(_hero.mDamageUpSkill < _skill_up_value)
						{
							_hero.mDamageUpSkill = _skill_up_value;
						}
					}
				}

				if (_hero.mHeroKey == "Hero_63" && _hero != mHeroBase) {
					_skill_38_state_1 = true;
				}

				if(_hero.mSkillKey_1 == "Skill_39" || _hero.mSkillKey_2 == "Skill_39")
				{					
					if(_skill_39_state)
					{
						float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));

						_skill_up_value *= 0.01f;
						
						_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
						
						if(_hero.mDamageUpSkill < _skill_up_value)
						{
							_hero.mDamageUpSkill = _skill_up_value;
						}
					}
				}

				if (_hero.mHeroKey == "Hero_67" && _hero != mHeroBase) {
					_skill_39_state_1 = true;
				}
			}
		}

		// A Skill_25 holder adds its bonus to every field hero and itself, and any Skill_25 holder
		// already on the field adds it once more to the newcomer.
		if (mHeroBase.mSkillKey_1 == "Skill_25" || mHeroBase.mSkillKey_2 == "Skill_25") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));

			_skill_up_value *= 0.01f;

			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			for(int i = 0; i < _list_obj.Count; i++)
			{
				csHeroBase _hero = _list_obj[i].GetComponent<csHeroBase>();

				_hero.mFriendAttAdd += _skill_up_value;
			}

			mHeroBase.mFriendAttAdd += _skill_up_value;
		}

		if (_skill_25_state) {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));

			_skill_up_value *= 0.01f;

			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			mHeroBase.mFriendAttAdd += _skill_up_value;
		}
		
		if (mHeroBase.mSkillKey_1 == "Skill_34" || mHeroBase.mSkillKey_2 == "Skill_34") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));

			_skill_up_value *= 0.01f;

			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			for(int i = 0; i < _list_obj.Count; i++)
			{
				csHeroBase _hero = _list_obj[i].GetComponent<csHeroBase>();
				
				_hero.mAllDamageDown += _skill_up_value;
			}

			mHeroBase.mAllDamageDown += _skill_up_value;
		}

		if (_skill_34_state) {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));

			_skill_up_value *= 0.01f;

			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			mHeroBase.mAllDamageDown += _skill_up_value;
		}

		// Skill_35 and Skill_44 raise a global skill controller value rather than any hero's
		// field.
		if (mHeroBase.mSkillKey_1 == "Skill_35" || mHeroBase.mSkillKey_2 == "Skill_35") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
			
			mMainController.mSkillController.mSkillAdd += _skill_up_value;		
		}

		if (mHeroBase.mSkillKey_1 == "Skill_44" || mHeroBase.mSkillKey_2 == "Skill_44") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			mMainController.mSkillController.mSkillAdd += _skill_up_value;
		}

		if (mHeroBase.mSkillKey_1 == "Skill_43" || mHeroBase.mSkillKey_2 == "Skill_43") {
			// Skill_43 adds its SkillPer value without the 0.01 scaling used for the other skills.
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));

			for(int i = 0; i < _list_obj.Count; i++)
			{
				csHeroBase _hero = _list_obj[i].GetComponent<csHeroBase>();
				
				_hero.mAllCriAddSkill += _skill_up_value;
			}

			mHeroBase.mAllCriAddSkill += _skill_up_value;
		}

		if (_skill_43_state) {
			int _skill_up_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));
		
			mHeroBase.mAllCriAddSkill += _skill_up_value;		
		}

		if (mHeroBase.mSkillKey_1 == "Skill_41" || mHeroBase.mSkillKey_2 == "Skill_41") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			for(int i = 0; i < _list_obj.Count; i++)
			{
				csHeroBase _hero = _list_obj[i].GetComponent<csHeroBase>();
				
				_hero.mEnemyResistDown += _skill_up_value;
			}

			mHeroBase.mEnemyResistDown += _skill_up_value;
			mMainController.mSkillController.mResistDown += _skill_up_value;
		}

		if (_skill_41_state) {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			mHeroBase.mEnemyResistDown += _skill_up_value;
		}

		if (mHeroBase.mSkillKey_1 == "Skill_30" || mHeroBase.mSkillKey_2 == "Skill_30") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_30", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			mHeroBase.mDamageDown += _skill_up_value;
		}

		if (mHeroBase.mSkillKey_1 == "Skill_47" || mHeroBase.mSkillKey_2 == "Skill_47") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_47", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
			
			mHeroBase.mDamageDown += _skill_up_value;
		}

		if (mHeroBase.mSkillKey_1 == "Skill_31" || mHeroBase.mSkillKey_2 == "Skill_31") {
			int _hero_att_value = mHeroBase.mAttack;

			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_31", "SkillPer"));

			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			// Skill_31 assigns mDamageUp rather than adding to it.
			mHeroBase.mDamageUp = _skill_up_value;
		
		}

		if (mHeroBase.mSkillKey_1 == "Skill_36" || mHeroBase.mSkillKey_2 == "Skill_36") {
			if(_skill_36_state_1)
			{
				float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
				
				_skill_up_value *= 0.01f;
				
				_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
				
				if(mHeroBase.mDamageUpSkill < _skill_up_value)
				{
					mHeroBase.mDamageUpSkill = _skill_up_value;
				}
			}
		}

		if (mHeroBase.mSkillKey_1 == "Skill_38" || mHeroBase.mSkillKey_2 == "Skill_38") {
			if(_skill_38_state_1)
			{
				float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
				
				_skill_up_value *= 0.01f;
				
				_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
				
				if(mHeroBase.mDamageUpSkill < _skill_up_value)
				{
					mHeroBase.mDamageUpSkill = _skill_up_value;
				}
			}
		}

		if (mHeroBase.mSkillKey_1 == "Skill_39" || mHeroBase.mSkillKey_2 == "Skill_39") {
			if(_skill_39_state_1)
			{
				float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
				
				_skill_up_value *= 0.01f;
				
				_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
				
				if(mHeroBase.mDamageUpSkill < _skill_up_value)
				{
					mHeroBase.mDamageUpSkill = _skill_up_value;
				}
			}
		}

		if (mHeroBase.mSkillKey_1 == "Skill_45" || mHeroBase.mSkillKey_2 == "Skill_45") {
			_skill_45_state_1 = true;
		}

		if (mHeroBase.mSkillKey_1 == "Skill_48" || mHeroBase.mSkillKey_2 == "Skill_48") {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_48", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;

			mHeroBase.mBossDamageAdd = _skill_up_value;
		}

		// The Skill_45 aura needs both sides: the new hero holds Skill_45 or is Hero_69, and some
		// field hero holds it or is Hero_69; then every field hero and the new hero gain it.
		if (_skill_45_state_2 && _skill_45_state_1) {
			float _skill_up_value = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
			
			_skill_up_value *= 0.01f;
			
			_skill_up_value = Mathf.Ceil(_skill_up_value / 0.01f) * 0.01f;
			
			for(int i = 0; i < _list_obj.Count; i++)
			{
				csHeroBase _hero = _list_obj[i].GetComponent<csHeroBase>();
				
				_hero.mFriendAttAdd += _skill_up_value;
			}

			mHeroBase.mFriendAttAdd += _skill_up_value;
		}
	}

	/// <summary>
	/// Tap alternative to dragging: a Ready hero is deployed at x = 0, and a deployed hero is sent
	/// back with InBottomSlot.
	/// </summary>
	public void ButtonActionBattle()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");

		if (mBattleState) {
			HeroBattle (0f);
		} else				
		{
			if(mHeroBase != null)
			{
				if(mHeroBase.mCurrHp > 0 || !mHeroBase.mDie)
				{
					mHeroBase.InBottomSlot ();
				}
			}
		}
	}

	/// <summary>
	/// Recomputes item bonuses on a hero; ResetAddValue runs first so repeated calls after a
	/// level-up do not stack. Each owned item is worth Value + (level − 1) × ValueAdd, so Value 5,
	/// ValueAdd 1 at level 3 gives 7.
	/// </summary>
	void ItemValueAdd(csHeroBase _hero)
	{
		List<Dictionary<string, string>> _list_item = csGameInfoController.GetInstance ().GetItemTypeList ("Item");
		List<float> _atk_damage_sub_list = new List<float>();
		
		_hero.ResetAddValue ();

		float _s_atk = 0;
		float _s_cri = 0;
		float _s_hp = 0;
		float _s_hp_s_atk = 0;
		float _s_hp_s_cri = 0;

		for (int i = 0; i < _list_item.Count; i++) {
			Dictionary<string, string> _item_dic = csGameInfoController.GetInstance ().GetItemXmlInfo ("Item", _list_item [i] ["Key"]);

			int _level 			= int.Parse(_list_item[i]["Level"]);

			float _value 		= float.Parse (_item_dic ["Value"]);
			float _value_add 	= float.Parse (_item_dic ["ValueAdd"]);

			// Item keys have the form Item_Type_N, and N selects the stat below.
			int _item_type = int.Parse (_list_item [i] ["Key"].Replace ("Item_Type_", string.Empty));

			if (_level > 1) {
				_value_add *= (_level - 1);

				_value += _value_add;
			}

			// Apart from the listed types, which keep raw values, item values are percentages
			// turned into fractions rounded up to hundredths, so 7 becomes 0.07.
			if (_item_type != 7 && _item_type != 8 && _item_type != 9 && _item_type != 52 && _item_type != 53 && _item_type != 54 && _item_type != 43 && _item_type != 44 && _item_type != 45 && _item_type != 70 && _item_type != 71 && _item_type != 72 && _item_type != 16
			    && _item_type != 17 && _item_type != 18 && _item_type != 84 && _item_type != 86 && _item_type != 97 && _item_type != 102) {
				_value *= 0.01f;
				
				_value = Mathf.Ceil (_value / 0.01f) * 0.01f;
			}

			if (_item_type >= 1 && _item_type <= 3 || _item_type == 98) {
				_hero.mAllAttAdd += _value;
			} else if (_item_type >= 4 && _item_type <= 6 || _item_type == 101) {
				_hero.mAllCriValueAdd += _value;
			} else if (_item_type >= 7 && _item_type <= 9 || _item_type == 102) {
				_hero.mAllCriAdd += _value;
			} else if (_item_type >= 10 && _item_type <= 12 || _item_type == 99) {
				_hero.mAllHpAdd += _value;
			} else if (_item_type >= 13 && _item_type <= 15) {
				_hero.mAllHealAdd += _value;
			} else if (_item_type >= 16 && _item_type <= 18) {
				_hero.mAllSkillPerAdd += _value;
			} else if (_item_type >= 19 && _item_type <= 21) {
				_hero.mAllBossAttAdd += _value;
			} else if (_item_type >= 22 && _item_type <= 24) {
				_hero.mAllSpeedAdd += _value;
			} else if (_item_type >= 28 && _item_type <= 30) {
				_hero.mAllSpeedAdd += _value;
			} else if (_item_type >= 31 && _item_type <= 33) {
				_hero.mAllGoldMaxAttAdd += _value;
			} else if (_item_type >= 34 && _item_type <= 36) {
				_atk_damage_sub_list.Add (_value);
			} else if(_item_type == 83) {
				_hero.mGetGoldAdd += _value;
			} else if(_item_type == 90) {
				_hero.mGoldMaxMoveSpeed = true;
			} else if(_item_type == 91) {
				_hero.mLightSwordAuraAdd += _value;
			} else if(_item_type == 92) {
				_hero.mAgainSwordAuraAdd += _value;
			} else if(_item_type == 93) {
				_hero.mDarkThunderAdd += _value;
			} else if(_item_type == 94) {
				_hero.mHellBoomAdd += _value;
			} else if(_item_type == 95) {
				_hero.mMeteorAdd += _value;
			} else if(_item_type == 96) {
				_hero.mDarkSwordAuraAdd += _value;
			} else if(_item_type == 97) {
				_hero.mArrowPassAdd += _value;
			} else if(_item_type == 100) {
				if(_hero.mHeroType == "Angel") {					
					_hero.mAngelSkillOff = true;
					_hero.mAngelSkillOffValue += _value;
				}

			} else if (_item_type == 103) {
				// Types 103 to 107 keep only the highest value among owned items and are added
				// once after the loop.
				if(_s_atk < _value)
				{
					_s_atk = _value;
				}
			} else if (_item_type == 104) {
				if(_s_cri < _value)
				{
					_s_cri = _value;
				}
			} else if (_item_type == 105) {
				if(_s_hp < _value)
				{
					_s_hp = _value;
				}
			} else if (_item_type == 106) {
				if(_s_hp_s_atk < _value)
				{
					_s_hp_s_atk = _value;
				}
			} else if (_item_type == 107) {
				if(_s_hp_s_cri < _value)
				{
					_s_hp_s_cri = _value;
				}
			}

			// Items can also carry a random status; Cri and SkillPer status values stay raw while
			// the others become fractions.
			if(_list_item[i].ContainsKey("StatusType"))
			{
				string _status_type = _list_item[i]["StatusType"];
				
				float _status_value = float.Parse(_list_item[i]["StatusValue"]);
				
				if(_status_type != "Cri" && _status_type != "SkillPer")
				{
					_status_value *= 0.01f;
					
					_status_value = Mathf.Ceil (_status_value / 0.01f) * 0.01f;
				}
				
				if(_status_type == "Atk")
				{
					_hero.mAllAttAdd += _status_value;
				}
				else if(_status_type == "Cri")
				{
					_hero.mAllCriAdd += _status_value;
				}
				else if(_status_type == "Hp")
				{
					_hero.mAllHpAdd += _status_value;
				}
				else if(_status_type == "AtkSpeed")
				{
					_hero.mAllSpeedAdd += _status_value;
				}
				else if(_status_type == "SkillPer")
				{			
					_hero.mSkillPer += _status_value;
				}
			}

			if(mXml["Class"] == "S" && _item_type == 85) {
				_hero.mAllAttAdd += _value;
			}

			if(mXml["AttackType"] == "Long" && _item_type == 86) {
				_hero.mRange += _value;
			}

			if(mXml["AttackType"] == "Sturn" && _item_type == 84) {
				_hero.mStunPerAdd += _value;
			}

			if(mXml["AttackType"] == "Short" && _item_type == 88) {
				_hero.mSwordSplashDamage = true;
			}

			if(mXml["AttackType"] == "Magic" && _item_type == 89) {
				_hero.mMagicSplashDamage = true;
			}

			// Types 37 to 81 apply only to heroes whose Type_kr matches the group that owns each
			// range.
			if(mXml["Type_kr"] == "만능형")
			{
				if(_item_type >= 37 && _item_type <= 39) {
					_hero.mAllAttAdd += _value;
				}
			
				if(_item_type >= 40 && _item_type <= 42) {
					_hero.mAllCriValueAdd += _value;
				}

				if(_item_type >= 43 && _item_type <= 45) {
					_hero.mAllCriAdd += _value;
				}
			}
			else if(mXml["Type_kr"] == "공격형")
			{
				if(_item_type >= 46 && _item_type <= 48) {
					_hero.mAllAttAdd += _value;
				}
				
				if(_item_type >= 49 && _item_type <= 51) {
					_hero.mAllCriValueAdd += _value;
				}
				
				if(_item_type >= 52 && _item_type <= 54) {
					_hero.mAllCriAdd += _value;
				}
			}
			else if(mXml["Type_kr"] == "방어형")
			{
				if(_item_type >= 55 && _item_type <= 57) {
					_hero.mAllAttAdd += _value;
				}
			
				if(_item_type >= 58 && _item_type <= 60) {
					_hero.mAllHpAdd += _value;
				}

				if(_item_type >= 61 && _item_type <= 63) {
					_hero.mAllHealAdd += _value;
				}
			}
			else if(mXml["Type_kr"] == "회복형")
			{
				if(_item_type >= 64 && _item_type <= 66) {
					_hero.mAllAttAdd += _value;
				}
				
				if(_item_type >= 67 && _item_type <= 69) {
					_hero.mHealerHealAdd += _value;
				}
				
				if(_item_type >= 70 && _item_type <= 72) {
					_hero.mAllCriAdd += _value;
				}
			}
			else if(mXml["Type_kr"] == "부자형")
			{
				if(_item_type >= 73 && _item_type <= 75) {
					_hero.mRichMoneyAdd += _value;
				}
				
				if(_item_type >= 76 && _item_type <= 78) {
					_hero.mAllHpAdd += _value;
				}
				
				if(_item_type >= 79 && _item_type <= 81) {
					_hero.mAllHealAdd += _value;
				}
			}
		}

		if (_s_atk > 0) {
			_hero.mAllAttAdd += _s_atk;
		}

		if (_s_cri > 0) {
			_hero.mAllCriValueAdd += _s_cri;
		}

		if (_s_hp > 0) {
			_hero.mAllCriAdd += _s_hp;
		}

		if (_s_hp_s_atk > 0) {
			_hero.mAllHpAdd += _s_hp_s_atk;
		}

		if (_s_hp_s_cri > 0) {
			_atk_damage_sub_list.Add(_s_hp_s_cri);
		}

		// Damage reductions combine multiplicatively as 1 − Π(1 − v); reductions of 0.1 and 0.2
		// give 1 − 0.9 × 0.8 = 0.28 rather than 0.3.
		if (_atk_damage_sub_list.Count > 0) {
			float _value = 0;
			for(int i = 0; i < _atk_damage_sub_list.Count; i++)
			{
				float _new_value = 1.0f - _atk_damage_sub_list[i];
				
				if(_value == 0)
				{
					_value = _new_value;
				}
				else
				{
					_value *= _new_value;
				}

			}
			
			_value = 1.0f - _value;

			_hero.mAllHitDamageSub = _value;
		}

		// Speeds are recomputed last so they include the bonuses just collected.
		_hero.HeroMoveSpeedAdd ();
		_hero.HeroAttSpeedAdd ();
	}

	/// <summary>
	/// Switches the slot to its death face and ends any drag; the countdown starts when RefreshInfo
	/// later sees BattleState Die.
	/// </summary>
	public void HeroDie()
	{
		mInfoObj.SetActive (false);
		
		mDieObj.SetActive (true);
		
		mDragState = false;
		
		mStateLabel.text = LO.UILabelString ("Text_1_126");
	}

	/// <summary>
	/// Revives the hero without waiting: it sets Ready, stores full HP computed as in RefreshInfo,
	/// clears elapsed death time, and rebuilds the list.
	/// </summary>
	public void AllRespawn()
	{
		csBGMManager.PlayEffect ("Sound_0_01_button1");
		
		mServerTimeState = false;
		
		csPlayerInfoManager.GetInstance ().SetHeroInfo (mIndex, "BattleState", "Ready");
		
		string _hero_hp_5 = string.Empty;
		
		float _value5 = float.Parse (mHeroInfo["Level"]);
		
		_value5--;
		
		_value5 *= 0.1f;
		
		int _hero_att5 = int.Parse (mXml ["Att"]);
		int _hero_hp5 = int.Parse (mXml ["MaxHp"]);
		
		int _local_hp5 = _hero_hp5;

		float _hero_up_grade_count = float.Parse (mHeroInfo ["HeroUpGradeCount"]);
		
		if (_value5 != 0) {
			_hero_hp5 = MultiplicationInfo (_hero_hp5, _value5);
		}
		
		if (_hero_up_grade_count > 0) {
			float _upgrade_add_value = _hero_up_grade_count * 0.1f;

			int _plus_level = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("Class_" + mXml ["Class"] + "_MaxLevelPlus"));
			
			float _value1 = float.Parse (mXml ["MaxLevel"]);
			
			_value1 += _plus_level;
			
			_value1--;
			
			_value1 *= 0.1f;
			
			int _up_hp_value = int.Parse (mXml ["MaxHp"]);
			

			_up_hp_value = MultiplicationInfo (_up_hp_value, _value1);
			
			_local_hp5 = UpGradeValue (_up_hp_value, _upgrade_add_value);
		
			_hero_hp5 += _local_hp5;
		}
		
		
		_hero_hp_5 = _hero_hp5.ToString ();
		
		csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_"+_hero_hp_5);
		
		csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_0");
		
		mMainController.mHeroButtonController.RefreshList(false);
	}

	/// <summary>
	/// One-second HP regen tick for the Refresh state; it adds mRefresHp plus any Item_02 bonus,
	/// saves HP and a timestamp, and reschedules until HP reaches mMaxHp, then switches to Ready.
	/// </summary>
	void RefreshHp()
	{
		string _hero_hp_string = csPlayerSecure.GetInstance().GetString("CurrentHp_"+mKey);
		
		_hero_hp_string = _hero_hp_string.Replace("Hp_", string.Empty);
		
		int _hp = int.Parse(_hero_hp_string);
		
		int _time = 0;
		
		int _current_uxp = csTimerCheckedUtill.GetInstance().GetTime();
		
		// On the first tick after mMaxHp is cleared, it recomputes max HP and measures offline
		// time since the stored timestamp; a timestamp only 5 seconds old or less counts as no
		// gap.
		if (mMaxHp == 0) {
			string _hp_refresh_time = csPlayerSecure.GetInstance ().GetString ("HpRefreshTime_" + mKey);

			_hp_refresh_time = _hp_refresh_time.Replace ("Time_", string.Empty);

			if (_hp_refresh_time == string.Empty) {
				_hp_refresh_time = "0";
			}

			_time = int.Parse (_hp_refresh_time);

			if (_time > 0 && _time + 5 < _current_uxp) {
				_time = _current_uxp - _time;
			} else {
				_time = 0;
			}

			int _max_hp = int.Parse (mXml ["MaxHp"]);
		
			float _value = float.Parse (mHeroInfo ["Level"]);
		
			_value--;
		
			_value *= 0.1f;
		
			int _hero_att = int.Parse (mXml ["Att"]);
			int _hero_hp = int.Parse (mXml ["MaxHp"]);
		
			int _local_hp = _hero_hp;
		
			float _hero_up_grade_count = float.Parse (mHeroInfo ["HeroUpGradeCount"]);
		
			if (_value != 0) {
				_hero_hp = MultiplicationInfo (_hero_hp, _value);
			}
		
			if (_hero_up_grade_count > 0) {
				float _upgrade_add_value = _hero_up_grade_count * 0.1f;

				int _plus_level = int.Parse (csCashItemInfoManager.GetInstance ().GetItemCount ("Class_" + mXml ["Class"] + "_MaxLevelPlus"));
			
				float _value1 = float.Parse (mXml ["MaxLevel"]);
				
				_value1 += _plus_level;
			
				_value1--;
			
				_value1 *= 0.1f;
			
				int _up_hp_value = int.Parse (mXml ["MaxHp"]);
			
				_up_hp_value = MultiplicationInfo (_up_hp_value, _value1);
			
				_local_hp = UpGradeValue (_up_hp_value, _upgrade_add_value);
			
				_hero_hp += _local_hp;
			}
		
		
			_max_hp = _hero_hp;
			
			mMaxHp = _max_hp;
		}
		
		int _open_count = mRefresHp;
		
		int _value_up_gold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_02_Level"));
		
		// The Item_02 bonus is Value + (level − 1) × Value; Value 2 at level 3 gives 6, so 9 HP
		// per tick with the base 3.
		if(_value_up_gold > 0)
		{
			int _add_value = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_02", "Value"));

			int _add_value_add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_02", "Value"));
			
			_add_value += (_value_up_gold - 1) * _add_value_add;
			
			_open_count += _add_value;
		}

		// Offline catch-up multiplies the tick amount by elapsed seconds: 3 per tick over 100 s
		// gives 3 + 300 = 303.
		if (_time > 0) {
			_open_count += _open_count * _time;
		}
		
		_hp += _open_count;
		
		if (_hp >= mMaxHp) {
			_hp = mMaxHp;
		}
		
		mInfoHpLabel.text = _hp.ToString ();
		
		mInfoMaxHpLabel.text = "/" + mMaxHp.ToString ();
		 
		// Delta between the new and previous fractions feeds HpProgressBar, so the bar glides to
		// the new value over about a second.
		float _hp_pro = (float) _hp / (float)mMaxHp;
		
		_hp_pro -= mHpPrgressAgoValue;
		
		mHpProgressValue = _hp_pro;
		mHpPrgressAgoValue = (float)_hp / (float)mMaxHp;
		
		csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_"+_hp.ToString());

		csPlayerSecure.GetInstance ().SetString ("HpRefreshTime_" + mKey, "Time_" + _current_uxp.ToString ());
		
		if (_hp < mMaxHp) {
			Invoke ("RefreshHp", 1.0f);
		} else {
			csPlayerSecure.GetInstance ().SetString ("HpRefreshTime_" + mKey, "Time_0");

			csPlayerInfoManager.GetInstance ().SetHeroInfo (mIndex, "BattleState", "Ready");
			
			mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
			
			RefreshInfo();
		}
	}

	/// <summary>
	/// Moves the bar a tenth of the latest regen delta every 0.1 s and keeps rescheduling while the
	/// bar is below 1.
	/// </summary>
	void HpProgressBar()
	{
		
		if(mInfoHpProgressbar.value < 1.0f)
		{
			float _pro_value = mHpProgressValue;

			_pro_value *= 0.1f;

			mInfoHpProgressbar.value += _pro_value;

			Invoke("HpProgressBar", 0.1f);
		}
	}

	/// <summary>
	/// When the app resumes during a countdown, the timer is restarted and re-synced from
	/// DieServerTime, since the per-second ticks do not count time spent paused.
	/// </summary>
	void OnApplicationPause(bool _pause)
	{
		if (_pause) {
		} else {
			if(IsInvoking("RespawnTime"))
			{
				CancelInvoke("RespawnTime");
			
				mServerTimeState = false;
				
				RespawnTimeSetting();
			}
		}
	}

	/// <summary>
	/// Draws the death countdown as remaining = CurrentDieTime − elapsed, floored at 0, in mm:ss,
	/// and starts the tick loop. On the first sync it adds uncounted wall time: died at 1000, now
	/// 1100, with 30 s counted, it adds 70 to reach 100.
	/// </summary>
	void RespawnTimeSetting()
	{
		string _dei_time = csPlayerSecure.GetInstance().GetString("DieTimeIng_"+mKey);
		
		_dei_time = _dei_time.Replace("Time_", string.Empty);
		
		if (_dei_time == string.Empty) {
			_dei_time = "0";
		}
		
		int _sec = int.Parse(_dei_time);
		
		string _time = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "CurrentDieTime");
		
		int _sec2 = int.Parse(_time);
		
		if (!mServerTimeState) {
			string _server_time = csPlayerInfoManager.GetInstance ().GetHeroInfo (mIndex, "DieServerTime");
			
			
			if (_server_time != "0") {
				int _current_time = csTimerCheckedUtill.GetInstance ().GetTime ();
				
				mServerTimeState = true;
				
				int _time_1 = int.Parse (_server_time);
				
				_current_time -= _time_1;
				
				_current_time -= _sec;
				
				if (_current_time > 0) {
					_sec += _current_time;
				}
				
				csPlayerSecure.GetInstance ().SetString ("DieTimeIng_" + mKey, "Time_" + _sec.ToString ());
			}
		}
		
		_sec2 -= _sec;
		
		if (_sec2 < 0) {
			_sec2 = 0;
		}
		
		// 125 seconds left gives 2 minutes and 5 seconds; the length checks pad each part to two
		// digits, producing "02:05".
		int _min = _sec2 / 60;		
		int _rm_sec = _sec2 % 60;
		
		string _string_1 = string.Format("{0:D2}", _min.ToString());
		string _string_2 = string.Format("{0:D2}", _rm_sec.ToString());
		
		if(_string_1.Length == 1)
		{
			_string_1 = "0" + _string_1;
		}
		
		if(_string_2.Length == 1)
		{
			_string_2 = "0" + _string_2;
		}
		
		mTimeLabel.text = _string_1 + ":" + _string_2;
		
		float _full_time = float.Parse(mHeroInfo["CurrentDieTime"]);
		
		// Slider shows the remaining fraction, dropping from 1 to 0 as the countdown runs.
		mTimeSlider.value = (float)_sec2 / _full_time;
		
		if(!IsInvoking("RespawnTime"))
		{
			Invoke("RespawnTime", 1.0f);
		}
	}

	/// <summary>
	/// Advances elapsed death time by one second each call and redraws; at zero it restores full
	/// HP, clears the timers, sets Ready and clears DieServerTime in one batched update, then
	/// rebuilds the list.
	/// </summary>
	void RespawnTime()
	{
		string _dei_time = csPlayerSecure.GetInstance().GetString("DieTimeIng_"+mKey);
		
		_dei_time = _dei_time.Replace("Time_", string.Empty);
		
		if (_dei_time == string.Empty) {
			_dei_time = "0";
		}
		
		int _sec = int.Parse(_dei_time);
		
		_sec ++;
		
		csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_" + _sec.ToString());
		
		string _time = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "CurrentDieTime");
		
		int _sec2 = int.Parse(_time);
		
		_sec2 -= _sec;
		
		if(_sec2 > 0)
		{
			int _min = _sec2 / 60;
			
			int _rm_sec = _sec2 % 60;
			
			
			string _string_1 = string.Format("{0:D2}", _min.ToString());
			
			string _string_2 = string.Format("{0:D2}", _rm_sec.ToString());
			
			if(_string_1.Length == 1)
			{
				_string_1 = "0" + _string_1;
			}
			
			if(_string_2.Length == 1)
			{
				_string_2 = "0" + _string_2;
			}
			
			mTimeLabel.text = _string_1 + ":" + _string_2;
			
			float _full_time = float.Parse(mHeroInfo["CurrentDieTime"]);
			
			mTimeSlider.value = (float)_sec2 / _full_time;
			
			Invoke("RespawnTime", 1.0f);
		}
		else
		{
			mServerTimeState = false;
			
			List<int> _list_index = new List<int>();
			
			List<string> _string_key = new List<string>();
			
			List<string> _string_value = new List<string>();
			
			_list_index.Add(mIndex);
			
			_string_key.Add("BattleState");
			
			_string_value.Add("Ready");
			
			string _hero_hp_3 = string.Empty;

			float _value = float.Parse(mHeroInfo["Level"]);

			_value--;

			_value *= 0.1f;

			int _hero_att = int.Parse (mXml ["Att"]);
			int _hero_hp = int.Parse (mXml ["MaxHp"]);

			int _local_hp = _hero_hp;

			float _hero_up_grade_count = float.Parse (mHeroInfo ["HeroUpGradeCount"]);

			if (_value != 0) {				
				_hero_hp = MultiplicationInfo (_hero_hp, _value);
			}
			
			if (_hero_up_grade_count > 0) {
				float _upgrade_add_value = _hero_up_grade_count * 0.1f;

				float _value1 = float.Parse (mXml ["MaxLevel"]);
			
				_value1--;
			
				_value1 *= 0.1f;
			
				int _up_hp_value = int.Parse (mXml ["MaxHp"]);
				
				_up_hp_value = MultiplicationInfo (_up_hp_value, _value1);
				
				_local_hp = UpGradeValue (_up_hp_value, _upgrade_add_value);

				_hero_hp += _local_hp;
			}	
			
			_hero_hp_3 = _hero_hp.ToString ();
			
			csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_"+_hero_hp_3);
			
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_0");

			// The batch takes parallel lists, so each key and value is paired with an index entry
			// at the same position; mIndex is added again for the second key.
			_list_index.Add(mIndex);
			
			_string_key.Add("DieServerTime");
			
			_string_value.Add("0");
			
			csPlayerInfoManager.GetInstance().SetHeroInfo(_list_index, _string_key, _string_value);
			
			mMainController.mHeroButtonController.RefreshList(true);
		}
	}
}
