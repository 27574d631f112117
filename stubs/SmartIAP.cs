// A plain stand-in for the SmartIAP billing plug-in, which is not to be had here.
// It reports nothing by itself, so nothing is paid: the side that plays the store invokes SmartIAPAgent's callbacks.
using System;

public enum SmartIAPStoreType { GooglePlay, Amazon, AppStore }

public class SmartIAP {

	private static SmartIAP _instance;

	public static SmartIAP Instance()
	{
		if (_instance == null)
			_instance = new SmartIAP();
		return _instance;
	}
}

public class SmartIAPReceipt {
	public string sku, purchaseTime, orderId, purchaseToken, purchaseState, packageName, originalJson, developerPayload, data;
}

public static class SmartIAPAgent {
	public static Action<bool, string> OnBillingSupported;
	public static Action<bool, string> OnSubscriptionSupported;
	public static Action OnItemDataReady;
	public static Action<string> OnItemDataFailed;
	public static Action<string> OnOwnedItemReported;
	public static Action<SmartIAPReceipt> OnPurchaseCompleted;
	public static Action<string, string> OnPurchaseFailed;
	public static Action<string> OnPurchaseCancelled;
	public static Action<string> OnItemAlreadyOwned;
	public static Action<string> OnPurchaseCancelledByStore;
	public static Action<string> OnReceiptPosted;
	public static Action<string> OnFailedToPostReceipt;
	public static Action<SmartIAPStoreType> OnStoreDetected;
	public static Action OnCompletedTransactionsRestored;
	public static Action<string> OnCompletedTransactionsFailedToRestore;
}
