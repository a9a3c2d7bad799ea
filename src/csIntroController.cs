using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Net.Sockets;


using System.Xml.Serialization;
using System.Xml;

using Valvivel.JSON;

using System;
using P31RestKit;

using UnityEngine.SceneManagement;

public class csIntroController : csEventReceiver
{
	public csLoadingRotation mLoading;
	public csSystemMessageController mSysMessageController;
	public csMessagePopup mMessagePopup;

	public bool mPlay = false;
	private bool mIsFirst = false;

	private string mFilePath = string.Empty;
	private string mBackupFilePath = string.Empty;				// ← 전날 자료 보관.. 중복 클릭 이슈로 인해 추가
	
	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 60;

		csDataReadWriteManager mDataController = csDataReadWriteManager.GetInstance();

		csSolrofenInAppManager mInAppManager = csSolrofenInAppManager.GetInstance();

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;

		Screen.orientation = ScreenOrientation.AutoRotation;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// 하우스 나갈시에만 정지 했다가 broadcast 하기 위한 값
		csPlayerSecure.GetInstance().SetString("HouseState", "N");
		
		string mBGMState = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");

		if(mBGMState == "Y" || mBGMState == string.Empty)
		{
			AudioController.SetCategoryVolume("BGM",1);
			AudioController.SetCategoryVolume("Sound",1);
		}
		else
		{
			AudioController.SetCategoryVolume("BGM",0);
			AudioController.SetCategoryVolume("Sound",0);
		}

		if(mBGMState == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString( "BGM_AudioOption" , "Y");
		}

		// 스피드 업 광고 보는 상태값... 초기값 N
		csPlayerSecure.GetInstance().SetString("SpeedUpState","N");
		
		csBGMManager.PlayBGM("BGM_Official_National_Anthem_title");

		if(CheckNetwork() == true)
		{	
			mFilePath = Application.persistentDataPath+"/user_data_solrofen.txt";
			mBackupFilePath = Application.persistentDataPath+"/user_data_solrofen_backup.txt";

			csPlayerSecure.GetInstance().SetString("HouseState", "N");

			mLoading.ShowLoading(LO.UILabelString("Text_1_192"));// <- 설정
			
			GoogleCheck();// <-  구글 체크
		
			ReadyToMoveScene();
		}
		else
		{
			Debug.Log("인터넷 연결 안됨");
			
			mLoading.CloseLoading();				// ← 컨넥션을 하면 끌 꺼임
			
			//시스템 메시지 미리 초기화 해놔서 바로 호출 하면됨
			mSysMessageController.ShowSysMessage(LO.UILabelString("Text_1_312"));	// ← 문제 없음
		}
	}
	
	public void ShowMessagePopup(string _msg , csEventReceiver _listener , string _tag , string _buttonMsg )
	{
		mMessagePopup.ShowMessage(_msg,_listener,_tag,_buttonMsg);
	}

#region __KeyTest

	public void TestKr()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE","kr");
		LO.GetInstance().CustomInit();
	}

	public void TestEn()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE","en");
		LO.GetInstance().CustomInit();
	}

	public void TestJp()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE","jp");
		LO.GetInstance().CustomInit();
	}

	public void TestCh()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE","ch");
		LO.GetInstance().CustomInit();
	}

