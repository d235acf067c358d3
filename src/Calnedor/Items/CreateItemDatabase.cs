/*
 * Shares one asset folder path and one static list of ItemList assets, which starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Calnedor.Items;

namespace Calnedor.Items
{
    public class CreateItemDatabase 
    {
        public static string AssetPath = "Assets/ManagementSystems/Databases/Resources/";

        public static List<ItemList> assets = new List<ItemList>();
    }
}
