using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the reward table for one board at a time, switching with the tabs.
/// </summary>
public class csRankRewardInfoPopup : MonoBehaviour {

	public GameObject mTapDevilOn;						// 몽마 턱 On오브젝트~!
	public GameObject mTapHeavenOn;						// 천계 턱 On오브젝트~!
	
	public List<UISprite> mGemSprieList = new List<UISprite>();			// 젬 스프라이트 리스트~!
	public List<UISprite> mBoxTopSpriteList = new List<UISprite>();		// 상자 상단 스프라이트 리스트~!
	public List<UISprite> mBoxBottomSpriteList = new List<UISprite>();	// 상자 하단 스프라이트 리스트~!
	public List<UILabel> mGemCountLabelList = new List<UILabel>();		// 젬 갯수 라벨 리스트~!
	public List<UILabel> mBoxCountLabelList = new List<UILabel>();		// 상자 갯수 라벨 리스트~!

	private string mType = string.Empty;					// 타입~!
	
	// 랭킹보상 정보 보여주기~!
	public void ShowRewardInfo(string _type){
		mType = _type;
		// A type other than "M" or "C" keeps the previous tab and sprites. The labels are still
		// filled using keys built from that type.
		if(_type == "M"){
			// 턱 on/off~!
			mTapDevilOn.SetActive(true);
			mTapHeavenOn.SetActive(false);
			// The three sprite lists are indexed together, so both box lists need at least as many
			// entries as mGemSprieList.
			for(int i = 0; i < mGemSprieList.Count; i++){
				mGemSprieList[i].spriteName = "Ui_Icon_Dia";
				mBoxTopSpriteList[i].spriteName = "box_S_2";
				mBoxBottomSpriteList[i].spriteName = "box_S_1";
			}
		}else if(_type == "C"){
			// 턱 on/off~!
			mTapDevilOn.SetActive(false);
			mTapHeavenOn.SetActive(true);
			for(int i = 0; i < mGemSprieList.Count; i++){
				mGemSprieList[i].spriteName = "Ui_Icon_RainDia";
				mBoxTopSpriteList[i].spriteName = "box_W_2";
				mBoxBottomSpriteList[i].spriteName = "box_W_1";
			}
		}
		
		for(int i = 0; i < mGemCountLabelList.Count; i++){
			string CountKey = string.Empty;
			// Row index maps to a key: 0 is rank 1, 1 is ranks 2–10, and 2–7 are the percentage
			// brackets 1-5 through 81-100. Index 8 or higher gets an empty key.
			if(i == 0){
				CountKey = "1-1_"+_type;
			}else if(i == 1){
				CountKey = "2-10_"+_type;
			}else if(i == 2){
				CountKey = "1-5_"+_type;
			}else if(i == 3){
				CountKey = "6-10_"+_type;
			}else if(i == 4){
				CountKey = "11-20_"+_type;
			}else if(i == 5){
				CountKey = "21-50_"+_type;
			}else if(i == 6){
				CountKey = "51-80_"+_type;
			}else if(i == 7){
				CountKey = "81-100_"+_type;
			}
			mGemCountLabelList[i].text = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", CountKey, "Rewordgem");
			mBoxCountLabelList[i].text = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", CountKey, "Rewordbox");
		}
	}
	
	// 마계 턱 버튼~!
	public void ButtonActionTapDevilOn(){
		// Clicking the tab that is already shown does nothing.
		if(mType != "M"){	// 턱 상태가 다를때만 동작하자~!
			ShowRewardInfo("M");
		}
	}
	
	// 천계 턱 버튼~!
	public void ButtonActionTapHeavenOn(){
		if(mType != "C"){	// 턱 상태가 다를때만 동작하자~!
			ShowRewardInfo("C");
		}
	}
	
	// 닫기 버튼~!
	public void ButtonActionClose(){
		this.gameObject.SetActive(false);
	}
}
