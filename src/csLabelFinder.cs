/*
 * Walks the UI under mRootObject to relabel and audit labels for a language code ("kr" or "en").
 * For the root's grandchildren and deeper, each UILabel with a csUILabelChangeText gets its text
 * from LO.GlobalString for its key. At every depth, a label counts toward itemCount when it has no
 * csUILabelLanguageConvert, its text is not "NONE" and it has an OtherLetter character. Start logs
 * itemCount before any translation, so it logs 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class csLabelFinder : MonoBehaviour 
{
    public GameObject mRootObject;
    private Dictionary<string, string> container = new Dictionary<string, string>();

    private int itemCount = 0;

    void Start()
    {
        Debug.Log("아이템 카운트 :" + itemCount.ToString());


    }
	// Update is called once per frame
	void Update () 
    {
        
	}

    public void Translate_Korean()
    {
        FindHeirachyTransform("kr");
    }

    public void Translate_English()
    {
        FindHeirachyTransform("en");
    }

    void FindTransform(Transform parent, string _local)
    {
        if (parent.childCount == 0) return;

        // Recurses before checking each child's own label, so the deepest labels are handled
        // first; because of the early return above, a leaf is examined only by its parent's loop.
        foreach (Transform child in parent)
        {
            FindTransform(child, _local);
            UILabel _label = child.GetComponent<UILabel>();

            if (_label != null)
            {
                csUILabelLanguageConvert _LangObj = child.GetComponent<csUILabelLanguageConvert>();
                if(_LangObj == null)
                {
                    if (_label.text != "NONE")
                    {
                        if (isContainHangul(_label.text))
                        {
                            itemCount++;
                        }
                    }
                }

                csUILabelChangeText _changeText = child.GetComponent<csUILabelChangeText>();

                if(_changeText)
                {
                    _label.text = LO.GlobalString(_changeText.mStringKey, _local);
                    Debug.Log(_label.gameObject.name + "---->>" + _label.text);
                }
               
            }
        }
    }

    void FindHeirachyTransform(string _local)
    {
        if (mRootObject.transform.childCount == 0) return;
        // The root's direct children are counted and logged here but not relabelled; relabelling
        // happens only inside FindTransform.
        foreach (Transform child in mRootObject.transform)
        {
            FindTransform(child, _local);
            UILabel _label = child.GetComponent<UILabel>();

            if (_label != null)
            {
                csUILabelLanguageConvert _LangObj = child.GetComponent<csUILabelLanguageConvert>();
                if (_LangObj == null)
                {
                    if (_label.text != "NONE")
                    {
                        if (isContainHangul(_label.text))
                        {
                            Debug.Log(_label.gameObject.name + "---->>" + _label.text);
                            itemCount++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true for any character in Unicode category OtherLetter, which covers Hangul
    /// syllables but also CJK ideographs and kana; an empty string gives false.
    /// </summary>
    public bool isContainHangul(string s)
    {
        char[] charr = s.ToCharArray();
        foreach (char c in charr)
        {
            if (System.Char.GetUnicodeCategory(c) == UnicodeCategory.OtherLetter) return true;
        }
        return false;
    }
}
