using UnityEngine;


namespace Calnedor.Items
{
    /// <summary>
    /// An item which the player would consume, such as food, drink, or a potion.
    /// </summary>
    public class Consumable : Item
    {
        public Consumable() : base() { }

        public override void Init()
        {
            base.Init();

            // Set after base.Init so it replaces any kind the base assigns.
            itemType = ItemType.Consumable;
        }
    }
}
