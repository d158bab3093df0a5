/*
 * Wraps an Android analytics plugin in a singleton component. Instance returns the cached or scene
 * component, or else creates one on a new object kept across scene loads. Initialize starts the
 * plugin, the application and a session once, and hooks the deferred-link callback. After that,
 * pausing ends the session, resuming starts it again, and destroying the object ends it. The event
 * methods log locally and forward a single key built by joining their string arguments.
 */
using IgaworksUnityAOS;
using UnityEngine;

public class ExtraSDKManager : MonoBehaviour
{
    static ExtraSDKManager _instance;

    /// <summary>
    /// Set by Initialize. OnApplicationPause does nothing while it is false, so sessions are not
    /// toggled before the plugin starts.
    /// </summary>
    bool init = false;

    public static ExtraSDKManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = Object.FindObjectOfType<ExtraSDKManager>();
                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "ExtraSDKManager";
                    _instance = obj.AddComponent(typeof(ExtraSDKManager)) as ExtraSDKManager;
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        SetListeners(true);
    }

    /// <summary>
    /// After the first successful run, later calls return at once.
    /// </summary>
    public void Initialize()
    {
        if (init)
            return;
		IgaworksUnityPluginAOS.InitPlugin();

		IgaworksUnityPluginAOS.Common.startApplication();

		IgaworksUnityPluginAOS.Common.startSession();

		IgaworksUnityPluginAOS.Common.setDeferredLinkListener();
		IgaworksUnityPluginAOS.OnReceiveDeferredLink = mOnReceiveDeferredLink;

        init = true;
    }

    public void SetUserId(string userId)
    {
		IgaworksUnityPluginAOS.Common.setUserId(userId); //본인 유저아이디 있는 경우 설정 가능
    }

	/// <summary>
	/// Category and action are joined with no separator, so ("Stage", "Clear") sends "StageClear".
	/// </summary>
	public void FirstTime(string category, string action)
    {
        Debug.Log("ExtraSdk : FirstTime : " + category + " : " + action);
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience ( category + action );
    }

    public void Retention(string category, string action)
    {
        Debug.Log("ExtraSdk : Retention : " + category + " : " + action);
		IgaworksUnityPluginAOS.Adbrix.retention ( category + action );
    }

    /// <summary>
    /// The value is passed as its decimal string, so 250 becomes "250".
    /// </summary>
    public void Retention(string category, string action, long value)
    {
        Debug.Log("ExtraSdk : Retention : " + category + " : " + action + " : " + value.ToString());
		IgaworksUnityPluginAOS.Adbrix.retention(category + action, value.ToString()); 
    }

    /// <summary>
    /// The label is appended to the key rather than sent separately: ("Shop", "Buy", "Gold") sends
    /// "ShopBuyGold".
    /// </summary>
    public void Retention(string category, string action, string label)
    {
        Debug.Log("ExtraSdk : Retention : " + category + " : " + action + " : " + label);
		IgaworksUnityPluginAOS.Adbrix.retention(category + action + label); 
    }

    public void Retention(string category, string action, string label, long value)
    {
        Debug.Log("ExtraSdk : Retention : " + category + " : " + action + " : " + label + " : " + value.ToString());
		IgaworksUnityPluginAOS.Adbrix.retention(category + action + label, value.ToString()); 
    }

	/// <summary>
	/// Only the sku reaches the plugin; transID, name, price and currencyCode are not used.
	/// </summary>
	public void PurchaseBuy(string transID, string name, string sku, double price, string currencyCode)
    {
		IgaworksUnityPluginAOS.Adbrix.buy(sku);
    }

	public void Purchase(string orderID, string productID, string productName, double price, int quantity, string currency, string category)
	{
		IgaworksUnityPluginAOS.Adbrix.purchase(orderID, productID, productName, price, quantity, currency, category);
	}
    public void Release()
    {
		IgaworksUnityPluginAOS.Common.endSession();
    }

    private void SetListeners(bool flag)
    {
    }

    void OnEnable()
    {
        SetListeners(true);
    }

    void OnDisable()
    {
        SetListeners(false);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (init == false)
            return;

        if (pauseStatus)
        {
			IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
			IgaworksUnityPluginAOS.Common.startSession();
        }
    }

    /// <summary>
    /// Ends the session whether or not Initialize ran.
    /// </summary>
    void OnDestroy()
    {
		IgaworksUnityPluginAOS.Common.endSession();
    }

	private void mOnReceiveDeferredLink(string deeplink)
	{	//리시버 동작 방식의 딥링크 연동 시, 콜백을 통해 반환되는 정보입니다.
		Debug.Log(string.Format("########################## mOnReceiveDeferredLink deeplink: {0}", deeplink));
	}

    public void HandleDidReceiveDeeplink(string deepLink) {
     	Debug.Log("########################## IgaworksSample : HandleDidReceiveDeeplink " + deepLink);
    }

    /// <summary>
    /// Writes name and data to the Unity log only.
    /// </summary>
    public void LogEvent(string name, string data = "")
    {
        Debug.Log("ExtraSdk : FIREBASE LogEvent : " + name + " : " + data);
    }
}
