/*
 * Shows one black market offer with the item, its remaining stock for the selected player and its
 * price. Buying is enabled only when stock remains and the player holds enough of the price
 * currency. Clicks pass cellData, not the cell, to OnBuyItemTriggered.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using static HGC;
using TMPro;
using PathologicalGames;

public class BelviriaBlackMarketCellViewData
{
    public BelviriaMaterialShopData data;
}

public class BelviriaBlackMarketCellView : EnhancedScrollerCellView
{
    public Transform graphic;
    public Image bg;
    public Image img;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemDescriptionText;
    public TextMeshProUGUI itemQuantityText;
    public Button buyButton;
    public Image buyIcon;
    public TextMeshProUGUI buyPriceText;
    /// <summary>
    /// Stock colors, all white unless set in the inspector: max for 5 or more left, mid for 1 to 4,
    /// min for none.
    /// </summary>
    public Color maxRemainColor = Color.white;
    public Color midRemainColor = Color.white;
    public Color minRemainColor = Color.white;
    [System.NonSerializedAttribute]
    public BelviriaBlackMarketCellViewData cellData;
    public OnBuyItemTriggeredDelegate OnBuyItemTriggered;
    StringBuilder shopDesc;
    private SpawnPool gamePool;
    public void SetData(BelviriaBlackMarketCellViewData _data)
    {
        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];

        cellData = _data;
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        BelviriaMaterialShopData matItem = cellData.data;
        img.sprite = matItem.item.icon;
        img.SetNativeSize();
        itemNameText.text = matItem.item.itemName;
        itemDescriptionText.text = matItem.item.itemDesc;

        // Remaining stock comes from the player's save by item id, not from the shop definition.
        int itemQuantity = player.GetCurrentBlackMarketItemDataQuantity(matItem.item.id);
        if (itemQuantity > 0)
        {
            itemQuantityText.text = itemQuantity + " Item(s) Left";
        }
        else
        {
            itemQuantityText.text = "Sold Out !!";
        }

        // For example, 3 left selects midRemainColor and 0 selects minRemainColor.
        if (itemQuantity >= 5)
            itemQuantityText.color = maxRemainColor;
        else if (itemQuantity > 0)
            itemQuantityText.color = midRemainColor;
        else
            itemQuantityText.color = minRemainColor;

        buyIcon.sprite = matItem.price.item.icon;
        buyIcon.SetNativeSize();
        int priceValue = matItem.price.quantity;
        buyPriceText.text = priceValue + "";
        // The text is set first so the money formatting extension works on the price digits.
        buyPriceText.ConvertToMoneyFormat();

        // Affordability depends on the price currency: golds and diamonds compare against the
        // player's totals, and any other item compares against its saved inventory quantity. For
        // example, a 200 gold price with 150 golds disables the button.
        if (matItem.price.item.subCategory == ItemSubCategory.Golds)
        {
            buyButton.interactable = ((float)player.golds >= matItem.price.quantity);
        }
        else if (matItem.price.item.subCategory == ItemSubCategory.Diamonds)
        {
            buyButton.interactable = ((float)player.diamonds >= matItem.price.quantity);
        }
        else
        {
            buyButton.interactable = player.GetSavedItemQuantity(matItem.price.item.id) >= matItem.price.quantity;
        }

        // Sold out disables buying even if the player can afford it, so this check must come after
        // the currency check.
        if (itemQuantity <= 0)
        {
            buyButton.interactable = false;
        }

        //display image
        img.SetNativeSize();
        buyIcon.SetNativeSize();
    }

    public void OnBuyButtonClicked()
    {
        if (OnBuyItemTriggered != null)
        {
            OnBuyItemTriggered(cellData);
        }
    }

    public delegate void OnBuyItemTriggeredDelegate(BelviriaBlackMarketCellViewData value);
}
