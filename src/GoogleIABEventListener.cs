using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;


public class GoogleIABEventListener : MonoBehaviour
{
	
	public List<Dictionary<string,string>> mWaitItemContainer = new List<Dictionary<string, string>>();
	
#if UNITY_ANDROID
	void OnEnable()
	{
		// Listen to all impression-related events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;    
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	
	void billingSupportedEvent()
	{
		LogToast( " billingSupportedEvent");
		Debug.Log("Dev : billingSupportedEvent");
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		LogToast( " billingNotSupportedEvent"+error);
		Debug.Log("Dev : billingNotSupportedEvent: " + error );

	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{

		LogToast( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Debug.Log(string.Format( "Dev : queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
		
		//대량 아이템을 따로 컨슘 할때 이렇게
		string[] productIDList = new string[purchases.Count];
		for(int i = 0; i < purchases.Count; i++)
		{
			GooglePurchase purItem = purchases[i];
			productIDList[i] = purItem.productId;
		}
		
		Debug.Log("this is Test Dev "+productIDList);
		GoogleIAB.consumeProducts(productIDList);
		
	}
	void queryInventoryFailedEvent( string error )
	{
		LogToast( " queryInventoryFailedEvent");
		Debug.Log("Dev : queryInventoryFailedEvent: " + error );

	}
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		LogToast( " purchaseCompleteAwaitingVerificationEvent" );
		Debug.Log("Dev : purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("Dev : purchaseSucceededEvent  purchase: "+ purchase );
		Debug.Log("Dev : purchaseSucceededEvent   developerPayload: "+ purchase.developerPayload );
		Debug.Log("Dev : purchaseSucceededEvent: orderId" + purchase.orderId );
		Debug.Log("Dev : purchaseSucceededEvent: productId" + purchase.productId );
		Debug.Log("Dev : purchaseSucceededEvent: purchaseToken" + purchase.purchaseToken );
		
		
		String[] productIDs = {
			"inapp_3000",
			"inapp_12000",
			"inapp_29000",
			"package_1",
			"package_2",
			"package_3",
			"package_4",
			"premium_1",
			"premium_2",
			"premium_3",
			"premium_4"
		};

		GoogleIAB.queryInventory( productIDs );
	}
	
	void purchaseFailedEvent( string error )
	{
		LogToast( "Dev : purchaseFailedEvent: " + error );
		Debug.Log("Dev : purchaseFailedEvent: " + error );

	}

	
	// We only created this handler since consumeProduct and consumeProducts both send GooglePurchase
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("Dev : consumePurchaseSucceededEvent purchase: "+ purchase );
		Debug.Log("Dev : consumePurchaseSucceededEvent developerPayload: "+ purchase.developerPayload );
		Debug.Log("Dev : consumePurchaseSucceededEvent orderId: " + purchase.orderId );
		Debug.Log("Dev : consumePurchaseSucceededEvent productId: " + purchase.productId );
		Debug.Log("Dev : consumePurchaseSucceededEvent purchaseToken : " + purchase.purchaseToken );
		Debug.Log("Dev : consumePurchaseSucceededEvent purchase : " + purchase);
		
		{
			Dictionary<string,string> newContainer = new Dictionary<string,string>();
			newContainer.Add("packageName",purchase.packageName.ToString());
			newContainer.Add("orderId",purchase.orderId.ToString());
			newContainer.Add("productId",purchase.productId.ToString());
			newContainer.Add("purchaseToken",purchase.purchaseToken.ToString());

			mWaitItemContainer.Add(newContainer);
			StartCoroutine("CheckSolrofenServer");
		}
		
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		LogToast( "consumePurchaseFailedEvent"+error );
		Debug.Log("Dev : consumePurchaseFailedEvent: " + error );
	}
	
	public void LogToast(string _message)
	{
	}
	
	#endif
	
	#region Solrofen Server 

	public IEnumerator CheckSolrofenServer()
	{
		Debug.Log("Dev CheckSolrofenServer");
		if (mWaitItemContainer.Count <= 0)
			yield break;
		
		Dictionary<string,string> container = mWaitItemContainer[0];
		mWaitItemContainer.RemoveAt(0);
		
		string packageName = container.ContainsKey("packageName") ? container["packageName"] : string.Empty;
		string productId = container.ContainsKey("productId") ? container["productId"] : string.Empty;
		string purchaseToken = container.ContainsKey("purchaseToken") ? container["purchaseToken"] : string.Empty;
		string orderId = container.ContainsKey("orderId") ? container["orderId"] : string.Empty;
		
		
		WWWForm form = new WWWForm();
		form.AddField("packageName", packageName );
		form.AddField("productId", productId );
		form.AddField("purchaseToken", purchaseToken );
		form.AddField("orderId", orderId );
		
		WWW www = new WWW("http://inapp.example/android/inapp_verification_regist.php", form);
		yield return www;
		
		Debug.Log("Dev==================================== "+www.text.ToString());
		
		string xmlString = www.text.ToString();
		System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xmlString);
		System.Xml.XmlNode rootNode = xmlDoc.DocumentElement;
		
		
		
		Dictionary<string,string> resultContainer = new Dictionary<string, string>();
		if(rootNode.HasChildNodes)
		{
			System.Xml.XmlNodeList childs = rootNode.ChildNodes;
			for(int i = 0; i < childs.Count;i++)
			{
				string key = childs[i].Name;
				string value = childs[i].InnerXml;
				
				resultContainer.Add(key,value);
			}
		}
		
		
		//db로부터 받은 에러 코드 체크
		string errorState = resultContainer["error"];
		
		//정상 처리의 경우(디비에 처리가 완료된 상태) 
		if(errorState == "0")
		{
			string result_productId = resultContainer["productId"];
			DisPatchPurchase(result_productId);
		}
			//컨슘에 실패한 경우... 서버의 정보에는 남아있기 때문에 나중에 처리를 위해 로컬저장
		else
		{
			string result_orderId = resultContainer["orderId"];
			//localStrage에 result_orderID 저장하여 차후 다시 처리 하도록 한다...
			csInAppItemManager.GetInstance().AddItemKey(result_orderId);
			
		}
	}
	
	void DisPatchPurchase(string _productKey)
	{
		Debug.Log("Dev DisPatchPurchase   == > "+_productKey);
		GameObject mainController = GameObject.Find("MainController");

		
		if(_productKey == "salarywarrior_inapp_5500")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","50",true);
		}
		else if(_productKey == "salarywarrior_inapp_20000")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","220",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","1",false);
		}
		else if(_productKey == "salarywarrior_inapp_70000")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","900",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","3",false);
		}
		else if(_productKey == "salarywarrior_inapp_95000")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","1700",false);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","6",false);
		}
		else if(_productKey == "salarywarrior_inapp_5500_bonus")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","100",true);
		}
		else if(_productKey == "salarywarrior_inapp_20000_bonus")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","440",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","1",false);
		}
		else if(_productKey == "salarywarrior_inapp_70000_bonus")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","1800",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","3",false);
		}
		else if(_productKey == "salarywarrior_inapp_95000_bonus")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","3400",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","6",false);
		}
		else if(_productKey == "salarywarrior_package_month")
		{
			
		}
		else if(_productKey == "salarywarrior_package_starting")
		{
			
		}
		else if(_productKey == "salarywarrior_package_legend")
		{
			
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","900",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","4",false);
		}
		else if(_productKey == "salarywarrior_package_rank_s")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","900",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","4",false);
			
		}
		else if(_productKey == "salarywarrior_package_rank_ss")
		{
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","900",true);
			csCashItemInfoManager.GetInstance().AddItemCount("ShopFreeBox","4",false);
			
		}
		else if(_productKey == "salarywarrior_package_honor")
		{
			csPlayerSecure.GetInstance().SetString("EventSlot_10","Y");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","40000",false);
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","600",false);

			
		}
		else if(_productKey == "salarywarrior_package_devilbox")
		{
			csPlayerSecure.GetInstance().SetString("EventSlot_11","Y");
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor","20000",false);
			csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem","2000",false);
		}
		if(mainController != null)
		{
			csMainGameController mainControllerComponent = mainController.GetComponent<csMainGameController>();
			mainControllerComponent.RefreshCharge();
		}
	}

	#endregion
}
