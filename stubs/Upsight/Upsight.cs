// Stand-in for the Upsight SDK (Upsight, UpsightManager): no content here, the badge count is 0.
using System;
using UnityEngine;

public static class Upsight
{
	public static void init(string appToken, string appSecret, string extra)
	{
		Debug.Log("Upsight: init");
	}

	public static void requestAppOpen()
	{
		Debug.Log("Upsight: app open");
	}

	public static void getContentBadgeNumber(string placement)
	{
		UpsightManager.BadgeCount(0);
	}
}

public static class UpsightManager
{
	public static event Action<int> badgeCountRequestSucceededEvent;

	internal static void BadgeCount(int count)
	{
		if (badgeCountRequestSucceededEvent != null) badgeCountRequestSucceededEvent(count);
	}
}
