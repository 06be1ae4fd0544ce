// Stand-in for the in-app purchase plug-in's IAPGooglePlay and IAPListener (Google Play billing, not rebuilt):
// billing answers unpaid. Init answers Success; price lists answer Error, and payments too, unless a test
// itself turns on paid answers.
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

// The object that billing answers, each answer a JSON text with a "code" of Success, Processing or Error.
public interface IAPListener
{
	string GetListenerName();
	void OnInit(string json);
	void OnPayment(string json);
	void OnGetItem(string json);
	void OnGetItemInbox(string json);
}

public static class IAPGooglePlay
{
	// Off: billing answers unpaid. Only a test's own code turns this on; the player never does.
	internal static bool PaidAnswersForTests;

	static IAPListener listener;

	public static void Init(IAPListener iapListener)
	{
		listener = iapListener;
		Engine.Record("Google Play billing: started for " + (iapListener == null ? "nobody" : iapListener.GetListenerName()));
		if (listener != null)
		{
			listener.OnInit(Code("Success"));
		}
	}

	public static void GetItemList(string ids)
	{
		Engine.Record("Google Play billing: prices of " + ids + " answered Error");
		if (listener != null)
		{
			listener.OnGetItem(Code("Error"));
		}
	}

	public static void Pay(string productId)
	{
		var paid = PaidAnswersForTests && listener != null && !string.IsNullOrEmpty(productId);
		Engine.Record("Google Play billing: purchase of " + productId + " answered " + (paid ? "Success" : "Error"));
		if (listener != null)
		{
			listener.OnPayment(Json.Serialize(new Dictionary<string, object> { { "code", paid ? "Success" : "Error" }, { "product", productId } }));
		}
	}

	// Back to unpaid answers with no listener.
	internal static void Reset()
	{
		PaidAnswersForTests = false;
		listener = null;
	}

	static string Code(string code)
	{
		return Json.Serialize(new Dictionary<string, object> { { "code", code } });
	}
}
