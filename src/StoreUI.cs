/*
 * Runs the store screen. Free requests a reward video, Buy purchases the pro version unless it is
 * already owned, Restore replays transactions, and Close hands back to the in-game menu and plays
 * the close animation. EcomManager calls it back with ad and store events: a successful purchase
 * or restore closes the store, and a shown or failed video resets Free.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using ChartboostSDK;

public class StoreUI : MonoBehaviour, IBannerDispatcher, IRewardVideoDispatcher, IMarketPurchesDispatcher, ITransactionRestoreDispatcher, ITouchTargetedDelegate
{
	public bool RestoreVisible
	{
		set
		{
			Restore.SetActive(value);
		}
	}
	
	public GameObject Free;
	public GameObject Restore;
	public GameObject Buy;
	/// <summary>
	/// Set when a reward video request is accepted and cleared by OnShow or OnFail. While it is
	/// set, repeat taps on Free are ignored.
	/// </summary>
	private bool _FreeButtonIsBusy;
	
	public void RemoveMe()
	{
		GameObject.Destroy(gameObject);
	}

	public void OnFreeClick()
	{
		Debug.Log("Clicked Free");
		if(_FreeButtonIsBusy)
		{
			return;
		}

		bool result = Singleton<EcomManager>.Instance.TryShowRewardVideo(this);
		if(result)
		{
			Free.GetComponentInChildren<TextMesh>().text = string.Empty;
			Free.GetComponentInChildren<Animator>().SetTrigger("Show");
			_FreeButtonIsBusy = true;
		}
	}

	public void OnCloseClick()
	{
		Debug.Log("Close");
		// The menu is found by object name. If there is no such object, only the close animation
		// runs.
		GameObject menu = GameObject.Find("InGameMenu");

		if (menu)
		{
			InGameMenu script = menu.GetComponent<InGameMenu>();
			script.OnMenuButtonClick();
		}

		GetComponent<Animator>().SetTrigger("Close");
	}

	public void OnRestoreClick()
	{
		Debug.Log("Restore");
		Singleton<EcomManager>.Instance.RestoreTransactions(this);
	}

	public void OnBuyClick()
	{
		Debug.Log("Buy");
		if(!Singleton<EcomManager>.Instance.IsProVersion())
		{
			Singleton<EcomManager>.Instance.BuyProVersion(this);
		}
	}
	
	void Start()
	{
		// Registered here and removed in OnDestroy. Because TouchBegan always returns true, every
		// touch passed to this object is claimed.
		Singleton<TouchDispatcher>.Instance.addTargetedDelegate(this, -200, true);
		GA.API.Design.NewEvent(string.Format("{0}:{1}", SettingsManager.Instance.UserEvent, SettingsManager.Instance.OpenStoreEvent));
		RestoreVisible = false;
	}
	
	void OnDestroy()
	{
		// The dispatcher is checked first because it may already be destroyed when this object is.
		if (Singleton<TouchDispatcher>.Instance)
		{
			Singleton<TouchDispatcher>.Instance.removeDelegate(this);
		}
	}

	public bool TouchBegan(Vector2 position, int fingerId)
	{
		return true;
	}
	
	public void TouchMoved(Vector2 position, int fingerId) { }

	public void TouchEnded(Vector2 position, int fingerId) { }

	public void TouchCanceled(Vector2 position, int fingerId)  { }

	public bool IsMultiTouchSupported()
	{
		return false;
	}
	
	/// <summary>
	/// Showing the video clears the busy state and restores the Free label. OnFail does the same
	/// but shows a retry message instead.
	/// </summary>
	public void OnShow(CBLocation location)
	{
		Free.GetComponentInChildren<TextMesh>().text = "Free";
		Free.GetComponentInChildren<Animator>().SetTrigger("Hide");
		_FreeButtonIsBusy = false;
	}
	
	public void OnDissmised(CBLocation location)
	{
		
	}
	
	public void OnClose(CBLocation location)
	{
		
	}

	public void OnClick(CBLocation location)
	{
		
	}
	
	public void OnFail(CBLocation location, CBImpressionError error)
	{
		Debug.Log("Faild to load add. Show \"Try again later\"");
		Free.GetComponentInChildren<TextMesh>().text = "Try again\nlater";
		Free.GetComponentInChildren<Animator>().SetTrigger("Hide");
		_FreeButtonIsBusy = false;
	}

	public void OnCompleted(CBLocation location, int rewardCount)
	{

	}

	public void OnMarketPurchaseCancelled(PurchasableVirtualItem purchasable)
	{
	
	}

	/// <summary>
	/// Any completed market purchase closes the store.
	/// </summary>
	public void OnMarketPurchase(PurchasableVirtualItem purchasable, string payload, Dictionary<string, string> extras)
	{
		OnCloseClick();
	}

	public void OnMarketPurchaseStarted(PurchasableVirtualItem purchasable)
	{
	
	}

	public void OnMarketRefund(PurchasableVirtualItem purchasable)
	{
	
	}

	/// <summary>
	/// A failed restore leaves the store open.
	/// </summary>
	public void OnRestoreTransactionsFinished(bool success)
	{
		if (success)
		{
			OnCloseClick();
		}
	}

	public void OnRestoreTransactionsStarted()
	{
	
	}
}
