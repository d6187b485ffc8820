/*
 * Soomla store catalog with one lifetime good, the pro version, bought through the market for 0.99
 * under PRO_VERSION_ITEM_ID. It sits in a single "General" category, and there are no currencies
 * or currency packs.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;

public class NimbleSquigglesStore : IStoreAssets {
	public const string PRO_VERSION_ITEM_ID	= "com.melvifen.squiggle.pro_version";
	
	/// <summary>
	/// The category lists the good by the same item ID constant, so both must change together.
	/// </summary>
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory("General", new List<string>(new[]{PRO_VERSION_ITEM_ID}));

	public static VirtualGood 	PRO_VERSION = new LifetimeVG ("Pro version", "No More Ads! and ulimitet hints", PRO_VERSION_ITEM_ID, new PurchaseWithMarket (PRO_VERSION_ITEM_ID, 0.99));

	public int GetVersion() {
		return 0;
	}

	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[0];
	}
	
	public VirtualGood[] GetGoods() {
		return new [] {PRO_VERSION};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[0];
	}
	
	public VirtualCategory[] GetCategories() {
		return new [] { GENERAL_CATEGORY };
	}
}
