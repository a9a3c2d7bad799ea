using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

/// <summary>
/// Singleton that wires Android billing, AdBrix, Tnk, Unity Ads and Tapjoy, and grants purchased
/// items after server verification.
/// </summary>
public class csSolrofenInAppManager : MonoBehaviour 
{
	private	bool		isCall_TapJoy = false;

	public bool shouldPreload = false;

	public bool contentIsReadyForPlacement = false;

	/// <summary>
	/// Set only after Android product details load successfully. It is static, so it is shared by
	/// every instance.
	/// </summary>
	public static bool		_isInited = false;
	
	public bool IsInitialized;

	public string		mKeyParts1 = "YOUR_LICENSE_KEY_PART_1";
	public string		mKeyParts2 = "YOUR_LICENSE_KEY_PART_2";
	public string		mKeyParts3 = "YOUR_LICENSE_KEY_PART_3";
	public string		mKeyParts4 = "YOUR_LICENSE_KEY_PART_4";
	public string		mKeyParts5 = "YOUR_LICENSE_KEY_PART_5";

	public string 		output = string.Empty;
	/// <summary>
	/// Keyed by store product ID, with the localized price text as the value. Filled both by
	/// Android product retrieval and by iOS StoreKit init.
	/// </summary>
	public  Dictionary<string, string> mPriceInfo = new Dictionary<string, string>(); 

	public static csSolrofenInAppManager _instance = null;

	void Awake() 
	{	
		// Keeps the object across scene loads, so store and ad listeners stay attached and
		// coroutines started on it keep running.
		DontDestroyOnLoad(transform.gameObject); 
	}

	// Get Instance
	public static csSolrofenInAppManager GetInstance()
	{
		// The object is created and CustomInit run only on the first call. AddComponent runs Awake
		// before _instance is set.
		if (_instance == null)
		{
            GameObject go = new GameObject("SolrofenInAppManager");
			go.AddComponent<csSolrofenInAppManager>();
			
			_instance = go.GetComponent<csSolrofenInAppManager>();
            _instance.CustomInit();
		}
		
		return _instance;
	}
	
