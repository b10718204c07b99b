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

        static PurchasableItem Find(string id) =>
            Items().Find(p => p.Id == id) ?? new PurchasableItem { Id = id, name = id };

        static List<PurchasableItem> Items() => items ??= new List<PurchasableItem>
        {
            Item("noads_01", "No Ads", "Removes the ads", 0.99m),
            Item("plasma_1", "50 Plasma", "50 plasma", 0.99m),
            Item("plasma_2", "150 Plasma", "150 plasma", 1.99m),
            Item("plasma_3", "450 Plasma", "450 plasma", 4.99m),
            Item("plasma_4", "1800 Plasma", "1800 plasma", 14.99m),
        };

        static PurchasableItem Item(string id, string title, string description, decimal price) => new PurchasableItem
        {
            Id = id,
            name = title,
            localizedTitle = title,
            localizedDescription = description,
            isoCurrencySymbol = "USD",
            priceInLocalCurrency = price,
            localizedPriceString = "$" + price.ToString(System.Globalization.CultureInfo.InvariantCulture),
            AvailableToPurchase = true,
        };
    }
}
