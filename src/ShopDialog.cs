/*
 * Store dialog that fills in prices from Purchaser, starts in the default view and can expand to
 * show all offers. Buying and restoring go to Purchaser.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : Dialog
{
	public GameObject[] ShopItemGOList;
	public GameObject ShopItemRemoveAds;
	public GameObject ShopItemRestore;
	public GameObject StoreAllOffersButton;
	public GameObject[] StoreDefaultShopItems;
	public GameObject[] StoreAllOffersShopItems;
	public GameObject LineImage;

	public void OnClickRestore()
	{
		Purchaser.instance.RestorePurchases();
	}

	public void OnBuyProduct(int index)
	{
		Purchaser.instance.BuyProduct(index);
	}

	protected override void Start()
	{
		base.Start();
		// Prices are filled in before the default view is shown, and then the remove-ads item is
		// hidden if ads are already removed.
		InitPrices();
		ShowUIStoreScreen();
		UpdateRemoveAdsButton();
	}

	public void UpdateRemoveAdsButton()
	{
		if (CUtils.IsAdsRemoved())
		{
			ShopItemRemoveAds.SetActive(false);
		}
	}

	private void InitPrices()
	{
		// The i-th item uses iapItems[i], so iapItems must have at least as many entries as
		// ShopItemGOList. Each item needs children named "Text" and "Price".
		IAPItem[] list = Purchaser.instance.iapItems;

		for (int i = 0; i < ShopItemGOList.Length; i++)
		{
			GameObject go = ShopItemGOList[i];

			Text itext = go.transform.Find("Text").GetComponent<Text>();
			Text iprice = go.transform.Find("Price").GetComponent<Text>();

			iprice.text = "$" + list[i].price;

			// Item 0 shows only its price. The others also show a coin label, for example value
			// 500 gives "500 Coins".
			if (i > 0)
			{
				itext.text = list[i].value + " Coins";
			}
		}
	}

	private void ShowUIStoreScreen()
	{
		// In the default view the all-offers list, line and restore item are hidden, and the
		// all-offers button is shown.
		LineImage.SetActive(false);
		StoreAllOffersButton.SetActive(true);
		SetActiveGameObjectsList(StoreAllOffersShopItems, false);
		SetActiveGameObjectsList(StoreDefaultShopItems, true);
		ShopItemRestore.SetActive(false);
	}

	public void OnClickStoreAllOffersButton()
	{
		LineImage.SetActive(true);
		StoreAllOffersButton.SetActive(false);
		SetActiveGameObjectsList(StoreAllOffersShopItems, true);
		// This runs after the offers list is made active, so the remove-ads item stays hidden even
		// if that list includes it.
		if (CUtils.IsAdsRemoved())
		{
			ShopItemRemoveAds.SetActive(false);
		}
		ShopItemRestore.SetActive(false);
	}

	private void SetActiveGameObjectsList(GameObject[] shopItemsList, bool value)
	{
		for (int i = 0; i < shopItemsList.Length; i++)
		{
			GameObject go = shopItemsList[i];
			go.SetActive(value);
		}
	}

	public void OnClickStoreCloseButton()
	{
		Close();
	}

}
