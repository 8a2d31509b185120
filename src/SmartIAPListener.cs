/*
 * Keeps one listener alive across scenes and connects it to the billing plugin's static
 * SmartIAPAgent events while it is enabled. Awake decides whether this instance survives. Only the
 * survivor calls SmartIAP.Instance. OnEnable and OnDisable attach and detach the handlers. Most
 * handlers only log, and only when _debug is set. Completed purchases, reported owned items and
 * already-owned notices go to ProductUpdate, which turns a SKU into an unlock in GUIManager,
 * GameManager or PlayerPrefs. User cancellations go to UpdateCancellation, which sets the UI back
 * to the screen for that SKU.
 */
using UnityEngine;

//
// Receives messages from Billing plugin.
//
public class SmartIAPListener : MonoBehaviour
{
    public GameObject[] ads;

    /// <summary>
    /// Gates the callback log lines only; ProductUpdate and UpdateCancellation log every time
    /// whatever this value is.
    /// </summary>
    private bool _debug = true;

    /// <summary>
    /// Static, so all instances share it; the first Awake sets it and nothing here resets it, so a
    /// listener placed in a later or reloaded scene destroys itself.
    /// </summary>
    private static bool _instanceFound = false;

    //
    // Only one listener survives; it is kept across scene loads.
    //

    void Awake ()
    {
        if ( _instanceFound )
        {
            // Destroy takes effect later, so this duplicate still gets OnEnable and briefly
            // subscribes; its OnDisable detaches those handlers when it is destroyed.
            Destroy ( gameObject );
            // Returning here keeps the duplicate from being marked persistent and from calling
            // SmartIAP.Instance again.
            return;
        }

        _instanceFound = true;
        // Unity keeps the component's GameObject alive across scene loads, so the event
        // subscriptions outlive the scene that created the listener.
        DontDestroyOnLoad ( this );

        SmartIAP.Instance ();
    }

    void Update ()
    {
    }

    void OnEnable ()
    {
        // Every handler attached here has a matching removal in OnDisable; keep both lists in step
        // so a disabled or destroyed listener is not left referenced by a static event.
        SmartIAPAgent.OnBillingSupported += OnBillingSupported;
        SmartIAPAgent.OnSubscriptionSupported += OnSubscriptionSupported;
        SmartIAPAgent.OnItemDataReady += OnItemDataReady;
        SmartIAPAgent.OnItemDataFailed += OnItemDataFailed;
        SmartIAPAgent.OnOwnedItemReported += OnOwnedItemReported;
        SmartIAPAgent.OnPurchaseCompleted += OnPurchaseCompleted;
        SmartIAPAgent.OnPurchaseFailed += OnPurchaseFailed;
        SmartIAPAgent.OnPurchaseCancelled += OnPurchaseCancelled;
        SmartIAPAgent.OnItemAlreadyOwned += OnItemAlreadyOwned;
        SmartIAPAgent.OnPurchaseCancelledByStore += OnPurchaseCancelledByStore;
        SmartIAPAgent.OnReceiptPosted += OnReceiptPosted;
        SmartIAPAgent.OnFailedToPostReceipt += OnFailedToPostReceipt;
        SmartIAPAgent.OnStoreDetected += OnStoreDetected;
        SmartIAPAgent.OnCompletedTransactionsRestored += OnCompletedTransactionsRestored;
        SmartIAPAgent.OnCompletedTransactionsFailedToRestore += OnCompletedTransactionsFailedToRestore;
    }
    void OnDisable ()
    {
        SmartIAPAgent.OnBillingSupported -= OnBillingSupported;
        SmartIAPAgent.OnSubscriptionSupported -= OnSubscriptionSupported;
        SmartIAPAgent.OnItemDataReady -= OnItemDataReady;
        SmartIAPAgent.OnItemDataFailed -= OnItemDataFailed;
        SmartIAPAgent.OnOwnedItemReported -= OnOwnedItemReported;
        SmartIAPAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
        SmartIAPAgent.OnPurchaseFailed -= OnPurchaseFailed;
        SmartIAPAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
        SmartIAPAgent.OnItemAlreadyOwned -= OnItemAlreadyOwned;
        SmartIAPAgent.OnPurchaseCancelledByStore -= OnPurchaseCancelledByStore;
        SmartIAPAgent.OnReceiptPosted -= OnReceiptPosted;
        SmartIAPAgent.OnFailedToPostReceipt -= OnFailedToPostReceipt;
        SmartIAPAgent.OnStoreDetected -= OnStoreDetected;
        SmartIAPAgent.OnCompletedTransactionsRestored -= OnCompletedTransactionsRestored;
        SmartIAPAgent.OnCompletedTransactionsFailedToRestore -= OnCompletedTransactionsFailedToRestore;
    }

    #region SmartIAP Callbacks
    //
    // Messages send by SmartIAP plugin.
    // See SmartIAPAgent for more information.
    //

    void OnBillingSupported ( bool supported, string response )
    {
        if ( _debug )
        {
            // Prefixes each message with the class name so these lines can be told apart in the
            // log.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnBillingSupported: supported -> " + supported + ", response -> " + response );
        }
    }

