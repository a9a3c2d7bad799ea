using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tower popup showing either the clear summary or the start screen, for wave or tree mode.
/// </summary>
public class csTowerPopupController : csEventReceiver {

	public csMainGameController mMainController;		// 메인 컨트롤러~!
	
	public GameObject mClearObj;						// 쿨리어 관련 오브젝트~!
	public GameObject mStartObj;						// 시작 관련 오브젝트~!
	public UILabel mFloorLabel;							// 층 라벨~!
	public UILabel mHpLabel;							// 체력 라벨~!
	public UILabel mMaxHpLabel;							// 최대 체력 라벨~!
	public UISlider mHpProgresBar;						// 체력 프로그레스바~!
	public UILabel mEnterCountLabel;					// 입장가능 횟수 라벨~!
	public UILabel mGemEnterCountLabel;					// 젬 입장 가능갯수 라벨~!
	public UILabel mClearFloorLabel;					// 클리어한 층 라벨~!
	public UILabel mHonorLabel;							// 획득한 명예 라벨~!
	public UILabel mGemLabel;							// 획득한 다이아 라벨~!
	
	/// <summary>
	/// False uses the Wave* keys and true uses the Tree* keys. ShowClearPopup takes its own flag
	/// instead of reading this.
	/// </summary>
	public bool mTreeState = false;						// 타워 상태 : 성격이 펴이우~! = false , 크리스마스 트리 = true~!
	
	/// <summary>
	/// Only wave mode recomputes this price. The label, not this field, is what gets charged later.
	/// </summary>
	private int mClearGemPrice = 100;					// 버튼 클리어 젬 가격~!

	// 팝업 닫기 버튼 액션~!
	public void ButtonActionClose(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		if(mMainController != null){
			mMainController.mPopupState = false;
		}
		Destroy(this.gameObject);
	}
	
