using UnityEngine;
using System.Collections;
using Valvivel.JSON;
using System.Collections.Generic;

/// <summary>
/// Shows the past rank results for the "M" and "C" boards and queues their rewards as local mail.
/// </summary>
public class csRankRewardController : MonoBehaviour {

	public csMainGameController mMainController;		// 메인 컨트롤러~!
	public UILabel mDevilRankLabel;						// 몽마 보상 랭킹 라벨~!
	public UILabel mDevilInTopLabel;					// 몽마 보상 상위 라벨~!
	public UILabel mDevilGemLabel;						// 몽마 보상 다이아 라벨~!
	public UILabel mDevilBoxLabel;						// 몽마 보상 상자 라벨~!
	public UILabel mHeavenRankLabel;					// 천계 보상 랭킹 라벨~!
	public UILabel mHeavenInTopLabel;					// 천계 보상 상위 라벨~!
	public UILabel mHeavenRainbowLabel;					// 천계 보상 다이아 라벨~!
	public UILabel mHeavenBoxLabel;						// 천계 보상 상자 라벨~!

	// 랭크보상 보여주기~!
	public void ShowRankReward(){
		// An empty unique cloud key means there is no user to query, so the popup closes without
		// sending a request.
		string userId = csStringUtill.GetUniqueKeyCloud();
		if(userId != string.Empty){
			StartCoroutine(ServerAgoRankReward ());
		}else{
			ButtonActionClose();
		}
	}

	public IEnumerator ServerAgoRankReward(){
		WWW www = new WWW("http://rank-api.example/rank/pastRank?userId="+csStringUtill.GetUniqueKeyCloud());
		yield return www;
		JSONObject JsonTemp = new JSONObject(www.text);
		// A missing "status" field counts as "-1", the failure branch. ToString keeps the JSON
		// quotes, so the next line strips them before comparing with "1".
		string Status = JsonTemp.GetField("status") == null ? "-1" : JsonTemp.GetField("status").ToString();
		Status = Status.Replace("\"", string.Empty);
		if(Status == "1"){
			// state -> N
			csPlayerSecure.GetInstance().SetString("RankEndState", "N");
			string EndTime = csPlayerSecure.GetInstance().GetString("TempRankEndTime");
			csPlayerSecure.GetInstance().SetString("RankEndTime", EndTime);
			csPlayerSecure.GetInstance().SetString("TempRankEndTime", string.Empty);
			
			// 결과값 데이터~!
			Dictionary<string , string> Devil = null;
			Dictionary<string , string> Heaven = null;
			// An empty "M" or "C" object leaves that board's dictionary null, and the board then
			// shows "-" and zero rewards.
			if( JsonTemp.GetField("M").Count > 0 )
			{
				Devil = JsonTemp.GetField("M").ToDictionary();
			}
			if( JsonTemp.GetField("C").Count > 0 )
			{
				Heaven = JsonTemp.GetField("C").ToDictionary();
			}
			if(Devil != null){
				mDevilRankLabel.text = Devil["RANK"];
				float TempPer = float.Parse(Devil["PERSENTAGE"]);
				// The cast truncates: 0.4 becomes 0 and is then raised to 1, so it lands in the
				// 1-5 bracket; 5.9 becomes 5.
				int Per = (int)TempPer;
				if(Per == 0){
					Per = 1;
				}
				mDevilInTopLabel.text = Per.ToString()+"%";
				// Ranks 1 and 2–10 take fixed rows. Any other rank, including 0 or a negative one,
				// is placed by its percentage.
				string Gem = GemCount("M", int.Parse(Devil["RANK"]), Per);
				string Box = BoxCount("M", int.Parse(Devil["RANK"]), Per);
				mDevilGemLabel.text = Gem;
				mDevilBoxLabel.text = "x"+Box;
				
				// 메일에 보상 추가~!
				// 다이아 -> C 등급~!
				csSolrofenMailController.AddLocalMail("마계 랭킹 보상", "랭킹 보상", "Gem", "C", Gem);
				// 천사의 보물상자 -> SS 등급~!
				csSolrofenMailController.AddLocalMail("마계 랭킹 보상", "랭킹 보상", "ItemBox", "SS", Box);
			}else{
				mDevilRankLabel.text = "-";
				mDevilInTopLabel.text = "-";
				mDevilGemLabel.text = "0";
				mDevilBoxLabel.text = "x0";
			}
			
			if(Heaven != null){
				mHeavenRankLabel.text = Heaven["RANK"];
				float TempPer = float.Parse(Heaven["PERSENTAGE"]);
				int Per = (int)TempPer;
				if(Per == 0){
					Per = 1;
				}
				mHeavenInTopLabel.text = Per.ToString()+"%";
				string Gem = GemCount("C", int.Parse(Heaven["RANK"]), Per);
				string Box = BoxCount("C", int.Parse(Heaven["RANK"]), Per);
				mHeavenRainbowLabel.text = Gem;
				mHeavenBoxLabel.text = "x"+Box;
				
				// 메일에 보상 추가~!
				// 무지개 다이아~!	-> C 등급~!
				csSolrofenMailController.AddLocalMail("천계 랭킹 보상", "랭킹 보상", "RainBow", "C", Gem);
				// 전설의 보물상자 -> W 등급~!
				csSolrofenMailController.AddLocalMail("천계 랭킹 보상", "랭킹 보상", "ItemBox", "W", Box);
			}else{
				mHeavenRankLabel.text = "-";
				mHeavenInTopLabel.text = "-";
				mHeavenRainbowLabel.text = "0";
				mHeavenBoxLabel.text = "x0";
			}
			
			// 실패~! 결과값 x~!
		}else if(Status == "-1"){
			mDevilRankLabel.text = "-";
			mDevilInTopLabel.text = "-";
			mDevilGemLabel.text = "0";
			mDevilBoxLabel.text = "x0";
			
			mHeavenRankLabel.text = "-";
			mHeavenInTopLabel.text = "-";
			mHeavenRainbowLabel.text = "0";
			mHeavenBoxLabel.text = "x0";
		}
	}

