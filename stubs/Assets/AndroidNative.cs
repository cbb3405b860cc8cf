// Stand-in for the Android Native plug-in's billing and mail: billing connects, but every
// purchase comes back unpaid and nothing is owned; SendMail prints the mail.
using System;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string SKU { get; set; }
    public string OriginalJson { get; set; }
    public string Signature { get; set; }
}

public class BillingResult
{
    public BillingResult(bool isSuccess, GooglePurchaseTemplate purchase) { IsSuccess = isSuccess; Purchase = purchase; }
    public bool IsSuccess { get; }
    public GooglePurchaseTemplate Purchase { get; }
}

public class AndroidInventory
{
    public bool IsProductPurchased(string SKU) => false;
}

public class AndroidNativeSettings
{
    public static AndroidNativeSettings Instance { get; } = new AndroidNativeSettings();
    public string base64EncodedPublicKey = "";
}

public class AndroidInAppPurchaseManager
{
    public static AndroidInAppPurchaseManager Client { get; } = new AndroidInAppPurchaseManager();
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public AndroidInventory Inventory { get; } = new AndroidInventory();

    public void Connect() => ActionBillingSetupFinished?.Invoke(new BillingResult(true, null));
    public void RetrieveProducDetails() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, null));
    public void Purchase(string SKU)
    {
        Debug.Log("[Billing] " + SKU + ": not paid");
        ActionProductPurchased?.Invoke(new BillingResult(false, new GooglePurchaseTemplate { SKU = SKU }));
    }
    public void Consume(string SKU) => ActionProductConsumed?.Invoke(new BillingResult(false, new GooglePurchaseTemplate { SKU = SKU }));
}

public static class AndroidSocialGate
{
    public static void SendMail(string subject, string body, string recipients, string email, Texture2D texture)
        => Debug.Log("[Mail] to: " + email + "\nsubject: " + subject + "\n" + body);
}