	// Custom Initialize
	public void CustomInit()
	{
        #region AndroidPurchase
        // MarketPlace Initialize
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_5500");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_20000");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_70000");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_5500_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_20000_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_70000_bonus");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_inapp_95000_bonus");

        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_month");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_starting");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_legend");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_rank_s");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_rank_ss");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_honor");
        AndroidInAppPurchaseManager.Client.AddProduct("salarywarrior_package_devilbox");


        // Android Listener
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

        // Listeners are attached first so the setup-finished event has a handler when Connect
        // completes.
        AndroidInAppPurchaseManager.Client.Connect();
        #endregion

        #region AdBrix
        // Aws Init
        IgaworksUnityPluginAOS.InitPlugin();

        // Server Check
        IgaworksUnityPluginAOS.Common.startApplication();

        // reward 받을 이벤트 리스너 등록
        IgaworksUnityPluginAOS.Common.setClientRewardEventListener();

        // Adpopcorn 오퍼월 이벤트 리스너 등록
        IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();

        // 보상 요청 결과를 수신
        IgaworksUnityPluginAOS.OnGetRewardInfo = this.mOnGetRewardInfo;

        // 보상 지급 요청 결과 수신 지급 결과를 보내서 중복 지급을 방지
        IgaworksUnityPluginAOS.OnDidGiveRewardItemRequestResult = this.mOnDidGiveRewardItemRequestResult;

        // 오퍼월 종료를 통지
        IgaworksUnityPluginAOS.OnClosedOfferwallPage = this.mOnClosedOfferwallPage;

        // 게임 시작, 게임 재개 시에 호출
        IgaworksUnityPluginAOS.Common.startSession();

        // 유져 구분자 입력
        IgaworksUnityPluginAOS.Common.setUserId(csStringUtill.GetUniqueKey());

        // LiveOps 초기화
        IgaworksUnityPluginAOS.LiveOps.initialize();

        // 프로모션 팝업 노출을 위한 리소스 요청
        IgaworksUnityPluginAOS.LiveOps.requestPopupResource();

        // Tnk Init
        Invoke("TnkStart", 0f);

        // UnityAds Init
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

        // Invoke looks methods up by name, so renaming InvokePopupNotice or TnkStart breaks these
        // calls without a compile error. The popup is shown three seconds after init, after the
        // popup resource request above.
        Invoke("InvokePopupNotice", 3f);
        #endregion
	}

    public void InvokePopupNotice()
    {
        // 팝업 노출
        IgaworksUnityPluginAOS.LiveOps.showPopUp("default_start_popup");

        Debug.Log("InvokePopupNotice : default_start_popup");
    }

    #region AdBrix_CPI
    public void CheckCPIState(string _package,string _version)
    {
        // Marks the state as pending before the request. It stays "Loading" if the response root
        // has no child elements.
        csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE", "Loading");

        WWWForm form = new WWWForm();
        form.AddField("package", _package);
        form.AddField("version", _version);

        StartCoroutine(CheckCPIStateFromServer(new WWW("http://newad.example/mapi/ios/iosversionmgr.php", form)));
    }
    IEnumerator CheckCPIStateFromServer(WWW _www)
    {
        yield return _www;

        // Response
        String xmlString = _www.text;

        Debug.Log("CheckServerCoupon -> " + _www.text);

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the response are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlString);
        XmlNode rootNode = xmlDoc.DocumentElement;

        if (rootNode.HasChildNodes)
        {
            XmlNodeList childs = rootNode.ChildNodes;

            // Stores only the first child's inner XML.
            csPlayerSecure.GetInstance().SetString("CURRENT_CPI_SHOW_STATE", childs[0].InnerXml);
        }
    }

    #endregion

    #region UnityAD
    public bool GetEnableReadyUnityAD()
    {
        // Must use the same placement ID as ShowUnityAD.
        return Advertisement.IsReady("rewardedVideo");
    }
    public void ShowUnityAD()
    {
        // Set before showing, whatever the result.
        csPlayerSecure.GetInstance().SetString("UnityAdsViewState", "Y");

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnShowResult;
        Advertisement.Show("rewardedVideo", options);
    }
    /// <summary>
    /// Only a finished view leads to a reward, and only if a MainController object is present.
    /// Failed and skipped views do nothing.
    /// </summary>
    void OnShowResult(ShowResult ret)
    {
        switch (ret)
        {
            case ShowResult.Failed:
                // 광고가 실패했다.
                break;
            case ShowResult.Skipped:
                // 광고를 스킵했다.
                break;
            case ShowResult.Finished:
                // 광고가 성공했다.
                Debug.Log("ShowResult.Finished 동영상을 끝까지 다봤다.");

                GameObject obj = GameObject.Find("MainController");
                if (obj != null)
                {
                    Debug.Log("UnityAdsEnd Start");

                    csMainGameController controller = obj.GetComponent<csMainGameController>();

                    controller.UnityAddEnd();
                }
                break;
        }
    }
    #endregion

    #region Tnk
    /// <summary>
    /// Tnk Server Start
    /// </summary>
    public void TnkStart()
    {
        TnkAd.Plugin.Instance.applicationStarted();
    }

    public void TryToShowTnk(string _type)
    { 
        string _uniqueKey = csStringUtill.GetUniqueKey();

        // The user name is set before each request so the offer is tied to this player's unique
        // key.
        TnkAd.Plugin.Instance.setUserName(_uniqueKey);
        TnkAd.Plugin.Instance.prepareInterstitialAd(_type);
        TnkAd.Plugin.Instance.showInterstitialAd();
    }
    #endregion

    #region InappPurchase

    /// <summary>
    /// Android inapp
    /// </summary>
    public void PurchaseItem(string _key)
    {
        AndroidInAppPurchaseManager.Client.Purchase(_key);
    }

    /// <summary>
    /// IOS inapp
    /// </summary>
    public void TryIphonePurchase()
    { 
    }

    #endregion

    #region AdPopcorn

    public void CheckPurchaseAdBrix(string _itemKey)
    {
        string _uniqueKey = csStringUtill.GetUniqueKey();

        IgaworksUnityPluginAOS.Common.setUserId(_uniqueKey);

        IgaworksUnityPluginAOS.Adbrix.buy(_itemKey);

        Debug.Log("CheckPurchaseAdBrix ANDROID:" + _itemKey);
    }
    #endregion

    #region tabomft inappPurchase
    public void CheckPurchaseItem()
    {
    }

    #endregion


    #region AdBrixPlugin
    private string GetSignKey()
    {
        // Parts are joined in field order 1 to 5 with no separator.
        return mKeyParts1 + mKeyParts2 + mKeyParts3 + mKeyParts4 + mKeyParts5;
    }
    /// <summary>
    /// Reports the reward as given to the plugin before gems are added. Per the listener comments
    /// in CustomInit, this report is what stops the same reward from being paid again. The gem
    /// count is passed on as the quantity string received.
    /// </summary>
    private void mOnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
    {
        IgaworksUnityPluginAOS.Common.didGiveRewardItem(cv, rewardkey);

        csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", quantity, false);

        // donGameObject 받아오기
        GameObject obj = GameObject.Find("MainController");
        if (obj != null)
        {
            csMainGameController controller = obj.GetComponent<csMainGameController>();
            controller.RefreshCharge();
        }

        IgaworksUnityPluginAOS.Common.didGiveRewardItem(cv, rewardkey);
    }
    private void mOnDidGiveRewardItemRequestResult(bool isSuccess, string rewardkey)
    {
    }
    private void mOnClosedOfferwallPage()
    {
    }
    #endregion


    /// <summary>
    /// On regaining focus, pending AdBrix rewards and the Tnk point balance are requested again,
    /// with the Tnk user name set first.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus) {

        if (focusStatus)
        {
            IgaworksUnityPluginAOS.Common.getClientPendingRewardItems();

            string _uniqueKey = csStringUtill.GetUniqueKey();
            TnkAd.Plugin.Instance.setUserName(_uniqueKey);

            TnkAd.Plugin.Instance.queryPoint("TNKReceiveHandler");
        }
	}
	/// <summary>
	/// Ends the AdBrix session when the app goes to the background and starts a new one on return,
	/// pairing with startSession in CustomInit.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		// check to see if the game is paused
		if (pauseStatus)
		{
            Debug.Log("go to Background");

            IgaworksUnityPluginAOS.Common.endSession();
		} 
        else 
        {
			// the game is resumed
            Debug.Log("go to Foreground");

            IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityPluginAOS.LiveOps.resume();

            GetInstance().CheckPurchaseItem();
        }
	}

    #region ETC
    public void InitLiveOps()
    {
        IgaworksUnityPluginAOS.Common.setUserId(csStringUtill.GetUniqueKey());
            
        // LiveOps 초기화
        IgaworksUnityPluginAOS.LiveOps.initialize();
    }

    public void AdBrixState_retention(string _key)
    {
        string _uniqueKey = csStringUtill.GetUniqueKey();
        IgaworksUnityPluginAOS.Common.setUserId(_uniqueKey);
        IgaworksUnityPluginAOS.Adbrix.retention(_key);
    }

    #region Tnk
    /// <summary>
    /// Tnk Offer Show
    /// </summary>
    public void ShowActionTNK()
    {
        string _uniqueKey = csStringUtill.GetUniqueKey();
        TnkAd.Plugin.Instance.setUserName(_uniqueKey);
        TnkAd.Plugin.Instance.showAdList();

    }
    #endregion

    #region AdPopcon
    public void ShowActionAdPopcon()
    {
        string _uniqueKey = csStringUtill.GetUniqueKey();
        IgaworksUnityPluginAOS.Common.setUserId(_uniqueKey);
        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();

    }
    #endregion


    #region TapJoy
    public void ShowTapJoyOperWall()
    {

        TapjoyUnity.TJPlacement tapjoyPlacement; // Tapjoy playcount Object
        Debug.Log("VALVIVEL -- tapjoyPlacement = TJPlacement.CreatePlacement   ShowOfferWall");
        // Content is requested and the offerwall shown in the same call, without waiting for
        // OnRequestSuccess.
        tapjoyPlacement = TapjoyUnity.TJPlacement.CreatePlacement("ShowOfferWall");
        tapjoyPlacement.RequestContent();
        TapjoyUnity.Tapjoy.ShowOffers();

    }

    public void TapjoyUserDie()
    {
        //// Make sure we're connected
        if (TapjoyUnity.Tapjoy.IsConnected)
        {
            Debug.Log("VALVIVEL -- tapjoyPlacement = TJPlacement.CreatePlacement   User_Die");
        }
    }

    public void Tabjoy_APP_LAUNCH()
    {
        if (TapjoyUnity.Tapjoy.IsConnected)
        {
            TapjoyUnity.TJPlacement tapjoyPlacement; // Tapjoy playcount Object

            Debug.Log("VALVIVEL -- tapjoyPlacement = TJPlacement.CreatePlacement   APP_LAUNCH");

            tapjoyPlacement = TapjoyUnity.TJPlacement.CreatePlacement("APP_LAUNCH");
            tapjoyPlacement.RequestContent();

            
        }
    }

    public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
    {
        // This callback is for both direct and on-demand placements..
        // GetName() returns the name of the placement.

        if (placement.IsContentAvailable())
        {
            // These names must match those passed to CreatePlacement.
            if (placement.GetName() == "ShowOfferWall")
            {
                Debug.Log("VALVIVEL --VALVIVEL c#: Content available for " + placement.GetName());
            }
            else if (placement.GetName() == "APP_LAUNCH")
            {
                Debug.Log("VALVIVEL --VALVIVEL c#: Content available for " + placement.GetName());
                output = "Content available for " + placement.GetName();

                // Only APP_LAUNCH content sets this flag; HandlePlacementContentDismiss clears it.
                contentIsReadyForPlacement = true;

            }
            // placement.ShowContent() must be called later after you intend to present the content.
            // Subscribe to the OnContentReady callback to be notified when the content is ready to be presented
        }
        else
        {
            // There is no content available for this placement, it is still recommended that you still call placement.ShowContent() 
            // It will trigger the delegate if needed to ensure content is available + cached in this case.
            output = "No content available for " + placement.GetName();
            Debug.Log("VALVIVEL --VALVIVEL c#: No content available for " + placement.GetName());
        }
    }

    public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
    {
        // We failed to contact our servers to request the content for this placement.
        // GetName() returns the name of the placement.
        // The error string returns information about the failure.
        Debug.Log("VALVIVEL --VALVIVEL c#: HandlePlacementRequestFailure");
        Debug.Log("VALVIVEL --VALVIVEL c#: Request for " + placement.GetName() + " has failed because: " + error);
        output = "Request for " + placement.GetName() + " has failed because: " + error;
    }
    
    public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
    {
        // Placement content is ready.
        // If you wish to use TJPlacement.ShowContent manually you may do so here.
        Debug.Log("VALVIVEL --VALVIVEL c#: HandlePlacementContentReady");
        output = "HandlePlacementContentReady";
        if (placement.IsContentAvailable() == true)
        {
        }
        else
        {
            Debug.Log("VALVIVEL --VALVIVEL c#: no content");
        }

    }
    
    public void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
    {
        // Placement content has been drawn to the screen.
        Debug.Log("VALVIVEL --VALVIVEL c#: HandlePlacementContentShow");
    }
    
    public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {
        // Placement content has been dismissed from the screen.
        Debug.Log("VALVIVEL --VALVIVEL c#: HandlePlacementContentDismiss");
        contentIsReadyForPlacement = false;
        output = "TJPlacement " + placement.GetName() + " has been dismissed";
    }
    
    private void HandleOnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId)
    {
        // During the course of a Tap Games video ad, the user has tapped on
        // a "Purchase" button and is requesting a purchase.
        // This requires Managed Currency.
        // For all other ad units, or non-global currencies,
        // there is no need to use these delegates.

        Debug.Log("VALVIVEL --VALVIVEL c#: HandleOnPurchaseRequest");

        request.Completed(); // you must call this function for the content to disappear
    }
    
    private void HandleOnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity)
    {
        // During the course of a Tap Games video ad, the user
        // has requested a reward for some secondary task, such as downloading
        // another app.
        // This requires Managed Currency.
        // For all other ad units, or non-global currencies,
        // there is no need to use these delegates.

        Debug.Log("VALVIVEL --VALVIVEL c#: HandleOnRewardRequest");


        request.Completed(); // you must call this function for the content to disappear
    }

    /// <summary>
    /// Tapjoy Listener
    /// </summary>
    void OnEnable()
    {
        Debug.Log("VALVIVEL c# PlacementExample Enable -- Adding Tapjoy Placement delegates");

        // Add delegate callbacks for various Tapjoy events
        TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += OnSpendCurrencyResponse;
        TapjoyUnity.Tapjoy.OnViewDidClose += HandleViewDidClose;
    
        // Tapjoy callbacks for direct (non-On Demand) network placements
        TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady += HandlePlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
    
        // Managed Currency for Tap Games video ads
        TapjoyUnity.TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest += HandleOnRewardRequest;
    }
    
    void OnDisable()
    {
        // Remove all delegates when the scene changes
        TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        TapjoyUnity.Tapjoy.OnViewDidClose -= HandleViewDidClose;
    
        TapjoyUnity.TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
    
        TapjoyUnity.TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

        TapjoyUnity.Tapjoy.Connect( );
    }


    /// <summary>
    /// Closing any Tapjoy view queries the balance, which leads to
    /// HandleGetCurrencyBalanceResponse.
    /// </summary>
    public void HandleViewDidClose(int viewType)
    {
        // Retrieve the balance of your virtual currency in GetCurrencyBalanceResponse the callback.
        TapjoyUnity.Tapjoy.GetCurrencyBalance();

    }

    /// <summary>
    /// Only a positive balance is acted on. If no spend is pending, the whole balance is saved as
    /// the pending amount and spent in one call. If one is pending, the counter check runs instead,
    /// so a second callback for the same request does not start a second spend.
    /// </summary>
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {

        Debug.Log("VALVIVEL c#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);

        if (balance > 0)
        {
            if(csInAppItemManager.GetInstance().IsWaitForTapjoy() == false)
            {
                csInAppItemManager.GetInstance().SetgWaitTapjoyPoint(balance.ToString());

                TapjoyUnity.Tapjoy.SpendCurrency(balance);
            }
            else
            {
                // 적립 요청한후 call back 확인 2회 할시.. 적립되는것을 막기위해 call back 체크
                csInAppItemManager.GetInstance().CheckTapjoy_Spend_Counter();
                
            }
            
        }
    }

    /// <summary>
    /// Credits the amount saved when the spend was requested, not the balance argument, which is
    /// what remains after spending. Example: a balance of 30 is saved as "30" and spent, the
    /// response reports 0, yet 30 gems are added. The saved value is then reset to "0", so a
    /// repeated response adds nothing.
    /// </summary>
    public void OnSpendCurrencyResponse(string currencyName, int balance)
    {
        // Called when value(s) are returned from a callback.

        Debug.Log("VALVIVEL : OnSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);

        // balance is the remaining balance of that currency in the user's currency balance

        string _getBalance = csInAppItemManager.GetInstance().GetgWaitTapjoyPoint();
                   // Spend가 한번에 된다는 보장이 없기때문에 체크용
        if (int.Parse(_getBalance) > 0)
        {
            //add
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", _getBalance, false);

            // Must come after AddItemCount. Resetting to "0" is what makes any further response
            // for this spend skip the credit.
            csInAppItemManager.GetInstance().SetgWaitTapjoyPoint("0");

            // 적립 요청한후 call back 확인 2회 할시.. 적립되는것을 막기위해 체크
            csInAppItemManager.GetInstance().ResetTapjoy_Spend_Counter();

            // donGameObject 받아오기
            GameObject obj_Main = GameObject.Find("MainController");
            if (obj_Main != null)
            {
                csMainGameController mainctl = obj_Main.GetComponent<csMainGameController>();
                mainctl.RefreshCharge();
            }
        }
    }
    #endregion

    #endregion
    #region onetsoreInappPurchase



    /// <summary>
    /// Unsubscribes itself, so it runs once per CustomInit. A failed setup is not retried: product
    /// details are never fetched and GetPriceInfo keeps returning "Wait..".
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.IsSuccess) {
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		} else {
		}

	}
		
	/// <summary>
	/// _isInited turns true only here, before prices are copied. Prices are keyed by SKU, and a
	/// later entry for the same SKU overwrites an earlier one.
	/// </summary>
	private static void OnRetrieveProductsFinised(BillingResult result)
	{
		if(result.IsSuccess) 
        {
			_isInited = true;
            
			foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {

                GetInstance().mPriceInfo[p.SKU] = p.LocalizedPrice;
			}

		} 
        else
        {
        }
	}


    /// <summary>
    /// On failure, only the first character of the response text is compared. Any code whose text
    /// starts with "7" (7, 70 and 712 alike) consumes result.Purchase.SKU. A negative code starts
    /// with "-" and never matches.
    /// </summary>
    private static void OnProductPurchased(BillingResult result)
	{
		if(result.IsSuccess) 
		{
		    OnProcessingPurchasedProduct(result.Purchase);
        }
        else
        {
            string _code = result.Response.ToString();
            string _substr = _code.Substring(0, 1);

            if (_substr == "7")
            {
                AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
            }
        }
        
    }

    /// <summary>
    /// A successful purchase is consumed at once and nothing is granted here. The reward is granted
    /// only after OnProductConsumed reports success and the server verifies the order.
    /// </summary>
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) 
	{
		AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
	}



    private static void OnProductConsumed(BillingResult result) 
	{
		if(result.IsSuccess) 
        {
            OnProcessingConsumeProduct(result.Purchase);
		} 
        else 
		{
		}
	}
	
	/// <summary>
	/// These field names are the keys CheckSolrofenServer reads. A key renamed on one side only is
	/// sent as an empty string.
	/// </summary>
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) 
	{
        Dictionary<string, string> _container = new Dictionary<string, string>();

        _container.Add("packageName", purchase.PackageName);
        _container.Add("orderId", purchase.OrderId);
        _container.Add("productId", purchase.SKU);
        _container.Add("purchaseToken", purchase.Token);

        // Static handlers reach the instance through GetInstance, which creates it if needed.
        GetInstance().CheckInappVerify(_container);
	}


    /// inAppVerifyTable   통합 패치
    public void CheckInappVerify(Dictionary<string, string> _info)
    {
        // StartCoroutine needs this object to be active, and the coroutine stops if the object is
        // destroyed.
        StartCoroutine(CheckSolrofenServer(_info));
    }

    /// <summary>
    /// The response must be XML whose root children have unique names and include an error element.
    /// Add throws on a repeated name, and the indexer throws when error, productId or orderId is
    /// needed and absent. Either way the coroutine ends without granting or recording anything.
    /// Request keys missing from _info are sent as empty strings.
    /// </summary>
    public IEnumerator CheckSolrofenServer(Dictionary<string, string> _info)
    {
        Debug.Log("Alex CheckSolrofenServer");

        Dictionary<string, string> container = _info;

        string packageName = container.ContainsKey("packageName") ? container["packageName"] : string.Empty;
        string productId = container.ContainsKey("productId") ? container["productId"] : string.Empty;
        string purchaseToken = container.ContainsKey("purchaseToken") ? container["purchaseToken"] : string.Empty;
        string orderId = container.ContainsKey("orderId") ? container["orderId"] : string.Empty;

        WWWForm form = new WWWForm();

        form.AddField("packageName", packageName);
        form.AddField("productId", productId);
        form.AddField("purchaseToken", purchaseToken);
        form.AddField("orderId", orderId);
        form.AddField("usercode", csStringUtill.GetUniqueKeyCloud());

        WWW www = new WWW("http://inapp.example/android/inapp_verification_regist.php", form);
        yield return www;



        Debug.Log("Alex==================================== " + www.text.ToString());

        // Response
        String xmlString = www.text.ToString();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlString);
        XmlNode rootNode = xmlDoc.DocumentElement;

        Dictionary<string, string> resultContainer = new Dictionary<string, string>();

        if (rootNode.HasChildNodes)
        {
            XmlNodeList childs = rootNode.ChildNodes;
            for (int i = 0; i < childs.Count; i++)
            {
                string key   = childs[i].Name;
                string value = childs[i].InnerXml;
                
                resultContainer.Add(key, value);
            }
        }

        string errorState = resultContainer["error"];

        if (errorState == "0")
        {
            string result_productId = resultContainer["productId"];

            // Grants by the product ID the server returns, not the one that was sent.
            DisPatchPurchase(result_productId);
        }
        else
        {
            string result_orderId = resultContainer["orderId"];
            // A rejected order is not granted; only its order ID is recorded.
            csInAppItemManager.GetInstance().AddItemKey(result_orderId);
        }
    }
  
    
    /// <summary>
    /// Reports the purchase to AdBrix before granting. Package products are handed to
    /// csInAppItemController. When no InAppItemController object exists, only the Text_1_339
    /// message is shown and nothing is granted here.
    /// </summary>
    private void DisPatchPurchase(string _productKey)
    {
        Debug.Log("Alex DisPatchPurchase   == > " + _productKey);

        CheckPurchaseAdBrix(_productKey);

        // donGameObject 받아오기
        GameObject obj = GameObject.Find("MainController");
        csMainGameController main_controller = null;
        if (obj != null)
        {
            main_controller = obj.GetComponent<csMainGameController>();
        }

        // Bonus variants grant twice the gems of their base product and set a ShopEvent_Type flag:
        // 50 becomes 100, 220 becomes 440, 900 becomes 1800 and 1600 becomes 3200. Keep these
        // branches in step with the AddProduct calls in CustomInit. salarywarrior_inapp_95000 and
        // salarywarrior_package_autoboxopen are matched here but not added there.
        if (_productKey == "salarywarrior_inapp_5500") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "50", false);

            main_controller.RefreshCharge();

        }
        else if (_productKey == "salarywarrior_inapp_20000") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "220", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "1", false);

            main_controller.RefreshCharge();

        }
        else if (_productKey == "salarywarrior_inapp_70000") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "900", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "3", false);

            main_controller.RefreshCharge();
        }
        else if (_productKey == "salarywarrior_inapp_95000") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "1600", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "6", false);

            main_controller.RefreshCharge();
        }
        else if (_productKey == "salarywarrior_inapp_5500_bonus") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_1", "Y");

            main_controller.RefreshCharge();

            // The shop's charge list is refreshed only when the shop is open.
            if (main_controller.mPopupController.mShopController != null)
            {
                main_controller.mPopupController.mShopController.mChargeController.Refresh();
            }
        }
        else if (_productKey == "salarywarrior_inapp_20000_bonus") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "440", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "1", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_2", "Y");

            main_controller.RefreshCharge();

            if (main_controller.mPopupController.mShopController != null)
            {
                main_controller.mPopupController.mShopController.mChargeController.Refresh();
            }
        }
        else if (_productKey == "salarywarrior_inapp_70000_bonus") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "1800", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "3", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_3", "Y");

            main_controller.RefreshCharge();

            if (main_controller.mPopupController.mShopController != null)
            {
                main_controller.mPopupController.mShopController.mChargeController.Refresh();
            }
        }
        else if (_productKey == "salarywarrior_inapp_95000_bonus") //Android
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "3200", false);
            csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox", "6", false);

            csPlayerSecure.GetInstance().SetString("ShopEvent_Type_4", "Y");

            main_controller.RefreshCharge();

            if (main_controller.mPopupController.mShopController != null)
            {
                main_controller.mPopupController.mShopController.mChargeController.Refresh();
            }
        }
        else if (_productKey == "salarywarrior_package_month") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if (_productKey == "salarywarrior_package_starting") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if (_productKey == "salarywarrior_package_legend") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if (_productKey == "salarywarrior_package_rank_s") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if (_productKey == "salarywarrior_package_rank_ss") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if (_productKey == "salarywarrior_package_honor") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if (_productKey == "salarywarrior_package_devilbox") //Android
        {
            GameObject _objInAppItemController = GameObject.Find("InAppItemController");

            if (_objInAppItemController != null)
            {
                _objInAppItemController.GetComponent<csInAppItemController>().Listener(_productKey, null, null);
            }
            else
            {
				if(main_controller != null)
				main_controller.ShowSysMessage(LO.UILabelString ("Text_1_339"));
            }
        }
        else if(_productKey == "salarywarrior_package_autoboxopen")
        {
            csCashItemInfoManager.GetInstance().AddItemCount("InAppCount", "1", false);
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100", false);
            // Marks the event slot and turns on automatic box opening before starting it.
            csPlayerSecure.GetInstance().SetString("EventSlot_12", "Y");
            csPlayerSecure.GetInstance().SetString("BoxAutoOpenState", "Y");

            main_controller.RefreshCharge();

            main_controller.AutoBoxOpenStart();

            if (main_controller.mPopupController.mShopController != null)
            {
                main_controller.mPopupController.mShopController.mEventPopupController.RefreshList();
            }
        }
        
    }

    #endregion

    /// <summary>
    /// Returns "Wait.." until a price for that ID has been loaded, including when the store never
    /// reports one.
    /// </summary>
    public string GetPriceInfo(string _itemkey)
    {
        string _key = string.Empty;    
        _key = _itemkey;
        
        /// Android Query
        if (mPriceInfo.ContainsKey(_key))
        {
            return mPriceInfo[_key];
        }

        return "Wait..";
    }


    #region Iphone
    public void initIOS_InApp()
    {
    }

    public void RestoreIphone()
    {
    }

    private void UnlockProducts(string productIdentifier)
    {
        IOS_DisPatchPurchase(productIdentifier);
    }


    public void CheckVerificationIOS_InApp(IOSStoreKitResult response)
    {

        Debug.Log("========================================================================");

        Debug.Log("=====>>CheckVerificationIOS_InApp: " + response.Receipt);
        Debug.Log("=====>>CheckVerificationIOS_InApp: ios");
        Debug.Log("=====>>CheckVerificationIOS_InApp: " + response.ProductIdentifier);
        Debug.Log("=====>>CheckVerificationIOS_InApp: " + response.TransactionIdentifier);
        Debug.Log("=====>>CheckVerificationIOS_InApp: TEST");
        Debug.Log("=====>>CheckVerificationIOS_InApp: ");

        WWWForm form = new WWWForm();

		form.AddField( "receipt", response.Receipt);
		form.AddField( "productid", response.ProductIdentifier);
		form.AddField( "orderid", response.TransactionIdentifier );
		form.AddField( "uid", csStringUtill.GetUniqueKeyCloud() );
		
		StartCoroutine( CheckVerificationIOS_Solrofen(new WWW( "http://ad.example/ios/inapp_verification.php", form )));
    }
	public IEnumerator CheckVerificationIOS_Solrofen(WWW _www)
	{
		
		// Loops until the request is done. Yielding the WWW itself already waits for completion.
		while(!_www.isDone)
		{
			yield return _www;
		}
		
		string resultText = _www.text;
		Debug.Log("CheckVerificationIOS_Solrofen:"+resultText);
		
		// The JSON must contain productid and error. productid is read for logging before error is
		// checked, so a response without it throws before either branch runs.
		var jsonObject = new Valvivel.JSON.JSONObject(resultText,-2,false,false);
		
		Dictionary<string,string> resultContainer = jsonObject.ToDictionary();
		
		Debug.Log("CheckVerificationIOS_Solrofen:"+resultContainer["productid"]);
		
		if(resultContainer["error"] == "0")
		{
			UnlockProducts(resultContainer["productid"]);
		}
		else
		{
			Debug.Log("결제 실 패 ");
		}
		
	}
    
	private void OnTransactionComplete(IOSStoreKitResult response)
    {
        
        Debug.Log("OnTransactionComplete: " +response.ProductIdentifier);
        Debug.Log("OnTransactionComplete: state: " + response.State );
        
        // A restored transaction goes through the same server check and grant path as a new
        // purchase.
        switch(response.State) {
            case InAppPurchaseState.Purchased:
                CheckVerificationIOS_InApp(response);
                break;
            case InAppPurchaseState.Failed:
                Debug.Log("Transaction failed with error, code: " + response.Error.Code);
                Debug.Log("Transaction failed with error, description: " + response.Error.Description);
                break;
            case InAppPurchaseState.Restored:
                CheckVerificationIOS_InApp(response);
                break;
            case InAppPurchaseState.Deferred:
                break;
        }

		if(response.State == InAppPurchaseState.Failed) {
			Debug.Log("Transaction Failed", "Error code: " + response.Error.Code + "\nError description:"+ response.Error.Description);
		} else {
		}
	}
	
	private void OnRestoreComplete(IOSStoreKitRestoreResult res) 
    {
		if(res.IsSucceeded) {
            
            Debug.Log("Success Restore Compleated");           
			IOSNativePopUpManager.showMessage("Success", "Restore Compleated");
		} else {
            Debug.Log("Error: " + res.Error.Code + res.Error.Description);

            IOSNativePopUpManager.showMessage("Error: " , res.Error.Code + res.Error.Description);
		}
	}
	
	private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response) 
    {
        Debug.Log("ORIGINAL JSON HandleOnVerificationComplete: " + response.originalJSON);
	}


	/// <summary>
	/// Adds iOS prices to the same dictionary used on Android, keyed by product ID.
	/// </summary>
	private void OnStoreKitInitComplete(ISN_Result result)
	{
		if(result.IsSucceeded) 
        {
            Debug.Log("StoreKit Init Succeeded Available products count: " + IOSInAppPurchaseManager.instance.products.Count);

            foreach (IOSProductTemplate tpl in IOSInAppPurchaseManager.instance.products)
            {
                string _data = tpl.LocalizedPrice;
                string _key = tpl.Id;

                mPriceInfo[_key] = _data;

                Debug.Log("IOS_PriceInfo :"+_key+"---->"+_data);
            }

		} 
        else 
        {
            Debug.Log("StoreKit Init Failed Error code: " + result.Error.Code + "\nError description:" + result.Error.Description);
		}
	}


    /// <summary>
    /// True shows the activity indicator, false hides it.
    /// </summary>
    public void IphonePurchaseState(bool _isStart)
    {
        if (_isStart)
        {
            ShowIndicator();
        }
        else
        {
            HideIndicator();
        }
    }
    
    /// <summary>
    /// Hides itself after 10 seconds in case the purchase flow never calls HideIndicator. The
    /// delayed call is not cancelled by an earlier HideIndicator, and each ShowIndicator queues one
    /// more.
    /// </summary>
    public void ShowIndicator()
    {
        Invoke("HideIndicator",10.0f);

        Handheld.StartActivityIndicator();
    }
    
    public void HideIndicator()
    {        
        Handheld.StopActivityIndicator();
    }

    private void IOS_DisPatchPurchase(string _productKey)
    {
        // Strips every "_Apple" occurrence so iOS IDs reuse the Android branches. For example,
        // "salarywarrior_inapp_5500_Apple" becomes "salarywarrior_inapp_5500". An ID without the
        // suffix passes through unchanged.
        string _result_code = _productKey.Replace("_Apple", string.Empty);

        Debug.Log("IOS_DisPatchPurchase :" + _result_code);

        DisPatchPurchase(_result_code);
    }

    public void SetLocalPushIOS(int _id, string _time, string _msg)
    {
        LiveOpsPluginIOS.LiveOpsRegisterLocalPushNotification(_id, _time, _msg);
    }
    #endregion

}
