// Plays the Unity engine's part: a main camera, the listener on a GameObject, the store's answers
// through SmartIAPAgent with nothing paid, then the engine's quit.
using UnityEngine;

GameObject mainCamera = new GameObject();
mainCamera.tag = "MainCamera";
mainCamera.AddComponent<Camera>();

GameObject listener = new GameObject();
listener.AddComponent<SmartIAPListener>();

SmartIAPAgent.OnStoreDetected(SmartIAPStoreType.GooglePlay);
SmartIAPAgent.OnBillingSupported(true, "Billing service available");
SmartIAPAgent.OnSubscriptionSupported(true, "Subscriptions available");
SmartIAPAgent.OnItemDataReady();
SmartIAPAgent.OnPurchaseCancelled("test");
SmartIAPAgent.OnCompletedTransactionsRestored();

Object.Destroy(listener);
