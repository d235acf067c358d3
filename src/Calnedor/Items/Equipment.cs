using UnityEngine;

namespace Calnedor.Items
{
    /// <summary>
    /// An item which the player can equip - generally armor.
    /// </summary>
    public class Equipment : Item
    {
        // The type of equiptment - body, head, etc.
        public EquipmentType equipmentType;

        public Equipment() : base() { }

        public override void Init()
        {
            base.Init();

            // Set after base.Init, so any kind assigned by the base is replaced.
            itemType = ItemType.Equipment;
        }
    }
}
