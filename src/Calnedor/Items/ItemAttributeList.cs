using UnityEngine;
using System.Collections.Generic;

namespace Calnedor.Items
{
    /// <summary>
    /// Object which contains a list of item attributes.
    /// </summary>
    public class ItemAttributeList : ScriptableObject
    {
        /// <summary>
        /// List of item attibutes
        /// </summary>
        [SerializeField]
        public List<ItemAttribute> itemAttributeList = new List<ItemAttribute>();

        /// <summary>
        /// Hides the object in the Inspector
        /// </summary>
        void OnEnable()
        {
            // OnEnable runs each time the asset is loaded, so the flag is applied again on every
            // load.
            hideFlags = HideFlags.HideInInspector;
        }
    }
}
