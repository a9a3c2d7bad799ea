/*
 * On every enable, sets the UILabel on this object to the localized string for mStringKey, with
 * each "[VALUE]" replaced by mValue when mValue is not empty.
 */
using UnityEngine;

public class csUILabelChangeText : MonoBehaviour 
{
	public string mStringKey = string.Empty;
	public string mValue = string.Empty;

	void OnEnable () 
	{
		string tString = LO.UILabelString(mStringKey);
		if(mValue != string.Empty)
			tString = tString.Replace("[VALUE]" , mValue);
		
		gameObject.GetComponent<UILabel>().text = tString;
	}	
}
