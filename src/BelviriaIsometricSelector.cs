/*
 * Draws a rectangle of pooled sprites showing which grid cells a placement would cover, colored by
 * whether each cell may be used. Init must run before SetSize, because it fetches the "Game" pool
 * and allocates a maxSizeY by maxSizeX jagged array of slots. SetSize despawns the previous
 * sprites and spawns one per covered cell. CheckSelectorValidation then recolors those sprites
 * against the tile grid and sets IsAllSelectorValid.
 */
using UnityEngine;
using PathologicalGames;


public class BelviriaIsometricSelector : MonoBehaviour
{
    SpawnPool gamePool;

    public Transform isoSelectorTF;
    /// <summary>
    /// Indexed as [row][col]. Slots beyond the current size stay null after RemoveAllSelectors.
    /// </summary>
    public SpriteRenderer[][] selectors;

    public int maxSizeX;
    public int maxSizeY;
    int curSizeX;
    int curSizeY;

    public Sprite greenSelector;
    public Sprite yellowSelector;
    public Sprite redSelector;

    public bool IsAllSelectorValid;

    public bool showWalkableSelector;

    /// <summary>
    /// This is a separate field from the manager's tileOffset, and it is the one
    /// CheckSelectorValidation uses for the border.
    /// </summary>
    public int tileOffset = 2;

    public void Init()
    {
        gamePool = PoolManager.Pools["Game"];

        selectors = new SpriteRenderer[maxSizeY][];

        for (int i = 0; i < maxSizeY; i++)
        {
            selectors[i] = new SpriteRenderer[maxSizeX];
        }
    }

    public void Activate()
    {
        this.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public void SetSize(float sizeX, float sizeY, float tileSize)
    {
        // Clears every slot first, so sprites left from a larger previous size go back to the
        // pool.
        RemoveAllSelectors();

        // curSize keeps the truncated value while the loops compare against the floats. For
        // example, 2.5 gives curSize 2 but spawns rows 0, 1 and 2. Sizes above maxSizeX or
        // maxSizeY index past the slot arrays.
        curSizeX = (int)sizeX;
        curSizeY = (int)sizeY;

        for (int row = 0; row < sizeY; row++)
        {
            for (int col = 0; col < sizeX; col++)
            {
                // Spawns at the origin, then reparents with worldPositionStays false, so the local
                // position set below is relative to this selector.
                SpriteRenderer selector = gamePool.Spawn(isoSelectorTF, Vector3.zero, Quaternion.identity).GetComponent<SpriteRenderer>();
                if (selector != null)
                {
                    selector.sprite = greenSelector;

                    selectors[row][col] = selector;
                    selectors[row][col].transform.SetParent(this.transform, false);

                    Vector3 localPos = Vector3.zero;
                    // Uses the same cartesian-to-iso mapping as the manager's tiles. With an equal
                    // tileSize, each sprite lines up with one tile, measured from this object's
                    // origin.
                    localPos.x = col * tileSize;
                    localPos.y = row * tileSize;
                    selectors[row][col].transform.localPosition = BelviriaIsometricTools.CartesianToIso(localPos);
                }
            }
        }
    }

    public void CheckSelectorValidation(int curRow, int curCol, int totalRow, int totalCol, BelviriaIsometricTile[,] tiles)
    {
        // Returns early if SetSize has not run yet, leaving IsAllSelectorValid at its previous
        // value.
        if (curSizeX == 0 || curSizeY == 0)
        {
            return;
        }

        // The selection starts out valid and is cleared by the first failing cell. The loop keeps
        // going so that every sprite still gets its color.
        IsAllSelectorValid = true;

        for (int row = 0; row < curSizeY; row++)
        {
            for (int col = 0; col < curSizeX; col++)
            {
                int x = curCol + col;
                int y = curRow + row;

                //validate
                if (x < tileOffset || x >= totalCol - tileOffset || y < tileOffset || y >= totalRow - tileOffset)
                {
                    selectors[row][col].sprite = redSelector;
                    IsAllSelectorValid = false;

                }
                else
                {
                    // Bounds are checked first, so tiles[y, x] is only read inside the grid. For
                    // example, curRow 3, curCol 4 and cell (row 1, col 2) read tiles[4, 6].
                    if (tiles[y, x].tileType == BelviriaIsometricMgr.TILE_TYPE_RED)
                    {
                        selectors[row][col].sprite = redSelector;
                        IsAllSelectorValid = false;
                    }
                    else if (tiles[y, x].tileType == BelviriaIsometricMgr.TILE_TYPE_YELLOW)
                    {
                        // Yellow tiles always fail validation. The flag only decides whether they
                        // are drawn yellow or red.
                        if (showWalkableSelector)
                        {
                            selectors[row][col].sprite = yellowSelector;
                        }
                        else
                        {
                            selectors[row][col].sprite = redSelector;
                        }
                        IsAllSelectorValid = false;
                    }
                    else
                    {
                        selectors[row][col].sprite = greenSelector;
                    }
                }
            }
        }
    }

    void RemoveAllSelectors()
    {
        for (int row = 0; row < maxSizeY; row++)
        {
            for (int col = 0; col < maxSizeX; col++)
            {
                // Empty slots must be null, which Init's fresh arrays and the nulling below
                // ensure. Otherwise an already despawned sprite would be despawned again.
                SpriteRenderer selector = selectors[row][col];
                //Check whether there is a selector or not
                if (selector != null)
                {
                    //despawn pool
                    gamePool.Despawn(selector.transform);

                    //remove reference
                    selectors[row][col] = null;
                    selector = null;
                }
            }
        }
    }
}
