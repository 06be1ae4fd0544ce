// Stand-in for the in-app purchase plug-in's IAPGooglePlay and IAPListener (Google Play billing, not rebuilt):
// billing answers unpaid. Init answers Success; price lists and payments answer Error, unless a test itself
// turns on paid answers.
using System.Collections.Generic;
using System.Linq;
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

	// The prices billing gives with paid answers, by product id.
	internal static readonly Dictionary<string, string> PricesForTests = new Dictionary<string, string>();

	// Products paid for (paid answers only), in order.
	internal static readonly List<string> Purchases = new List<string>();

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
		var products = (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
		string answer;
		if (PaidAnswersForTests && listener != null && products.Count > 0 && products.All(p => PricesForTests.ContainsKey(p)))
		{
			answer = Json.Serialize(new Dictionary<string, object>
			{
				{ "code", "Success" },
				{ "items", products.Select(p => (object)new Dictionary<string, object> { { "product", p }, { "price", PricesForTests[p] } }).ToList() }
			});
		}
		else
		{
			answer = Code("Error");
		}
		Engine.Record("Google Play billing: prices of " + string.Join(",", products) + " answered " + (answer == Code("Error") ? "Error" : "Success"));
		if (listener != null)
		{
			listener.OnGetItem(answer);
		}
	}

	public static void Pay(string productId)
	{
		var paid = PaidAnswersForTests && listener != null && !string.IsNullOrEmpty(productId);
		if (paid)
		{
			Purchases.Add(productId);
		}
		Engine.Record("Google Play billing: purchase of " + productId + " answered " + (paid ? "Success" : "Error"));
		if (listener != null)
		{
			listener.OnPayment(Json.Serialize(new Dictionary<string, object> { { "code", paid ? "Success" : "Error" }, { "product", productId } }));
		}
	}

	// Back to unpaid answers with no listener and no purchases.
	internal static void Reset()
	{
		PaidAnswersForTests = false;
		PricesForTests.Clear();
		Purchases.Clear();
		listener = null;
	}

	static string Code(string code)
	{
		return Json.Serialize(new Dictionary<string, object> { { "code", code } });
	}
}