	// 클리어 팝업 보여주기~!
	public void ShowClearPopup(bool _christmas = false){
		mClearObj.SetActive(true);
		mStartObj.SetActive(false);
		
		string CurrentStage = string.Empty;
		Dictionary<string, string> xmlInfo = null;
		
		if(_christmas){
			CurrentStage = csPlayerSecure.GetInstance().GetString("TreeStage");
		}else{
			CurrentStage = csPlayerSecure.GetInstance().GetString("WaveStage");
		}
		// Stages are stored as "Wave_N". The prefix is stripped, and an empty value means stage 1.
		CurrentStage = CurrentStage.Replace("Wave_", string.Empty);
		
		if(CurrentStage == string.Empty){
			CurrentStage = "1";
		}
		
		if(_christmas){
			xmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Tree", CurrentStage);
		}else{
			xmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave", CurrentStage);
		}
		
		mClearFloorLabel.text = CurrentStage+LO.UILabelString("Text_1_145");
		
		// Earned gems and honor are stored as "Count_N". They are shown, added to currency and
		// then reset to "Count_0", so a second call adds nothing.
		string GemValue = csPlayerSecure.GetInstance().GetString("WaveGetGem");
		GemValue = GemValue.Replace("Count_", string.Empty);
		if(GemValue == string.Empty){
			GemValue = "0";
		}
		mGemLabel.text = GemValue;
		
		string HonorValue = csPlayerSecure.GetInstance().GetString("WaveGetHonor");
		HonorValue = HonorValue.Replace("Count_", string.Empty);
		if(HonorValue == string.Empty){
			HonorValue = "0";
		}
		mHonorLabel.text = HonorValue;
		
		// 퀘스트 갱신~!
		int QuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();
		// Only "Wave" quests still below their target are touched. CurrentCount is overwritten
		// with the stage number, not incremented. The new-quest marker appears when the target is
		// reached and the quest popup is not open.
		for(int i = 0; i < QuestCount; i++){
			string TypeQuest = csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Type");
			if(TypeQuest == "Wave"){
				int Count = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "Count"));
				int CurrentCount = int.Parse(csPlayerInfoManager.GetInstance().GetQuestInfo(i, "CurrentCount"));
				if(CurrentCount < Count){
					// 높은 현재 방 값을 넘지 못한 경우 갱신해준다~!
					CurrentCount = int.Parse(CurrentStage);
					csPlayerInfoManager.GetInstance().SetQuestInfo(i, "CurrentCount", CurrentStage);
					// 100% 도달시 갱신하자~!
					if(CurrentCount >= Count && mMainController.mPopupController.mQuestPopupController == null){
						mMainController.mPopupController.mQuestNewObj.SetActive(true);
					}
				}
			}
		}

		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", GemValue, false);
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", HonorValue, false);
		csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_0");
		csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_0");
		
		mMainController.RefreshCharge();
	}
	
	// 웨이브 1-30 맵 클리어 버튼~!
	public void ButtonActionClearEnd(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		mMainController.mEnemyCreateController.WaveMapEnd();
		ButtonActionClose();
	}
	
	// 시작 팝업 보여주기~!
	public void ShowStartPopup(){
		mClearObj.SetActive(false);
		mStartObj.SetActive(true);
		
		if(!mTreeState){
			string TempClearCount = csPlayerSecure.GetInstance().GetString("WaveClearCount");
			TempClearCount = TempClearCount.Replace("Count_", string.Empty);
			if(TempClearCount == string.Empty){
				TempClearCount = "0";
			}
			int ClearCount = int.Parse(TempClearCount);
			// The price grows by 50 per paid reset: with a WaveClearCount of 2 it is 100 + 100 =
			// 200.
			mClearGemPrice = 100 + (50 * ClearCount);
			mGemEnterCountLabel.text = mClearGemPrice.ToString();
		}

		string CurrentStage = string.Empty;
		if(mTreeState){
			CurrentStage = csPlayerSecure.GetInstance().GetString("TreeStage");
		}else{
			CurrentStage = csPlayerSecure.GetInstance().GetString("WaveStage");
		}
		CurrentStage = CurrentStage.Replace("Wave_", string.Empty);
		
		if(CurrentStage == string.Empty){
			CurrentStage = "1";
		}
		
		Dictionary<string, string> xmlInfo = null;
		if(mTreeState){
			xmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Tree", CurrentStage);
		}else{
			xmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave", CurrentStage);
		}
		mFloorLabel.text = CurrentStage + LO.UILabelString("Text_1_145") + " " + LO.UILabelString("Text_1_146");
		
		string HpValue = string.Empty;
		if(mTreeState){
			HpValue = csPlayerSecure.GetInstance().GetString("TreeCurrentHp");
		}else{
			HpValue = csPlayerSecure.GetInstance().GetString("CastleCurrentHp");
		}
		// Missing HP means full HP from the stage table. For example, 300 of 600 puts the slider
		// at 0.5.
		HpValue = HpValue.Replace("Hp_", string.Empty);
		if(HpValue == string.Empty){
			HpValue = xmlInfo["Hp"];
		}
		mHpLabel.text = HpValue;
		mMaxHpLabel.text = "/"+xmlInfo["Hp"];
		float CurrentFHp = float.Parse(HpValue);
		float MaxFHp = float.Parse(xmlInfo["Hp"]);
		mHpProgresBar.value = CurrentFHp/MaxFHp;
		
		// An unset entry count defaults to 3. The label shows what remains out of 3.
		string EnterCountValue = csPlayerSecure.GetInstance().GetString(mTreeState ? "TreeEnterCount" : "WaveEnterCount");
		EnterCountValue = EnterCountValue.Replace("Count_", string.Empty);
		if(EnterCountValue == string.Empty){
			EnterCountValue = "3";
		}
		mEnterCountLabel.text = LO.UILabelString("Text_1_20")+" ("+EnterCountValue+"/3)";
	}

	private bool CheckNetwork(){
		// Only LAN or carrier data count as reachable.
		switch(Application.internetReachability){
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
			break;
		default:
			return false;
			break;
		}
	}

	// 입장 버튼 액션~!
	public void ButtonActionEnter(){
		csBGMManager.PlayEffect("Sound_0_01_button1");

		string TreeAllClear = string.Empty;
		if(mTreeState){
			TreeAllClear = csPlayerSecure.GetInstance().GetString("TreeStageAllClear");
		}else{
			TreeAllClear = csPlayerSecure.GetInstance().GetString("WaveStageAllClear");
		}
		TreeAllClear = string.Empty;

		// 현재 전부 클리어한 상태가 아닌가?
		if(TreeAllClear != "Y"){
			if(CheckNetwork()){
				string TempEnterValue = string.Empty;
				if(mTreeState){
					TempEnterValue = csPlayerSecure.GetInstance().GetString("TreeEnterCount");
				}else{
					TempEnterValue = csPlayerSecure.GetInstance().GetString("WaveEnterCount");
				}
				TempEnterValue = TempEnterValue.Replace("Count_", string.Empty);
				if(TempEnterValue == string.Empty){
					TempEnterValue = "3";
				}
				int EnterValue = int.Parse(TempEnterValue);
				// The decremented count is saved before the battle starts. At zero, Text_1_147 is
				// shown and nothing is consumed.
				if(EnterValue > 0){
					EnterValue --;
					if(mTreeState){
						csPlayerSecure.GetInstance().SetString("TreeEnterCount", "Count_"+EnterValue.ToString());
					}else{
						csPlayerSecure.GetInstance().SetString("WaveEnterCount", "Count_"+EnterValue.ToString());
					}
					
					mMainController.mEnemyCreateController.EnterCastleBattle();
					ButtonActionClose();
				}else{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_147"));
				}
			}else{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
			}
		}else{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_395"));
		}
	}
	
	// 리스너~!
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null){
		if(_tag == "TowerClearYes"){
			// The price is read back from the label set in ShowStartPopup, so the charge matches
			// the displayed amount. It then resets wave progress to stage 1 with full HP and 3
			// entries. It raises the next price by 50 and reopens the start screen. Wave keys are
			// used even when mTreeState is true.
			int GemValue = int.Parse(mGemEnterCountLabel.text);
			csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", GemValue.ToString(), false);
			mMainController.RefreshCharge();
			string TempClearCount = csPlayerSecure.GetInstance().GetString("WaveClearCount");
			TempClearCount = TempClearCount.Replace("Count_", string.Empty);
			if(TempClearCount == string.Empty){
				TempClearCount = "0";
			}
			int ClearCount = int.Parse(TempClearCount);
			ClearCount ++;
			csPlayerSecure.GetInstance().SetString("WaveClearCount", "Count_"+ClearCount.ToString());
			
			csPlayerSecure.GetInstance().SetString("WaveStage", "Wave_1");
			csPlayerSecure.GetInstance().SetString("WaveEnterCount", "Count_3");
			Dictionary<string, string> xmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave", "1");
			csPlayerSecure.GetInstance().SetString("CastleCurrentHp", xmlInfo["Hp"]);
			
			csPlayerSecure.GetInstance().SetString("WaveGetGem", "Count_0");
			csPlayerSecure.GetInstance().SetString("WaveGetHonor", "Count_0");
			csPlayerSecure.GetInstance().SetString("WaveStageAllClear", "N");
			
			ShowStartPopup();
		}
	}
	
	// 젬 입장 버튼 액션~!
	public void ButtonActionGemEnter(){
		csBGMManager.PlayEffect("Sound_0_01_button1");
		// This only checks the balance. Gems are deducted later, in Listener, on "TowerClearYes".
		int CurrentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		int TowerClearGem = int.Parse(mGemEnterCountLabel.text);
		if(CurrentGem >= TowerClearGem){
			GameObject TempUi = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
			TempUi.transform.parent = mMainController.mAnchor_Center;
			TempUi.transform.position = Vector3.zero;
			TempUi.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// The confirm popup reports back to this object with "TowerClearYes" or
			// "TowerClearNo". Only Yes is handled.
			TempUi.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "TowerClearYes", "TowerClearNo", false);
			mMainController.mPopupController.mSlotBuyPopup = TempUi.GetComponent<csSlotBuyPopup>();
		}else{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
		}
	}
}
