/*
 * Holds localized strings in a lazily created singleton. CustomInit loads the UiLabelString XML,
 * where each child node lists a key followed by kr, en, jp and ch text. It stores the text for the
 * language saved under CURRENT_PLAYER_LANGUAGE, defaulting to kr, and keeps full kr and en tables
 * in mSysContainerGlobal. The static lookups create the instance on demand and return an empty
 * string for unknown keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LO : MonoBehaviour
{
	
	/* 상수 영역 */
	public static int mType = -1;
	
	/* 변수 영역  */
	public static LO _instance;
	
	public Dictionary<string, string> mSysContainer = new Dictionary<string, string>();
	
	// UI 라벨 데이터	
	public Dictionary<string, string> mUiLabelContainer = new Dictionary<string, string>();
	
	public int mAgo_Type = -1;
	public int mAgo_Count = -1;


	// "지역설정 별 리스트 리스트 		
	public Dictionary<string, Dictionary<string, string>> mSysContainerGlobal = new Dictionary<string, Dictionary<string, string>>();
	
	public static LO GetInstance()
	{
		if (_instance==null)
		{
			GameObject obj = new GameObject( "LO" );
			obj.AddComponent<LO>();
			
			// _instance is assigned before CustomInit because CustomInit writes through _instance.
			_instance = obj.GetComponent<LO>();
			_instance.CustomInit();	
		}
		return _instance;
	}
	
	public void CustomInit()
	{
		InitData();
		
		_instance.mUiLabelContainer.Clear();
		System.Xml.XmlDocument xmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName("UiLabelString");
		System.Xml.XmlNode topNode    = xmlDoc.DocumentElement;
		
		if( topNode.HasChildNodes )
		{
			// kr, en sys data
			Dictionary<string, string> globalKrContainer = new Dictionary<string, string>();
			Dictionary<string, string> globalEnContainer = new Dictionary<string, string>();
				                                      	
			System.Xml.XmlNodeList node_array = topNode.ChildNodes;
			for(var i=0; i<node_array.Count; i++) {
			    System.Xml.XmlNode node = node_array[i];
			    
			    // Each node needs at least five child nodes, in the order key, kr, en, jp, ch.
			    string eng_str      = node.ChildNodes[0].InnerXml;
			    string kr_locale    = node.ChildNodes[1].InnerXml;
			    string en_locale    = node.ChildNodes[2].InnerXml;
			    string jp_locale    = node.ChildNodes[3].InnerXml;
			    string ch_locale    = node.ChildNodes[4].InnerXml;
			    //동적 언어처리
			    
			    string locale_str   = string.Empty;
			    // Read for each node. A language other than the four leaves locale_str empty, so
			    // that key maps to an empty string.
			    string cur_lang = csPlayerSecure.GetInstance().GetString( "CURRENT_PLAYER_LANGUAGE" );
			    if(cur_lang==string.Empty) cur_lang = "kr";
			    
				if(cur_lang=="kr")		locale_str = kr_locale;
				else if(cur_lang=="en")	locale_str = en_locale;
				else if(cur_lang=="jp")	locale_str = jp_locale;
				else if(cur_lang=="ch")	locale_str = ch_locale;
			    
			    // Turns the two-character text \n and \t into a real newline and tab. InnerXml
			    // keeps & escaped, so &amp; is restored to &.
			    locale_str = locale_str.Replace("\\n", "\n");
			    locale_str = locale_str.Replace("\\t", "\t");
				locale_str = locale_str.Replace("&amp;", "&");
				
			    // Dictionary.Add throws ArgumentException on a repeated key, which stops loading
			    // partway.
			    _instance.mUiLabelContainer.Add(eng_str, locale_str);
			    
			    globalKrContainer.Add(eng_str, kr_locale);
				globalEnContainer.Add(eng_str, en_locale);
			}
			// Only kr and en tables are kept, so GlobalString returns empty for jp or ch.
			mSysContainerGlobal["kr"] = globalKrContainer;
			mSysContainerGlobal["en"] = globalEnContainer;
		}		
	}
	
	public static void InitData()
	{
	}
	
	public static string SysString( string _key )
	{
		if( _instance == null )
		{
			_instance = GetInstance();
		}
		
		if( _instance.mSysContainer.ContainsKey( _key ) )
		{
			return _instance.mSysContainer[ _key ];
		}
		return string.Empty;
	}
	
	public static string UILabelString( string _key )
	{
		if( _instance == null )
		{
			_instance = GetInstance();
		}
		
		if( _instance.mUiLabelContainer.ContainsKey( _key ) )
		{
			return _instance.mUiLabelContainer[ _key ];
		}
		
		return string.Empty;
	}	
	
	public static string GlobalString( string _key, string _local )
	{
		if( _instance == null )
		{
			_instance = GetInstance();
		}
		
		// Needs both a loaded locale and the key; a null _local returns empty.
		if( _local != null && _instance.mSysContainerGlobal.ContainsKey( _local ) && _instance.mSysContainerGlobal [ _local ].ContainsKey( _key ) )
		{
			return _instance.mSysContainerGlobal [ _local ][ _key ];
		}
		
		return string.Empty;
	}
}
