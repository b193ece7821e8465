// UnityIAP singleton. Handles initialization and purchasing
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class Purchaser : MonoSingleton<Purchaser>, IStoreListener
{
    // constants for product IDs
    private const string product_1          = "idie_token";
    private const string product_2          = "token_4.99";
    private const string product_3          = "token_9.99";
    private const string product_4          = "tekon_29.99";
    private const string product_5          = "token_49.99";
    private const string product_6          = "token_99.99";
    private const string product_7          = "001S";
    // unity purchasing
    private static IStoreController         m_StoreController;
    private static IExtensionProvider       m_StoreExtensionProvider;
    private IAppleExtensions                m_AppleExtensions;
    private static bool                     InternetAvailable;
    private static Action<bool>             ey;
    #region Unitys
    /// <summary>
    /// Store state lives in static fields, so a new component instance skips initialization when an
    /// earlier instance already received a controller.
    /// </summary>
    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    #endregion
    #region i
    /// <summary>
    /// Returns at once when already initialized. Otherwise initialization is asynchronous: until
    /// OnInitialized runs, IsInitialized stays false, and BuyProductID and RestorePurchases only
    /// log a failure.
    /// </summary>
    public void InitializePurchasing() 
    {
        if (IsInitialized()) { return; }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each product's store-specific id on Google Play is its own constant, so the id passed to
        // BuyProductID and the id seen later in ProcessPurchase are the same string.
        builder.AddProduct(product_1, ProductType.Consumable, new IDs { { product_1, GooglePlay.Name } });
        builder.AddProduct(product_2, ProductType.Consumable, new IDs { { product_2, GooglePlay.Name } });
        builder.AddProduct(product_3, ProductType.Consumable, new IDs { { product_3, GooglePlay.Name } });
        builder.AddProduct(product_4, ProductType.Consumable, new IDs { { product_4, GooglePlay.Name } });
        builder.AddProduct(product_5, ProductType.Consumable, new IDs { { product_5, GooglePlay.Name } });
        builder.AddProduct(product_6, ProductType.Consumable, new IDs { { product_6, GooglePlay.Name } });
        // This is the only product registered as a subscription; the other six are consumables
        // that can be bought again.
        builder.AddProduct(product_7, ProductType.Subscription, new IDs { { product_7, GooglePlay.Name } });
        // Passing this object makes it the listener that receives every initialization and
        // purchase callback below.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both values are assigned together in OnInitialized, so they are either both null or both
    /// set.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The call only starts a purchase; its result arrives later through ProcessPurchase or
    /// OnPurchaseFailed. An unknown id, an unavailable product or an uninitialized store only logs
    /// a message and does nothing else.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an id that was not registered in InitializePurchasing.
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    /// <summary>
    /// Restoring is attempted only on iPhone and macOS players; every other platform just logs that
    /// it is unsupported.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only reports whether the restore request finished; restored
            // transactions are delivered through ProcessPurchase like new purchases.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    #endregion

    #region IStoreListener
    /// <summary>
    /// Called once the store accepts the product configuration; it stores the controller and
    /// extensions that IsInitialized checks.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // This flag is set only here, on a successful initialization.
        InternetAvailable = true;
        Debug.LogError("Success");
    }


    /// <summary>
    /// Nothing is retried here; after a failure the store stays uninitialized until
    /// InitializePurchasing is called again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Any reason not listed below is covered only by the generic log line above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    /// <summary>
    /// Validates the receipt, then credits the purchase by matching the product id: product_1 gives
    /// 100 diamonds, product_2 600, product_3 1200, product_4 3600, product_5 6200 and product_6
    /// 15000, while product_7 sets HaveBuy. Each recognized branch also sends a purchase event to
    /// AppsFlyer and to Facebook with a fixed price string.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        
        var validPurchase = true;
        // A new validator is built on every call from the Google Play and Apple tangle data plus
        // the application identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), "com.example.bricks");
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.transactionID);
                    Debug.Log(google.purchaseState);
                }
                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    Debug.Log(apple.originalTransactionIdentifier);
                    Debug.Log(apple.subscriptionExpirationDate);
                    Debug.Log(apple.cancellationDate);
                    Debug.Log(apple.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt,not unlocking content");
            validPurchase = false;
            throw;
        }
        if (validPurchase)
        {
            // Ids are compared with exact, case-sensitive ordinal matching, so an id that differs
            // only in case falls through to the unrecognized branch.
            if (string.Equals(args.purchasedProduct.definition.id, product_1, StringComparison.Ordinal))
            {
                // Only the in-memory save is increased; e.g. a product_2 purchase on a balance of
                // 50 leaves Diamond at 650 until SaveManager.Save writes it out.
                SaveData.Instance.Diamond += 100;
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "100Diamond"},
                    {"af_content_type", "consumable"},
                    {"af_revenue","0.99"},
                    {"af_currency","USD" }
                });
                // The Facebook event carries the price both as its content id and as fb_success,
                // with the diamond count only in the description.
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "0.99USD";
                tutParams["fb_description"] = "0.99USD-100Diamond";
                tutParams["fb_success"] = "0.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, product_2, StringComparison.Ordinal))
            {
                SaveData.Instance.Diamond += 600;
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "600Diamond"},
                    {"af_content_type", "consumable"},
                    {"af_revenue","4.99"},
                    {"af_currency","USD" }
                });
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "4.99USD";
                tutParams["fb_description"] = "4.99USD-600Diamond";
                tutParams["fb_success"] = "4.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, product_3, StringComparison.Ordinal))
            {
                SaveData.Instance.Diamond += 1200;
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "1200Diamond"},
                    {"af_content_type", "consumable"},
                    {"af_revenue","9.99"},
                    {"af_currency","USD" }
                });
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "9.99USD";
                tutParams["fb_description"] = "9.99USD-1200Diamond";
                tutParams["fb_success"] = "9.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, product_4, StringComparison.Ordinal))
            {
                SaveData.Instance.Diamond += 3600;
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "3600Diamond"},
                    {"af_content_type", "consumable"},
                    {"af_revenue","29.99"},
                    {"af_currency","USD" }
                });
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "29.99USD";
                tutParams["fb_description"] = "29.99USD-3600Diamond";
                tutParams["fb_success"] = "29.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, product_5, StringComparison.Ordinal))
            {
                SaveData.Instance.Diamond += 6200;
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "6200Diamond"},
                    {"af_content_type", "consumable"},
                    {"af_revenue","49.99"},
                    {"af_currency","USD" }
                });
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "49.99USD";
                tutParams["fb_description"] = "49.99USD-6200Diamond";
                tutParams["fb_success"] = "49.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, product_6, StringComparison.Ordinal))
            {
                SaveData.Instance.Diamond += 15000;
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "15000Diamond"},
                    {"af_content_type", "consumable"},
                    {"af_revenue","99.99"},
                    {"af_currency","USD" }
                });
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "99.99USD";
                tutParams["fb_description"] = "99.99USD-15000Diamond";
                tutParams["fb_success"] = "99.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, product_7, StringComparison.Ordinal))
            {

                // The subscription unlocks content by this flag instead of adding diamonds.
                SaveData.Instance.HaveBuy = true;
                
                // GetUI looks up the name "MainView" by dropping the first two characters of the
                // type name; when a view is registered it is reactivated, otherwise ShowUI loads
                // it from its prefab.
                if (MonoSingleton<UIManager>.Instance.GetUI<UIMainView>())
                {
                    MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().gameObject.SetActive(true);
                }
                else
                {
                    MonoSingleton<UIManager>.Instance.ShowUI("MainView");
                }
                // RemoveUI destroys the subscription view only when it is registered, and does
                // nothing otherwise.
                MonoSingleton<UIManager>.Instance.RemoveUI("SubsView");
                AppsFlyer.trackRichEvent("af_add_payment_info", new Dictionary<string, string>(){
                    {"af_content_id", "Subs"},
                    {"af_content_type", "Subscription"},
                    {"af_revenue","7.99"},
                    {"af_currency","USD" }
                });
                var tutParams = new Dictionary<string, object>();
                tutParams["fb_content_id"] = "Subs";
                tutParams["fb_description"] = "Subs";
                tutParams["fb_success"] = "7.99";
                string eventName = "fb_mobile_purchase";
                FB.LogAppEvent(eventName, null, tutParams);
            }
            else
            {
                // An unrecognized id credits nothing, but still reaches the shop refresh and the
                // Complete result below.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
            // After any validated purchase the shop's diamond display is refreshed, but only when
            // that view is registered and active.
            if (UIManager.Instance.GetUI<UINewShopView>() && UIManager.Instance.GetUI<UINewShopView>().gameObject.activeSelf)
                UIManager.Instance.GetUI<UINewShopView>().ShowDiamond();
        }
        // Complete tells the store the transaction is finished, so it is not delivered to this
        // method again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Nothing is credited on failure; the log shows the store-specific id and the reason.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    #endregion
}
