// Stand-in for the Soomla store SDK (Soomla.Store): a billing stand-in that answers unpaid, balances kept in PlayerPrefs.
using System;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		const string RestoredKey = "soomla.restored";

		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.Assets = storeAssets;
			StoreEvents.Initialized();
		}

		// Nothing to restore here.
		public static void RestoreTransactions()
		{
			PlayerPrefs.SetInt(RestoredKey, 1);
			PlayerPrefs.Save();
			StoreEvents.Restored();
		}

		public static bool TransactionsAlreadyRestored()
		{
			return PlayerPrefs.GetInt(RestoredKey, 0) == 1;
		}
	}

	public static class StoreInfo
	{
		internal static IStoreAssets Assets;

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			return Find(i => i.PurchaseType is PurchaseWithMarket && ((PurchaseWithMarket)i.PurchaseType).MarketItem.ProductId == productId);
		}

		internal static PurchasableVirtualItem Find(Predicate<PurchasableVirtualItem> match)
		{
			return Assets == null ? null : Array.Find<PurchasableVirtualItem>(Assets.GetGoods(), match);
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId)
		{
			return PlayerPrefs.GetInt("soomla.balance." + itemId, 0);
		}

		public static void GiveItem(string itemId, int amount)
		{
			// Any item id is taken here; Soomla throws VirtualItemNotFoundException for an id no
			// asset declares.
			PlayerPrefs.SetInt("soomla.balance." + itemId, GetItemBalance(itemId) + amount);
			PlayerPrefs.Save();
		}

		public static void TakeItem(string itemId, int amount)
		{
			GiveItem(itemId, -amount);
		}

		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.Find(i => i.ItemId == itemId);
			if (item == null)
			{
				// Only logged here; Soomla throws VirtualItemNotFoundException for an unknown id.
				Debug.LogError("Soomla: no item " + itemId);
				return;
			}
			Debug.Log("Soomla: buying " + itemId + " (billing answers unpaid)");
			StoreEvents.PurchaseUnpaid(item);
		}
	}
}
