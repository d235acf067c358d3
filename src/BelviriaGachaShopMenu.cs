/*
 * Shows one gacha offer in a scroller cell: name, description, icons, background color and one of
 * two buy buttons whose price and interactability come from the selected player's balances.
 * SetData must run before OnBuyButtonClicked, which hands the stored cell data to whatever handler
 * the owning scroll view assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
public class BelviriaGachaCellView : EnhancedScrollerCellView
{
	public delegate void OnBuyItemTriggeredDelegate(BelviriaGachaCellViewData value);

	public Transform graphic;

	public Image bg;

	public TextMeshProUGUI itemNameText;

	public TextMeshProUGUI itemDescriptionText;

	public Button buyButton;

	public Image buyIcon;

	public TextMeshProUGUI buyPriceText;

	public Button optionalBuyBtn;

	public Image optionalBuyIcon;

	public TextMeshProUGUI optionalBuyText;

	public Image optionalBuyIcon2;

	public TextMeshProUGUI optionalBuyText2;

	public BelviriaGachaCellViewData cellData;

	public Image icon;

	public Image icon2;


	/// <summary>
	/// Set by the scroll view when the cell becomes visible and cleared when it is hidden.
	/// </summary>
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	private SpawnPool gamePool;

	public void SetData(BelviriaGachaCellViewData _data)
	{
		// The pool is looked up once and cached for later calls.
		if (gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
		}
		cellData = _data;
		// Button names carry the gacha id; for id 7 they become "gachaBuyBtn_7" and
		// "gachaBuyBtnWithOption_7".
		buyButton.name = "gachaBuyBtn_" + cellData.data.id;
		optionalBuyBtn.name = "gachaBuyBtnWithOption_" + cellData.data.id;
		itemNameText.text = cellData.data.gachaName;
		itemDescriptionText.text = cellData.data.description;
		icon.sprite = cellData.data.icon;
		icon2.sprite = cellData.data.icon2;
		icon.SetNativeSize();
		icon2.SetNativeSize();
		bg.color = cellData.data.bgColor;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		// Both buttons are hidden first, and exactly one is shown again below, depending on
		// whether an optional price item exists.
		buyButton.gameObject.SetActive(value: false);
		optionalBuyBtn.gameObject.SetActive(value: false);
		bool canAffordPrice = true;
		bool canAffordOptionalPrice = true;
		// Affordability picks the balance by the price item's subcategory: golds, diamonds, or
		// otherwise the saved count of that item id. For example, 500 golds against a price of 300
		// golds is affordable.
		if (cellData.data.priceData.item.subCategory == HGC.ItemSubCategory.Golds)
		{
			canAffordPrice = (float)selectedPlayerData.golds >= cellData.data.priceData.quantity;
		}
		else if (cellData.data.priceData.item.subCategory == HGC.ItemSubCategory.Diamonds)
		{
			canAffordPrice = (float)selectedPlayerData.diamonds >= cellData.data.priceData.quantity;
		}
		else
		{
			canAffordPrice = (float)selectedPlayerData.GetSavedItemQuantity(cellData.data.priceData.item.id) >= cellData.data.priceData.quantity;
		}
		// With no optional price item, only the plain buy button is shown, carrying the main price
		// and enabled only when that price is affordable.
		if (cellData.data.optionalPriceData.item == null)
		{
			buyButton.gameObject.SetActive(value: true);
			buyIcon.sprite = cellData.data.priceData.item.icon;
			buyIcon.SetNativeSize();
			buyPriceText.text = cellData.data.priceData.quantity.ToString();
			buyPriceText.ConvertToMoneyFormat();
			buyButton.interactable = canAffordPrice;
		}
		else
		{
			optionalBuyBtn.gameObject.SetActive(value: true);
			if (cellData.data.optionalPriceData.item.subCategory == HGC.ItemSubCategory.Golds)
			{
				canAffordOptionalPrice = (float)selectedPlayerData.golds >= cellData.data.optionalPriceData.quantity;
			}
			else if (cellData.data.optionalPriceData.item.subCategory == HGC.ItemSubCategory.Diamonds)
			{
				canAffordOptionalPrice = (float)selectedPlayerData.diamonds >= cellData.data.optionalPriceData.quantity;
			}
			else
			{
				canAffordOptionalPrice = (float)selectedPlayerData.GetSavedItemQuantity(cellData.data.optionalPriceData.item.id) >= cellData.data.optionalPriceData.quantity;
			}
			// The optional button shows the main price in its first icon and text, and the
			// optional price in its second.
			optionalBuyIcon.sprite = cellData.data.priceData.item.icon;
			optionalBuyIcon.SetNativeSize();
			optionalBuyText.text = cellData.data.priceData.quantity.ToString();
			optionalBuyText.ConvertToMoneyFormat();
			optionalBuyIcon2.sprite = cellData.data.optionalPriceData.item.icon;
			optionalBuyIcon2.SetNativeSize();
			int savedItemQuantity = selectedPlayerData.GetSavedItemQuantity(cellData.data.optionalPriceData.item.id);
			int quantity = cellData.data.optionalPriceData.quantity;
			// The second amount is colored red when the player's saved count of the optional item
			// is below the required quantity, and green otherwise. For example, holding 2 against
			// 3 shows red.
			if (savedItemQuantity < quantity)
			{
				optionalBuyText2.text = "<color=#FF0000FF>" + quantity + "</color>";
			}
			else
			{
				optionalBuyText2.text = "<color=#00FF00FF>" + quantity + "</color>";
			}
			// Either price being affordable is enough to enable the optional button.
			optionalBuyBtn.interactable = canAffordPrice || canAffordOptionalPrice;
		}
		buyIcon.SetNativeSize();
	}

	/// <summary>
	/// Does nothing when no handler is assigned, as happens after the scroll view hides this cell.
	/// </summary>
	public void OnBuyButtonClicked()
	{
		if (OnBuyItemTriggered != null)
		{
			OnBuyItemTriggered(cellData);
		}
	}
}
public class BelviriaGachaCellViewData
{
	public SOGachaData data;
}
