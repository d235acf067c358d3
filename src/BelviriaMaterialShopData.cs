/*
 * Material sold in a shop, with its cost given as another material entry.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaMaterialShopData : BelviriaMaterialData {
	public BelviriaMaterialData price;
}
