using UnityEngine;
using System.Xml;

public class csXMLParserManager {

	
	public static csXMLParserManager _instance;

	string mDefaultPath = string.Empty;

	public csXMLParserManager (string _defaultXMLPath)
	{
		mDefaultPath = _defaultXMLPath;
	}

	/// <summary>
	/// Plain class rather than a component, created on first use and reading from the Resources
	/// folder "XML/".
	/// </summary>
	public static csXMLParserManager GetInstance()
	{
		if( _instance == null) _instance = new csXMLParserManager("XML/");
		return _instance;
	}

	/// <summary>
	/// The name is relative to Resources/XML and has no extension. Returns null when no TextAsset
	/// exists there, and malformed XML throws.
	/// </summary>
	public XmlDocument GetXmlDocumentFileName( string _fileName)
	{
		TextAsset docmentTextAsset = Resources.Load (mDefaultPath + _fileName, typeof(TextAsset)) as TextAsset;

		if(docmentTextAsset!=null)
		{
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.LoadXml (docmentTextAsset.ToString ());
			return xmlDoc;
		}
		return null;
	}


}