	// 젬 갯수~!
	private string GemCount(string _type, int _rank, int _per){
		string Result = string.Empty;
		switch(_rank){
		case 1:
			Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-1_"+_type, "Rewordgem");
			break;
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "2-10_"+_type, "Rewordgem");
			break;
		default:
			if(_per >= 1 && _per <= 5){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-5_"+_type, "Rewordgem");
			}else if(_per >= 6 && _per <= 10){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "6-10_"+_type, "Rewordgem");
			}else if(_per >= 11 && _per <= 20){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "11-20_"+_type, "Rewordgem");
			}else if(_per >= 21 && _per <= 50){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "21-50_"+_type, "Rewordgem");
			}else if(_per >= 51 && _per <= 80){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "51-80_"+_type, "Rewordgem");
			}else if(_per >= 81 && _per <= 100){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "81-100_"+_type, "Rewordgem");
			}
			break;
		}
		return Result;
	}
	
	// 상자 갯수~!
	private string BoxCount(string _type, int _rank, int _per){
		string Result = string.Empty;
		switch(_rank){
		case 1:
			Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-1_"+_type, "Rewordbox");
			break;
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "2-10_"+_type, "Rewordbox");
			break;
		default:
			if(_per >= 1 && _per <= 5){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-5_"+_type, "Rewordbox");
			}else if(_per >= 6 && _per <= 10){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "6-10_"+_type, "Rewordbox");
			}else if(_per >= 11 && _per <= 20){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "11-20_"+_type, "Rewordbox");
			}else if(_per >= 21 && _per <= 50){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "21-50_"+_type, "Rewordbox");
			}else if(_per >= 51 && _per <= 80){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "51-80_"+_type, "Rewordbox");
			}else if(_per >= 81 && _per <= 100){
				Result = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "81-100_"+_type, "Rewordbox");
			}
			break;
		}
		return Result;
	}

	// 닫기 버튼~!
	public void ButtonActionClose(){
		// Releases the main controller's popup flag before this object is destroyed.
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}
}