    void OnSubscriptionSupported ( bool supported, string response )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnSubscriptionSupported: supported -> " + supported + ", response -> " + response );
        }
    }

    void OnStoreDetected ( SmartIAPStoreType store )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnStoreDetected Fired. Detected Store -> " + store );
        }
    }

    void OnItemDataReady ()
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnItemDataReady() Fired." );
        }

    }
    void OnItemDataFailed ( string err )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnItemDataFailed Fired. Err -> " + err );
        }
    }





    void OnOwnedItemReported ( string sku )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnOwnedItemReported(" + sku + ") Fired." );
        }

        // An owned SKU reported by the store applies the same unlock as a new purchase.
        ProductUpdate ( sku );
    }

    void OnPurchaseCompleted ( SmartIAPReceipt receipt )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnPurchaseCompleted Fired.\n" +
            "{\n  sku -> " + receipt.sku + ", \n  purchaseTime -> " + receipt.purchaseTime +
            ", \n  orderId -> " + receipt.orderId +
            ", \n  purchaseToken -> " + receipt.purchaseToken +
            ", \n  purchaseState -> " + receipt.purchaseState +
            ", \n  packageName -> " + receipt.packageName +
            ", \n  originalJson -> " + receipt.originalJson +
            ", \n  developerPayload -> " + receipt.developerPayload +
            ", \n  data -> " + receipt.data + "\n}\n" );
        }

        // The receipt's sku alone selects the unlock; the other fields are only logged.
        ProductUpdate ( receipt.sku );
    }
    void ProductUpdate(string sku)
    {
        Debug.Log ( "Updating Products...." );
        // SKUs are matched exactly, so a SKU with no case does nothing. For example,
        // "com.warriors.jetfighter.doom" only sets hasDrone to true and leaves the current UI as
        // it is.
        switch ( sku )
        {
        case "com.warriors.jetfighter.doom":
            GUIManager.instance.hasDrone = true;
            break;
        case "com.warriors.jetfighter.assasin":
            GUIManager.instance.hasStealth = true;
            break;
        case "com.warriors.jetfighter.morelives":
            GameManager.instance.GotMoreLives ();
            // After granting lives, the UI moves to RestoreMenu.
            GUIManager.instance.currentUI = GUIManager.MainGUI.RestoreMenu;
            break;
        case "com.warriors.jetfighter.noads":
            // Stores 1 under "ads" in PlayerPrefs so the choice persists between sessions; the UI
            // then goes back to the screen shown before.
            PlayerPrefs.SetInt("ads", 1);
            GUIManager.instance.cancelledPurchase = true;
            GUIManager.instance.LoadPrevUI();
            break;
        }
    }
    void UpdateCancellation ( string sku )
    {
        Debug.Log ( "Updating Products...." );
        // Set before the switch, so it is true even for SKUs without a case; cancelling "noads"
        // sets the flag but leaves currentUI unchanged.
        GUIManager.instance.cancelledPurchase = true;
        switch ( sku )
        {
        // Falls through, so both plane SKUs return to SelectPlane.
        case "com.warriors.jetfighter.doom":
        case "com.warriors.jetfighter.assasin":
            GUIManager.instance.currentUI = GUIManager.MainGUI.SelectPlane;
            break;
        case "com.warriors.jetfighter.morelives":
            GUIManager.instance.currentUI = GUIManager.MainGUI.GameOver;
            break;
        }
    }
    void OnPurchaseFailed ( string sku, string err )
    {
        if ( _debug )
        {
            // Unlike a user cancellation, a failure does not call UpdateCancellation, so the UI
            // stays where it was.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnPurchaseFailed Fired. sku -> " + sku + ", err -> " + err );
        }
    }
    void OnPurchaseCancelled ( string sku )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnPurchaseCancelled Fired. sku -> " + sku );
        }

        // Only this cancellation path moves the UI back.
        UpdateCancellation ( sku );
    }
    void OnItemAlreadyOwned ( string sku )
    {
        if ( _debug )
        {
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnItemAlreadyOwned(" + sku + ") Fired." );
        }

        // Already owned is handled like a completed purchase, so trying to buy an owned item still
        // applies its unlock.
        ProductUpdate ( sku );
    }
    void OnPurchaseCancelledByStore ( string sku )
    {
        if ( _debug )
        {
            // A store-side cancellation is only logged and does not change the UI or the unlocks.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnPurchaseCancelledByStore: sku -> " + sku );
        }
    }





    void OnReceiptPosted ( string response )
    {
        if ( _debug )
        {
            // The server response is only logged here; nothing else reads it.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnReceiptPosted Fired. Server Response: " + response );
        }
    }
    void OnFailedToPostReceipt ( string err )
    {
        if ( _debug )
        {
            // Only logged; no unlock is undone or retried.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnFailedToPostReceipt Fired. Err: " + err );
        }
    }





    void OnCompletedTransactionsRestored ()
    {
        if ( _debug )
        {
            // Restored items reach ProductUpdate through OnOwnedItemReported, not through this
            // handler.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnCompletedTransactionsRestored() Fired." );
        }

    }
    void OnCompletedTransactionsFailedToRestore ( string err )
    {
        if ( _debug )
        {
            // Only logged; the UI is not told that the restore failed.
            Debug.Log ( typeof(SmartIAPListener).ToString () + " - OnCompletedTransactionsFailedToRestore Fired. err -> " + err );
        }
    }

    #endregion // END SmartIAP Callbacks
}
