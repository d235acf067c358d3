using UnityEngine;


namespace Calnedor.Items
{
    /// <summary>
    /// An item type made and unable to be sold to the store as its soley purpose is for game levels and objectives.
    /// </summary>
    public class Quest : Item
    {
        public Quest() : base() { }

        public override void Init()
        {
            base.Init();

            // Assigned after base.Init so this kind replaces the base value.
            itemType = ItemType.Quest;
        }
    }
}
