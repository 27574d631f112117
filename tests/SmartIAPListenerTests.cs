/*
 * Tests play the store by invoking SmartIAPAgent's static callbacks and check which messages reach
 * the main camera's Receiver and what the listener logs. The static constructor builds one camera
 * with a Receiver and one listener, shared by every test. Each test's constructor clears
 * Receiver.got and points the console at a fresh StringWriter, so the assertions see only that
 * test's messages and log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Records the messages that reach the main camera; the game's own receivers are not part of this code.
public class Receiver : MonoBehaviour {

	public static List<string> got = new List<string>();

	/// <summary>
	/// CallerMemberName records the calling receiver's own name, so p5 adds "p5".
	/// </summary>
	private void Got([CallerMemberName] string message = "") { got.Add(message); }

	void VijfHints() { Got(); }
	void TwintigHints() { Got(); }
	void VeertigHints() { Got(); }
	void unlockall() { Got(); }
	void p4() { Got(); }
	void p5() { Got(); }
	void p6() { Got(); }
	void p7() { Got(); }
	void p8() { Got(); }
	void p9() { Got(); }
	void p10() { Got(); }
	void p11() { Got(); }
	void p12() { Got(); }
	void p13() { Got(); }
	void TransactionsRestored() { Got(); }
	void TransactionsRestoredFailed() { Got(); }
}

// One class, so that no two tests run at once: the listener's flag and the agent's callbacks are static.
public class SmartIAPListenerTests {

	private static readonly SmartIAPListener listener;
	/// <summary>
	/// One writer per test instance, so LogsTheStoresState can compare the whole log exactly, with
	/// "\n" line ends.
	/// </summary>
	private readonly StringWriter log = new StringWriter();

	static SmartIAPListenerTests()
	{
		GameObject mainCamera = new GameObject();
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<Receiver>();
		listener = new GameObject().AddComponent<SmartIAPListener>();
	}

	public SmartIAPListenerTests()
	{
		Receiver.got.Clear();
		Console.SetOut(log);
	}

	private static void Buy(string sku)
	{
		// The null check lets a test buy while no handler is set on the agent.
		SmartIAPAgent.OnPurchaseCompleted?.Invoke(new SmartIAPReceipt { sku = sku });
	}

	[Fact]
	public void OneListenerForTheAppsLife()
	{
		// A second listener: the single expected "VijfHints" checks that one purchase is rewarded
		// once, not once per listener.
		new GameObject().AddComponent<SmartIAPListener>();
		Buy("test");
		Assert.Equal(new[] { "VijfHints" }, Receiver.got);
	}

	[Fact]
	public void FollowsTheStoreWhileEnabled()
	{
		// While disabled, the listener is expected to ignore the purchase, so only p5 is recorded
		// after re-enabling.
		listener.enabled = false;
		Buy("unlockall");
		listener.enabled = true;
		Buy("p5");
		Assert.Equal(new[] { "p5" }, Receiver.got);
	}

	[Fact]
	public void LogsTheStoresState()
	{
		SmartIAPAgent.OnBillingSupported(true, "ready");
		SmartIAPAgent.OnPurchaseFailed("p6", "declined");
		Assert.Equal("SmartIAPListener - OnBillingSupported: supported -> True, response -> ready\n"
			+ "SmartIAPListener - OnPurchaseFailed Fired. sku -> p6, err -> declined\n", log.ToString());
	}

	[Fact]
	public void RewardsACompletedPurchaseBySku()
	{
		SmartIAPAgent.OnPurchaseCompleted(new SmartIAPReceipt { sku = "test", orderId = "GPA.1", purchaseToken = "token", data = "signed" });
		Buy("test2");
		Buy("test3");
		Buy("unlockall");
		Assert.Equal(new[] { "VijfHints", "TwintigHints", "VeertigHints", "unlockall" }, Receiver.got);
		// The expected log shows a null field, such as purchaseTime, as an empty value.
		Assert.Contains("  sku -> test, \n  purchaseTime -> , \n  orderId -> GPA.1, \n  purchaseToken -> token, \n", log.ToString());
		Assert.Contains("  data -> signed\n}\n", log.ToString());
	}

	[Fact]
	public void UnlocksWhatIsOwned()
	{
		SmartIAPAgent.OnOwnedItemReported("p5");
		SmartIAPAgent.OnItemAlreadyOwned("unlockall");
		Assert.Equal(new[] { "p5", "unlockall" }, Receiver.got);
	}

	[Fact]
	public void ReportsARestore()
	{
		SmartIAPAgent.OnCompletedTransactionsRestored();
		SmartIAPAgent.OnCompletedTransactionsFailedToRestore("no network");
		Assert.Equal(new[] { "TransactionsRestored", "TransactionsRestoredFailed" }, Receiver.got);
		Assert.Contains("OnCompletedTransactionsFailedToRestore Fired. err -> no network", log.ToString());
	}

	[Fact]
	public void P4AndP13AreMappedInEachCallback()
	{
		// Three callbacks times three skus give nine messages, and the upper-case "P4" is expected
		// to reach p4 just as "p4" does.
		foreach (Action<string> reward in new Action<string>[] { Buy, SmartIAPAgent.OnOwnedItemReported, SmartIAPAgent.OnItemAlreadyOwned }) {
			reward("P4");
			reward("p4");
			reward("p13");
		}
		Assert.Equal(new[] { "p4", "p4", "p13", "p4", "p4", "p13", "p4", "p4", "p13" }, Receiver.got);
	}

	[Fact]
	public void OtherSkusSendNothing()
	{
		// "test" rewards a purchase but is expected to send nothing when reported as owned.
		Buy("p14");
		SmartIAPAgent.OnOwnedItemReported("test");
		SmartIAPAgent.OnItemAlreadyOwned("test3");
		Assert.Empty(Receiver.got);
	}
}
