// Stand-in for the in-app billing SDK. There is no store here, so every purchase answers unpaid
// (PurchaseFailed) and a restore finds nothing, unless a test's own call put the item into `bought`.
using System.Collections.Generic;
using UnityEngine;

public interface IGSSInAppPurchases
{
    void PurchaseSuccessful(string id);
    void PurchaseFailed(string id);
}

public class PELDERIXInAppPurchases : MonoBehaviour
{
    public class SKU
    {
        public string ID;
    }

    public static PELDERIXInAppPurchases instance;
    public static readonly HashSet<string> bought = new HashSet<string>();
    public SKU[] SKUS;

    void Awake() { instance = this; }

    public static void PurchaseItem(string id, IGSSInAppPurchases listener)
    {
        if (bought.Contains(id))
        {
            Debug.Log("Purchase " + id + ": paid");
            listener.PurchaseSuccessful(id);
        }
        else
        {
            Debug.Log("Purchase " + id + ": failed, not paid");
            listener.PurchaseFailed(id);
        }
    }

    public static void restorePurchases(IGSSInAppPurchases listener)
    {
        Debug.Log("Restore purchases: " + bought.Count + " bought");
        foreach (var sku in instance.SKUS)
            if (bought.Contains(sku.ID)) listener.PurchaseSuccessful(sku.ID);
    }
}
