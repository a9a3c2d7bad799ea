/*
 * Keeps the player's owned entries and the game's fixed master tables in memory as string-keyed
 * dictionaries, behind a lazily created singleton that survives scene loads. On creation it parses
 * four player lists (item, box, add-box and house item) from XML strings held by csPlayerSecure,
 * and nine master tables from csXMLParserManager, each master row keyed by the text of its first
 * child element. Callers read rows by type name plus key or index, and change the player lists
 * through the add, set, sell, count and reset methods, most of which end in SaveItemData,
 * rewriting the whole list to csPlayerSecure as XML. Item and HouseItem lists can first be
 * re-sorted by ChangeItemInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reach this through GetInstance: adding the component any other way runs only Awake, so
/// CustomInit never loads the containers and they stay empty.
/// </summary>
public class csGameInfoController : MonoBehaviour
{
 
	public static csGameInfoController _instance = null;
	
	//List<Dictionary<string,string>> is the list of Item .
	//Dictionary<string,string> is each item's information
	
	//玩具、アイテムの情報を保存するコンテナ
	
	List<Dictionary<string,string>> mItemContainer = new List<Dictionary<string,string>>();
	/// <summary>
	/// Player lists (this one, the two below and the item list above) hold one dictionary per owned
	/// entry, mapping each XML child element name to its inner XML text. List order is the saved
	/// order and what every index parameter below refers to.
	/// </summary>
	List<Dictionary<string,string>> mBoxContainer = new List<Dictionary<string,string>>();
	List<Dictionary<string,string>> mAddBoxContainer = new List<Dictionary<string,string>>();
	
	Dictionary<string,string> mPlayerSecureContainer = new Dictionary<string,string>();
	List<Dictionary<string,string>> mHouseItemContainer = new List<Dictionary<string,string>>();
	
	/// <summary>
	/// Master tables: outer key is a row's first child text, inner dictionary the remaining
	/// children. GetItemXmlInfo names them by type; GameItem is the Upgrade file, GameItem_2 is
	/// Upgrade2 and Arbeit is Parttime.
	/// </summary>
	Dictionary<string,Dictionary<string,string>> mItemInfoContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mBoxInfoContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mSkillInfoContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mQuestInfoContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mGameItemContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mGameItem_2_Container = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mArbeitContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mDispatchContainer = new Dictionary<string, Dictionary<string,string>>();
	Dictionary<string,Dictionary<string,string>> mRankRewardContainer = new Dictionary<string, Dictionary<string,string>>();
	
	/// <summary>
	/// Counter kept as decimal text, loaded from CurrentDataTime with "0" as default and raised by
	/// one per RepeaterTimerFunc call; nothing in this class writes it back.
	/// </summary>
	public string mStrTimer = "0";
	
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}
	public static csGameInfoController GetInstance()
	{
		if(_instance == null)
		{
			GameObject obj = new GameObject("csGameInfoController");
			obj.AddComponent<csGameInfoController>();
			_instance = obj.GetComponent<csGameInfoController>();
			// _instance is assigned before loading, so if parsing throws, later calls get this
			// instance with partly filled containers and no second load attempt.
			_instance.CustomInit();
		}

		return _instance;
	}
	
	void CustomInit()
	{	
		InitItemInfo();	
	}
	
	
	public void RepeaterTimerFunc()
	{
		int iTemp;
		iTemp = int.Parse(mStrTimer);
		iTemp++;
		mStrTimer = iTemp.ToString();
	}
	
	
	void Update()
	{
		
    
	}
	
	void OnDestroy()
	{
	}
	
	
	/// <summary>
	/// Runs once per instance via CustomInit. It only appends, so a second call would duplicate the
	/// player lists and throw when Dictionary.Add meets a master key already present.
	/// </summary>
	public void InitItemInfo()
	{
		//アイテム情報のロード
		mStrTimer = csPlayerSecure.GetInstance().GetString("CurrentDataTime");
		if( mStrTimer == string.Empty )
		{
			mStrTimer = "0";
		}
		
		string xmlItem = csPlayerSecure.GetInstance().GetString("CurrentUserItemList");
		if( xmlItem == string.Empty )
		{
			xmlItem = "<root></root>";	
		}
		
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, LoadXml does not fetch any external DTD or entity the stored string
		// refers to.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlItem);
		XmlNode xmlNode = xmlDocument.DocumentElement;
			
		XmlNodeList xmlNodeArray;
		
		if( xmlNode.HasChildNodes ){
			xmlNodeArray = xmlNode.ChildNodes;
			
			// Each child of the root becomes one entry whatever its element name; for example
			// <root><item><Key>k</Key><Count>2</Count></item></root> yields one dictionary {Key:
			// "k", Count: "2"}.
			for (int i = 0; i < xmlNodeArray.Count; i ++)
  			{
				XmlNode xmlData = xmlNodeArray[i];
				Dictionary<string,string> dicTemp = new Dictionary<string, string>();
				for( int j = 0; j < xmlData.ChildNodes.Count; j++ )
				{
					// InnerXml keeps markup and escaped characters as written, and SaveItemData
					// writes them back unchanged; two children with the same name in one entry
					// make Add throw ArgumentException.
					dicTemp.Add( xmlData.ChildNodes[j].Name,xmlData.ChildNodes[j].InnerXml);
				}
				
				mItemContainer.Add(dicTemp);
			}
		}
		
		//アイテムボックス情報のロード
		xmlItem = csPlayerSecure.GetInstance().GetString("CurrentUserBoxList");
		if( xmlItem == string.Empty )
		{
			xmlItem = "<root></root>";	
		}
		
		xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlItem);
		xmlNode = xmlDocument.DocumentElement;
		
		if( xmlNode.HasChildNodes ){
			xmlNodeArray = xmlNode.ChildNodes;
			
			for (int i = 0; i < xmlNodeArray.Count; i ++)
  			{
				XmlNode xmlData = xmlNodeArray[i];
				Dictionary<string,string> dicTemp = new Dictionary<string, string>();
				for( int j = 0; j < xmlData.ChildNodes.Count; j++ )
				{
					dicTemp.Add( xmlData.ChildNodes[j].Name,xmlData.ChildNodes[j].InnerXml);
				}
				
				mBoxContainer.Add(dicTemp);
			}
		}
		
		
		//追加アイテム情報保存コンテナ
		xmlItem = csPlayerSecure.GetInstance().GetString("CurrentUserAddBoxList");
		// Storage keys follow "CurrentUser" + type + "List", the pattern SaveItemData and
		// ResetInfo write, so the type names callers pass must match these.
		if( xmlItem == string.Empty )
		{
			xmlItem = "<root></root>";	
		}
		
		xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlItem);
		xmlNode = xmlDocument.DocumentElement;
		
		if( xmlNode.HasChildNodes ){
			xmlNodeArray = xmlNode.ChildNodes;
			
			for (int i = 0; i < xmlNodeArray.Count; i ++)
  			{
				XmlNode xmlData = xmlNodeArray[i];
				Dictionary<string,string> dicTemp = new Dictionary<string, string>();
				for( int j = 0; j < xmlData.ChildNodes.Count; j++ )
				{
					dicTemp.Add( xmlData.ChildNodes[j].Name,xmlData.ChildNodes[j].InnerXml);
				}
				
				mAddBoxContainer.Add(dicTemp);
			}
		}
		
		
		//家具アイテム情報のロード
		xmlItem = csPlayerSecure.GetInstance().GetString("CurrentUserHouseItemList");
		if( xmlItem == string.Empty )
		{
			xmlItem = "<root></root>";	
		}
		
		xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlItem);
		xmlNode = xmlDocument.DocumentElement;
		
		if( xmlNode.HasChildNodes ){
			xmlNodeArray = xmlNode.ChildNodes;
			
			for (int i = 0; i < xmlNodeArray.Count; i ++)
  			{
				XmlNode xmlData = xmlNodeArray[i];
				Dictionary<string,string> dicTemp = new Dictionary<string, string>();
				for( int j = 0; j < xmlData.ChildNodes.Count; j++ )
				{
					dicTemp.Add( xmlData.ChildNodes[j].Name,xmlData.ChildNodes[j].InnerXml);
				}
				
				mHouseItemContainer.Add(dicTemp);
			}
		}
		
		
		//アイテムXMLを読む
		string strTemp = "Item";
		XmlDocument xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		XmlNode xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				// Each row needs at least one child element; with none, ChildNodes[0] is null and
				// reading InnerXml throws NullReferenceException.
				strKey = xmlD.ChildNodes[0].InnerXml;
	
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				// A key repeated across rows makes Add throw ArgumentException and stops the rest
				// of the load.
				mItemInfoContainer.Add(strKey,dicT);
  			}
		}
		
		//箱XMLを読む
		strTemp = "Box";
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
	
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				mBoxInfoContainer.Add(strKey,dicT);
  			}
		}
		
		//技XMLを読む
		strTemp = "Skill";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
	
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					// Turns the two characters backslash and n in the file text into a real line
					// break, as is also done for the Parttime table.
					dicValue = dicValue.Replace("\\n","\n");
					dicT.Add( dicKey,dicValue);
				}
				
				mSkillInfoContainer.Add(strKey,dicT);
  			}
		}
		
		
		//クエストのxmlを読む
		strTemp = "Quest";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
				// Quest, Upgrade, Upgrade2, Parttime, Dispatch and RankReward rows also keep their
				// key under "Key", unlike Item, Box and Skill; a row child literally named Key
				// would then collide and throw.
				dicT.Add("Key",strKey);
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				mQuestInfoContainer.Add(strKey,dicT);
  			}
		}
		
		//花屋のxmlを読む
		strTemp = "Upgrade";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
				dicT.Add("Key",strKey);
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				mGameItemContainer.Add(strKey,dicT);
  			}
		}
		
		//花屋のxml(その2)を読む
		strTemp = "Upgrade2";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
				dicT.Add("Key",strKey);
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				mGameItem_2_Container.Add(strKey,dicT);
  			}
		}
		
		//アルバイトのxmlを読む
		strTemp = "Parttime";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
				dicT.Add("Key",strKey);
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicValue = dicValue.Replace("\\n","\n");
					dicT.Add( dicKey,dicValue);
				}
				
				mArbeitContainer.Add(strKey,dicT);
  			}
		}
		
		//派遣のxmlを読む
		strTemp = "Dispatch";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
				dicT.Add("Key",strKey);
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				mDispatchContainer.Add(strKey,dicT);
  			}
		}
		
		
		//ランク報酬のxmlを読む
		strTemp = "RankReward";
		
		xdTemp = csXMLParserManager.GetInstance().GetXmlDocumentFileName( strTemp );
		xmlN = xdTemp.DocumentElement;
		if( xmlN.HasChildNodes ){
			XmlNodeList xmlNA = xmlN.ChildNodes;
			
			for (int i = 0; i < xmlNA.Count; i ++)
  			{
				XmlNode xmlD = xmlNA[i];
				string strKey = string.Empty;
				Dictionary<string,string> dicT = new Dictionary<string, string>();
				strKey = xmlD.ChildNodes[0].InnerXml;
				dicT.Add("Key",strKey);
				for( int j = 1; j < xmlD.ChildNodes.Count; j++ )
				{
					string dicKey = xmlD.ChildNodes[j].Name;
					string dicValue = xmlD.ChildNodes[j].InnerXml;
					dicT.Add( dicKey,dicValue);
				}
				
				mRankRewardContainer.Add(strKey,dicT);
  			}
		}
		
		
		// Reached only if every table above loaded without an exception, so the flag marks a
		// complete load.
		csPlayerSecure.GetInstance().SetString("GameInfo_Load_Success","Y");
	}
	
	/// <summary>
	/// Comparison for List.Sort ordering entries by the Class of their Key in the Item master
	/// table, highest first. Each entry needs a "Key" present there with a "Class" field, or
	/// KeyNotFoundException is thrown.
	/// </summary>
	private static int CompareClass(Dictionary<string,string> _c1,Dictionary<string,string> _c2)
	{

        string num1 = GetInstance().GetItemXmlInfo("Item", _c1["Key"], "Class");
        string num2 = GetInstance().GetItemXmlInfo("Item", _c2["Key"], "Class");
	
		
		int c1Int = 0;
		int c2Int = 0;
		
		// Rank order B=0, A=1, S=2, SS=3; any other class text stays 0 and sorts like B.
		if( num1 == "B" )
		{
			c1Int = 0;
		}
		else if( num1 == "A" )
		{
			c1Int = 1;
		}
		else if( num1 == "S" )
		{
			c1Int = 2;
		}
		else if( num1 == "SS" )
		{
			c1Int = 3;
		}
		
		
		if( num2 == "B" )
		{
			c2Int = 0;
		}
		else if( num2 == "A" )
		{
			c2Int = 1;
		}
		else if( num2 == "S" )
		{
			c2Int = 2;
		}
		else if( num2 == "SS" )
		{
			c2Int = 3;
		}		        

        // Inverted result gives descending order: comparing A (1) with SS (3) returns 1, so the SS
        // entry comes first.
        if (c1Int < c2Int) { return 1; }

        if (c1Int > c2Int) { return -1; }

		return 0;
	}
	
	/// <summary>
	/// Orders entries ascending by the integer after the second underscore in their Key: a key like
	/// x_y_12 sorts after x_y_3. Keys need at least three parts and a numeric third part, or
	/// indexing or int.Parse throws.
	/// </summary>
	private static int CompareItem(Dictionary<string,string> _c1,Dictionary<string,string> _c2)
	{
		string[] valueArray1 	= _c1["Key"].Split('_');
		string[] valueArray2 	= _c2["Key"].Split('_');
		int cp1 				= int.Parse(valueArray1[2]);
		int cp2 				= int.Parse(valueArray2[2]);
		
		if( cp1 > cp2 ) { return 1; }
		if( cp1 < cp2 ) { return -1; }
		
		return 0;
	}
	
	/// <summary>
	/// In-place selection sort by numeric "Level", highest first; minNumber tracks the largest. For
	/// levels 2, 5, 3: pass 0 gives 5, 2, 3; pass 1 gives 5, 3, 2.
	/// </summary>
	public List<Dictionary<string,string>> CompareLevel(List<Dictionary<string,string>> _info)
	{
		for( int i = 0; i < _info.Count; i++ )
		{
			int minNumber = i;
			for( int j = i; j < _info.Count; j++ )
			{
				int c1IntLevel = int.Parse(_info[minNumber]["Level"]);
				int c2IntLevel = int.Parse(_info[j]["Level"]);
				if( c1IntLevel < c2IntLevel)
				{
					minNumber = j;
				}
			}
			// The slot at i receives a copy of the chosen dictionary, so after sorting it holds a
			// new instance, not the caller's original object.
			Dictionary<string,string> keepElement = new Dictionary<string,string>( _info[minNumber] );
             _info[minNumber]               = _info[i];
             _info[i]                       = keepElement;
		}
		
		return _info;
	}
	
	/// <summary>
	/// Rebuilds the Item or HouseItem list and replaces the stored one. With _level false entries
	/// are sorted by class, split into runs of equal class, each run sorted by key number, and
	/// consecutive entries sharing a Key ordered by level; _level true skips both sorts. Class
	/// always comes from the Item master table, even for house items.
	/// </summary>
	public void ChangeItemInfo(string _type,bool _level = false)
	{
		List<Dictionary<string,string>> _info = new List<Dictionary<string,string>>();
		// Any other type leaves _info empty, so nothing below runs and no list changes.
		if( _type == "Item" ){
			_info = new List<Dictionary<string,string>>( mItemContainer );
		}
		else if( _type == "HouseItem" ){
			_info = new List<Dictionary<string,string>>( mHouseItemContainer );
		}
		
		if( _info.Count > 0 )
		{
			if( _level == false )
			{
            	_info.Sort(CompareClass);          		
			}
			
			
			List<Dictionary<string,string>> sortClass 		= new List<Dictionary<string,string>>();
			List<Dictionary<string,string>> sortItem		= new List<Dictionary<string,string>>();
			
			// The current run starts at the first entry; each entry whose class matches is copied
			// into sortClass.
			string strFirstClass = GetInstance().GetItemXmlInfo("Item",_info[0]["Key"],"Class");
			for( int i = 0; i < _info.Count; i++ )
			{
				string strClass = GetInstance().GetItemXmlInfo("Item",_info[i]["Key"],"Class");
				if( strFirstClass == strClass )
				{
					Dictionary<string,string> tempInfo = new Dictionary<string,string>(_info[i]);
					sortClass.Add(tempInfo);
				}
				else if( strFirstClass != strClass )
				{
					// A class change closes the run in sortClass: it is sorted by key number, cut
					// into sub-groups of equal consecutive Key, and flushed to sortItem before the
					// current entry opens the next run.
					if( _level == false )
					{
		            	sortClass.Sort(CompareItem);           		
					}
					string subItemKey = sortClass[0]["Key"];
					List<Dictionary<string,string>> subInfo = new List<Dictionary<string,string>>();
					List<Dictionary<string,string>> copyClass = new List<Dictionary<string,string>>(sortClass);
					sortClass.Clear();
					for( int j = 0; j < copyClass.Count; j++ )
					{
						string nowKey = copyClass[j]["Key"];
						// A new Key ends the current sub-group, which is ordered by level and
						// appended to sortClass; subInfo then restarts with this entry. Keys a, a,
						// b with levels 1, 4, 2 become a(4), a(1), b(2).
						if( nowKey != subItemKey )
						{
							if( subInfo.Count > 0 ) {
                                subInfo = CompareLevel(subInfo);
								List<Dictionary<string,string>> inItem = new List<Dictionary<string,string>>(subInfo);
								sortClass.InsertRange( sortClass.Count,inItem );
							}
							else{
								Dictionary<string,string> keepTemp = new Dictionary<string,string>(copyClass[j]);
								subInfo.Add(keepTemp);
								List<Dictionary<string,string>> inItem = new List<Dictionary<string,string>>(subInfo);
								sortClass.InsertRange( sortClass.Count,inItem );
							}
							
							subInfo.Clear();
							
							Dictionary<string,string> subTemp = new Dictionary<string,string>(copyClass[j]);
							subInfo.Add(subTemp);
							subItemKey = copyClass[j]["Key"];
						}
						else{
							Dictionary<string,string> keepTemp = new Dictionary<string,string>(copyClass[j]);
							subInfo.Add(keepTemp);
						}
						
						if( j == (copyClass.Count-1) )
						{
							if( subInfo.Count > 0 ){
	                            subInfo = CompareLevel(subInfo);
	                			List<Dictionary<string,string>> inItem = new List<Dictionary<string,string>>(subInfo);
								sortClass.InsertRange( sortClass.Count,inItem );
							}
							else{
								Dictionary<string,string> keepTemp = new Dictionary<string,string>(copyClass[j]);
								subInfo.Add(keepTemp);
								List<Dictionary<string,string>> inItem = new List<Dictionary<string,string>>(subInfo);
								sortClass.InsertRange( sortClass.Count,inItem );
							}
							
							subInfo.Clear();
						}
					}
					
                List<Dictionary<string, string>> inClass = new List<Dictionary<string, string>>(sortClass);
					sortItem.InsertRange(sortItem.Count,inClass);
					
					sortClass.Clear();
					// The entry that broke the run becomes the first member of the next run, and
					// its class becomes the one to match.
					Dictionary<string,string> subTempClass = new Dictionary<string,string>(_info[i]);
					sortClass.Add(subTempClass);
					
					strFirstClass = GetInstance().GetItemXmlInfo("Item",sortClass[0]["Key"],"Class");
					// When the very last entry starts a run of its own, it is flushed here, since
					// no later class change remains to flush it.
					if( i == (_info.Count-1) ) {
                        List<Dictionary<string, string>> inItem = new List<Dictionary<string, string>>(sortClass);
						sortItem.InsertRange( sortItem.Count,inItem );
					}
				}
			}
			
			// A shorter sortItem means the final run, or the only run when every entry shares one
			// class, was never flushed in the loop. It gets only the key-number sort, without the
			// per-Key level ordering.
			if( sortItem.Count < _info.Count )
			{
				if( _level == false )
				{
		        	sortClass.Sort(CompareItem);           		
				}
                List<Dictionary<string, string>> inClass = new List<Dictionary<string, string>>(sortClass);
				sortItem.InsertRange( sortItem.Count,inClass );
			}
			
            // Every entry is now a copy, so dictionaries obtained earlier through GetRealItemInfo
            // or GetItemTypeList no longer belong to the stored list.
            _info                  = new List<Dictionary<string, string>>(sortItem);
			
			if( _type == "Item" ){
				mItemContainer 		= _info;
			}
			else if( _type == "HouseItem" ){
				mHouseItemContainer = _info;
			}
		}
	}
	
	/// <summary>
	/// New outer dictionary, but its rows are the stored ones, so editing a row changes the table.
	/// An unknown type gives an empty dictionary.
	/// </summary>
	public Dictionary<string,Dictionary<string,string>> GetItemXmlInfo ( string _type )
	{
		Dictionary<string,Dictionary<string,string>> dicTemp = new Dictionary<string,Dictionary<string,string>>();
		
		if( _type == "Item" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mItemInfoContainer);
		}
		else if( _type == "Box" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mBoxInfoContainer);
		}
		else if( _type == "Skill" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mSkillInfoContainer);
		}
		else if( _type == "Quest" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mQuestInfoContainer);
		}
		else if( _type == "GameItem" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mGameItemContainer);
		}
		else if( _type == "GameItem_2" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mGameItem_2_Container);
		}
		else if( _type == "Arbeit" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mArbeitContainer);
		}
		else if( _type == "Dispatch" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mDispatchContainer);
		}
		else if( _type == "RankReward" ) {
			dicTemp = new Dictionary<string, Dictionary<string,string>>(mRankRewardContainer);
		}
		
		return dicTemp;
	}
	
	/// <summary>
	/// Returns a copy of one master row; editing it leaves the table unchanged. An unknown type
	/// gives an empty dictionary, an unknown key throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string,string> GetItemXmlInfo ( string _type,string _key )
	{
		Dictionary<string,string> dicTemp = new Dictionary<string,string>();
		
		if( _type == "Item" ) {
			dicTemp = new Dictionary<string, string>(mItemInfoContainer[_key]);
		}
		else if( _type == "Box" ) {
			dicTemp = new Dictionary<string, string>(mBoxInfoContainer[_key]);
		}
		else if( _type == "Skill" ) {
			dicTemp = new Dictionary<string, string>(mSkillInfoContainer[_key]);
		}
		else if( _type == "Quest" ) {
			dicTemp = new Dictionary<string, string>(mQuestInfoContainer[_key]);
		}
		else if( _type == "GameItem" ) {
			dicTemp = new Dictionary<string, string>(mGameItemContainer[_key]);
		}
		else if( _type == "GameItem_2" ) {
			dicTemp = new Dictionary<string, string>(mGameItem_2_Container[_key]);
		}
		else if( _type == "Arbeit" ) {
			dicTemp = new Dictionary<string, string>(mArbeitContainer[_key]);
		}
		else if( _type == "Dispatch" ) {
			dicTemp = new Dictionary<string, string>(mDispatchContainer[_key]);
		}
		else if( _type == "RankReward" ) {
			dicTemp = new Dictionary<string, string>(mRankRewardContainer[_key]);
		}
		
		return dicTemp;
	}
	/// <summary>
	/// Reads one field of one master row directly. An unknown type yields string.Empty; a missing
	/// key or field throws KeyNotFoundException.
	/// </summary>
	public string		GetItemXmlInfo ( string _type,string _key,string _valueKey )
	{
		string strTemp = string.Empty;
		
		if( _type == "Item" ) {
			strTemp = mItemInfoContainer[_key][_valueKey];
		}
		else if( _type == "Box" ) {
			strTemp = mBoxInfoContainer[_key][_valueKey];
		}
		else if( _type == "Skill" ) {
			strTemp = mSkillInfoContainer[_key][_valueKey];
		}
		else if( _type == "Quest" ) {
			strTemp = mQuestInfoContainer[_key][_valueKey];
		}
		else if( _type == "GameItem" ) {
			strTemp = mGameItemContainer[_key][_valueKey];
		}
		else if( _type == "GameItem_2" ) {
			strTemp = mGameItem_2_Container[_key][_valueKey];
		}
		else if( _type == "Arbeit" ) {
			strTemp = mArbeitContainer[_key][_valueKey];
		}
		else if( _type == "Dispatch" ) {
			strTemp = mDispatchContainer[_key][_valueKey];
		}
		else if( _type == "RankReward" ) {
			strTemp = mRankRewardContainer[_key][_valueKey];
		}
		
		return strTemp;
	}
	
	/// <summary>
	/// Copy of one player entry, detached from the list. An index outside the list throws
	/// ArgumentOutOfRangeException; an unknown type gives an empty dictionary.
	/// </summary>
	public Dictionary<string,string> GetItemInfo(string _type,int _index)
	{
		Dictionary<string,string> dicGet = new Dictionary<string, string>();
		
		if( _type == "Item" ) {
			dicGet = new Dictionary<string, string>(mItemContainer[_index]);
		}
		else if( _type == "Box" ) {
			dicGet = new Dictionary<string, string>(mBoxContainer[_index]);
		}
		else if( _type == "AddBox" ) {
			dicGet = new Dictionary<string, string>(mAddBoxContainer[_index]);
		}
		else if( _type == "HouseItem" ) {
			dicGet = new Dictionary<string, string>(mHouseItemContainer[_index]);
		}
		
		return dicGet;
	}
	
	//コピーせずにリアルデータを返す
	public Dictionary<string,string> GetRealItemInfo(string _type,int _index)
	{
		// Edits to the returned dictionary change the stored entry at once but reach
		// csPlayerSecure only on the next SaveItemData; a ChangeItemInfo re-sort replaces entries
		// with copies and detaches it.
		Dictionary<string,string> dicGet = new Dictionary<string, string>();
		
		if( _type == "Item" ) {
			dicGet = mItemContainer[_index];
		}
		else if( _type == "Box" ) {
			dicGet = mBoxContainer[_index];
		}
		else if( _type == "AddBox" ) {
			dicGet = mAddBoxContainer[_index];
		}
		else if( _type == "HouseItem" ) {
			dicGet = mHouseItemContainer[_index];
		}
		
		return dicGet;
	}
	
	/// <summary>
	/// Writes the named list to csPlayerSecure, re-sorting Item or HouseItem first when _change is
	/// true; Box and AddBox are never re-sorted. An unknown type saves an empty list and a zero
	/// count under keys built from that name.
	/// </summary>
	public void SaveItemData(string _type,bool _change,bool _save = false)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string, string>>();
		
		switch(_type)
		{
		case "Item":
			if( _change == true ){
				ChangeItemInfo("Item",false);
			}
			
			type = this.mItemContainer;
		
			break;
		case "Box":	
			type = this.mBoxContainer;
		
			break;
		case "AddBox":	
			type = this.mAddBoxContainer;
		
			break;
		case "HouseItem":	
			if( _change == true ){
				ChangeItemInfo("HouseItem",false);
			}
			
			type = this.mHouseItemContainer;
		
			break;
		}
		
		// The count is stored as text such as "Count_3" under a key such as "Item_Count".
		csPlayerSecure.GetInstance().SetString( _type + "_Count",("Count_" + type.Count.ToString()) );
		
		SetPlayerSecureData( _type + "_Count",("Count_" + type.Count.ToString()) );
		
		// Builds <root><item>...</item></root>, one element per field. Values are concatenated as
		// raw inner XML without escaping, so each must already be valid XML content for
		// InitItemInfo to load it again.
		string strKeep = "<root>";
		for( int cnt = 0; cnt < type.Count; cnt++ )
		{
			strKeep += "<item>";
			
			foreach( string key in type[cnt].Keys )
			{
				strKeep += "<" + key + ">" + type[cnt][key] + "</" + key + ">";
			}

			strKeep += "</item>";
		}
		
		strKeep += "</root>";
		
		csPlayerSecure.GetInstance().SetString( "CurrentUser" + _type + "List",strKeep );	
	}
	
	void SavePlayerSecureData()
	{
	}
	
	/// <summary>
	/// Stores an empty root for one list and clears it in memory; an unknown type only writes the
	/// storage key.
	/// </summary>
	public void ResetInfo(string _type)
	{
		csPlayerSecure.GetInstance().SetString( "CurrentUser" + _type + "List",("<root></root>") );
		List<Dictionary<string,string>> type = new List<Dictionary<string, string>>();
		if( _type == "Item" ) {
			type = mItemContainer;
		}
		else if( _type == "Box" ) {
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ) {
			type = mAddBoxContainer;
		}
		else if( _type == "HouseItem" ) {
			type = mHouseItemContainer;
		}
		
		type.Clear();
	}
	
	/// <summary>
	/// Clears all four player lists and stores an empty string for each, which InitItemInfo reads
	/// as an empty root. The stored "_Count" values are left as they were.
	/// </summary>
	public void ResetInfo()
	{
		List<string> keys = new List<string>();
		keys.Add("Item");
		keys.Add("Box");
		keys.Add("AddBox");
		keys.Add("HouseItem");
		
		for( int cnt = 0; cnt < keys.Count; cnt++ )
		{
			List<Dictionary<string,string>> type = new List<Dictionary<string, string>>();
			if( keys[cnt] == "Item" ) {
				type = mItemContainer;
			}
			else if( keys[cnt] == "Box" ) {
				type = mBoxContainer;
			}
			else if( keys[cnt] == "AddBox" ) {
				type = mAddBoxContainer;
			}
			else if( keys[cnt] == "HouseItem" ) {
				type = mHouseItemContainer;
			}
			
			csPlayerSecure.GetInstance().SetString( "CurrentUser" + keys[cnt] + "List",(string.Empty) );
			type.Clear();
		}
	}
	
	/// <summary>
	/// Removes one entry and saves; for Item and HouseItem the save also re-sorts. The empty string
	/// written first is immediately replaced by SaveItemData.
	/// </summary>
	public void ResetInfo(string _type,int _index)
	{
		csPlayerSecure.GetInstance().SetString( "CurrentUser" + _type + "List",(string.Empty) );
		List<Dictionary<string,string>> type = new List<Dictionary<string, string>>();
		if( _type == "Item" ) {
			type = mItemContainer;
		}
		else if( _type == "Box" ) {
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ) {
			type = mAddBoxContainer;
		}
		else if( _type == "HouseItem" ) {
			type = mHouseItemContainer;
		}
		
		type.RemoveAt(_index);
		
		SaveItemData(_type,true,true);
	}
	
	/// <summary>
	/// New list holding the stored dictionaries: adding or removing items leaves the container
	/// alone, while editing an entry changes it.
	/// </summary>
	public List<Dictionary<string,string>> GetItemTypeList(string _type)
	{
		List<Dictionary<string,string>> dicGet = new List<Dictionary<string,string>>();
		
		if( _type == "Item" ) {
			dicGet = new List<Dictionary<string, string>>(mItemContainer);
		}
		else if( _type == "Box" ) {
			dicGet = new List<Dictionary<string, string>>(mBoxContainer);
		}
		else if( _type == "AddBox" ) {
			dicGet = new List<Dictionary<string, string>>(mAddBoxContainer);
		}
		else if( _type == "HouseItem" ) {
			dicGet = new List<Dictionary<string, string>>(mHouseItemContainer);
		}
		
		return dicGet;
	}
	
	public string GetItemCount( string _type )
	{
		int strCount = 0;
		
		if( _type == "Item" ) {
			strCount = mItemContainer.Count;
		}
		else if( _type == "Box" ) {
			strCount = mBoxContainer.Count;
		}
		else if( _type == "AddBox" ) {
			strCount = mAddBoxContainer.Count;
		}
		else if( _type == "HouseItem" ) {
			strCount = mHouseItemContainer.Count;
		}
		
		return strCount.ToString();
	}
	
	public string GetItemInfo(string _type,int _index,string _key)
	{
		List<Dictionary<string,string>> getDictionary = new List<Dictionary<string, string>>();
		
		if( _type == "Item" ) {
			getDictionary = mItemContainer;
		}
		else if( _type == "Box" ) {
			getDictionary = mBoxContainer;
		}
		else if( _type == "AddBox" ) {
			getDictionary = mAddBoxContainer;
		}
		else if( _type == "HouseItem" ) {
			getDictionary = mHouseItemContainer;
		}
		
		// An index at or past the end returns "0" instead of throwing; a negative index or a
		// missing field key still throws.
		if( getDictionary.Count > _index )
		{
			return getDictionary[_index][_key].ToString();
		}
		
		return "0";
	}
	
	/// <summary>
	/// Linear search for the first entry whose Key equals _key. Not found returns type.Count rather
	/// than -1, so callers compare the result with the list size. Every entry scanned needs a Key
	/// field.
	/// </summary>
	public int GetLitstIndex(string _type,string _key)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string, string>>();
		if( _type == "Item" ) {
			type = mItemContainer;
		}
		else if( _type == "Box" ) {
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ) { 
			type = mAddBoxContainer;	
		}
		else if( _type == "HouseItem" ) {
			type = mHouseItemContainer;	
		}
		
		for( int cnt = 0; cnt < type.Count; cnt++ )
		{
			if( type[cnt]["Key"] == _key )
			{
				return cnt;
			}
		}
		
		return type.Count;
	}
	
	/// <summary>
	/// Swaps the entry at _index with the first and saves. For Item and HouseItem the save re-sorts
	/// with ChangeItemInfo, so final positions follow that order, not the swap.
	/// </summary>
	public void ChangeIndexFirst(string _type,int _index)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string, string>>();
		if( _type == "Item" ){
			type = mItemContainer;
		}
		else if( _type == "Box" ){
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ){
			type = mAddBoxContainer;
		}
		else if( _type == "HouseItem" ){
			type = mHouseItemContainer;
		}
		
		
		Dictionary<string,string> forChangeIndex = type[_index];
		if ( _index != 0 )
		{
			type[_index] 	= type[0];
			type[0]			= forChangeIndex;
		}

		SaveItemData(_type,true,false);
	}
	
	/// <summary>
	/// Stores the caller's dictionary itself, so later edits by the caller change the stored entry.
	/// An unknown type adds nothing but still saves an empty list under that name.
	/// </summary>
	public void AddItemInfo(string _type, Dictionary<string,string> _info,bool _save = false)
	{
		switch(_type)
		{
		case "Item":
			mItemContainer.Add(_info);
			break;
		case "Box":	
			mBoxContainer.Add(_info);
			break;
		case "AddBox":
			mAddBoxContainer.Add(_info);
			break;
		case "HouseItem":
			mHouseItemContainer.Add(_info);
			break;
			
		}
		SaveItemData(_type,true,_save);
	}
	
	public void AddSubItem()
	{
	}
	
	/// <summary>
	/// Appends each dictionary by reference and saves once at the end, re-sorting Item and
	/// HouseItem.
	/// </summary>
	public void AddItemInfo(string _type, List<Dictionary<string,string>> _info)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string,string>>();
		
		if( _type == "Item" ) {
			type = mItemContainer;
		}
		else if( _type == "Box" ) {
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ) {
			type = mAddBoxContainer;
		}
		else if( _type == "HouseItem" ) {
			type = mHouseItemContainer;
		}
		
		for( int cnt = 0; cnt < _info.Count; cnt++ )
		{
			type.Add( _info[cnt] );
		}
		SaveItemData(_type,true,true);
	}
	
	/// <summary>
	/// Replaces the entry at _index, or appends when _index is at or past the end, then saves;
	/// _change decides whether Item or HouseItem is re-sorted. A negative index throws.
	/// </summary>
	public void SetItemInfo(string _type,int _index,Dictionary<string,string> _info,bool _change)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string,string>>();
		if( _type == "Item" ){
			type = mItemContainer;
		}
		else if( _type == "Box" ){
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ){
			type = mAddBoxContainer;	
		}
		else if( _type == "HouseItem" ){
			type = mHouseItemContainer;
		}
		
		
		if( _index < type.Count )
			type[_index] 	= _info;
		else
			type.Add(_info);
		
		SaveItemData(_type,_change,true);
	}
	
	/// <summary>
	/// Sets or adds one field on an existing entry and saves; the index must already exist.
	/// </summary>
	public void SetItemInfo(string _type, int _index,string _key,string _value,bool _change)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string,string>>();
		if( _type == "Item" ){
			type = mItemContainer;
		}
		else if( _type == "Box" ){
			type = mBoxContainer;
		}
		else if( _type == "AddBox" ){
			type = mAddBoxContainer;
		}
		else if( _type == "HouseItem" ){
			type = mHouseItemContainer;
		}
		
		type[_index][_key] 	= _value;
		SaveItemData(_type,_change,true);
	}

	public void SetPlayerSecureData(string _key,string _value)
	{
	}
	
	public void SetPlayerSecureData(List<string> _key,List<string> _value)
	{
	}
	
	/// <summary>
	/// List.Remove compares dictionaries by reference, so _item must be the stored instance, for
	/// example from GetRealItemInfo or GetItemTypeList; a copy from GetItemInfo matches nothing and
	/// nothing is removed.
	/// </summary>
	public void SellItem(string _type,Dictionary<string,string> _item)
	{
		switch(_type)
		{
		case "Item":
			mItemContainer.Remove(_item);
		
			break;
		case "Box":	
			mBoxContainer.Remove(_item);
		
			break;
		case "AddBox":	
			mAddBoxContainer.Remove(_item);
		
			break;
		case "HouseItem":	
			mHouseItemContainer.Remove(_item);
		
			break;
		}
		
		SaveItemData(_type,true,true);
	}
	
	/// <summary>
	/// Lowers an entry's Count by _count, removing the entry at zero or less. Count "5" minus "2"
	/// stores "3"; Count "3" minus "5" removes it through ResetInfo, and the save below then runs a
	/// second time without re-sorting.
	/// </summary>
	public void SubItemCount(string _type,int _index, string _count)
	{
		List<Dictionary<string,string>> type = new List<Dictionary<string,string>>();
		
		if( _type == "Item" ){
			// Only the list is copied; its dictionaries are the stored ones, so the Count write
			// below changes the real entry.
			type = new List<Dictionary<string,string>>(mItemContainer);
		}
		else if( _type == "Box" ){
			type = new List<Dictionary<string,string>>(mBoxContainer);	
		}
		else if( _type == "AddBox" ){
			type = new List<Dictionary<string,string>>(mAddBoxContainer);
		}
		else if( _type == "HouseItem" ){
			type = new List<Dictionary<string,string>>(mHouseItemContainer);	
		}
		
		if( type[_index].ContainsKey("Count") == false ){
			Debug.Log("Not Have Item");
			return;
		}
		
		var strTemp = type[_index]["Count"];
		
		var intValue = int.Parse(strTemp);
		intValue -= int.Parse(_count);
		if( intValue <= 0 )
		{
			intValue = 0;
			ResetInfo(_type,_index);
		}
		else{
			type[_index]["Count"] = intValue.ToString(); 
		}
		
		SaveItemData(_type,false,false);
	}
	
	/// <summary>
	/// Raises an entry's Count by _count through the shared dictionary, as in SubItemCount, and
	/// saves without re-sorting. Count "2" plus "3" stores "5".
	/// </summary>
	public void AddItemCount(string _type,int _index, string _count)
	{
        // The sound plays on every call, before the type, index or Count field is checked.
        AudioController.Play("sound_0_12_item_get");
		List<Dictionary<string,string>> type = new List<Dictionary<string,string>>();
		
		// Only Item, Box and HouseItem are looked up here; any other type leaves the list empty,
		// so indexing it throws ArgumentOutOfRangeException.
		if( _type == "Item" ){
			type = new List<Dictionary<string,string>>(mItemContainer);
		}
		else if( _type == "Box" ){
			type = new List<Dictionary<string,string>>(mBoxContainer);	
		}
		else if( _type == "HouseItem" ){
			type = new List<Dictionary<string,string>>(mHouseItemContainer);	
		}
		
		if( type[_index].ContainsKey("Count") == false ){
			Debug.Log("Not Have Item");
			return;
		}
		
		var strTemp = type[_index]["Count"];
		var intValue = int.Parse(strTemp) + int.Parse(_count);
		
		type[_index]["Count"] = intValue.ToString(); 
	
		SaveItemData(_type,false,false);
	}
}
