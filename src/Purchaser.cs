/*
 * Singleton behaviour that buys the items listed in iapItems through Billing.Store: the item at
 * index 0 removes ads, and any other item credits its value to the currency balance.
 * RestorePurchases re-applies only the ad removal, and only when the store reports that first
 * product owned.
 */
using Billing;
using UnityEngine;

public class Purchaser : MonoBehaviour
{
    public static Purchaser instance;

    public IAPItem[] iapItems;

    void Awake()
    {
        instance = this;
    }

    public void BuyProduct(int index)
    {
        IAPItem item = iapItems[index];
        // A failed purchase grants nothing.
        if (!Store.Purchase(item.productID)) return;

        if (index == 0)
        {
            RemoveAds();
        }
        else
        {
            CurrencyController.CreditBalance(item.value);
        }
    }

    public void RestorePurchases()
    {
        if (Store.IsOwned(iapItems[0].productID))
        {
            RemoveAds();
        }
    }

    void RemoveAds()
    {
        CUtils.SetRemoveAds(true);
        ShopDialog shopDialog = FindObjectOfType<ShopDialog>();
        if (shopDialog != null)
        {
            shopDialog.UpdateRemoveAdsButton();
        }
    }
}
