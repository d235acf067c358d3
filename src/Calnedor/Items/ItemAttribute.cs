using UnityEngine;
using System;

namespace Calnedor.Items
{
    /// <summary>
    /// Serializable so Unity can store these objects inside the list assets.
    /// </summary>
    [Serializable]
    /// <summary>
    /// Simple System.Serializable object which holds the data of an ItemAttribute.
    /// 
    /// Basically, an item attribute shows additional data about the item, like stats. It could also hold special data
    /// like a magical attribute, which could be added or subtracted to stats when being added to an item.
    /// </summary>
    public class ItemAttribute
    {
        /// <summary>
    	/// The unique ID of the ItemAttribute. Set them in the ItemAttributeList Inspector menu.
    	/// </summary>
    	public int attributeID;

    	/// <summary>
    	/// Name of the ItemAttribute. Used to refer to the item.
    	/// </summary>
    	public string attributeName;

        /// <summary>
        /// Set to true if you want the attribute to be valued. EX: Health 50, where "hasValue" is set to true.
        /// </summary>
        public bool hasValue;

        /// <summary>
        /// An optional int. Used when "hasValue" is set to true. EX: Set it to 50 if you want the attribute name to be followed by the attribute value.
        /// </summary>
        public int attributeValue;

        /// <summary>
        /// Priority of ItemAttributes. Those with the lowest priority are listed first when viewing an item's details.
        /// </summary>
        public int priority;

        /// <summary>
        /// Default Constructor for the ItemAttribute class
        /// </summary>
        public ItemAttribute()
        {
            // Every field starts at zero or empty: no ID, no name, no value, first in priority
            // order.
            attributeID     = 0;
            attributeName   = string.Empty;
            hasValue        = false;
            attributeValue  = 0;
            priority        = 0;
        }

        /// <summary>
        /// A shallow copy is enough here because every field is a value type or an immutable
        /// string. The copy and the original can then be edited separately.
        /// </summary>
        public ItemAttribute getCopy()
        {
            return (ItemAttribute)MemberwiseClone();
        }
    }
}
