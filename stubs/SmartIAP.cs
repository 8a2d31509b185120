// Stand-in for the SmartIAP billing plugin: no store is reached and nothing is paid. Every
// purchase fails (OnPurchaseFailed) unless a test's own call to AnswerNextPurchase makes the next
// answer paid (OnPurchaseCompleted, and the sku is owned for restores) or cancelled. It holds no
// price list.
using System;
using System.Collections.Generic;

public enum SmartIAPStoreType { Unknown, GooglePlay, Amazon, Samsung }

public class SmartIAPReceipt
{
	public string sku, orderId, purchaseToken, packageName, originalJson, developerPayload, data;
	public long purchaseTime;
	public int purchaseState;
}

public static class SmartIAPAgent
{
	public static event Action<bool, string> OnBillingSupported, OnSubscriptionSupported;
	public static event Action OnItemDataReady, OnCompletedTransactionsRestored;
	public static event Action<string> OnItemDataFailed, OnOwnedItemReported, OnPurchaseCancelled,
		OnItemAlreadyOwned, OnPurchaseCancelledByStore, OnReceiptPosted, OnFailedToPostReceipt,
		OnCompletedTransactionsFailedToRestore;
	public static event Action<SmartIAPReceipt> OnPurchaseCompleted;
	public static event Action<string, string> OnPurchaseFailed;
	public static event Action<SmartIAPStoreType> OnStoreDetected;

	internal static void PurchaseCompleted(SmartIAPReceipt r) { if (OnPurchaseCompleted != null) OnPurchaseCompleted(r); }
	internal static void PurchaseFailed(string sku, string err) { if (OnPurchaseFailed != null) OnPurchaseFailed(sku, err); }
	internal static void PurchaseCancelled(string sku) { if (OnPurchaseCancelled != null) OnPurchaseCancelled(sku); }
	internal static void OwnedItemReported(string sku) { if (OnOwnedItemReported != null) OnOwnedItemReported(sku); }
	internal static void TransactionsRestored() { if (OnCompletedTransactionsRestored != null) OnCompletedTransactionsRestored(); }
}

public class SmartIAP
{
	public enum Answer { Unpaid, Paid, Cancelled }

	static SmartIAP mInstance;
	static Answer nextAnswer = Answer.Unpaid;
	// The store account's purchases, reported again by a restore.
	static HashSet<string> owned = new HashSet<string>();

	public static SmartIAP Instance()
	{
		if (mInstance == null) mInstance = new SmartIAP();
		return mInstance;
	}

	/// <summary>For tests only: how the store answers the next purchase.</summary>
	public static void AnswerNextPurchase(Answer answer) { nextAnswer = answer; }

	public string GetItemPrice(string sku) { return string.Empty; }

	public void Purchase(string sku)
	{
		Answer answer = nextAnswer;
		nextAnswer = Answer.Unpaid;
		switch (answer)
		{
		case Answer.Paid:
			owned.Add(sku);
			SmartIAPAgent.PurchaseCompleted(new SmartIAPReceipt {
				sku = sku, orderId = Guid.NewGuid().ToString(), purchaseTime = DateTime.UtcNow.Ticks });
			break;
		case Answer.Cancelled:
			SmartIAPAgent.PurchaseCancelled(sku);
			break;
		default:
			SmartIAPAgent.PurchaseFailed(sku, "payment not completed");
			break;
		}
	}

	public void RestoreCompletedTransactions()
	{
		foreach (string sku in new List<string>(owned))
			SmartIAPAgent.OwnedItemReported(sku);
		SmartIAPAgent.TransactionsRestored();
	}
}
