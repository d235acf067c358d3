/*
 * Serializable pairing of an item definition with a quantity.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaMaterialData  {
	public SOItemData item;
	public int quantity;
}
