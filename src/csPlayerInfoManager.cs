using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;			  /**< String, string, List */


public class csPlayerInfoManager : MonoBehaviour
{

	/// <summary>
	/// The m hero info container. Dictionary의 리스트 형태로 유저가 가지고 있는 영웅들의 정보를 가져온다.
	/// 비교 연산을 통해 파라미터 key이 가진 정보를 비교한다
	/// </summary>
	private List<Dictionary<string, string>> mHeroInfoContainer = new List<Dictionary<string, string>>();
	/// <summary>
	/// The m house hero info container.
	/// </summary>
	private List<Dictionary<string, string>> mHouseHeroInfoContainer = new List<Dictionary<string, string>>();
	/// <summary>
	/// The m house popup info container.
	/// </summary>
	private List<Dictionary<string, string>> mHousePopupInfoContainer = new List<Dictionary<string, string>>();
	/// <summary>
	/// The m have quest info container.
	/// </summary>
	private List<Dictionary<string, string>> mHaveQuestInfoContainer = new List<Dictionary<string, string>>();

	/// <summary>
	/// The m hero xml info container. 딕셔너리 string 키로 존재하는 정보를 서치할수 있다.
	/// </summary> 
	private Dictionary<string, Dictionary<string, string>> mHeroXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
	
	/// <summary>
	/// The m enemy xml info container.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> mEnemyXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>
	/// The m stage xml info container.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> mStageXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>
	/// The m wave xml info container.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> mWaveXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>
	/// The m tree xml info container.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> mTreeXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>
	/// The m dragon xml info container.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> mDragonXmlInfoContainer = new Dictionary<string, Dictionary<string, string>>();
	
	/// <summary>
	/// The m next level point. 레벨업에 필요한 포인트 증가 
	/// </summary>
	private List<BigInteger> mNextLevelPoint = new List<BigInteger>();


	private void Awake()
	{
		DontDestroyOnLoad(this.transform.gameObject);
	}

