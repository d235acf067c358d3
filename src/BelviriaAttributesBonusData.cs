/*
 * Serializable record of one attribute bonus: the target attribute, the addition type, the source
 * attribute and the amount.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaAttributesBonusData  {
	public HGC.UnitAttributes attributes;
	public HGC.AdditionalType addType;
	public HGC.UnitAttributes fromAttribute;
	public float value;
}
