/*
 * Shows a popup that either has a single close button or a yes/no pair, and reports the user's
 * choice to an optional listener. A Show call stores the listener and tag and activates the
 * object. Each button handler plays a sound, hides the popup and hands the tag back to that
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class csCashShopSecondLayerController : MonoBehaviour {
	public string mTag = string.Empty;

	public UILabel mMessageaLabel;

	/// <summary>
	/// The listener and mTag hold their values only from a Show call until the next button press,
	/// which clears them.
	/// </summary>
	public csEventReceiver mListener;
	public GameObject	mButtonNO;
	public GameObject	mButtonYES;
	public GameObject	mButtonCLOSE;

	void Start () {
	
	}

	/* 규정 2차 창 메세지*/
	public void ShowMessage(string _message , csEventReceiver _listener = null , string _tag = "" ){
		// Single-button mode hides NO and YES and shows only CLOSE.
		mButtonNO.SetActive (false);
		mButtonYES.SetActive (false);
		mButtonCLOSE.SetActive (true);
		mListener = _listener;
		this.mMessageaLabel.text = _message;
		mTag = _tag;
		this.gameObject.SetActive( true );
	}


	public void ShowMessageSelectAlert(string _message , csEventReceiver _listener = null , string _tag = ""  ){
		// Confirmation mode shows NO and YES and hides CLOSE.
		mButtonNO.SetActive (true);
		mButtonYES.SetActive (true);
		mButtonCLOSE.SetActive (false);
		mListener = _listener;
		this.mMessageaLabel.text = _message;
		mTag = _tag;
		this.gameObject.SetActive( true );

	}
		


	public void ButtonActionNo() {
		csBGMManager.PlayEffect("sound_0_06_inventory_off");
		this.gameObject.SetActive(false);

		if (this.mListener != null) {
			csEventReceiver inv2_listener = this.mListener;
			string inv2_tag = this.mTag;

			// The fields are cleared before the callback, so a listener that reopens the popup
			// keeps its new listener and tag.
			this.mListener = null;
			this.mTag = string.Empty;
			Dictionary<string, string> returnValue = new Dictionary<string, string>();

			// The listener receives RESULT "N".
			returnValue.Add("RESULT", "N");


			inv2_listener.Listener(inv2_tag, returnValue, null);
		}
	}

	public void ButtonActionClose() {
		csBGMManager.PlayEffect("sound_0_06_inventory_off");
		this.gameObject.SetActive(false);

		if (this.mListener != null) {
			csEventReceiver inv2_listener = this.mListener;
			string inv2_tag = this.mTag;

			this.mListener = null;
			this.mTag = string.Empty;
			Dictionary<string, string> returnValue = new Dictionary<string, string>();

			returnValue.Add("RESULT", "Y");

			// Close passes the tag with a null data argument, so the listener gets no RESULT
			// entry.
			inv2_listener.Listener(inv2_tag, null, null);
		}
	}

	public void ButtonActionAccept() {
		csBGMManager.PlayEffect("sound_0_09_ui_click");
		this.gameObject.SetActive(false);

		if (this.mListener != null) {
			csEventReceiver inv2_listener = this.mListener;
			string inv2_tag = this.mTag;

			this.mListener = null;
			this.mTag = string.Empty;
			Dictionary<string, string> returnValue = new Dictionary<string, string>();

			// Accept sends RESULT "Y".
			returnValue.Add("RESULT", "Y");


			inv2_listener.Listener(inv2_tag, returnValue, null);
		}
	}

	public void StartAnimationDone() {
		
	}
}
