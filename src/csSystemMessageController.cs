using UnityEngine;
using System.Collections.Generic;

public class csSystemMessageController : csEventReceiver {
	
	public GameObject mMessageObj;			// 메시지 오브젝트~!
	public UILabel mMessageLabel;			// 메시지 라벨~!
	
	// 보여주기~!
	public void ShowSysMessage(string _msg){
		// While a message is visible, new ones are dropped rather than replacing it. The
		// "MessageOff" tag hides it.
		if(!mMessageObj.activeSelf){
			mMessageLabel.text = _msg;
			mMessageObj.SetActive(true);
		}
	}
	
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null){
		if(_tag == "MessageOff"){
			mMessageObj.SetActive(false);
		}
	}
}
