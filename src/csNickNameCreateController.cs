using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Valvivel.JSON;

public class csNickNameCreateController : MonoBehaviour {

	public csMainGameController mMainController;
	public UILabel mNickNameLabel;
	public UILabel mNoticeLabel;
	
	public GameObject mExitObj;
	
	public bool mPopupSate;
	
	/// <summary>
	/// Set only by a passed name check. ChangeInput clears it, so an edited name must be checked
	/// again before creation.
	/// </summary>
	bool mIdentifyState;
	
	/// <summary>
	/// Any reachability except NotReachable counts as online.
	/// </summary>
	bool CheckNetwork()
	{
	    switch (Application.internetReachability) {
		        case NetworkReachability.ReachableViaCarrierDataNetwork:
		               return true;
		        case NetworkReachability.ReachableViaLocalAreaNetwork:
		               return true;
		        default:
		               return false;
		    }
	}
	
	public void ChangeInput() {
		mIdentifyState = false;
	}
	
	public void ButtonActionNickNameCreate() {
		
		if(CheckNetwork()) {
			if(mIdentifyState) {
				StartCoroutine(CreateNickName());
			}
			else {
				mNoticeLabel.text = "[FF5219FF]중복확인을 해주세요.";
			}
		}
		else {
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
   
   }
   
   /// <summary>
   /// Posts the checked name with the cloud user key.
   /// </summary>
   public IEnumerator CreateNickName() {
        WWWForm form = new WWWForm();
        form.AddField("userId", csStringUtill.GetUniqueKeyCloud() );
        form.AddField("userNick", mNickNameLabel.text );
        
        WWW www = new WWW("http://game-server.example/user/nick", form);
		yield return www;
		
        // The body is parsed before the error check, and a missing status means failure.
        JSONObject JsonTemp = new JSONObject(www.text);
        
        JSONObject StatusObj = JsonTemp.GetField("status");
        if(!string.IsNullOrEmpty(www.error) || StatusObj == null) {
        	mExitObj.SetActive(true);
        	yield break;
        }
        string Status = StatusObj.ToString();
        // Status may arrive quoted, so the quotes are stripped before comparing with "1".
        Status = Status.Replace("\"" , string.Empty);
        
        if(Status == "1") {
			csPlayerSecure.GetInstance().SetString("UserNickName" , mNickNameLabel.text);
			ButtonActionClose();
        }
        else {
        	mExitObj.SetActive(true);
        }
   }
   
   public void ButtonActionNickNameIdentify() {
		
		if(CheckNetwork()) {

			string mString = mNickNameLabel.text;
			
			// Accepts 2 to 8 characters inclusive.
			if(mString.Length < 2 || mString.Length > 8) {
				mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_442");
			}
			else {
				string tString = csStringUtill.GetUniqueKeyCloud();
				
				// Without a user key, the check is skipped, the name becomes "-" and the exit is
				// offered.
				if(tString != string.Empty) {
					StartCoroutine(CheckNickName());
				}
				else {
					mNoticeLabel.text = "[FF5219FF]UserCode가 없으면 닉네임 설정이 불가능 합니다.";
					mExitObj.SetActive(true);
					mIdentifyState = true;
					csPlayerSecure.GetInstance().SetString("UserNickName" , "-");
				}
			}
		}
		else {
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	/// <summary>
	/// Server messages arrive with non-ASCII escaped and are decoded before display. Messages are
	/// prefixed with NGUI color tags.
	/// </summary>
	public IEnumerator CheckNickName() {
	
        WWWForm form = new WWWForm();
        form.AddField( "userNick" , mNickNameLabel.text );
        
        WWW www = new WWW("http://game-server.example/user/nickCheck", form);
        yield return www;
        
        Debug.Log("Result:" + www.text);
        
        JSONObject JsonTemp = new JSONObject(www.text);
		Dictionary<string, string> Info = JsonTemp.ToDictionary();
		// A network error or missing status leaves the name unchecked.
		if(!string.IsNullOrEmpty(www.error) || Info == null || !Info.ContainsKey("status")) {
			mIdentifyState = false;
			mNoticeLabel.text = "[FF5219FF]" + LO.UILabelString("Text_1_388");
			yield break;
		}
		if(Info["status"] == "1") {
			mIdentifyState = true;
			
			string Msg = Info["message"];
			Msg = csStringUtill.DecodeEncodedNonAsciiCharacters( Msg );
			mNoticeLabel.text = "[5DA210FF]" + Msg;
		}
		else {
			mIdentifyState = false;
			
			string Msg = Info["message"];
			Msg = csStringUtill.DecodeEncodedNonAsciiCharacters( Msg );
			mNoticeLabel.text = "[FF5219FF]" + Msg;
		}
	}
	
	public void ButtonActionClose() {
		
		// The main controller's popup state is cleared only when mPopupSate is false.
		if(!mPopupSate) {
			mMainController.mPopupState = false;
		}
		
		Destroy(this.gameObject);
	}
}
