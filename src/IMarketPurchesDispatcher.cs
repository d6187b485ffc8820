/*
 * Receives Soomla market purchase events for an item; a completed purchase also brings its payload
 * and a string map of extras.
 */
using System.Collections.Generic;
using Soomla.Store;

public interface IMarketPurchesDispatcher
{
	void OnMarketPurchaseStarted(PurchasableVirtualItem purchasable);
	void OnMarketPurchaseCancelled(PurchasableVirtualItem purchasable);
	void OnMarketRefund(PurchasableVirtualItem purchasable);
	void OnMarketPurchase(PurchasableVirtualItem purchasable, string payload, Dictionary<string, string> extras);
}
