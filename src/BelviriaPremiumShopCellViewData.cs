/*
 * Row data for a premium shop cell: the shop asset plus a currency code and price, which both
 * setters store the same way.
 */
using UnityEngine;

public class BelviriaPremiumShopCellViewData {
	public SOPremiumShopData data;
	public string currencyCode;
	public float priceCurrency;

	public void SetPrice (string currencyCode, float value) {
		this.currencyCode = currencyCode;
		this.priceCurrency = value;
	}

	public void SetPriceWithDiscount (string currencyCode, float value) {
		this.currencyCode = currencyCode;
		this.priceCurrency = value;
	}
}
