// Stand-in for the Unibill in-app purchase plugin: a store that takes no payment. Every purchase
// fails as unpaid on the next frame, a restore finds nothing owned, and purchase counts stay 0.
// Only CompletePurchaseForTest, meant for tests alone, completes a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unibill
{
	public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

	public class PurchasableItem
	{
		public string Id { get; init; }
		public string name { get; init; }
		public string localizedTitle { get; init; }
		public string localizedDescription { get; init; }
		public string isoCurrencySymbol { get; init; }
		public decimal priceInLocalCurrency { get; init; }
		public string localizedPriceString { get; init; }
		public bool AvailableToPurchase { get; init; }
	}

	public class PurchaseEvent
	{
		public PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
		public PurchasableItem PurchasedItem { get; }
	}

	public class PurchaseFailedEvent
	{
		public PurchaseFailedEvent(PurchasableItem item, string reason) { PurchasedItem = item; Reason = reason; }
		public PurchasableItem PurchasedItem { get; }
		public string Reason { get; }
	}

	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<PurchasableItem> onPurchaseDeferred;

		static List<PurchasableItem> items;
		static Dictionary<string, int> counts;

		public static PurchasableItem[] AllPurchasableItems => Items().ToArray();

		public static void Initialise() => Engine.Later(() => onBillerReady?.Invoke(UnibillState.SUCCESS));

		public static void initiatePurchase(string id)
		{
			PurchasableItem item = Find(id);
			Engine.Later(() => onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, "Not paid: the stand-in store takes no payment.")));
		}

		public static void restoreTransactions() => Engine.Later(() => onTransactionsRestored?.Invoke(true));

		public static int GetPurchaseCount(string id) =>
			counts != null && counts.TryGetValue(id, out int n) ? n : 0;

		public static int GetPurchaseCount(PurchasableItem item) => GetPurchaseCount(item.Id);

		/// <summary>For tests only: completes a purchase of id, counting it and raising onPurchaseCompleteEvent.</summary>
		public static void CompletePurchaseForTest(string id)
		{
			counts ??= new Dictionary<string, int>();
			counts[id] = GetPurchaseCount(id) + 1;
			onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(Find(id)));
		}

		// There is no store catalogue here: an item is known once the game names it.
		static PurchasableItem Find(string id)
		{
			PurchasableItem item = Items().Find(p => p.Id == id);
			if (item == null)
				Items().Add(item = new PurchasableItem { Id = id, name = id, localizedTitle = id, AvailableToPurchase = true });
			return item;
		}

		static List<PurchasableItem> Items() => items ??= new List<PurchasableItem>();
	}
}
