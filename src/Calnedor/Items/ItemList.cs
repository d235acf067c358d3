using System;
using System.Collections.Generic;
using UnityEngine;
using Calnedor.Items;

namespace Calnedor.Items
{
    /// <summary>
    /// Contains a list of items and an item type. Used mostly for the item database.
    /// </summary>
    public class ItemList : ScriptableObject
    {
        public bool hasAttributes;

        public string qualifiedItemType;

        public string itemType;

        /// <summary>
        /// List where items are stored
        /// </summary>
        [SerializeField]
        public List<Item> itemList = new List<Item>();

        /// <summary>
        /// A list to discontinue the linking between ItemAttribute objects and items when you revert your save
        /// </summary>
        [SerializeField]
        public List<ItemAttribute> defaultAttributeList = new List<ItemAttribute>();

        /// <summary>
        /// All concrete item kinds. ItemTypesWithAttributes holds a subset of these.
        /// </summary>
        public static readonly Type[] ItemTypes = {
            typeof(Resource),
            typeof(Consumable),
            typeof(Weapon),
            typeof(Equipment),
            typeof(Quest)
        };

        /// <summary>
        /// Resource and Quest are left out of this list.
        /// </summary>
        public static readonly Type[] ItemTypesWithAttributes = {
            typeof(Consumable),
            typeof(Weapon),
            typeof(Equipment)
        };

        void OnEnable()
        {
            // OnEnable runs on every load of the asset, so the flag is set again each time.
            hideFlags = HideFlags.HideInInspector;
        }
    }
}