#endregion __KeyTest
	
	public override void Listener(string _tag="", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if ( _tag == "LoginFail")			// ← 문제 없음
		{
		}
		else if(_tag == "GoGoogleMarket")
		{
			csAndroidPlugInManager.GetInstance().MoveOtherProcess("https://play.google.com/store/apps/details?id=com.example.app");
		}
		else if ( _tag == "QuitGame")
		{
			Application.Quit();
		}
	}
	
	private void GoogleCheck()					// ← 문제 없음
	{
		GPGSMng.GetInstance().InitializeGPGS();	// ← GPGS 로그인 루틴 실행
	}
	
	private bool CheckNetwork()					// ← 문제 없음
	{
		switch(Application.internetReachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			
			return true;
			
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			
			return true;
			
		default:
			
			return false;
		}
	}
	
	public void ButtonActionDeleteAll()
	{		
		csDataReadWriteManager.GetInstance().ClearAllDataReload();
		
		csPlayerInfoManager.GetInstance().ResetHeroInfo();
		
		Invoke("InitHeroData" , 0.3f);
	
		mIsFirst = true;
		
		csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
	}
	
	public void ButtonActionStart()
	{
		if ( mPlay == true )
		{
			csBGMManager.PlayEffect("Sound_0_01_button1");
			
			if ( mIsFirst == false )
			{	
				csPlayerSecure.GetInstance().SetString( "HouseState" , "Y" );
				
				csPlayerSecure.GetInstance().SetString("WantedState","N");

				SceneManager.LoadScene("SceneHouse");
			}
			else
			{
				SceneManager.LoadScene("SceneStory");
			}
		}
		
	}
	
	private void InitHeroData()
	{
		Debug.Log("InitHeroData");
		
		csPlayerInfoManager.GetInstance().ResetHeroInfo();
		
		csGameInfoController.GetInstance().ResetInfo();
		
		csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "N");
		csPlayerSecure.GetInstance().SetString("DamageLabelState", "Y");
		csPlayerSecure.GetInstance().SetString("BoxPushState", "Y");
		
		// 행어 상태 초기화
		csPlayerSecure.GetInstance().SetString("HouseState", "N");
		
		// 게임 가진 돈 초기화
		csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_1","40");
		csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_3","5");
		csCashItemInfoManager.GetInstance().SetItemCount("AddArbeitCountChargeCount","10");
		
		//초기 골드 0
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGold","0");
		//초기 젬 0
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentGem","0");
		// 신용 초기화
		csCashItemInfoManager.GetInstance().SetItemCount("CurrentHonor","0");

		csPlayerSecure.GetInstance().SetString("QuestSlotOpen_0", "Y");
		csPlayerSecure.GetInstance().SetString("QuestSlotOpen_1", "Y");
		csPlayerSecure.GetInstance().SetString("QuestSlotOpen_2", "Y");
		csPlayerSecure.GetInstance().SetString("QuestSlotOpen_Count", "Count_3");
		csCashItemInfoManager.GetInstance().SetItemCount("QuestCount","8");
		
		// 히어로 버튼 갯수와 활성화 유무(행어)
		csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlotCount", "Count_4");
		csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_0", "Y");
		csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_1", "Y");
		csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_2", "Y");
		csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_3", "Y");
		
		// 히어로 고용창(가챠)
		csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_0", "Y");
		csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_1", "Y");
		csPlayerSecure.GetInstance().SetString("HeroBuySlotOpen_2", "Y");
		
		// 맵 데이터 초기화
		csPlayerSecure.GetInstance().SetString("MapState_0", "Battle");
		csPlayerSecure.GetInstance().SetString("MapState_10", "Ready");
		csPlayerSecure.GetInstance().SetString("MapState_11", "Ready");

		// 1부터 시작
		csPlayerSecure.GetInstance().SetString("MapNumber", "Number_1");
		// 이전 맵넘버
		csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_0");
		// 맵 활성화 카운트
		csPlayerSecure.GetInstance().SetString("MapOpenCount", "Count_2");
		
		// 히어로 아이템 버튼 갯수와 활성화 유무(행어)
		csPlayerSecure.GetInstance().SetString("OpenHeroItemButtonSlotCount", "Count_4");

		// 스토리 된 씬
		csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_1");
		// 스토리 되는 상태
		csPlayerSecure.GetInstance().SetString("StoryState_0", "Y");

		csPlayerSecure.GetInstance().SetString("GemMonthState", "N");

		// 박스 픈 갯수
		csPlayerSecure.GetInstance().SetString("BoxOpenPunsCount", "Count_0");

		// 퀘스트 초기화
		csPlayerSecure.GetInstance().SetString("QuestResetState", "Y");

		// 유니티에드 충전 퀘 카운트
		csPlayerSecure.GetInstance().SetString("QuestRefreshUnityAddCount" , "Count_" + 5);

		// 하우스 인벤토리 갯수 초기화
		csCashItemInfoManager.GetInstance().SetItemCount("HouseItemInventoryCount","1");

		csCashItemInfoManager.GetInstance().SetItemCount("YearSalary", "700000");
		
		//순위
		// 리더보드에 점수 전달
		if(csAndroidPlugInManager.GetInstance().IsRootingPhone() == false)
			csGoogleplayGameServiceManager.SendLeaderBoardScore( 700000, "LEADERBOARD_ID_PLACEHOLDER");

		int _rand = UnityEngine.Random.Range(0, 3);// ← 0 이상 , 3미만
		
		_rand = 3000 + _rand*3000;
		
		csPlayerSecure.GetInstance().SetString("Black_Honor_Count", "Count_" + _rand);
		
		_rand = UnityEngine.Random.Range(1, 8);// ← 1 이상 , 8 미만
		
		_rand = 10 + _rand * 10;
		
		csPlayerSecure.GetInstance().SetString("Black_Gem_Count", "Count_" + _rand);
		
		for( int i = 0 ; i < 3 ; i++)
		{
			csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + i.ToString(), "N");
			
			int _rand2 = UnityEngine.Random.Range(0, 3);// ← 0 이상 , 3미만
			
			string _temp = string.Empty;
			
			if ( _rand2 == 0 )
			{
				_temp = "Devil";
			}
			else if ( _rand2 == 1 )
			{
				_temp = "Angel";
			}
			else
			{
				_temp = "Hero";
			}
			
			csPlayerSecure.GetInstance().SetString("Black_Box_Type_" + i.ToString(), _temp);
		}
		
		//히어로
		List<string> _FirstHeroList = new List<string>();

		_FirstHeroList.Add("Hero_30");
		_FirstHeroList.Add("Hero_36");

		// Xml 데이터 받아와서 처리해준다
		for( int i = 0 ; i < _FirstHeroList.Count;i++)
		{
			Dictionary<string, string> _heroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero" , _FirstHeroList[i]);
			
			Dictionary<string, string> _heroDeckInfo = new Dictionary<string, string>();
			
			_heroDeckInfo.Add("Key", _FirstHeroList[i]);
			_heroDeckInfo.Add("Level", "1");
			
			_heroDeckInfo.Add("BattleState", "Ready");
			_heroDeckInfo.Add("DieServerTime", "0");//← 서버 타임이 있으면 다음 씬으로 넘어가자마자 죽음 처리 되서 Ready 상태로 있다가 죽으면서 히어로버튼에 죽은 표시가 생김..캐릭터는 없음
			
			_heroDeckInfo.Add("AttackType", _heroInfo["AttackType"]);
			_heroDeckInfo.Add("AttackCount", _heroInfo["AttackCount"]);
			
			csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _FirstHeroList[i], "Time_0");
			
			if (_heroInfo["AttackType"] == "Short" || _heroInfo["AttackType"] == "Sturn"
					|| _heroInfo["AttackType"] == "Spear")
			{
				if(_heroInfo["AttackType"] == "Short" || _heroInfo["AttackType"] == "Sturn")
				{
					_heroDeckInfo.Add("AttackTriger", "Attack");
				}
				else if ( _heroInfo["AttackType"] == "Spear")
				{
					_heroDeckInfo.Add("AttackTriger", "Degger");
				}
				
				_heroDeckInfo.Add("HeroObjName", "char/Character_Base");
			}			
			else if (_heroInfo["AttackType"] == "Gold")
			{
				_heroDeckInfo.Add("AttackTriger", "Attack");
				
				_heroDeckInfo.Add("HeroObjName", "char/CharacterGold_Base");
			}
			else
			{
				if (_heroInfo["AttackType"] == "Long")
				{
					_heroDeckInfo.Add("AttackTriger", "Arrow");
				}
				else if (_heroInfo["AttackType"] == "Magic")
				{
					_heroDeckInfo.Add("AttackTriger", "Magic");
				}
				
				_heroDeckInfo.Add("HeroObjName", "char/CharacterArrow_Base");
			}
			
			csPlayerSecure.GetInstance().SetString("CurrentHp_" + _FirstHeroList[i], "Hp_" + _heroInfo["MaxHp"]);
			
			_heroDeckInfo.Add("DieTimeAddCount", "0");
			
			_heroDeckInfo.Add("CurrentDieTime", _heroInfo["DieTime"]);
			
			_heroDeckInfo.Add("HeroCount", "0");
			
			_heroDeckInfo.Add("HeroUpGradeCount", "0");
			
			_heroDeckInfo.Add("Class", _heroInfo["Class"]);
			
			csPlayerInfoManager.GetInstance().AddHeroInfoDic(_heroDeckInfo);

			Debug.Log("AddHero");
		}
		
		CheckEventHero();
	}

	public void CheckEventHero()
	{
		StartCoroutine( CheckEventHeroFromServer());
	}
	
	public IEnumerator CheckEventHeroFromServer()
	{
		WWWForm form = new WWWForm();
		form.AddField("device_type", "ANDROID");

		WWW www = new WWW("http://gamedb.example/project/salaryhero/CheckEventHero.php", form);

		yield return www;

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;

		Debug.Log("EventHero Server Start");

		if(www.text != string.Empty)
		{
			Debug.Log(www.text);
			xmlDoc.LoadXml( www.text );
			
			XmlNode rootNode = xmlDoc.DocumentElement;// this gets the root node
			if(rootNode.HasChildNodes)
			{
				XmlNodeList childs = rootNode.ChildNodes;

				string Begin = childs[0].InnerXml;
				string End = childs[1].InnerXml;
				string HeroKey = childs[2].InnerXml;
				
				csPlayerSecure.GetInstance().SetString("EventHeroBegin","Date_" +Begin);
				csPlayerSecure.GetInstance().SetString("EventHeroEnd","Date_" +End);
				csPlayerSecure.GetInstance().SetString("EventHeroKey",HeroKey);
			}
		}
		
		Debug.Log("EventHero Server End");
		
		CheckEvent();
	}

	public void CheckEvent()
	{
		StartCoroutine( CheckEventFromServer());
	}

	public IEnumerator CheckEventFromServer()
	{
		WWWForm form = new WWWForm();
		
		string Type = string.Empty;
		
		#if UNITY_IPHONE
		Type = "IOS";
		#endif

		#if UNITY_ANDROID
		Type = "ANDROID";
		#endif

		form.AddField("device_type", Type);

		WWW www = new WWW("http://gamedb.example/project/salaryhero/api/CheckGameEvent.php", form);
		
		yield return www;

		csPlayerSecure.GetInstance().SetString("EVENT_HALLOWEEN","N");
		csPlayerSecure.GetInstance().SetString("EVENT_CHRISTMAS","N");
		csPlayerSecure.GetInstance().SetString("EVENT_NEWYEAR","N");

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		
		Debug.Log("ServerDate Server Start");

		if(www.text != string.Empty)
		{
			Debug.Log("Version Text === " + www.text);
			xmlDoc.LoadXml( www.text );

			XmlNode rootNode = xmlDoc.DocumentElement;// this gets the root node

			if( rootNode.HasChildNodes == true )
			{
				XmlNodeList childs = rootNode.ChildNodes;

				for( var i = 0 ; i < childs.Count ; i++ )
				{
					if(childs[i].InnerXml == "EVENT_CHRISTMAS")
					{
						csPlayerSecure.GetInstance().SetString("EVENT_CHRISTMAS","Y");
					}
					else if(childs[i].InnerXml == "EVENT_NEWYEAR")
					{
						csPlayerSecure.GetInstance().SetString("EVENT_NEWYEAR","Y");
					}
				}
			}
		}

		CheckNickName();
	}

	public void CheckNickName()
	{
		StartCoroutine( CheckServerNickStatus() );
	}

	public IEnumerator CheckServerNickStatus()
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());//unique
		WWW www = new WWW("http://gameapi.example/user/nickGet", form);

		yield return www;

		var JsonTemp = new JSONObject(www.text , -2 , false , false);

		string NickName = csPlayerSecure.GetInstance().GetString("UserNickName");

		if(NickName != string.Empty && JsonTemp.GetField("status") != null)
		{
			string Status = JsonTemp.GetField("status").ToString();
			Status = Status.Replace( "\"" , string.Empty );

			if(Status == "1")
			{
				Dictionary<string, string> Info = JsonTemp.GetField("userNick").ToDictionary();

				string ServerNick = Info["USER_NICK"];

				ServerNick = csStringUtill.DecodeEncodedNonAsciiCharacters( ServerNick );

				if(NickName != ServerNick)
				{
					csPlayerSecure.GetInstance().SetString("UserNickName" , ServerNick);
				}
			}
			else if(Status == "-1")
			{
				csPlayerSecure.GetInstance().SetString("UserNickName" , "-");
			}
			else if(Status == "-2")
			{
				csPlayerSecure.GetInstance().SetString("UserNickName" , "-");
			}
			else if(Status == "-3")
			{
				csPlayerSecure.GetInstance().SetString("UserNickName", "NoName");
			}

		}

		RankEndTime();
	}

	public void RankEndTime()
	{
		StartCoroutine(CheckRankEndTime());
	}

	public IEnumerator CheckRankEndTime()
	{
		WWW www = new WWW("http://gameapi.example/rank/rankInfo");

		yield return www;

		var JsonTemp = new JSONObject(www.text, -2, false, false);

		Dictionary<string, string> Info = JsonTemp.ToDictionary();

		string EndTime = csPlayerSecure.GetInstance().GetString("RankEndTime");
		EndTime = EndTime.Replace("Time_", string.Empty);

		if(EndTime == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("RankEndTime" , "Time_" + Info["RANK_END"]);
		}
		else if(EndTime != Info["RANK_END"])
		{
			if(Info["RANK_REWARD_APPLICATION_YN"] == "Y")
			{
				string[] TempDate = EndTime.Split( new char[] {'-'});

				int LocalYear = int.Parse( TempDate[0] );
				int LocalMonth = int.Parse( TempDate[1] );
				int LocalDay = int.Parse( TempDate[2] );
				
				TempDate = Info["RANK_END"].Split( new char[] {'-'});
				
				int ServerYear = int.Parse( TempDate[0] );
				int ServerMonth = int.Parse( TempDate[1] );
				int ServerDay = int.Parse( TempDate[2] );

				if(LocalDay < ServerDay)
				{
					csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
				}
				else if(LocalDay > ServerDay)
				{
					if(LocalMonth < ServerMonth)
					{
						csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
					}
					else if(LocalMonth > ServerMonth)
					{
						if(LocalYear < ServerYear)
						{
							csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
						}
					}
				}

				csPlayerSecure.GetInstance().SetString("TempRankEndTime" , "Time_" + Info["RANK_END"]);
			}
		}

		CheckTime();
	}

	public void CheckTime()
	{
		StartCoroutine( CheckTimeFromServer());
	}
	
	public IEnumerator CheckTimeFromServer()
	{
		WWWForm form = new WWWForm();
		
		form.AddField("uid", csStringUtill.GetUniqueKeyCloud());

		WWW www = null;
		
		form.AddField("version", csStringUtill.CURRENT_GAME_VERSION);

		www = new WWW("http://gamedb.example/project/salaryhero/api/VersionCheckAndroid.php", form);
		
		yield return www;
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		
		Debug.Log("ServerDate Server Start");

		if(www.text != string.Empty)
		{
			Debug.Log("Version Text === " + www.text);
			xmlDoc.LoadXml( www.text );
			
			XmlNode rootNode = xmlDoc.DocumentElement;// this gets the root node
			
			if(rootNode.HasChildNodes)
			{
				XmlNodeList childs = rootNode.ChildNodes;
				
				string Error = childs[0].InnerXml;
				string ErrorText = childs[1].InnerXml;
				
				ErrorText = WWW.UnEscapeURL(ErrorText);
				
				Debug.Log("Error Text ==== " + ErrorText);
				
				string serverTime = childs[2].InnerXml;
				
				string savedTime = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_SERVER_TIME");
		
				if(Error == "0")					// ← 문제 serverTime 파일에 저장했다가 불러오게 되면 알맞은 값 나옴..
				{												  // ← 시작 부터 serverTime 읽으면 null 값이나옴....
					// 세이브 파일 한번 불러오자
					csDataReadWriteManager.GetInstance().ActionAutoSave();
					
					if(serverTime != string.Empty)
					{
						if(savedTime != serverTime)
						{
							if(savedTime != string.Empty)
							{
								if(savedTime.Contains("-") && serverTime.Contains("-"))
								{
									//서버 시간은 2014-06-26 17:28:07
									//일단 시간 구분 없이 날짜만 따지자

									string[] Tempdate = savedTime.Split( new char[] {'-'});
									string[] CurrentMonth = serverTime.Split( new char[] {'-'});
									
									int Ago = int.Parse(Tempdate[1]);
									int Current = int.Parse( CurrentMonth[1] );
									int AgoYear = int.Parse(Tempdate[0]);
									int CurrentYear = int.Parse( CurrentMonth[0] );

									if(Ago < Current  || AgoYear < CurrentYear)
									{
										csPlayerSecure.GetInstance().SetString("EventSlot_4", "N");
										csPlayerSecure.GetInstance().SetString("EventSlot_5", "N");
										csPlayerSecure.GetInstance().SetString("EventSlot_10", "N");
										csPlayerSecure.GetInstance().SetString("EventSlot_11", "N");
										
										#if UNITY_ANDROID
										csPlayerSecure.GetInstance().SetString("ShopEvent_Type_1", "N");
										csPlayerSecure.GetInstance().SetString("ShopEvent_Type_2", "N");
										csPlayerSecure.GetInstance().SetString("ShopEvent_Type_3", "N");
										csPlayerSecure.GetInstance().SetString("ShopEvent_Type_4", "N");
										#endif
									}

									string StrCount = csPlayerSecure.GetInstance().GetString("GemMonthCount");
									
									StrCount = StrCount.Replace( "Count_" , string.Empty );
									
									if(StrCount == string.Empty)
										StrCount = "0";
									
									int Count = int.Parse(StrCount);
									
									if(Count <= 0)
									{
										string GemMonthBuyDate = csPlayerSecure.GetInstance().GetString("GemMonthBuyDate");
										
										if(GemMonthBuyDate != string.Empty)
										{
											string GemState = csPlayerSecure.GetInstance().GetString("GemMonthState");
											
											if(GemState != "Y")    //  ← 젬 주간패키지 판매 중인 경우에만 리프레시 하자
											{
												string[] BuyDate = GemMonthBuyDate.Split( new char[] {'-'});
												
												if(BuyDate[1] != CurrentMonth[1])   // ← 이번 달에 산 경우에 다시 판매 활성화 하자
												{
													int BuyMonth = int.Parse(BuyDate[1]);
													
													int Month = int.Parse( CurrentMonth[1] );
													
													//////////////////////		<- 날짜로 체크	
													// 등록일 31일 이면 달별로 할 수 있다. 그 전은	// ← 등록일 1일 이면 4월1일 , 7월1일 , 10월 1일 , 이런식으로 가능	
													int BuyDay = int.Parse(BuyDate[2]);
													
													if(BuyDay == 31)
													{
														BuyDay = 30;
													}
													
													int Day = int.Parse( CurrentMonth[2]);
													
													if(BuyDay <= Day)
													{
														csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
													}
													else if(BuyMonth + 1 < Month)
													{
														csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
													}
													else
													{
														int BuyYear = int.Parse(BuyDate[0]);
														
														int Year = int.Parse( CurrentMonth[0] );
														
														if(BuyYear < Year)
														{
															if(Month > 1)  // ← 2월이상 부터 리셋 가능
															{
																csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
															}
														}
													}
												}
											}
										}
										else
										{
											csPlayerSecure.GetInstance().SetString("EventSlot_3", "N");
										}
									}
								}
							}
							
							if(serverTime.Contains("-"))
							{
								csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_SERVER_TIME" , serverTime );
							}
							
							// 웨이브 스테이지 초기화
							csPlayerSecure.GetInstance().SetString("WaveStage" , "Wave_1" );
							
							csPlayerSecure.GetInstance().SetString("WaveEnterCount" , "Count_3");// ← 중요, 요 줄 없으면 스테이지 초기화 안됨
							
							// 현재 체력 초기화
							Dictionary<string, string> _currentWaveInfo = csPlayerInfoManager.GetInstance().GetXmlData("Wave" , "1" );
							
							csPlayerSecure.GetInstance().SetString("CastleCurrentHp" , _currentWaveInfo["Hp"] );
							
							// 나무 스테이지 초기화
							csPlayerSecure.GetInstance().SetString("TreeStage" , "Wave_1" );
							// 나무 스테이지 입장 가능 횟수 초기화
							csPlayerSecure.GetInstance().SetString("TreeEnterCount" , "Count_3");
							
							// 현재 체력 초기화
							Dictionary<string, string> _currentTreeInfo = csPlayerInfoManager.GetInstance().GetXmlData("Tree" , "1" );
							
							csPlayerSecure.GetInstance().SetString("TreeCurrentHp" , _currentTreeInfo["Hp"] );
							
							// 웨이브에서 획득량 초기화
							csPlayerSecure.GetInstance().SetString("WaveGetGem" , "Count_0");
							csPlayerSecure.GetInstance().SetString("WaveGetHonor" , "Count_0");

							// 웨이브 클리어 횟수
							csPlayerSecure.GetInstance().SetString("WaveClearCount" , "Count_0");
							
							// 웨이브 전체 클리어 했는지?
							csPlayerSecure.GetInstance().SetString("WaveStageAllClear" , "N");
							
							// 트리 전체 클리어 했는지?
							csPlayerSecure.GetInstance().SetString("TreeStageAllClear" , "N");
							
							int _currentQuestCount = csPlayerInfoManager.GetInstance().GetQuestCount();
							
							_currentQuestCount = 8 - _currentQuestCount;
							
							csCashItemInfoManager.GetInstance().SetItemCount("QuestCount",_currentQuestCount.ToString());
							
							// 유니티 충전 카운트 초기화
							csPlayerSecure.GetInstance().SetString("UnityAddHonorCount" , "Count_3");
							
							// 에너지 음료 충전 횟수
							csCashItemInfoManager.GetInstance().SetItemCount("AddArbeitCountChargeCount" , "6");
							
							csCashItemInfoManager.GetInstance().SetItemCount("HeroSpeedUpChargeCount" , "12");
							
							//유니티에드 광고 횟수 확장 10번
							csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount" , "Count_10");

							// 하루권 뿌렷나
							csPlayerSecure.GetInstance().SetString("OneDayRewardState", "N");

							csPlayerSecure.GetInstance().SetString("GetMonthGemState", "N");
							
							for( int i = 1 ; i <= 9 ; i++)
							{
								// 갖고 있는 금액 초기화
								Dictionary<string, string> _info = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit" , "Item_Type_" + i );
								
								
								csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_" + i , _info["Count"]);
							}
						}
					}
					
					mLoading.CloseLoading();// ← 이것도 망각했다
					
					mPlay = true;
				}
				else if(Error == "1")//앱 업데이트 필요
				{
					ShowMessagePopup(ErrorText , this , "GoGoogleMarket" , LO.UILabelString("Text_1_29"));
				}
				else
				{
					ShowMessagePopup(ErrorText , this , "QuitGame" , LO.UILabelString("Text_1_29"));
				}
				
			}
		}
		else
		{
			Debug.Log("ServerDate Server  NULL   WWW === " + www.text);
		}
	}
	
	public void LoginResult ( Dictionary<string , string> _result)			// ← 진입점 구글 확인할 떄씀
	{
		SceneLoom.GetInstance().Loom.QueueOnMainThread(() => {
			Debug.Log("LoginResult" );
			if(_result.ContainsKey("RESULT") == true)
			{
				Debug.Log("LoginResult========="+ _result["RESULT"]);
				
				if(_result["RESULT"] == "SUCCESS")
				{
					Debug.Log("로그인 완료");
					
					ReadyToMoveScene();
				}
				else
				{
					Debug.Log("로그인 안됨");
					
					GoogleCheck();
				}
			}
			else
			{
				Debug.Log("로그인 안됨");
				
				GoogleCheck();
			}
		
		});
	}
	
	private void ReadyToMoveScene()
	{
		string _update = csPlayerSecure.GetInstance().GetString("Update_9_8");
		
		if ( _update != "Y" )			// ← 씬 6~10 히어로 짬순 되면서 클리어 한 맵을 풀어줌
		{
			string _mapClear = csPlayerSecure.GetInstance().GetString("MapClearState_6");
			
			if ( _mapClear == "Y" )
			{
				csPlayerSecure.GetInstance().SetString("MapState_6" , "Ready");
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("MapState_6" , string.Empty);
			}
			
			csPlayerSecure.GetInstance().SetString("MapState_7" , string.Empty);
			csPlayerSecure.GetInstance().SetString("MapState_10" , "Ready");
			csPlayerSecure.GetInstance().SetString("MapState_11" , "Ready");
			
			csPlayerSecure.GetInstance().SetString("Update_9_8" , "Y");
		}
		
		// 스킬 이펙트 초기화
		csPlayerSecure.GetInstance().SetString("Boss_Skill_7" , "N");
		
		// 데미지 표시 값 초기화
		
		string _dameLabelState = csPlayerSecure.GetInstance().GetString("DamageLabelState");
		
		if(_dameLabelState == string.Empty)
			csPlayerSecure.GetInstance().SetString("DamageLabelState", "Y");
		
		string _bPushState = csPlayerSecure.GetInstance().GetString("BoxPushState");
		
		if(_bPushState == string.Empty)
			csPlayerSecure.GetInstance().SetString("BoxPushState", "Y");
		
		string _invenCount = csCashItemInfoManager.GetInstance().GetItemCount("HouseItemInventoryCount");
		
		if(_invenCount == "0")
			csCashItemInfoManager.GetInstance().SetItemCount("HouseItemInventoryCount", "1");
		
		csTimerCheckedUtill.GetInstance().GetServerTime();
		
		// 튜토리얼 실행됐냐
		string _tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
		
		// 히어로 버튼 열렸냐
		string _heroOpenState = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_0");
		
		if(_heroOpenState != "Y" || _tutorialState != "Y")
		{
			csPlayerInfoManager.GetInstance().ResetHeroInfo();
			
			csDataReadWriteManager.GetInstance().ClearAllDataReload();
			
			Invoke("InitHeroData" , 0.3f);					// ← 초기화 있는루틴
			
			mIsFirst = true;
			
			csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
			
			CheckEventHero();
			
			return; 
		}
		
		csPlayerSecure.GetInstance().SetString("TodaySuccess" , "N");
		
		string _x_10_6 = csPlayerSecure.GetInstance().GetString("Update_10_6");
		
		if(_x_10_6 != "Y")// ← 무직 ,자동전투 셋팅
		{
			string _item_6_level = csCashItemInfoManager.GetInstance().GetItemCount("Item_06_Level");
			string _item_17_level = csCashItemInfoManager.GetInstance().GetItemCount("Item_17_Level");
			
			if(_item_6_level != "0")
			{
				csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "Y");
			}
			
			if(_item_17_level != "0")
			{
				// 자동 박스 줍기 버튼 세팅
				csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y");
			}
		
			csPlayerSecure.GetInstance().SetString("Update_10_6" , "Y");
		}
		
		string _map_6_25_state = csPlayerSecure.GetInstance().GetString("Map_6_25_State");
		
		if( _map_6_25_state == "Y" )
		{
			csPlayerSecure.GetInstance().SetString("MapState_7" , "Ready");
		}
		
		// 자동실패 카운트 초기화
		csPlayerSecure.GetInstance().SetString("MacroQuestFailCount" , "Count_0");
		
		csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
		
		string _mapNumber = csPlayerSecure.GetInstance().GetString("MapNumber");
		
		_mapNumber = _mapNumber.Replace( "Number_" , string.Empty );
		
		if(_mapNumber == "11")
		{
			string _agoMapNum = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
			
			_agoMapNum = _agoMapNum.Replace("Number_" , string.Empty );
			
			int _num1 = int.Parse(_agoMapNum);
			
			if(_num1 == 6 || _num1 == 10 || _num1 == 11 || _num1 == 7)
				_num1 = 0;
			
			csPlayerSecure.GetInstance().SetString("MapState_10", "Wait");
			
			_num1 = _num1 + 1;
			
			csPlayerSecure.GetInstance().SetString("MapState_" + _agoMapNum, "Battle");
			
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _num1);
			
			csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
		}
		else if (_mapNumber == "12")
		{
			string _agoMapNum = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
			
			_agoMapNum = _agoMapNum.Replace("Number_" , string.Empty );
			
			int _num1 = int.Parse(_agoMapNum);
			
			if(_num1 == 6 || _num1 == 10 || _num1 == 11 || _num1 == 7)
				_num1 = 0;
			
			csPlayerSecure.GetInstance().SetString("MapState_" + _agoMapNum, "Battle");
			
			_num1 = _num1 + 1;
			
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _num1);
			
			csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
		}
		else if ( _mapNumber == "7")
		{
			string _agoMapNum = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
			
			_agoMapNum = _agoMapNum.Replace("Number_" , string.Empty );
	
			int _num1 = int.Parse(_agoMapNum);
			
			if(_num1 == 6 || _num1 == 10 || _num1 == 11 || _num1 == 7)
				_num1 = 0;
			
			csPlayerSecure.GetInstance().SetString("MapState_" + _agoMapNum, "Battle");
			
			_num1 = _num1 + 1;
			
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _num1);
			
			csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
			
			csPlayerSecure.GetInstance().SetString("MapState_6", "Ready");
		}
		else if ( _mapNumber == "8")
		{
			string _agoMapNum = csPlayerSecure.GetInstance().GetString("AgoMapNumber");
			
			_agoMapNum = _agoMapNum.Replace("Number_" , string.Empty );
			
			int _num1 = int.Parse(_agoMapNum);
			
			if(_num1 == 6 || _num1 == 10 || _num1 == 11 || _num1 == 7)
				_num1 = 0;
			
			csPlayerSecure.GetInstance().SetString("MapState_" + _agoMapNum, "Battle");
			
			_num1 = _num1 + 1;
			
			csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _num1);
			
			csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
			
			csPlayerSecure.GetInstance().SetString("MapState_7", "Ready");
		}
		
		csPlayerSecure.GetInstance().SetString("MapState_11", "Ready");
		
		string _mapTenState = csPlayerSecure.GetInstance().GetString("MapState_10");
		
		if(_mapTenState == "Battle")
		{
			csPlayerSecure.GetInstance().SetString("MapState_10", "Wait");
		}
		
		// 클래스 레벨 넣어주기
		string _classStr = csCashItemInfoManager.GetInstance().GetItemCount("Class__MaxLevelPlus");
		
		if(_classStr != "0")
		{
			csCashItemInfoManager.GetInstance().SetItemCount("Class_C_MaxLevelPlus", _classStr);
			csCashItemInfoManager.GetInstance().SetItemCount("Class__MaxLevelPlus", "0");
		}
		
		string _blackCount = csPlayerSecure.GetInstance().GetString("Black_Honor_Count");
		
		if(_blackCount == string.Empty)
		{
			int _rand = UnityEngine.Random.Range(0, 3);// ← 0 이상 , 3미만
			
			_rand = 3000 + _rand*3000;
			
			csPlayerSecure.GetInstance().SetString("Black_Honor_Count", "Count_" + _rand);
			
			_rand = UnityEngine.Random.Range(1, 8);// ← 1 이상 , 8 미만
			
			_rand = 10 + _rand * 10;
			
			csPlayerSecure.GetInstance().SetString("Black_Gem_Count", "Count_" + _rand);
			
			for( int i = 0 ; i < 3 ; i++)
			{
				csPlayerSecure.GetInstance().SetString("BlackMarket_Slot_" + i.ToString(), "N");
				
				int _rand2 = UnityEngine.Random.Range(0, 3);// ← 0 이상 , 3미만
				
				string _temp = string.Empty;
				
				if ( _rand2 == 0 )
				{
					_temp = "Devil";
				}
				else if ( _rand2 == 1 )
				{
					_temp = "Angel";
				}
				else
				{
					_temp = "Hero";
				}
				
				csPlayerSecure.GetInstance().SetString("Black_Box_Type_" + i.ToString(), _temp);
			}
		}
		
		// rewardState 초기화
		csPlayerSecure.GetInstance().SetString("UnityAdsViewState", "N");
		
		// 웨이브에서 획득량 초기화
		csPlayerSecure.GetInstance().SetString("WaveGetGem" , "Count_0");
		csPlayerSecure.GetInstance().SetString("WaveGetHonor" , "Count_0");
		
		// 아이템 레벨업 보여주기
		csPlayerSecure.GetInstance().SetString("ShowItemDevelopState", "N");
		
		CheckEventHero();
	}

	
	// ← 무한 획득슬롯 개방 이슈 때문에 재 셋팅해줌
	private void ChargeCountSetting()
	{
		string _x_8_31 = csPlayerSecure.GetInstance().GetString("Update_8_31");
		
		if(_x_8_31 != "Y")
		{
			csPlayerSecure.GetInstance().SetString("Update_8_31","Y");			//  ← 패치되면 한번 실행하고는 들어갈 일 없음
			
			// 에너지음료 이용 횟수
			csCashItemInfoManager.GetInstance().SetItemCount("HeroSpeedUpChargeCount" , "12");
			
			//유니티에드 광고 횟수 확장 10번
			csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenCount" , "Count_10");
		}
	}
}
