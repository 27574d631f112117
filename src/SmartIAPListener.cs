/*
 * Keeps one persistent component subscribed to the static SmartIAPAgent events and turns store
 * results into game actions. OnEnable attaches every handler and OnDisable detaches the same set,
 * so the agent only calls listeners that are active. Purchase, ownership and restore results are
 * routed by SKU to methods on the main camera through Unity's SendMessage, while the other events
 * are only logged. Awake uses a static flag so the first listener survives scene loads and later
 * copies destroy themselves.
 */
using UnityEngine;

public class SmartIAPListener : MonoBehaviour {

#region properties

	/// <summary>
	/// Gates every Debug.Log in this class; it starts true and nothing shown changes it, so logging
	/// is on unless this value is edited.
	/// </summary>
	private bool _debug = true;
	
#endregion
	
#region unity methods

	/// <summary>
	/// Raises the enable event.
	/// 
	/// Here add all listeners necessary for the U3D SmartIAP methods
	/// 
	/// </summary>
	void OnEnable()
	{
		// Each += here has a matching -= in OnDisable; without that pairing, enabling the
		// component again would add a second copy of each handler and every event would fire
		// twice.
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
	
	/// <summary>
	/// Raises the disable event.
	/// 
	/// Remove all listeners in the SmartIAP methods
	/// 
	/// </summary>
	void OnDisable()
	{
		// Removing the handlers keeps the static events from holding a reference to a disabled or
		// destroyed listener, which would otherwise still receive callbacks.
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
#endregion
	
	
#region private methods

	/// <summary>
	/// The support and store callbacks below only log their arguments and change no game state.
	/// </summary>
	private void OnBillingSupported(bool supported, string response)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnBillingSupported: supported -> "+supported+", response -> "+response);
	}
	
	private void OnSubscriptionSupported(bool supported, string response)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnSubscriptionSupported: supported -> "+supported+", response -> "+response);
	}
	
