using System;
using UnityEngine;

/// <summary>
/// In-app purchases, on the object "IABAndroidManager". Purchases go through the store's billing
/// service; a paid gold pack reaches Globals.PurchasedItemPack.
/// </summary>
[Serializable]
public class IAP : MonoBehaviour
{
	public static IAP instance;

	public string[] productsGemRegular;

	public void Awake()
	{
		instance = this;
	}

	public void BuyProduct(string productId)
	{
		Billing.Purchase(productId, PurchaseSucceeded, PurchaseFailed);
	}

	void PurchaseSucceeded(string productId)
	{
		int pack = Array.IndexOf(new string[] { Constants.IAP_GOLD_PACK1, Constants.IAP_GOLD_PACK2, Constants.IAP_GOLD_PACK3 }, productId) + 1;
		if (pack > 0)
			Globals.m_instance.PurchasedItemPack(pack);
	}

	void PurchaseFailed(string productId, string error)
	{
		Debug.Log("Purchase of " + productId + " failed: " + error);
	}
}
