/*
 * Holds a public id string for a shop content entry.
 */
using UnityEngine;

public class BelviriaShopContentItem : MonoBehaviour {

    public string id;
}
