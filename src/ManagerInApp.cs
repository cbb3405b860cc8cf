/*
 * Runs Android in-app purchasing through the AndroidInAppPurchaseManager plugin and turns finished
 * purchases into rewards on ManagerGame. Awake stores the singleton and calls init, which hooks
 * the purchase, consume and setup events and connects the billing client. A successful purchase
 * goes to a server check in the InAppCheak coroutine, and only an "OK" reply lets
 * OnProcessingPurchasedProduct run. That method asks for ruby and test SKUs to be consumed and
 * grants the package at once. Rubies and VIP levels for consumable SKUs are granted when the
 * consume event reports success. After setup, owned SKUs are read from the inventory and consumed,
 * and isInited turns true once product details arrive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class ManagerInApp : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. OnProductPurchased starts its coroutine on this instance, so an object with
	/// this component must have awakened before purchase events arrive.
	/// </summary>
	public static ManagerInApp instance; 
    [Header("- Inapp item Test -")]
	public static int INAPP_TEST_RUBY = 1000;			
    public static string ANDROID_INAPP_SKU_INAPP_TST_1000 = "id_ts_01";
    public static string ANDROID_INAPP_SKU_INAPP_TST_2000 = "id_ts_02";

    [Header("- Inapp item 1 buy Package -")]
    public static int INAPP_SHOP_RUBY_500 = 1000;			
    public static int INAPP_SHOP_RUBY_1000 = 2000;			
    public static int INAPP_SHOP_RUBY_2000 = 4000;			
    public static int INAPP_SHOP_RUBY_3000 = 6000;			
    public static int INAPP_SHOP_RUBY_5000 = 10000;			
    public static int INAPP_SHOP_RUBY_8000 = 16000;
    /// <summary>
    /// Package 1 contents are granted directly after a verified purchase, not through a consume
    /// event. Gold and metal are held as long.
    /// </summary>
    public static long INAPP_PACKAGE_1_GOLD = 20000000;
    public static long INAPP_PACKAGE_1_METAL = 2000000;
    public static int INAPP_PACKAGE_1_RUBY = 5000;
    public static string ANDROID_INAPP_SKU_INAPP_RUBY_500 = "id_shop_ruby_500";
    public static string ANDROID_INAPP_SKU_INAPP_RUBY_1000 = "id_shop_ruby_1000";
    public static string ANDROID_INAPP_SKU_INAPP_RUBY_2000 = "id_shop_ruby_2000";
    public static string ANDROID_INAPP_SKU_INAPP_RUBY_3000 = "id_shop_ruby_3000";
    public static string ANDROID_INAPP_SKU_INAPP_RUBY_5000 = "id_shop_ruby_5000";
    public static string ANDROID_INAPP_SKU_INAPP_RUBY_8000 = "id_shop_ruby_8000";
    public static string ANDROID_INAPP_SKU_INAPP_PACKAGE_1 = "id_shop_package_1";

	/// <summary>
	/// Becomes true only when product details are retrieved successfully, and nothing in this class
	/// resets it.
	/// </summary>
	private static bool _isInited = false;

    static Action<BillingResult> cb_InappEventReceiver = null;
    static Action<BillingResult> cb_InappEventPurchased = null;
    static Action<BillingResult> cb_InappEventConsume = null;
    
    static Action<BillingResult> cb_1_EventPurchased = null;
    
    static Action<BillingResult> cb_2_EventReceiver = null;
    static Action<BillingResult> cb_2_EventPurchased = null;
    static Action<BillingResult> cb_2_EventConsume = null;
    
    static Action<BillingResult> cb_3_EventPurchased = null;

    void Awake()
    {
        instance = this;
        init();
    }

    public static void init(){
        // Removing before adding keeps repeated init calls from stacking a second copy of these
        // two handlers.
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

        // OnBillingConnected unsubscribes itself when it runs, so each subscription reacts to a
        // single setup result.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        // Connect only starts setup; its result arrives later through ActionBillingSetupFinished.
        AndroidInAppPurchaseManager.Client.Connect();
        AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
    }

    /// <summary>
    /// Grants nothing itself. The plugin reports the outcome through ActionProductPurchased to
    /// OnProductPurchased.
    /// </summary>
    public static void Purchase(string SKU)
    {
        AndroidInAppPurchaseManager.Client.Purchase(SKU);
    }

    /// <summary>
    /// The outcome arrives through ActionProductConsumed to OnProductConsumed, which is where
    /// consumable SKUs give rubies and VIP levels.
    /// </summary>
    public static void Consume(string SKU)
    {
        AndroidInAppPurchaseManager.Client.Consume(SKU);
    }

	public static bool isInited {
		get { return _isInited;}
	}

    /// <summary>
    /// Runs only after the server check accepted the purchase. Ruby and test SKUs are only consumed
    /// here, and their rewards follow the consume event. The package SKU is never consumed and
    /// grants 20000000 gold, 2000000 metal, 5000 rubies, an active-skill flag and one VIP level.
    /// Any other SKU does nothing.
    /// </summary>
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate Purchase)
    {
        if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_500)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_1000)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_2000)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_3000)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_5000)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_8000)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_TST_2000)){
            ManagerInApp.Consume(Purchase.SKU);
        }
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_PACKAGE_1))
        {
            ManagerGame.instance.AddGold(INAPP_PACKAGE_1_GOLD);
            ManagerGame.instance.AddMetalCnt(INAPP_PACKAGE_1_METAL);
            ManagerGame.instance.AddRuby(INAPP_PACKAGE_1_RUBY);
            ManagerGame.instance.SetInappActiveSkill(ANDROID_INAPP_SKU_INAPP_PACKAGE_1, 1);
            ManagerGame.instance.AddVipLevel();
        }
    }

    /// <summary>
    /// Grants rubies plus a number of VIP levels that rises with the SKU tier, one per AddVipLevel
    /// call. Example: RUBY_3000 adds INAPP_SHOP_RUBY_3000 = 6000 rubies and four levels; RUBY_8000
    /// adds 16000 and six. SKUs not listed grant nothing.
    /// </summary>
    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate Purchase)
    {
		if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_500))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_500);
            ManagerGame.instance.AddVipLevel();
		}
		else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_1000))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_1000);
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
		}
		else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_2000))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_2000);
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
		}
		else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_3000))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_3000);
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
		}
		else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_5000))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_5000);
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
		}
		else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_RUBY_8000))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_8000);
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
            ManagerGame.instance.AddVipLevel();
		}
        else if (Purchase.SKU.Equals(ANDROID_INAPP_SKU_INAPP_TST_2000))
		{
			ManagerGame.instance.AddRuby(INAPP_SHOP_RUBY_2000);
            ManagerGame.instance.AddVipLevel();
		}
    }

	/// <summary>
	/// Failed or cancelled results are ignored, so nothing is verified or granted for them.
	/// </summary>
	static void OnProductPurchased(BillingResult result)
    {
		if(result.IsSuccess)
        {
			// A coroutine needs a MonoBehaviour to run on, which is why the static handler uses
			// the singleton.
			instance.StartCoroutine(InAppCheak(result));
        } else {

		}
    }

	/// <summary>
	/// Rewards depend only on a successful consume, so a failed consume leaves the item owned and
	/// grants nothing.
	/// </summary>
	static void OnProductConsumed(BillingResult result)
    {
		if(result.IsSuccess) {
            OnProcessingConsumeProduct(result.Purchase);
		} else {

		}
    }

	/// <summary>
	/// Handles the one-shot setup result. On success it requests product details and consumes at
	/// most one owned consumable SKU.
	/// </summary>
	static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if(result.IsSuccess)
        {
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            // OnRetrieveProductsFinised unsubscribes itself after it runs.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;


            // Because this is an else-if chain, only the first owned SKU in the order 500, 1000,
            // 2000, 3000, 5000, 8000, test is consumed per call. The package SKU is not checked
            // here.
            if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500);
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000);
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000);
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000);
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000);
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000);
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_TST_2000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_TST_2000);
            }
        }
    }

    /// <summary>
    /// Finishes initialisation once product details are retrieved. It consumes at most one owned
    /// consumable SKU and re-applies the package flag.
    /// </summary>
    static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        if(result.IsSuccess) {
			_isInited = true;

            // Besides requesting the consume, each branch adds VIP levels at once, matching the
            // per-SKU counts in OnProcessingConsumeProduct, e.g. three for RUBY_2000. Rubies are
            // added only by the consume handler.
            if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500);
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000);
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000);
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000);
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000);
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000);
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_TST_2000)) {
                ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_TST_2000);
                ManagerGame.instance.AddVipLevel();
            }
            else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_PACKAGE_1)) {
                ManagerGame.instance.SetInappActiveSkill(ANDROID_INAPP_SKU_INAPP_PACKAGE_1,1);
            }
		} else {

		}
    }

	/// <summary>
	/// A public instance entry point that consumes the first owned ruby SKU in tier order. It does
	/// not check the test or package SKUs and adds no VIP levels itself.
	/// </summary>
	public void OnInappRecovery() {
        if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500)) {
            ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_500);
        }
        else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000)) {
            ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_1000);
        }
        else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000)) {
            ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_2000);
        }
        else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000)) {
            ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_3000);
        }
        else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000)) {
            ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_5000);
        }
        else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000)) {
            ManagerInApp.Consume(ManagerInApp.ANDROID_INAPP_SKU_INAPP_RUBY_8000);
        }
    }

    //-[ REF Inapp ] -------------------------------------------------------------------------------------------
    public static IEnumerator InAppCheak(BillingResult result)
    {
        // Sends the purchase to the game server for checking. The receipt JSON and the signature
        // are each UTF-8 encoded and then Base64 encoded so they pass as plain form fields.
        WWWForm form = new WWWForm();
        // WWW 폼 인스턴스 생성          
        form.AddField ("purchaseJson", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(result.Purchase.OriginalJson)));
        form.AddField ("signature", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(result.Purchase.Signature)));        
        
    	// Account and game ids are sent only as MD5 hex digests from getMD5, never in their raw
    	// form.
    	form.AddField ("AID", getMD5(ServerApiMN.instance._AID));
        form.AddField ("GID", getMD5(ServerApiMN.instance._GID));

        // The endpoint is the server base URL joined to the in-app check path, and yield pauses
        // until the request finishes.
        WWW www = new WWW (ServerApiMN.instance._ServerApiUrl + ServerApiMN.instance._ApiInappCheckUrl, form);
        yield return www;

        // Only a response body exactly equal to "OK" grants anything. Any other text, including an
        // error body, is logged, and the purchase is left unconsumed.
        if (www.text == "OK") 
        {
            OnProcessingPurchasedProduct(result.Purchase);
		}			
		else 
        {
			Debug.Log (www.text);
        }
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as a lowercase hexadecimal string.
    /// </summary>
    public static string getMD5(string value)
    {
        // An empty input returns an empty string without hashing. A null input throws at the
        // Length access.
        if(value.Length == 0)
            return string.Empty;

        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(value);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 =
        new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // ToString with base 16 drops leading zeros, so each byte is padded to two digits:
            // byte 10 gives "a", which becomes "0a".
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        // Sixteen bytes of two digits each already make 32 characters, so this padding leaves the
        // string unchanged.
        return hashString.PadLeft(32, '0');
    }
}
