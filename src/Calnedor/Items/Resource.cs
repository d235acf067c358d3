using UnityEngine;

namespace Calnedor.Items
{
    /// <summary>
    /// An item that the player can look at and that's it; in other words, nothing can be done with these items.
    /// </summary>
    public class Resource : Item
    {

        public Resource() : base() { }

        public override void Init()
        {
            base.Init();

            // Assigned after base.Init so the base value is replaced by this kind.
            itemType = ItemType.Resource;
        }
    }
}
