/*
 * Builds an isometric tile grid and drives a placement selector over it. Init must run first: it
 * prepares the selector's slot arrays, fills the grid with randomly chosen tile prefabs and then
 * hides the selector. The grid is stored as tiles[row, col], with rows along cartesian y and
 * columns along x, and each tile is placed in the world through CartesianToIso. A band tileOffset
 * tiles wide on every side is treated as out of bounds by the placement checks.
 */
using UnityEngine;
using System;

public class BelviriaIsometricMgr : MonoBehaviour
{
    public const int TILE_TYPE_GREEN = 0;
    public const int TILE_TYPE_YELLOW = 1;
    public const int TILE_TYPE_RED = 2;

    public BelviriaIsometricSelector selectorObject;
    public BelviriaIsometricTile[] gridObject;

    public int totalRow;
    public int totalCol;
    public float tileSize;
    /// <summary>
    /// Width of the border band, in tiles. The validation treats this band as off-limits, and
    /// GenerateEnvironment decorates it.
    /// </summary>
    public int tileOffset = 2;

    public BelviriaIsometricTile[,] tiles;

    public bool IsSelectorActive;

    public GameObject[] envList;
    public float envSize = 3f;

    public void Init()
    {
        selectorObject.Init();
        GenerateTile();

        // IsSelectorActive starts false, so this call does nothing unless the field was set to
        // true in the Inspector.
        DeactivateSelector();
    }

    public void ActivateSelector( Vector2 selectorSize)
    {
        // Only the first call after a deactivation resizes the selector. Calling again while it is
        // active, even with a different size, keeps the old size.
        if (IsSelectorActive == false)
        {
            IsSelectorActive = true;
            selectorObject.SetSize(selectorSize.x, selectorSize.y, tileSize);
            selectorObject.Activate();
        }
    }

    public void DeactivateSelector()
    {
        if (IsSelectorActive == true)
        {
            IsSelectorActive = false;
            selectorObject.Deactivate();
        }
    }

    public void ShowMapGrids()
    {
        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                BelviriaIsometricTile tile = tiles[row, col];
                if (tile != null)
                {
                    tile.ShowGrid();
                }
            }
        }
    }

    public void HideMapGrids()
    {
        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                BelviriaIsometricTile tile = tiles[row, col];
                if (tile != null)
                {
                    tile.HideGrid();
                }
            }
        }
    }

    void GenerateTile()
    {
        tiles = new BelviriaIsometricTile[totalRow, totalCol];
        // The fixed seed makes the prefab choice the same on every run for the same row and column
        // counts.
        System.Random random = new System.Random(10111993);
        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                // The upper bound of Next is exclusive, so any index from 0 to Length-1 can be
                // picked. An empty gridObject array makes this line throw.
                BelviriaIsometricTile tile = Instantiate(gridObject[random.Next(0, gridObject.Length)]);
                Vector3 localPos = Vector3.zero;
                // For example, with tileSize 1, row 2 and col 3 give cartesian (3, 2).
                // CartesianToIso then places that tile at x 1, y 2.5, z 2.5.
                localPos.x = col * tileSize;
                localPos.y = row * tileSize;

                tile.transform.position = BelviriaIsometricTools.CartesianToIso(localPos);
                tiles[row, col] = tile;
            }
        }
    }

    void GenerateEnvironment()
    {
        System.Random random = new System.Random(34234);
        for (int row = 0; row < totalRow; row++)
        {
            for (int col = 0; col < totalCol; col++)
            {
                // Decorations are placed only in the border band, and only on every third row and
                // column. For example, tileOffset 2 on a 10×10 grid decorates (0,0), (0,3), (0,9),
                // (3,0) and (9,9), but not (3,3).
                if (row < tileOffset || row >= totalRow - tileOffset || col < tileOffset || col >= totalCol - tileOffset)
                {
                    if (row % 3 == 0 && col % 3 == 0)
                    {
                        GameObject env = Instantiate(envList[random.Next(0, envList.Length)]);
                        Vector3 localPos = Vector3.zero;
                        localPos.x = col * tileSize;
                        localPos.y = row * tileSize;
                        env.transform.position = BelviriaIsometricTools.CartesianToIso(localPos);
                    }
                }
            }
        }
    }

    bool IsAllSelectionValid(float cartPosX, float cartPosY, float sizeX, float sizeY)
    {
        for (int row = 0; row < (int)sizeY; row++)
        {
            for (int col = 0; col < (int)sizeX; col++)
            {
                // Tile coords come from rounding the cartesian position divided by tileSize. For
                // example, (5.4, 2.6) with tileSize 2 rounds to tile (3, 1).
                Vector2 coords = BelviriaIsometricTools.GetTileCoords(new Vector2(cartPosX, cartPosY), tileSize);

                // x is the column and y the row, which matches the tiles[row, col] layout. The int
                // casts in the loop bounds truncate any fractional size.
                int x = (int)coords.x + col;
                int y = (int)coords.y + row;

                //validate
                if (x < tileOffset || x >= totalCol - tileOffset || y < tileOffset || y >= totalRow - tileOffset)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
