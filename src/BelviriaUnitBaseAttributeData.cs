/*
 * One attribute's value at base level and at maximum level, with the attribute shown read-only in
 * the editor.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaUnitBaseAttributeData  {
	[EasyEditor.ReadOnly]
	public HGC.UnitAttributes attributes;
	public int baseLevelValue;
	public int maxLevelValue;
}
