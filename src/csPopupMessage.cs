/*
 * Shows a queue of strings one at a time in a UILabel with a typing effect. StartAnimationDone
 * clears the label and starts TryToShowString repeating every 0.02 s, which lengthens the label by
 * one character or by a whole NGUI colour tag at once. MessageButtonAction first completes a
 * partly typed message, drops it on the next press and starts the next one. After the last message
 * it sends mResultTag to mListener.
 */
using UnityEngine;
using System.Collections.Generic;

public class csPopupMessage : MonoBehaviour
{
	public UILabel mMessageLabel;
	public csEventReceiver mListener;
	
	public string mCurrentString = string.Empty;
	public List<string> mMessageContainer = new List<string>();
	public string mResultTag = string.Empty;
	
	private void OnEnable()
	{
	}

	public void MessageButtonAction()
	{
		UILabel _textLabel = this.mMessageLabel;
		if(0 < this.mMessageContainer.Count)
		{
		    string _message = this.mMessageContainer[0];
			// A length mismatch means typing is unfinished, so this press only shows the full
			// text.
			if(_message.Length != _textLabel.text.Length)
			{
				CancelInvoke("TryToShowString");
				_textLabel.text = _message;
				return;
			}
			else
			{
				_textLabel.text = string.Empty;
				this.mMessageContainer.RemoveAt(0);
			}
		}
		
		if(this.mMessageContainer.Count == 0)
		{
			CancelInvoke("TryToShowString");
			if(this.mListener != null)
			{
				mListener.Listener(mResultTag);
			}
		}
		else
		{
			StartAnimationDone();
		}
	}
	
	public void StartAnimationDone()
	{
		UILabel _textLabel = this.mMessageLabel;
		// Cancelling first keeps two repeating timers from typing into the label at once.
		if(IsInvoking("TryToShowString"))
		{
			CancelInvoke("TryToShowString");
		}
		
		_textLabel.text = string.Empty;
		InvokeRepeating("TryToShowString", 0.02f, 0.02f);
	}
	
	public void TryToShowString()
	{
		UILabel _textLabel = this.mMessageLabel;
		if(0 < this.mMessageContainer.Count)
		{
			this.mCurrentString = this.mMessageContainer[0];
			string _tempString = _textLabel.text;
			// Each tick cuts a longer prefix from mCurrentString, so the label text must stay a
			// prefix of it. Once the label is full, ticks do nothing until they are cancelled.
			if(_tempString.Length < this.mCurrentString.Length)
			{
				string _addString = string.Empty;
				string _isColor = this.mCurrentString.Substring(_tempString.Length, 1);
				// A "[" reveals a tag whole. With label "ab" and message "ab[-]c", 2+8 exceeds 6,
				// 2+3 fits and index 4 is "]", so the label becomes "ab[-]".
				if(_isColor == "[")
				{
					if(_tempString.Length + 8 <= this.mCurrentString.Length)
					{
						string _colorAdd = this.mCurrentString.Substring(_tempString.Length + 7, 1);
						if(_colorAdd == "]")
						{
							_addString = this.mCurrentString.Substring(0, _tempString.Length + 8);
						}
						else
						{
							_addString = this.mCurrentString.Substring(0, _tempString.Length + 1);
						}
					}
					else if(_tempString.Length + 3 <= this.mCurrentString.Length)
					{
						string _colorAdd = this.mCurrentString.Substring(_tempString.Length + 2, 1);
						if(_colorAdd == "]")
						{
							_addString = this.mCurrentString.Substring(0, _tempString.Length + 3);
						}
						else
						{
							_addString = this.mCurrentString.Substring(0, _tempString.Length + 1);
						}
					}
					else
					{
						_addString = this.mCurrentString.Substring(0, _tempString.Length + 1);
					}
				}
				else
				{
					_addString = this.mCurrentString.Substring(0, _tempString.Length + 1);
				}
				_textLabel.text = _addString;
			}
		}
		else
		{
			CancelInvoke("TryToShowString");
		}
	}
	
	public void ShowMessagePopup(List<string> _message, csEventReceiver _listener = null, string _tag = "")
	{
		gameObject.SetActive(true);

		this.mResultTag = _tag;
		this.mListener = _listener;
		this.mMessageLabel.gameObject.SetActive(true);
		this.mMessageLabel.text = string.Empty;
		// The caller's list is copied. An empty list makes the first tick cancel, and the next
		// button press reports straight to the listener.
		this.mMessageContainer.Clear();
		for(int i=0; i<_message.Count; ++i)
		{
			this.mMessageContainer.Add(_message[i]);
		}
		StartAnimationDone();
	}
}
