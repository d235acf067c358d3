/*
 * Fills a premium shop cell from its row data: icon, name, formatted quantity, and a purchase
 * description that gains a colored bonus line when the bonus quantity is positive. How the price
 * appears depends on the price item's subcategory. Diamonds and golds show the price item's icon
 * with its quantity. In-app purchases hide the icon and show the row's currency code before its
 * stored price. OnBuyButtonClicked hands the row data to the assigned OnBuyItemTriggered handler.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using TMPro;

public class BelviriaPremiumShopCellView : EnhancedScrollerCellView {

	public delegate void OnBuyItemTriggeredDelegate (BelviriaPremiumShopCellViewData value);

	public Transform graphic;
	public Image bg;

	public Image img;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemDescriptionText;
	public TextMeshProUGUI itemValueText;

	public Button buyButton;
	public Image buyIcon;
	public TextMeshProUGUI buyPriceText;

	public BelviriaPremiumShopCellViewData cellData;
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	PathologicalGames.SpawnPool gamePool;

	public void SetData (BelviriaPremiumShopCellViewData _data) {
		if (gamePool == null) {
			gamePool = PathologicalGames.PoolManager.Pools ["Game"];
		}

		cellData	=	_data;
		BelviriaSavePlayer playerData	=	BelviriaUserData.GetSelectedPlayerData ();

		img.sprite 				= 	cellData.data.icon;
		itemNameText.text 		= 	cellData.data.name;
		itemValueText.text		=	cellData.data.shopItemData.quantity.ToString ().BeautifyNumbers();

		string itemName			=	cellData.data.shopItemData.item.itemName;
		// The description is built from the BeautifyNumbers text of the quantity and the item name
		// with "(s)" appended.
		itemDescriptionText.text = "Purchase "+cellData.data.shopItemData.quantity.ToString ().BeautifyNumbers () + " " + itemName + "(s)";
		if (_data.data.bonusQuantity > 0) {
			itemDescriptionText.text += "\n<size=16><color=#C7FFFFFF>and Get More "+_data.data.bonusQuantity +" "+ itemName +"(s) for FREE.</color></size>";
		}


		// For any subcategory other than these three, the icon and price text keep whatever they
		// last held.
		if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Diamonds) {
			buyIcon.sprite			=	cellData.data.shopItemData.price.item.icon;
			buyIcon.gameObject.SetActive (true);

			buyPriceText.text		=	cellData.data.shopItemData.price.quantity.ToString ();
			buyPriceText.ConvertToMoneyFormat ();
		} else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Golds) {
			buyIcon.sprite			=	cellData.data.shopItemData.price.item.icon;
			buyIcon.gameObject.SetActive (true);

			buyPriceText.text		=	cellData.data.shopItemData.price.quantity.ToString ();
			buyPriceText.ConvertToMoneyFormat ();
		} else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.InAppPurchase) {
			buyIcon.gameObject.SetActive (false);

			// For in-app purchases the price comes from priceCurrency, set through SetPrice or
			// SetPriceWithDiscount, not from the shop asset. The code is prefixed after money
			// formatting, so "USD" yields "USD " followed by the formatted amount.
			buyPriceText.text		=	cellData.priceCurrency.ToString ();
			buyPriceText.ConvertToMoneyFormat ();
			buyPriceText.text		=	cellData.currencyCode + " " + buyPriceText.text;
		}

		// Native size is applied after the sprites are assigned, so each image takes its new
		// sprite's dimensions.
		img.SetNativeSize ();
		buyIcon.SetNativeSize ();
	}

	public void OnBuyButtonClicked () {
		if (OnBuyItemTriggered != null)
			OnBuyItemTriggered (cellData);
	}
}