	private void OnStoreDetected(SmartIAPStoreType store)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnStoreDetected Fired. Detected Store -> "+store.ToString());
	}
	
	private void OnItemDataReady()
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnItemDataReady() Fired.");
		
	}
	
	private void OnItemDataFailed(string err)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnItemDataFailed Fired. Err -> "+err);
	}
	
	private void OnOwnedItemReported(string sku)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnOwnedItemReported("+sku+") Fired.");
		
		// The SKU tests are exact, case-sensitive string comparisons with no else, and the
		// literals are distinct, so one SKU sends at most one message. For example, "p10" sends
		// "p10", while "P10" matches nothing and is dropped silently.
		if(sku == "unlockall")
			Camera.main.SendMessage("unlockall");
		

		
		// Both "P4" and "p4" send the same "p4" message.
		if(sku == "P4")
			Camera.main.SendMessage("p4");
		
		if(sku == "p4")
			Camera.main.SendMessage("p4");
		
			if(sku == "p5")
			Camera.main.SendMessage("p5");
		
			if(sku == "p6")
			Camera.main.SendMessage("p6");
		
			if(sku == "p7")
			Camera.main.SendMessage("p7");
		
			if(sku == "p8")
			Camera.main.SendMessage("p8");
		
			if(sku == "p9")
			Camera.main.SendMessage("p9");
		
			if(sku == "p10")
			Camera.main.SendMessage("p10");
		
			if(sku == "p11")
			Camera.main.SendMessage("p11");
		
			if(sku == "p12")
			Camera.main.SendMessage("p12");
		
			if(sku == "p13")
			Camera.main.SendMessage("p13");
			
	}
	
	/// <summary>
	/// Maps a completed purchase's SKU to a camera message, as in the ownership handlers. A camera
	/// tagged MainCamera must exist when this fires, because Camera.main is dereferenced directly.
	/// </summary>
	private void OnPurchaseCompleted(SmartIAPReceipt receipt)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnPurchaseCompleted Fired.\n"+
						"{\n"+
						"  sku -> "+receipt.sku+", \n"+
						"  purchaseTime -> "+receipt.purchaseTime+", \n"+
						"  orderId -> "+receipt.orderId+", \n"+
						"  purchaseToken -> "+receipt.purchaseToken+", \n"+
						"  purchaseState -> "+receipt.purchaseState+", \n"+
						"  packageName -> "+receipt.packageName+", \n"+
						"  originalJson -> "+receipt.originalJson+", \n"+
						"  developerPayload -> "+receipt.developerPayload+", \n"+
						"  data -> "+receipt.data+"\n"+
						"}\n");
		
		// The "test", "test2" and "test3" SKUs are handled only here, not in OnOwnedItemReported
		// or OnItemAlreadyOwned.
		if(receipt.sku == "test")
			Camera.main.SendMessage("VijfHints");
		
		if(receipt.sku == "test2")
			Camera.main.SendMessage("TwintigHints");
		
		if(receipt.sku == "test3")
			Camera.main.SendMessage("VeertigHints");
		
		// From here on, the mapping repeats the one in OnOwnedItemReported, so a new SKU has to be
		// added to all three handlers to behave the same on purchase, ownership report and
		// already-owned.
		if(receipt.sku == "unlockall")
			Camera.main.SendMessage("unlockall");
		
		
		
		if(receipt.sku == "P4")
			Camera.main.SendMessage("p4");
		
		if(receipt.sku == "p4")
			Camera.main.SendMessage("p4");
		
		if(receipt.sku == "p5")
			Camera.main.SendMessage("p5");
		
		if(receipt.sku == "p6")
			Camera.main.SendMessage("p6");
		
		if(receipt.sku == "p7")
			Camera.main.SendMessage("p7");
		
		if(receipt.sku == "p8")
			Camera.main.SendMessage("p8");
		
		if(receipt.sku == "p9")
			Camera.main.SendMessage("p9");
		
		if(receipt.sku == "p10")
			Camera.main.SendMessage("p10");
		
		if(receipt.sku == "p11")
			Camera.main.SendMessage("p11");
		
		if(receipt.sku == "p12")
			Camera.main.SendMessage("p12");
		
		if(receipt.sku == "p13")
			Camera.main.SendMessage("p13");
	}
	
	private void OnPurchaseFailed(string sku, string err)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnPurchaseFailed Fired. sku -> "+sku+", err -> "+err);
	}
	
	private void OnPurchaseCancelled(string sku)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnPurchaseCancelled Fired. sku -> "+sku);
	}
	
	private void OnItemAlreadyOwned(string sku)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnItemAlreadyOwned("+sku+") Fired.");
		
		// Repeats the OnOwnedItemReported mapping, so an item the store reports as already owned
		// still sends its message to the main camera.
		if(sku == "unlockall")
			Camera.main.SendMessage("unlockall");
		
		
		
		if(sku == "P4")
			Camera.main.SendMessage("p4");
		
		if(sku == "p4")
			Camera.main.SendMessage("p4");
		
		if(sku == "p5")
			Camera.main.SendMessage("p5");
		
		if(sku == "p6")
			Camera.main.SendMessage("p6");
		
		if(sku == "p7")
			Camera.main.SendMessage("p7");
		
		if(sku == "p8")
			Camera.main.SendMessage("p8");
		
		if(sku == "p9")
			Camera.main.SendMessage("p9");
		
		if(sku == "p10")
			Camera.main.SendMessage("p10");
		
		if(sku == "p11")
			Camera.main.SendMessage("p11");
		
		if(sku == "p12")
			Camera.main.SendMessage("p12");
		
		if(sku == "p13")
			Camera.main.SendMessage("p13");
	}
	
	private void OnPurchaseCancelledByStore(string sku)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnPurchaseCancelledByStore: sku -> "+sku);
	}
	
	private void OnReceiptPosted(string response)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnReceiptPosted Fired. Server Response: "+response);
	}
	
	private void OnFailedToPostReceipt(string err)
	{
		if (_debug)
			Debug.Log(GetType().ToString() + " - OnFailedToPostReceipt Fired. Err: "+err);
	}

	private void OnCompletedTransactionsRestored()
	{
		if(_debug)
			Debug.Log(GetType().ToString() + " - OnCompletedTransactionsRestored() Fired.");


		// The message is sent whether or not _debug is set; only the log line depends on it.
		Camera.main.SendMessage("TransactionsRestored");

	}

	private void OnCompletedTransactionsFailedToRestore(string err)
	{
		if(_debug)
			Debug.Log(GetType().ToString() + " - OnCompletedTransactionsFailedToRestore Fired. err -> "+err);

		// The error text is only logged; the camera receives just the failure message name, with
		// no argument.
		Camera.main.SendMessage("TransactionsRestoredFailed");
	}
	#endregion

	// helps to keep single listener for app life
	private static bool _instanceFound = false;
	/// <summary>
	/// Awake runs before OnEnable. A duplicate still subscribes in OnEnable because Destroy is
	/// deferred to the end of the frame, and it unsubscribes again in OnDisable when it is
	/// destroyed.
	/// </summary>
	private void Awake()
	{
		// The static flag stays true for the life of the app once set, so every listener created
		// later, including one in a reloaded scene, destroys its whole GameObject.
		if (_instanceFound)  {
			Destroy(gameObject);
	  } else {
			_instanceFound = true;
			// Passing the component makes Unity keep its GameObject across scene loads, so the
			// event subscriptions persist.
			DontDestroyOnLoad(this);

			//instantiate your singleton if needed
			SmartIAP.Instance();
	  }
	}
}
