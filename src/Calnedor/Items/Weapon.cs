using UnityEngine;


namespace Calnedor.Items
{
    /// <summary>
    /// An object which the players uses to attack enemies (or other players) with.
    /// </summary>
    public class Weapon : Item
    {
        // The precise type of weapon - melee, cold, bow, staff, gun, etc.
        public WeaponType weaponType;

        public Weapon() : base() { }

        public override void Init()
        {
            base.Init();

            // Set after base.Init, so whatever kind the base assigns ends up replaced here.
            itemType = ItemType.Weapon;
        }
    }
}
