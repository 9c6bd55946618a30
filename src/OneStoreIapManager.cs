/*
 * Bridges Unity to the native Android payment adapter as a single component that persists across
 * scenes. init must run first because it builds the adapter; until then CallPaymentRequest and
 * CallCommandRequest do nothing and keep no callback. Each request stores one completion delegate,
 * which the next native callback invokes once and then clears, so a newer request replaces any
 * callback still pending.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SocialPlatforms;
public class OneStoreIapManager : MonoBehaviour {
	
	private const string appId 	= "YOUR_ONESTORE_APP_ID"; 	// AppID
	
	private static OneStoreIapManager instance;

	private AndroidJavaObject unityPlayerClass;
	private AndroidJavaObject currentActivity;
	private AndroidJavaObject iapRequestAdapter;
	
	private string strLabelPayment 	= string.Empty;
	private string strLabelQuery 	= string.Empty;
	
	private CompleteFuncitonDelegate m_CompleteFunction;
	
	public bool DEBUG_MODE 	= true;
	public delegate void CompleteFuncitonDelegate(string _str); 
	
	
	/// <summary>
	/// Reuses an existing component in the scene; only when none exists does it create a GameObject
	/// named OneStoreIapManager and keep it across scene loads.
	/// </summary>
	public static OneStoreIapManager GetInstance 
	{
		get
		{
			
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(OneStoreIapManager)) as OneStoreIapManager;
			}
			
			if(instance == null)
			{
				var obj = new GameObject("OneStoreIapManager");
				instance = obj.AddComponent(typeof(OneStoreIapManager)) as OneStoreIapManager;
				
				DontDestroyOnLoad(obj);
			}
			return instance;
		}
	}
	
	public string APP_ID()
	{
		return appId;
	}
	
	void Start()
	{

	}
	
	void Destroy()
	{
		if (unityPlayerClass != null) {
			unityPlayerClass.Dispose();
		}
		
		if (currentActivity != null) {
			currentActivity.Dispose();
		}
		
		if (iapRequestAdapter != null) {
			iapRequestAdapter.Dispose();
		}
	}
	
	public void init(bool isDebugPurchase)
	{		
		DEBUG_MODE = isDebugPurchase;
		
		// connect with MainActivity
		
		
		unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity  = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

		
		if (currentActivity != null) {
			// The first argument matches the GameObject name GetInstance creates, and the debug
			// flag is the value init just stored.
			iapRequestAdapter = new AndroidJavaObject("com.onestore.iap.unity.RequestAdapter",
			                                          "OneStoreIapManager",
			                                          currentActivity,
			                                          DEBUG_MODE); 
		}
	}
	
	public void Exit()
	{
		if (iapRequestAdapter != null)
		{
			Debug.Log("Exit called!!!");
			iapRequestAdapter.Call("exit");
		}
	}
	
	// called from native
	public void CommandComplete(string strParam)
	{
		strLabelQuery = "Result of command request = " + strParam;
		strLabelPayment = string.Empty;
		
		// CommandComplete, PaymentResponse and PurchaseComplete share this run-once pattern, so
		// whichever arrives first consumes the delegate.
		if (m_CompleteFunction != null)
		{
			m_CompleteFunction(strParam);
			m_CompleteFunction = null;
		}
	}
	
	// called from native
	public void PaymentResponse(string response)
	{
		Debug.Log("PaymentResponse 1 ");
		strLabelQuery = "Result of command request = " + response;
		strLabelPayment = string.Empty;
		
		if (m_CompleteFunction != null)
		{
			Debug.Log("PaymentResponse 2 ");
			m_CompleteFunction(response);
			m_CompleteFunction = null;
		}
	}
	
	// called from native
	public void PaymentError(string message)
	{
		// Logs only; the pending delegate stays in place for a later callback or request.
		Debug.Log("PaymentError 2 ");
	}
	
	// called from native
	public void PurchaseComplete(string strParam)
	{
		strLabelPayment = "Result of payment request = " + strParam;
		strLabelQuery = string.Empty;
		
		if (m_CompleteFunction != null)
		{
			m_CompleteFunction(strParam);
			m_CompleteFunction = null;
		}
	}
	
	public void CallPaymentRequest(string _item_id, string _app_trans_id, CompleteFuncitonDelegate _complete_func)
	{
		if (iapRequestAdapter != null)
		{
			m_CompleteFunction = _complete_func;
			// Passes the constant app id, the product id and the caller's transaction id, with
			// empty strings in the remaining slots.
			iapRequestAdapter.Call("requestPayment", appId, _item_id, string.Empty, _app_trans_id, string.Empty); 
		}
	}
	
	public void CallCommandRequest(string _item_id, CompleteFuncitonDelegate _complete_func)
	{
		if (iapRequestAdapter != null)
		{
			m_CompleteFunction = _complete_func;
			iapRequestAdapter.Call("CommandRequest", appId, _item_id, "request_purchase_history" , 0);
		}
	}
	
}
