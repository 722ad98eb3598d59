// Stand-ins for the ad, billing, analytics and Android helper plug-ins. No ad network and no store
// are reached: no interstitial ever loads, billing answers unpaid (a purchase fails and nothing is
// owned), analytics records nothing. Only a test's own call (SimulatePurchase) marks a product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UM_AdManager
{
	public static event Action OnInterstitialLoaded;
	public static event Action OnInterstitialLoadFail;
	public static event Action OnInterstitialClosed;

	public static void ResetActions()
	{
		OnInterstitialLoaded = null;
		OnInterstitialLoadFail = null;
		OnInterstitialClosed = null;
	}

	public static void Init() { Debug.Log("ads: no ad network in the stand-in"); }

	/// <summary>There is no ad to load, so the load fails at once.</summary>
	public static void LoadInterstitialAd()
	{
		if (OnInterstitialLoadFail != null)
		{
			OnInterstitialLoadFail();
		}
	}

	/// <summary>Nothing is loaded, so nothing shows.</summary>
	public static void ShowInterstitialAd() { }
}

public static class GoogleMobileAd
{
	public static bool IsInterstitialReady { get { return false; } }
}

public class AMN_InterstitialDismissedResult
{
	public string Error_message = "";
}

public static class AndroidRotationLockUtil
{
	public static bool AllowAutorotation() { return true; }
}

public class UM_InAppProduct
{
	public string id;
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_InAppPurchaseClient
{
	private readonly HashSet<string> owned = new HashSet<string>();
	public event Action<UM_BillingConnectionResult> OnServiceConnected;
	public event Action<UM_PurchaseResult> OnPurchaseFinished;
	public bool IsConnected { get; private set; }

	public void Connect()
	{
		IsConnected = true;
		OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
	}

	/// <summary>The stand-in store takes no payment: every purchase fails.</summary>
	public void Purchase(string productId)
	{
		OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = false, product = new UM_InAppProduct { id = productId } });
	}

	public bool IsProductPurchased(string productId) { return owned.Contains(productId); }

	/// <summary>For tests only, never called by the app: the store reports this product bought.</summary>
	public void SimulatePurchase(string productId)
	{
		owned.Add(productId);
		UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = productId });
		OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = true, product = new UM_InAppProduct { id = productId } });
	}
}

public static class UM_InAppPurchaseManager
{
	public static UM_InAppPurchaseClient Client = new UM_InAppPurchaseClient();
	public static List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
}

namespace SA.Analytics.Google
{
	public static class GA_Manager
	{
		public static void StartTracking() { }
	}
}
