/*
 * Holds one static ItemAttributeList reference shared across the program.
 */
using UnityEngine;
using Calnedor.Items;

namespace Calnedor.Items
{
	public class CreateItemAttributeDatabase : MonoBehaviour 
	{
		[SerializeField]
		public static ItemAttributeList asset;
	}
}
