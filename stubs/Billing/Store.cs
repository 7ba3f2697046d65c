// Stand-in for the store's native billing side: the Android in-app purchase plug-in
// (com.dorbetor.sgn.appmodulekit.iap.IAPHandler) that TALVORA.InAppPurchase.NativePlugin calls through the
// Android bridge (stubs/UnityEngine/Neutral/Android.cs). It sets up at once and knows no product (no store
// catalogue, so no store price). A purchase is never paid: the store reports it pending, holds no
// transaction and hands out no receipt. Only a test's own call sets another answer: Cancelled (the player
// backs out of the store's sheet: a failure) or Paid (a transaction with its receipt, which the game then
// sends to its server). Answers reach the game's object by name on the next frame, as the plug-in's
// UnitySendMessage calls do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public static class Store
	{
		public const string ClassName = "com.dorbetor.sgn.appmodulekit.iap.IAPHandler";

		public enum Outcome { Unpaid, Cancelled, Paid }

		public static Outcome Answer = Outcome.Unpaid;

		// What the game asked for: each purchase started (product id, the server's unique id).
		public static readonly List<KeyValuePair<string, string>> Started = new List<KeyValuePair<string, string>>();
		public static readonly List<string> Consumed = new List<string>();

		static readonly Dictionary<string, string> transactions = new Dictionary<string, string>();
		static readonly Queue<KeyValuePair<string, string>> answers = new Queue<KeyValuePair<string, string>>();
		static string receiver;
		static string[] callbacks = new string[0];
		static Pump pump;

		// A call on the plug-in's Java object.
		public static object Call(string method, object[] args)
		{
			switch (method)
			{
				case "Initialize":
					receiver = (string)args[0];
					callbacks = Array.ConvertAll(args, a => a as string);
					Send(1, string.Empty);   // cbSetupFinished
					return null;
				case "canMakePayments":
					return true;
				case "getItemDetails":
					Send(3, "{\"detail\":[]}");   // cbUpdateProductList
					return null;
				case "StartPurchase":
					return Start((string)args[0], (string)args[1]);
				case "getPurchaseNum":
					return transactions.Count;
				case "getPurchaseID":
					return new List<string>(transactions.Keys)[(int)args[0]];
				case "getTransactionString":
					string data;
					return transactions.TryGetValue((string)args[0], out data) ? data : null;
				case "consumePurchase":
					Consumed.Add((string)args[0]);
					return transactions.Remove((string)args[0]);
				case "consumePurchaseAll":
					Consumed.AddRange(transactions.Keys);
					transactions.Clear();
					return null;
			}
			return null;
		}

		static bool Start(string productId, string uniqId)
		{
			Started.Add(new KeyValuePair<string, string>(productId, uniqId));
			switch (Answer)
			{
				case Outcome.Paid:
					string id = "standin-order-" + Started.Count;
					string receipt = "{\"product_id\":\"" + productId + "\",\"order_id\":\"" + id + "\",\"developer_payload\":\"" + uniqId + "\"}";
					transactions[id] = Uri.EscapeDataString(receipt);
					Send(4, id);   // cbPurchaseSuccess
					break;
				case Outcome.Cancelled:
					Send(5, "cancelled");   // cbPurchaseFailure
					break;
				default:
					Send(7, "unpaid");   // cbPurchaseDeferred
					break;
			}
			return true;
		}

		static void Send(int callback, string message)
		{
			answers.Enqueue(new KeyValuePair<string, string>(callbacks[callback], message));
			if (pump == null)
			{
				var go = new GameObject("BillingStandIn");
				UnityEngine.Object.DontDestroyOnLoad(go);
				pump = go.AddComponent<Pump>();
			}
		}

		class Pump : MonoBehaviour
		{
			void Update()
			{
				var target = GameObject.Find(receiver);
				while (target != null && answers.Count > 0)
				{
					var answer = answers.Dequeue();
					target.SendMessage(answer.Key, answer.Value);
				}
			}
		}
	}
}
