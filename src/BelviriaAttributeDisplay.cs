/*
 * Holds inspector references for one unit attribute's row: label, value and added-value texts, a
 * bar and an icon.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BelviriaAttributeDisplay : MonoBehaviour
{
	public HGC.UnitAttributes attribute;

	public TextMeshProUGUI attLabel;
	public TextMeshProUGUI attValue;
	public TextMeshProUGUI attAddValue;

	public Image attValBar;
	public Image icon;
}
