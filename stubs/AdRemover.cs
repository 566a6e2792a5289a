// Stand-in for the in-app store: no store is reached and nothing is paid, so every purchase is
// refused and nothing is restored. Nothing makes a purchase succeed.
using UnityEngine;

public class AdRemover {

	public static AdRemover instance = new AdRemover();

	public void BuyNonConsumable(string productId)
	{
		Debug.Log("Purchase of " + productId + " failed: unpaid (store stand-in)");
	}

	public void RestorePurchases()
	{
		Debug.Log("No purchases restored (store stand-in)");
	}
}
