// Stand-in for the Soomla SDK's event objects (Soomla.Store.StoreEvents, Soomla.CoreEvents): the store's static events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
	public class CoreEvents : MonoBehaviour
	{
	}
}

namespace Soomla.Store
{
	public class StoreEvents : MonoBehaviour
	{
		public delegate void Action();

		public static event Action OnSoomlaStoreInitialized;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		/// <summary>
		/// Never raised here, as no purchase is ever paid.
		/// </summary>
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketRefund;
		public static event Action OnRestoreTransactionsStarted;
		public static event Action<bool> OnRestoreTransactionsFinished;

		internal static void Initialized()
		{
			if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized();
		}

		// Billing answers unpaid: the purchase starts, then is cancelled.
		internal static void PurchaseUnpaid(PurchasableVirtualItem item)
		{
			if (OnMarketPurchaseStarted != null) OnMarketPurchaseStarted(item);
			if (OnMarketPurchaseCancelled != null) OnMarketPurchaseCancelled(item);
		}

		internal static void Restored()
		{
			if (OnRestoreTransactionsStarted != null) OnRestoreTransactionsStarted();
			// Always reports success here; in Soomla the flag carries the store's restore result.
			if (OnRestoreTransactionsFinished != null) OnRestoreTransactionsFinished(true);
		}
	}
}
