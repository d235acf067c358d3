using System;

namespace Calnedor.Items
{
    /// <summary>
    /// The kinds of item, one per Item subclass.
    /// </summary>
    public enum ItemType
    {
        Resource,
        Consumable,
        Weapon,
        Equipment,
        Quest
    }

    public enum EquipmentType
    {
    }

    public enum WeaponType
    {
    }

    /// <summary>
    /// Base of every item kind; each subclass sets itemType in Init.
    /// </summary>
    [Serializable]
    public class Item
    {
        public ItemType itemType;

        public virtual void Init()
        {
        }
    }
}
