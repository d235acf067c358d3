using UnityEngine;

/// <summary>
/// Equipment sub menu with no behaviour of its own beyond BelviriaSubMenu.
/// </summary>
public class BelviriaHeroSubMenuEquipment : BelviriaSubMenu {

}