	/// <summary>
	/// The m instance.
	/// </summary>
	static public csPlayerInfoManager _instance = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	static public csPlayerInfoManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject NewGameObject = new GameObject("PlayerInfoManager");
			NewGameObject.AddComponent<csPlayerInfoManager>();
			_instance = NewGameObject.GetComponent<csPlayerInfoManager>();
			// CustomInit runs once, when the first caller creates the instance, so every table is
			// loaded before GetInstance returns. Awake then keeps the object alive across scene
			// loads, so the data is not reloaded later.
			_instance.CustomInit();
		}

		return _instance;
	}

	public void CustomInit()
	{
		// xml Data 초기화
		// 영웅정보 초기화
		
		string t_xmlTagName = "TableSoldier";
		// Each table row becomes one entry: the first child element's text is the row key, and
		// every later child goes in as element name to text. A repeated row key or a repeated
		// element name inside a row throws on Add and stops the rest of the load.
		XmlDocument t_xmlDocument = csXMLParserManager.GetInstance().GetXmlDocumentFileName(t_xmlTagName);
		XmlNode t_xmlRoot = t_xmlDocument.DocumentElement;
		// A table with no rows leaves its container empty, and GetXmlData then throws for any key
		// looked up in it.
		if (t_xmlRoot.HasChildNodes)
		{
			XmlNodeList t_xmlNodeList = t_xmlRoot.ChildNodes;
			for (int i = 0; i < t_xmlNodeList.Count; i++)
			{
				XmlNode t_node = t_xmlNodeList[i];
				string t_key = string.Empty;
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				// The key is taken by position, so the id element must be the first child of each
				// row; ChildNodes also counts comments and text nodes, so one placed before the id
				// would become the key.
				t_key = t_node.ChildNodes[0].InnerXml;
				for (int j = 1; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					t_tempDictionary.Add(_key, _text);
				}
				mHeroXmlInfoContainer.Add(t_key, t_tempDictionary);
			}
		}

		// 적 정보 초기화
		t_xmlTagName = "Monster";
		t_xmlDocument = csXMLParserManager.GetInstance().GetXmlDocumentFileName(t_xmlTagName);
		t_xmlRoot = t_xmlDocument.DocumentElement;
		if (t_xmlRoot.HasChildNodes)
		{
			XmlNodeList t_xmlNodeList = t_xmlRoot.ChildNodes;
			for (int i = 0; i < t_xmlNodeList.Count; i++)
			{
				XmlNode t_node = t_xmlNodeList[i];
				string t_key = string.Empty;
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				t_key = t_node.ChildNodes[0].InnerXml;
				for (int j = 1; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					t_tempDictionary.Add(_key, _text);
				}
				mEnemyXmlInfoContainer.Add(t_key, t_tempDictionary);
			}
		}

		// 레벨정보 초기화
		t_xmlTagName = "StageLevel";
		t_xmlDocument = csXMLParserManager.GetInstance().GetXmlDocumentFileName(t_xmlTagName);
		t_xmlRoot = t_xmlDocument.DocumentElement;
		if (t_xmlRoot.HasChildNodes)
		{
			XmlNodeList t_xmlNodeList = t_xmlRoot.ChildNodes;
			for (int i = 0; i < t_xmlNodeList.Count; i++)
			{
				XmlNode t_node = t_xmlNodeList[i];
				string t_key = string.Empty;
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				t_key = t_node.ChildNodes[0].InnerXml;
				for (int j = 1; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					t_tempDictionary.Add(_key, _text);
				}
				mStageXmlInfoContainer.Add(t_key, t_tempDictionary);
			}
		}

		// 웨이브정보 초기화
		t_xmlTagName = "Wave";
		t_xmlDocument = csXMLParserManager.GetInstance().GetXmlDocumentFileName(t_xmlTagName);
		t_xmlRoot = t_xmlDocument.DocumentElement;
		if (t_xmlRoot.HasChildNodes)
		{
			XmlNodeList t_xmlNodeList = t_xmlRoot.ChildNodes;
			for (int i = 0; i < t_xmlNodeList.Count; i++)
			{
				XmlNode t_node = t_xmlNodeList[i];
				string t_key = string.Empty;
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				t_key = t_node.ChildNodes[0].InnerXml;
				for (int j = 1; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					t_tempDictionary.Add(_key, _text);
				}
				mWaveXmlInfoContainer.Add(t_key, t_tempDictionary);
			}
		}
		
		// 드래곤정보 초기화
		t_xmlTagName = "BigBoss";
		t_xmlDocument = csXMLParserManager.GetInstance().GetXmlDocumentFileName(t_xmlTagName);
		t_xmlRoot = t_xmlDocument.DocumentElement;
		if (t_xmlRoot.HasChildNodes)
		{
			XmlNodeList t_xmlNodeList = t_xmlRoot.ChildNodes;
			for (int i = 0; i < t_xmlNodeList.Count; i++)
			{
				XmlNode t_node = t_xmlNodeList[i];
				string t_key = string.Empty;
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				t_key = t_node.ChildNodes[0].InnerXml;
				for (int j = 1; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					t_tempDictionary.Add(_key, _text);
				}
				mDragonXmlInfoContainer.Add(t_key, t_tempDictionary);
			}
		}

		// 나무정보 초기화
		t_xmlTagName = "Christmastower";
		t_xmlDocument = csXMLParserManager.GetInstance().GetXmlDocumentFileName(t_xmlTagName);
		t_xmlRoot = t_xmlDocument.DocumentElement;
		if (t_xmlRoot.HasChildNodes)
		{
			XmlNodeList t_xmlNodeList = t_xmlRoot.ChildNodes;
			for (int i = 0; i < t_xmlNodeList.Count; i++)
			{
				XmlNode t_node = t_xmlNodeList[i];
				string t_key = string.Empty;
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				t_key = t_node.ChildNodes[0].InnerXml;
				for (int j = 1; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					t_tempDictionary.Add(_key, _text);
				}
				mTreeXmlInfoContainer.Add(t_key, t_tempDictionary);
			}
		}

		// plyaer data 초기화
		// userInfo 초기화
		string t_playerInfoLoadKey = "TutorialSate";

		// Saved player lists are read only when this flag is exactly "Y"; any other value,
		// including a missing one, starts all four lists empty even when saved XML exists.
		string t_key_playerLoad = csPlayerSecure.GetInstance().GetString(t_playerInfoLoadKey);

		// 영웅의 리스트 초기화
		string t_heroInfoKey = "HeroInfo";
		string t_heroLoadSource = csPlayerSecure.GetInstance().GetString(t_heroInfoKey);
		
		if(t_key_playerLoad != "Y")
		{
			t_heroLoadSource = string.Empty;
		}

		// 로드할 정보가 없으면 빈 루트중심노드를 생성한다.
		if (t_heroLoadSource == string.Empty)
		{
			// An empty root stands in for a missing save so LoadXml always gets a document with a
			// root element. Saved text that is not well-formed XML still throws here and stops the
			// load.
			t_heroLoadSource = "<root></root>";
		}

		XmlDocument t_heroDocument = new XmlDocument();
		t_heroDocument.LoadXml(t_heroLoadSource);
		XmlNode t_heroRoot = t_heroDocument.DocumentElement;
		if (t_heroRoot.HasChildNodes)
		{
			XmlNodeList t_heroXmlNodeList = t_heroRoot.ChildNodes;
			for (int i = 0; i < t_heroXmlNodeList.Count; i++)
			{
				XmlNode t_node = t_heroXmlNodeList[i];
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				// Unlike the tables, every child here is copied, including the first, and a
				// repeated element name keeps the last value rather than throwing. This matches
				// what SaveXmlInfo writes: one item per entry, one element per key.
				for (int j = 0; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					if (t_tempDictionary.ContainsKey(_key))
					{
						t_tempDictionary[_key] = _text;
					} else
					{
						t_tempDictionary.Add(_key, _text);
					}
				}
				mHeroInfoContainer.Add(t_tempDictionary);
			}
		}

		// userInfo의 집영웅 리스트 초기화
		t_heroInfoKey = "HouseHeroInfo";
		t_heroLoadSource = csPlayerSecure.GetInstance().GetString(t_heroInfoKey);
		if (t_key_playerLoad != "Y") {
			t_heroLoadSource = string.Empty;
		}
		
		// 로드할 정보가 없으면 빈 루트중심노드를 생성한다.
		if (t_heroLoadSource == string.Empty)
		{
			t_heroLoadSource = "<root></root>";
		}
		
		t_heroDocument = new XmlDocument();
		t_heroDocument.LoadXml(t_heroLoadSource);
		t_heroRoot = t_heroDocument.DocumentElement;
		if (t_heroRoot.HasChildNodes)
		{
			XmlNodeList t_heroXmlNodeList = t_heroRoot.ChildNodes;
			for (int i = 0; i < t_heroXmlNodeList.Count; i++)
			{
				XmlNode t_node = t_heroXmlNodeList[i];
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				for (int j = 0; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					if (t_tempDictionary.ContainsKey(_key))
					{
						t_tempDictionary[_key] = _text;
					} else
					{
						t_tempDictionary.Add(_key, _text);
					}
				}
				mHouseHeroInfoContainer.Add(t_tempDictionary);
			}
		}

		// userInfo의 집영웅 팝업 리스트 초기화
		t_heroInfoKey = "HousePopupInfo";
		t_heroLoadSource = csPlayerSecure.GetInstance().GetString(t_heroInfoKey);
		if (t_key_playerLoad != "Y") {
			t_heroLoadSource = string.Empty;
		}
		
		// 로드할 정보가 없으면 빈 루트중심노드를 생성한다.
		if (t_heroLoadSource == string.Empty)
		{
			t_heroLoadSource = "<root></root>";
		}
		
		t_heroDocument = new XmlDocument();
		t_heroDocument.LoadXml(t_heroLoadSource);
		t_heroRoot = t_heroDocument.DocumentElement;
		if (t_heroRoot.HasChildNodes)
		{
			XmlNodeList t_heroXmlNodeList = t_heroRoot.ChildNodes;
			for (int i = 0; i < t_heroXmlNodeList.Count; i++)
			{
				XmlNode t_node = t_heroXmlNodeList[i];
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				for (int j = 0; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					if (t_tempDictionary.ContainsKey(_key))
					{
						t_tempDictionary[_key] = _text;
					} else
					{
						t_tempDictionary.Add(_key, _text);
					}
				}
				mHousePopupInfoContainer.Add(t_tempDictionary);
			}
		}

		// userInfo의 지금 가지고 있는 퀘스트 정보 예 (zoomType_30)
		t_heroInfoKey = "QuestInfo";
		t_heroLoadSource = csPlayerSecure.GetInstance().GetString(t_heroInfoKey);
		if (t_key_playerLoad != "Y")
		{
			t_heroLoadSource = string.Empty;
		}
		
		// 로드할 정보가 없으면 빈 루트중심노드를 생성한다.
		if (t_heroLoadSource == string.Empty)
		{
			t_heroLoadSource = "<root></root>";
		}
		
		t_heroDocument = new XmlDocument();
		t_heroDocument.LoadXml(t_heroLoadSource);
		t_heroRoot = t_heroDocument.DocumentElement;
		if (t_heroRoot.HasChildNodes)
		{
			XmlNodeList t_heroXmlNodeList = t_heroRoot.ChildNodes;
			for (int i = 0; i < t_heroXmlNodeList.Count; i++)
			{
				XmlNode t_node = t_heroXmlNodeList[i];
				Dictionary<string, string> t_tempDictionary = new Dictionary<string, string>();
				for (int j = 0; j < t_node.ChildNodes.Count; j++)
				{
					string _key = t_node.ChildNodes[j].Name;
					string _text = t_node.ChildNodes[j].InnerXml;
					if (t_tempDictionary.ContainsKey(_key))
					{
						t_tempDictionary[_key] = _text;
					} else
					{
						t_tempDictionary.Add(_key, _text);
					}
				}
				mHaveQuestInfoContainer.Add(t_tempDictionary);
			}
		}
		// This is set only after every table and list has loaded, because any exception earlier
		// leaves the method before it runs.
		csPlayerSecure.GetInstance().SetString("PlayerInfo_Load_Success", "Y");
		Debug.Log("InfoLoad_Success");
	}
	
	// have hero 
	/// <summary>
	/// Haves the hero state.
	/// </summary>
	/// <returns>The hero state.</returns>
	/// <param name="_key">_key.</param>
	public int HaveHeroState(string _key)
	{
		// Returns the index of the first hero whose value in any field equals _key, or -1 when
		// none matches. The key is matched against values only, so a match can come from any
		// field, not just the name.
		int _haveState = -1;
		
		for(int i = 0; i<mHeroInfoContainer.Count; i++)
		{
			if(mHeroInfoContainer[i].ContainsValue(_key))
			{
				_haveState = i;
				break;
			}
		}
		
		return _haveState;
	}
	
	// House have hero
	/// <summary>
	/// Houses the have hero state.
	/// </summary>
	/// <returns>The have hero state.</returns>
	/// <param name="_key">_key.</param>
	public int HouseHaveHeroState(string _key)
	{
		int _haveState = -1;
		
		for (int i = 0; i < mHouseHeroInfoContainer.Count; i++)
		{
			if (mHouseHeroInfoContainer[i].ContainsValue(_key))
			{
				_haveState = i;
				break;
			}
		}
		
		return _haveState;
	}
	
	// House Popup have hero
	/// <summary>
	/// Houses the popup have hero state.
	/// </summary>
	/// <returns>The popup have hero state.</returns>
	/// <param name="_key">_key.</param>
	public int HousePopupHaveHeroState(string _key)
	{
		int _haveState = -1;
		
		for (int i = 0; i < mHousePopupInfoContainer.Count; i++)
		{
			if (mHousePopupInfoContainer[i].ContainsValue(_key))
			{
				_haveState = i;
				break;
			}
		}
		
		return _haveState;
	}
	
	// xml Data Get
	/// <summary>
	/// Gets the type of the xml data by.
	/// </summary>
	/// <returns>The xml data.</returns>
	/// <param name="_type">_type.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_valueKey">_value key.</param>
	public string GetXmlData(string _type, string _key, string _valueKey) // 파라미터 : 타입 , 키값 , 내부 키값
	{
		if (_type == "Hero")
		{
			// An unknown _key or _valueKey throws KeyNotFoundException. Only a _type that is not
			// one of the six names returns null.
			return mHeroXmlInfoContainer[_key][_valueKey];
		} 
		else if (_type == "Enemy")
		{
			return mEnemyXmlInfoContainer[_key][_valueKey];
		} 
		else if (_type == "Map")
		{
			return mStageXmlInfoContainer[_key][_valueKey];
		} 
		else if (_type == "Wave")
		{
			return mWaveXmlInfoContainer[_key][_valueKey];
		} 
		else if (_type == "Dragon")
		{
			return mDragonXmlInfoContainer[_key][_valueKey];
		} 
		else if (_type == "Tree")
		{
			return mTreeXmlInfoContainer[_key][_valueKey];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Gets the type of the xml data by.
	/// </summary>
	/// <returns>The xml data.</returns>
	/// <param name="_type">_type.</param>
	/// <param name="_key">_key.</param>
	public Dictionary<string, string> GetXmlData(string _type, string _key) // 파라미터 : 타입 , 키값 
	{
		if (_type == "Hero")
		{
			// Returns the live row dictionary, so a caller that edits it changes the loaded table
			// for everyone.
			return mHeroXmlInfoContainer[_key];
		} 
		else if (_type == "Enemy")
		{
			return mEnemyXmlInfoContainer[_key];
		
		} 
		else if (_type == "Map")
		{
			return mStageXmlInfoContainer[_key];
		} 
		else if (_type == "Wave")
		{
			return mWaveXmlInfoContainer[_key];
		} 
		else if (_type == "Dragon")
		{
			return mDragonXmlInfoContainer[_key];
		} 
		else if (_type == "Tree")
		{
			return mTreeXmlInfoContainer[_key];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Gets the type of the xml data by.
	/// </summary>
	/// <returns>The xml data.</returns>
	/// <param name="_type">_type.</param>
	public Dictionary<string, Dictionary<string, string>> GetXmlData(string _type) // 파라미터 : 타입
	{
		if (_type == "Hero")
		{
			return mHeroXmlInfoContainer;
		} 
		else if (_type == "Enemy")
		{
			return mEnemyXmlInfoContainer;
		} 
		else if (_type == "Map")
		{
			return mStageXmlInfoContainer;
		} 
		else if (_type == "Wave")
		{
			return mWaveXmlInfoContainer;
		} 
		else if (_type == "Dragon")
		{
			return mDragonXmlInfoContainer;
		} 
		else if (_type == "Tree")
		{
			return mTreeXmlInfoContainer;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Changes the hero info.
	/// </summary>
	/// <param name="_type">_type.</param>
	/// <param name="_infoType">_info type.</param>
	public void ChangeHeroInfo(string _type, string _infoType)
	{
		// An empty _type is treated as "Class".
		if (_type == string.Empty)
		{
			_type = "Class";
		}
		
		if (_type == "Class")
		{
			List<Dictionary<string, string>> t_targetInfoList = new List<Dictionary<string, string>>();
			
			// 클래스별로 만들어진 딕셔너리에 저장할 리스트			
			List<Dictionary<string, string>> class_c_HeroInfoContainer = new List<Dictionary<string, string>>();
			List<Dictionary<string, string>> class_b_HeroInfoContainer = new List<Dictionary<string, string>>();
			List<Dictionary<string, string>> class_a_HeroInfoContainer = new List<Dictionary<string, string>>();
			List<Dictionary<string, string>> class_s_HeroInfoContainer = new List<Dictionary<string, string>>();
			List<Dictionary<string, string>> class_ss_HeroInfoContainer = new List<Dictionary<string, string>>();
			
			// For an _infoType other than "Hero" or "Popup", the target stays a new empty list, so
			// nothing is sorted, but the button list is still refreshed.
			if (_infoType == "Hero")
			{
				// The target points at the stored list itself, so the Clear and Add calls below
				// reorder the real container in place.
				t_targetInfoList = mHeroInfoContainer;
			} 
			else if (_infoType == "Popup")
			{
				t_targetInfoList = mHousePopupInfoContainer;
			}
			
			// 영웅 정보를 순회하면서 class별로 임시 리스트에 삽입
			Dictionary<string, string> t_heroInfoDic = new Dictionary<string, string>();
			for(int i = 0; i <t_targetInfoList.Count; i++)
			{
				t_heroInfoDic = t_targetInfoList[i];
				// Every entry must have a "Class" key or this throws. An entry whose class is not
				// C, B, A, S or SS goes into no bucket, so the Clear below drops it from the list.
				if (t_heroInfoDic["Class"] == "C")
				{
					class_c_HeroInfoContainer.Add(t_heroInfoDic);
				} 
				else if (t_heroInfoDic["Class"] == "B")
				{
					class_b_HeroInfoContainer.Add(t_heroInfoDic);
				} 
				else if (t_heroInfoDic["Class"] == "A")
				{
					class_a_HeroInfoContainer.Add(t_heroInfoDic);
				} 
				else if (t_heroInfoDic["Class"] == "S")
				{
					class_s_HeroInfoContainer.Add(t_heroInfoDic);
				} 
				else if (t_heroInfoDic["Class"] == "SS")
				{
					class_ss_HeroInfoContainer.Add(t_heroInfoDic);
				}
			}
			
			// 새로만들어진 리스트를 원래 HeroInfo리스트에 순서대로 삽입
			// 클래스별에 순서를 유지하려면 빈 리스트가 필요하다.
			if(t_targetInfoList.Count > 0)
			{
				// After the rebuild the order is SS, S, A, B, C, and entries keep their earlier
				// relative order within each class. For example, C1 S1 C2 SS1 becomes SS1 S1 C1
				// C2.
				t_targetInfoList.Clear();
				
				// 바꾸고 싶은 클래스의 hero Info 리스트를 순서대로 넣어준다.
				
				// SS부터 넣어준다.
				for(int i = 0; i < class_ss_HeroInfoContainer.Count; i++)
				{
					t_targetInfoList.Add(class_ss_HeroInfoContainer[i]);
				}
				
				// S 계열
				for(int i = 0; i < class_s_HeroInfoContainer.Count; i++)
				{
					t_targetInfoList.Add(class_s_HeroInfoContainer[i]);
				}
				
				// A 계열
				for(int i = 0; i < class_a_HeroInfoContainer.Count; i++)
				{
					t_targetInfoList.Add(class_a_HeroInfoContainer[i]);
				}
				
				// B 계열
				for(int i = 0; i < class_b_HeroInfoContainer.Count; i++)
				{
					t_targetInfoList.Add(class_b_HeroInfoContainer[i]);
				}
				
				// C 계열
				for(int i = 0; i < class_c_HeroInfoContainer.Count; i++)
				{
					t_targetInfoList.Add(class_c_HeroInfoContainer[i]);
				}
				
			}
			
			GameObject t_controller = GameObject.Find("MainController");
			if(t_controller != null)
			{
				// The hero button list is redrawn only when a "MainController" object is in the
				// current scene.
				t_controller.GetComponent<csMainGameController>().mHeroButtonController.RefreshList(true);
				
			}
			
		} 
		else if (_type == "Level")
		{
			mHeroInfoContainer.Sort(delegate(Dictionary<string, string> _list1, Dictionary<string, string> _list2)
	            {
				// Levels are stored as strings, so they are parsed and compared as numbers: "9" sorts
				// before "10". List.Sort is also unstable, so heroes with equal levels may swap
				// places. Only the hero list is sorted, and the new order is not saved here.
				return int.Parse(_list1["Level"]).CompareTo(int.Parse(_list2["Level"]));
			}
			);
			
			Debug.Log("Level Sort");
		}
		else
		{
			return;
		}
	}
	
	// PlayerInfo getter
	#region Player Info Methods
	
	//get player info count
	/// <summary>
	/// Gets the hero count.
	/// </summary>
	/// <returns>The hero count.</returns>
	public int GetHeroCount()
	{
		return this.mHeroInfoContainer.Count;
	}
	
	/// <summary>
	/// Gets the house hero count.
	/// </summary>
	/// <returns>The house hero count.</returns>
	public int GetHouseHeroCount()
	{
		return this.mHouseHeroInfoContainer.Count;
	}

	/// <summary>
	/// Gets the house popup count.
	/// </summary>
	/// <returns>The house popup count.</returns>
	public int GetHousePopupCount()
	{
		return this.mHousePopupInfoContainer.Count;
	}
	
	// get playerinfoList return specific Info
	/// <summary>
	/// Gets the hero info.
	/// </summary>
	/// <returns>The hero info.</returns>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	public string GetHeroInfo(int _index, string _key)
	{
		// Throws when the index is out of range or the hero has no such key.
		string t_returnValue = mHeroInfoContainer[_index][_key];
		return t_returnValue;
	}
	
	// get playeInfoList reference
	/// <summary>
	/// Gets the hero info.
	/// </summary>
	/// <returns>The hero info.</returns>
	/// <param name="_index">_index.</param>
	public Dictionary<string, string> GetHeroInfo(int _index)
	{
		return mHeroInfoContainer[_index];
	}
	
	// get playerInfoList
	public List<Dictionary<string, string>> GetHeroInfo()
	{
		// Returns the live list, not a copy, so changes a caller makes affect what is saved next.
		return mHeroInfoContainer;
	}
	
	// get HousePlayerInfoList return specific Info
	/// <summary>
	/// Gets the house hero info.
	/// </summary>
	/// <returns>The house hero info.</returns>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	public string GetHouseHeroInfo(int _index, string _key)
	{
		return mHouseHeroInfoContainer[_index][_key];
	}
	
	// get HousePlayeInfoList reference
	/// <summary>
	/// Gets the house hero info.
	/// </summary>
	/// <returns>The house hero info.</returns>
	/// <param name="_index">_index.</param>
	public Dictionary<string, string> GetHouseHeroInfo(int _index)
	{
		return mHouseHeroInfoContainer[_index];
	}
	
	// get HousePlayerInfoList
	/// <summary>
	/// Gets the house hero info.
	/// </summary>
	/// <returns>The house hero info.</returns>
	public List<Dictionary<string, string>> GetHouseHeroInfo()
	{
		return mHouseHeroInfoContainer;
	}
	
	// get HousePopupInfoList return specific Info
	/// <summary>
	/// Gets the house popup info.
	/// </summary>
	/// <returns>The house popup info.</returns>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	public string GetHousePopupInfo(int _index, string _key)
	{
		return mHousePopupInfoContainer[_index][_key];
	}
	
	// get HousePopupInfoList reference
	/// <summary>
	/// Gets the house popup info.
	/// </summary>
	/// <returns>The house popup info.</returns>
	/// <param name="_index">_index.</param>
	public Dictionary<string, string> GetHousePopupInfo(int _index)
	{
		return mHousePopupInfoContainer[_index];
	}
	
	// get HousePopupInfoList
	/// <summary>
	/// Gets the house popup info.
	/// </summary>
	/// <returns>The house popup info.</returns>
	public List<Dictionary<string, string>> GetHousePopupInfo()
	{
		return mHousePopupInfoContainer;
	}
	
	// add Info
	/// <summary>
	/// Adds the hero info dic.
	/// </summary>
	/// <param name="_info">_info.</param>
	public void AddHeroInfoDic(Dictionary<string, string> _info)
	{
		this.mHeroInfoContainer.Add(_info);		
		// The class sort runs before the save, so the stored XML is already in SS-to-C order and
		// the new hero's index is not guaranteed to be the last one.
		ChangeHeroInfo("Class", "Hero");
		StartCoroutine(SaveXmlInfo("HeroInfo", this.mHeroInfoContainer));
		
	}

	/// <summary>
	/// Sets the hero info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHeroInfo(int _index, string _key, string _value)
	{
		// Adds the key if it is missing and overwrites it if present. The index is not
		// range-checked here, unlike SetHouseHeroInfo.
		if (!this.mHeroInfoContainer[_index].ContainsKey(_key))
		{
			this.mHeroInfoContainer[_index].Add(_key, _value);
			
		} else
		{
			this.mHeroInfoContainer[_index][_key] = _value;
		}
		StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer));
	}
	
	/// <summary>
	/// Sets the hero info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_info">_info.</param>
	public void SetHeroInfo(int _index, Dictionary<string, string> _info)
	{
		this.mHeroInfoContainer[_index] = _info;
		StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer));
	}
	
	/// <summary>
	/// Sets the hero info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHeroInfo(List<int> _index, List<string> _key, List<string> _value)
	{
		// The three lists are read in step by position, and the loop runs for _key.Count entries.
		// _index and _value must be at least that long, and every index must be in range.
		for(int i =0; i<_key.Count; i++)
		{
			if (!this.mHeroInfoContainer[_index[i]].ContainsKey(_key[i]))
			{
				this.mHeroInfoContainer[_index[i]].Add(_key[i], _value[i]);
			} 
			else
			{
				this.mHeroInfoContainer[_index[i]][_key[i]] = _value[i];
			}
		}
		
		StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer));
	}
	
	// house
	/// <summary>
	/// Adds the house hero info dic.
	/// </summary>
	/// <param name="_info">_info.</param>
	public void AddHouseHeroInfoDic(Dictionary<string, string> _info)
	{
		this.mHouseHeroInfoContainer.Add(_info);		
		StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
	}
	
	/// <summary>
	/// Sets the house hero info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHouseHeroInfo(int _index, string _key, string _value)
	{	
		// An out-of-range index is ignored silently, and nothing is saved.
		if (this.mHouseHeroInfoContainer.Count > _index)
		{
			if (!this.mHouseHeroInfoContainer[_index].ContainsKey(_key))
			{
				this.mHouseHeroInfoContainer[_index].Add(_key, _value);
				
			} else
			{
				this.mHouseHeroInfoContainer[_index][_key] = _value;
			}
			
			StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
		}
	}
	
	/// <summary>
	/// Sets the house hero info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHouseHeroInfo(List<int> _index, List<string> _key, List<string> _value)
	{
		for(int i =0; i<_key.Count; i++)
		{
			if (!this.mHouseHeroInfoContainer[_index[i]].ContainsKey(_key[i]))
			{
				this.mHouseHeroInfoContainer[_index[i]].Add(_key[i], _value[i]);
			} 
			else
			{
				this.mHouseHeroInfoContainer[_index[i]][_key[i]] = _value[i];
			}
		}
		
		StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
	}
	
	/// <summary>
	/// Sets the house hero info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHouseHeroInfo(int _index, List<string> _key, List<string> _value)
	{
		for (int i = 0; i < _key.Count; i++)
		{
			if (!this.mHouseHeroInfoContainer[_index].ContainsKey(_key[i]))
			{
				this.mHouseHeroInfoContainer[_index].Add(_key[i], _value[i]);
			} else
			{
				this.mHouseHeroInfoContainer[_index][_key[i]] = _value[i];
			}
		}
		
		StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
	}
	
	// popup
	/// <summary>
	/// Adds the house popup info dic.
	/// </summary>
	/// <param name="_info">_info.</param>
	public void AddHousePopupInfoDic(Dictionary<string, string> _info)
	{	
		this.mHousePopupInfoContainer.Add(_info);		
		ChangeHeroInfo("Class", "Popup");
		StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
	}

	/// <summary>
	/// Saves the house popup info.
	/// </summary>
	public void SaveHousePopupInfo()
	{
		StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
	}

	/// <summary>
	/// Sets the house popup info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHousePopupInfo(int _index, string _key, string _value)
	{	
		// An out-of-range index is ignored silently, and nothing is saved.
		if (this.mHousePopupInfoContainer.Count > _index)
		{
			if (!this.mHousePopupInfoContainer[_index].ContainsKey(_key))
			{
				this.mHousePopupInfoContainer[_index].Add(_key, _value);
				
			} else
			{
				this.mHousePopupInfoContainer[_index][_key] = _value;
			}
			
			StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
		}
	}
	
	/// <summary>
	/// Sets the house popup info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHousePopupInfo(List<int> _index, List<string> _key, List<string> _value)
	{
		for(int i =0; i<_key.Count; i++)
		{
			if (!this.mHousePopupInfoContainer[_index[i]].ContainsKey(_key[i]))
			{
				this.mHousePopupInfoContainer[_index[i]].Add(_key[i], _value[i]);
			} 
			else
			{
				this.mHousePopupInfoContainer[_index[i]][_key[i]] = _value[i];
			}
		}
		
		StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
	}
	
	/// <summary>
	/// Sets the house popup info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetHousePopupInfo(int _index, List<string> _key, List<string> _value)
	{
		for (int i = 0; i < _key.Count; i++)
		{
			if (!this.mHousePopupInfoContainer[_index].ContainsKey(_key[i]))
			{
				this.mHousePopupInfoContainer[_index].Add(_key[i], _value[i]);
			} else
			{
				this.mHousePopupInfoContainer[_index][_key[i]] = _value[i];
			}
		}
		
		StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
	}
	
	/// <summary>
	/// Sets the house popup info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_info">_info.</param>
	public void SetHousePopupInfo(int _index, Dictionary<string, string> _info)
	{
		this.mHousePopupInfoContainer[_index] = _info;
		StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
	}
	
	// Quest
	/// <summary>
	/// Gets the quest info.
	/// </summary>
	/// <returns>The quest info.</returns>
	public List<Dictionary<string, string>> GetQuestInfo()
	{
		return mHaveQuestInfoContainer;	
	}

	/// <summary>
	/// Gets the quest info.
	/// </summary>
	/// <returns>The quest info.</returns>
	/// <param name="_index">_index.</param>
	public Dictionary<string, string> GetQuestInfo(int _index)
	{
		return this.mHaveQuestInfoContainer[_index];
	}

	/// <summary>
	/// Gets the quest info.
	/// </summary>
	/// <returns>The quest info.</returns>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	public string GetQuestInfo(int _index, string _key)
	{
		string t_resultString = string.Empty;
		
		// A missing key yields an empty string instead of throwing.
		if (mHaveQuestInfoContainer[_index].ContainsKey(_key))
		{
			t_resultString = mHaveQuestInfoContainer[_index][_key];
		}
		
		return t_resultString;
	}

	/// <summary>
	/// Adds the quest info.
	/// </summary>
	/// <param name="_info">_info.</param>
	public void AddQuestInfo(Dictionary<string, string> _info)
	{
		mHaveQuestInfoContainer.Add(_info);
		
		StartCoroutine(SaveXmlInfo("QuestInfo", mHaveQuestInfoContainer));
	}

	/// <summary>
	/// Sets the quest info.
	/// </summary>
	/// <param name="_index">_index.</param>
	/// <param name="_key">_key.</param>
	/// <param name="_value">_value.</param>
	public void SetQuestInfo(int _index, string _key, string _value)
	{
		// The indexer setter adds or overwrites the key. The save below runs even when the index
		// is out of range.
		if (mHaveQuestInfoContainer.Count > _index)
		{
			this.mHaveQuestInfoContainer[_index][_key] = _value;
		}
		StartCoroutine(SaveXmlInfo("QuestInfo", mHaveQuestInfoContainer));
	}

	/// <summary>
	/// Gets the quest count.
	/// </summary>
	/// <returns>The quest count.</returns>
	public int GetQuestCount()
	{
		return this.mHaveQuestInfoContainer.Count;
	}
	
	/// <summary>
	/// Saves the xml info.
	/// </summary>
	/// <returns>The xml info.</returns>
	/// <param name="_key">_key.</param>
	/// <param name="_container">_container.</param>
	private IEnumerator SaveXmlInfo(string _key, List<Dictionary<string, string>> _container)
	{
		// Keys become element names and values are written as raw text, with no escaping. A value
		// containing < or &, or a key that is not a valid XML name, makes the saved string fail
		// LoadXml on the next start.
		string xmlString = "<root>";
		
		for (int i = 0; i < _container.Count; i++)
		{
			xmlString += "<item>";
			
			foreach (string key in _container[i].Keys)
			{
				xmlString += "<" + key + ">" + _container[i][key] + "</" + key + ">";
			}
			
			xmlString += "</item>";
		}
		
		xmlString += "</root>";
		// The write happens one frame later, so several saves in the same frame each store the
		// list as it was when they started, and the last coroutine to run wins.
		yield return null;

		csPlayerSecure.GetInstance().SetString(_key, xmlString);
	}
	#endregion

	public void SellHero(int _index)
	{
		this.mHeroInfoContainer.RemoveAt(_index);
		StartCoroutine(SaveXmlInfo("HeroInfo", mHeroInfoContainer));
	}
	
	/// <summary>
	/// Resets the hero info.
	/// </summary>
	public void ResetHeroInfo()
	{
		mHeroInfoContainer.Clear();
		string tempString = "<root></root>";
		// Writes the empty document straight away, without the one-frame delay SaveXmlInfo uses.
		csPlayerSecure.GetInstance().SetString("HeroInfo",  tempString);
	}
	
	public void SellHouseHero(int _index)
	{
		this.mHouseHeroInfoContainer.RemoveAt(_index);
		StartCoroutine(SaveXmlInfo("HouseHeroInfo", mHouseHeroInfoContainer));
	}
	
	public void SellHousePopup(int _index)
	{
		this.mHousePopupInfoContainer.RemoveAt(_index);
		StartCoroutine(SaveXmlInfo("HousePopupInfo", mHousePopupInfoContainer));
	}
	
	// 퀘스트를 완료했을 시 해당 퀘스트를 제거한다.
	public void RemoveQuestInfo(int _index)
	{
		this.mHaveQuestInfoContainer.RemoveAt(_index);
		StartCoroutine(SaveXmlInfo("QuestInfo", mHaveQuestInfoContainer));
	}
	
	// 퀘스트를 완료했을 시 해당 퀘스트를 가장 앞에서 부터 제거한다.
	/// <summary>
	/// Removes the quest info.
	/// </summary>
	/// <param name="_info">_info.</param>
	public void RemoveQuestInfo(Dictionary<string, string> _info)
	{
		// Removes the first entry that is the same dictionary object, and nothing happens if it is
		// not in the list. Unlike the index overload, this does not save.
		mHaveQuestInfoContainer.Remove(_info);
	}
	
	public void ResetQuestInfo()
	{
		mHaveQuestInfoContainer.Clear();
		string tempString = "<root></root>";
		csPlayerSecure.GetInstance().SetString("QuestInfo", tempString);
	}
}
