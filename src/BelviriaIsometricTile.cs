using UnityEngine;

/// <summary>
/// A map tile with a type index and a grid overlay that can be toggled.
/// </summary>
public class BelviriaIsometricTile : MonoBehaviour
{
    /// <summary>
    /// Compared against the TILE_TYPE constants in BelviriaIsometricMgr.
    /// </summary>
    public int tileType;
    public SpriteRenderer grid;

    public void ShowGrid()
    {
        grid.gameObject.SetActive(true);
    }

    public void HideGrid()
    {
        grid.gameObject.SetActive(false);
    }

}
