/*
 * Builds a tile floor from an integer grid. It spawns floor tiles from the "Battle" spawn pool,
 * then places edge and corner pieces around the filled cells. InitializeData parses the row
 * strings into mapGrid. Generate clears earlier objects, sizes tileObjects from the first row,
 * then places the floor and then the edges. ClearLevel despawns both the floor tiles held in
 * tileObjects and the edge pieces recorded by SpawnEdges. Positions center the whole grid on
 * tile_offset, with row 0 at the top. The floor and edge loops treat only 0 as empty, while the
 * corner tests count a neighbour as present only when its value is exactly 1.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Commands:
///
/// Generate
/// - Generate a 2d isometric tile floor by given 2d array
///
/// ClearLevel
/// - Destroy all tiles generated from the current array
///
/// </summary>

public class BelviriaSmartGridWithEdge : MonoBehaviour
{
    //----------------- public
    public Transform tile_center;
    /// <summary>
    /// Spawned where row + column is odd; tile_center is used where it is even, giving a
    /// checkerboard.
    /// </summary>
    public Transform tile_center2;

    /// <summary>
    /// Placed along any side whose neighbour is off the grid or 0.
    /// </summary>
    public Transform tile_edge_long;
    /// <summary>
    /// Placed at a cell corner when exactly one of the neighbours checked for that corner is 1, or
    /// in the bottom-left case where only W is 1.
    /// </summary>
    public Transform tile_edge_short;

    /// <summary>
    /// Placed at a corner when all three neighbours around it are off-grid or not 1.
    /// </summary>
    public Transform tile_corner_out;
    /// <summary>
    /// Placed at corners where some, but not all, of the surrounding neighbours are 1.
    /// </summary>
    public Transform tile_corner_in;

    /// <summary>
    /// World distance between neighbouring cell centers. It is used for both x and y.
    /// </summary>
    public float tile_size;
    /// <summary>
    /// Added to or subtracted from the half-tile distance when edge and corner pieces are offset
    /// from a cell center.
    /// </summary>
    public float edge_offset;
    /// <summary>
    /// Pulls outer corner pieces back toward the cell center on both axes.
    /// </summary>
    public float corner_out_offset;
    /// <summary>
    /// Extra shift for inner corner pieces; its sign differs from case to case.
    /// </summary>
    public float corner_in_offset;

    /// <summary>
    /// World offset added to every cell center.
    /// </summary>
    public Vector2 tile_offset;

    /// <summary>
    /// Jagged grid indexed [row][column]. Every width check uses row 0, so each row is expected to
    /// be at least that long.
    /// </summary>
    public int[][] mapGrid;

    //----------------- private
    private Transform[,] tileObjects;
    /// <summary>
    /// Pool used for every spawn and despawn in this class.
    /// </summary>
    private SpawnPool battlePool;

    // this grid mark NESW
    private Vector2 NW = new Vector2(-1, -1);// NW
    private Vector2 N = new Vector2(0, -1);  // N
    private Vector2 NE = new Vector2(1, -1); // NE
    private Vector2 E = new Vector2(1, 0);   // E
    private Vector2 SE = new Vector2(1, 1);  // SE
    private Vector2 S = new Vector2(0, 1);   // S
    private Vector2 SW = new Vector2(-1, 1); // SW
    private Vector2 W = new Vector2(-1, 0);  // W

    /// <summary>
    /// Every edge and corner piece spawned through SpawnEdges, kept so ClearLevel can despawn them.
    /// </summary>
    private List<Transform> tileEdgeObjects = new List<Transform>();

    //==============================================================
    //         PUBLIC
    //==============================================================
    void Awake()
    {
        // Looks the pool up once by name; the methods below use this reference.
        battlePool = PoolManager.Pools["Battle"];
    }

    /// <summary>
    /// Parses one string per row, split on commas. For example, {"1,1,0", "0,1,1"} gives two rows
    /// of three. int.Parse throws on text that is not a number, including the empty piece left by a
    /// trailing comma.
    /// </summary>
    public void InitializeData(string[] gridData)
    {
        int numRow = gridData.Length; // amount of array

        mapGrid = new int[numRow][];

        for (int i = 0; i < numRow; i++)
        {
            string[] splitStr;
            // A row with no comma becomes a one-cell row.
            if (gridData[i].Contains(","))
            {
                splitStr = gridData[i].Split(',');
            }
            else
            {
                splitStr = new string[1];
                splitStr[0] = gridData[i];
            }
            int numCol = splitStr.Length;
            if (numCol > 0)
            {
                mapGrid[i] = new int[numCol];
                for (int j = 0; j < numCol; j++)
                {
                    mapGrid[i][j] = int.Parse(splitStr[j]);
                }
            }

        }
    }

    public int[][] GetMapGrid()
    {
        return mapGrid;
    }

    /// <summary>
    /// Clears now and rebuilds one second later. Invoke finds Generate by its name, so renaming
    /// Generate stops this from working.
    /// </summary>
    [ContextMenu("GenerateWithDelay")]
    public void GenerateWithDelay()
    {
        ClearLevel();
        Invoke("Generate", 1.0f);
    }

    [ContextMenu("Generate")]
    public void Generate()
    {
        // Runs before tileObjects is replaced, so the old floor tiles are still listed and can be
        // despawned.
        ClearLevel();

        // Sized from row 0, so an empty mapGrid throws here.
        tileObjects = new Transform[mapGrid.Length, mapGrid[0].Length];

        // Floor first, then edges. Both passes read mapGrid, not tileObjects.
        GenerateGrid();
        GenerateEdge();
    }
    /// <summary>
    /// Despawns each recorded floor tile and edge piece that the pool still reports as spawned,
    /// then drops all references. If nothing was generated, it only empties the edge list.
    /// </summary>
    public void ClearLevel()
    {
        if (tileObjects != null)
        {

            int numCol = tileObjects.GetLength(1); // amount of column
            int numRow = tileObjects.GetLength(0); // amount of row

            for (int i = 0; i < numRow; i++)
            {
                for (int j = 0; j < numCol; j++)
                {
                    if (tileObjects[i, j] != null)
                    {
                        // Objects already returned to the pool elsewhere are not despawned again;
                        // only the reference is cleared.
                        if (battlePool.IsSpawned(tileObjects[i, j]))
                        {
                            battlePool.Despawn(tileObjects[i, j]);
                        }
                        tileObjects[i, j] = null;
                    }
                }
            }

            tileObjects = null;
        }

        // Works from the front of the list until it is empty.
        while(tileEdgeObjects.Count > 0)
        {
            if (battlePool.IsSpawned(tileEdgeObjects[0]))
            {
                battlePool.Despawn(tileEdgeObjects[0]);
            }
            tileEdgeObjects.RemoveAt(0);
        }
        tileEdgeObjects.Clear();
    }

    /// <summary>
    /// Generate only the floor tile, middle part
    /// </summary>
    public void GenerateGrid()
    {
        // Fills tileObjects, so it needs the array that Generate allocates. Called on its own
        // after ClearLevel, tileObjects is null.
        int numCol = mapGrid[0].Length; // amount of row format
        int numRow = mapGrid.Length; // amount of row

        for (int r = 0; r < numRow; r++)
        {
            for (int c = 0; c < numCol; c++)
            {
                // Only 0 is empty; any other value gets a floor tile.
                if (mapGrid[r][c] == 0) continue;
                
                Transform tile;
                if ((r + c) % 2 == 0)
                    tile = battlePool.Spawn(tile_center);
                else
                    tile = battlePool.Spawn(tile_center2);
                Vector3 position = Vector3.zero;
                // Centers the columns on tile_offset.x. Example: with tile_size 1, 4 columns and
                // no offset, columns 0 to 3 land at x -1.5, -0.5, 0.5 and 1.5.
                position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                // Rows go downward. Example: with tile_size 1 and 3 rows, rows 0 to 2 land at y 1,
                // 0 and -1.
                position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                tile.position = position;
                tileObjects[r, c] = tile;
            }
        }
    }

    /// <summary>
    /// Generate  only the edge part
    /// </summary>
    public void GenerateEdge()
    {
        // For each non-zero cell, first places a long edge on every side whose neighbour is
        // off-grid or 0. It then checks the three cells around each corner to choose an outer
        // corner, a short edge or an inner corner. Each piece starts from the cell center computed
        // as in GenerateGrid and is shifted toward that side or corner. All pieces go through
        // SpawnEdges so ClearLevel can remove them.
        int numCol = mapGrid[0].Length; // amount of row format
        int numRow = mapGrid.Length; // amount of row


        for (int r = 0; r < numRow; r++)
        {
            for (int c = 0; c < numCol; c++)
            {
                if (mapGrid[r][c] == 0) continue;

                // N
                bool spawn = false;
                // The bounds check comes first so border cells never index outside mapGrid.
                if (!IsInArea(r, c, N))
                    spawn = true;
                else
                {
                    int curAreaRow = r + (int)N.y;
                    int curAreaCol = c + (int)N.x;
                    // Only value 0 counts as open here, while the corner checks below need exactly
                    // 1 to count as present.
                    if (mapGrid[curAreaRow][curAreaCol] == 0) spawn = true;
                }

                if (spawn)
                {
                    Transform tile = SpawnEdges(tile_edge_long);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    // Moves from the cell center to the top side plus edge_offset. With tile_size
                    // 1 and edge_offset 0.1, the piece sits 0.6 above the center.
                    position.y += tile_size * 0.5f + edge_offset;
                    tile.eulerAngles = new Vector3(0, 0, 0);
                    tile.position = position;
                }

                // S
                spawn = false;
                if (!IsInArea(r, c, S))
                    spawn = true;
                else
                {
                    int curAreaRow = r + (int)S.y;
                    int curAreaCol = c + (int)S.x;
                    if (mapGrid[curAreaRow][curAreaCol] == 0) spawn = true;
                }

                if (spawn)
                {
                    Transform tile = SpawnEdges(tile_edge_long);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    // Moves down by half a tile minus edge_offset. With the same numbers, the
                    // piece sits 0.4 below the center, not 0.6.
                    position.y -= tile_size * 0.5f - edge_offset;
                    // Turned 180 degrees from the north piece.
                    tile.eulerAngles = new Vector3(0, 0, 180);
                    tile.position = position;
                }

                // W
                spawn = false;
                if (!IsInArea(r, c, W))
                    spawn = true;
                else
                {
                    int curAreaRow = r + (int)W.y;
                    int curAreaCol = c + (int)W.x;
                    if (mapGrid[curAreaRow][curAreaCol] == 0) spawn = true;
                }

                if (spawn)
                {
                    Transform tile = SpawnEdges(tile_edge_long);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    // Moves left by half a tile minus edge_offset, which is 0.4 with the numbers
                    // above.
                    position.x -= tile_size * 0.5f - edge_offset;
                    // Turned 90 degrees; the east piece uses -90.
                    tile.eulerAngles = new Vector3(0, 0, 90);
                    tile.position = position;
                }

                // E
                spawn = false;
                if (!IsInArea(r, c, E))
                    spawn = true;
                else
                {
                    int curAreaRow = r + (int)E.y;
                    int curAreaCol = c + (int)E.x;
                    if (mapGrid[curAreaRow][curAreaCol] == 0) spawn = true;
                }

                if (spawn)
                {
                    Transform tile = SpawnEdges(tile_edge_long);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    // Moves right by half a tile plus edge_offset, which is 0.6 with the numbers
                    // above.
                    position.x += tile_size * 0.5f + edge_offset;
                    tile.eulerAngles = new Vector3(0, 0, -90);
                    tile.position = position;
                }

                //-----------------------------
                if ((!IsInAreaAndExist(r, c, W)) && (!IsInAreaAndExist(r, c, NW)) && (!IsInAreaAndExist(r, c, N)))
                {
                    // Case: W, NW and N are all off-grid or not 1. An outer corner goes at the
                    // top-left, pulled in by corner_out_offset.
                    Transform tile = SpawnEdges(tile_corner_out);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= (tile_size * 0.5f - edge_offset  - corner_out_offset);
                    position.y += (tile_size * 0.5f + edge_offset - corner_out_offset);
                    tile.eulerAngles = new Vector3(0, 0, 90);
                    
                    tile.position = position;
                }
                //-----------------------------
                if (IsInAreaAndExist(r, c, W) && (!IsInAreaAndExist(r, c, NW)) && (!IsInAreaAndExist(r, c, N)))
                {
                    // Case: only W is 1 among W, NW and N. A short edge goes at the top-left,
                    // unrotated.
                    Transform tile = SpawnEdges(tile_edge_short);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= tile_size * 0.5f - edge_offset;
                    position.y += (tile_size * 0.5f + edge_offset);
                    tile.eulerAngles = new Vector3(0, 0, 0);
                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, W)) && (!IsInAreaAndExist(r, c, NW)) && (IsInAreaAndExist(r, c, N)))
                {
                    // Case: only N is 1 among W, NW and N. A short edge goes in the same spot as
                    // the W-only case, but turned 90 degrees.
                    Transform tile = SpawnEdges(tile_edge_short);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= tile_size * 0.5f - edge_offset;
                    position.y += (tile_size * 0.5f + edge_offset);
                    tile.eulerAngles = new Vector3(0, 0, 90);
                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, W)) && (IsInAreaAndExist(r, c, NW)) && (IsInAreaAndExist(r, c, N)))
                {
                    // Case: NW and N are 1, W is not. An inner corner goes at the top-left,
                    // unrotated.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= (tile_size * 0.5f - edge_offset + corner_in_offset);
                    position.y += (tile_size * 0.5f + edge_offset - corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, 0);
                    
                    tile.position = position;
                }
                //-----------------------------
                if ((IsInAreaAndExist(r, c, W)) && (!IsInAreaAndExist(r, c, NW)) && (IsInAreaAndExist(r, c, N)))
                {
                    // Case: W and N are 1, NW is not. An inner corner goes at the top-left, turned
                    // -90 degrees. Its y shift is half a tile minus edge_offset plus
                    // corner_in_offset.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= (tile_size * 0.5f - edge_offset + corner_in_offset);
                    position.y += (tile_size * 0.5f - edge_offset + corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, -90);
                    
                    tile.position = position;
                }

                //-----------------------------
                if ((!IsInAreaAndExist(r, c, N)) && (!IsInAreaAndExist(r, c, NE)) && (!IsInAreaAndExist(r, c, E)))
                {
                    // Case: N, NE and E are all off-grid or not 1. An outer corner goes at the
                    // top-right, unrotated.
                    Transform tile = SpawnEdges(tile_corner_out);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset - corner_out_offset);
                    position.y += (tile_size * 0.5f + edge_offset - corner_out_offset);
                    tile.eulerAngles = new Vector3(0, 0, 0);

                    tile.position = position;
                }
                //-----------------------------
                if ((IsInAreaAndExist(r, c, N)) && (!IsInAreaAndExist(r, c, NE)) && (!IsInAreaAndExist(r, c, E)))
                {
                    // Case: only N is 1 among N, NE and E. A short edge goes at the top-right,
                    // turned -90 degrees.
                    Transform tile = SpawnEdges(tile_edge_short);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset);
                    position.y += (tile_size * 0.5f + edge_offset);
                    tile.eulerAngles = new Vector3(0, 0, -90);

                    tile.position = position;
                }
                //-----------------------------
                if ((IsInAreaAndExist(r, c, N)) && (!IsInAreaAndExist(r, c, NE)) && (IsInAreaAndExist(r, c, E)))
                {
                    // Case: N and E are 1, NE is not. An inner corner goes at the top-right,
                    // turned 180 degrees.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset + corner_in_offset);
                    position.y += (tile_size * 0.5f + edge_offset + corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, 180);

                    tile.position = position;
                }
                //-----------------------------
                if ((IsInAreaAndExist(r, c, N)) && (IsInAreaAndExist(r, c, NE)) && (!IsInAreaAndExist(r, c, E)))
                {
                    // Case: N and NE are 1, E is not. An inner corner goes at the top-right,
                    // turned 90 degrees.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset + corner_in_offset);
                    position.y += (tile_size * 0.5f + edge_offset - corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, 90);

                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, N)) && (IsInAreaAndExist(r, c, NE)) && (!IsInAreaAndExist(r, c, E)))
                {
                    // Case: only NE is 1 among N, NE and E. An inner corner goes at the top-right,
                    // turned -90 degrees.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset - corner_in_offset);
                    position.y += (tile_size * 0.5f + edge_offset + corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, -90);

                    tile.position = position;
                }
                //-----------------------------
                if ((IsInAreaAndExist(r, c, W)) && (!IsInAreaAndExist(r, c, SW)) && (!IsInAreaAndExist(r, c, S)))
                {
                    // Case: W is 1, SW and S are not. A short edge goes at the bottom-left, turned
                    // 180 degrees.
                    Transform tile = SpawnEdges(tile_edge_short);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= (tile_size * 0.5f - edge_offset);
                    position.y -= (tile_size * 0.5f + edge_offset);
                    tile.eulerAngles = new Vector3(0, 0, 180);

                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, W)) && (!IsInAreaAndExist(r, c, SW)) && (!IsInAreaAndExist(r, c, S)))
                {
                    // Case: W, SW and S are all off-grid or not 1. An outer corner goes at the
                    // bottom-left, turned 180 degrees.
                    Transform tile = SpawnEdges(tile_corner_out);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= (tile_size * 0.5f - edge_offset - corner_out_offset);
                    position.y -= (tile_size * 0.5f + edge_offset - corner_out_offset);
                    tile.eulerAngles = new Vector3(0, 0, 180);

                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, W)) && (IsInAreaAndExist(r, c, SW)) && (!IsInAreaAndExist(r, c, S)))
                {
                    // Case: only SW is 1 among W, SW and S. An inner corner goes at the
                    // bottom-left, turned 90 degrees.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x -= (tile_size * 0.5f - edge_offset - corner_in_offset);
                    position.y -= (tile_size * 0.5f + edge_offset + corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, 90);

                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, S)) && (!IsInAreaAndExist(r, c, SE)) && (!IsInAreaAndExist(r, c, E)))
                {
                    // Case: S, SE and E are all off-grid or not 1. An outer corner goes at the
                    // bottom-right, turned -90 degrees.
                    Transform tile = SpawnEdges(tile_corner_out);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset - corner_out_offset);
                    position.y -= (tile_size * 0.5f + edge_offset - corner_out_offset);
                    tile.eulerAngles = new Vector3(0, 0, -90);

                    tile.position = position;
                }
                //-----------------------------
                if ((!IsInAreaAndExist(r, c, S)) && (IsInAreaAndExist(r, c, SE)) && (!IsInAreaAndExist(r, c, E)))
                {
                    // Case: only SE is 1 among S, SE and E. This case spawns two inner corner
                    // pieces at the bottom-right.
                    Transform tile = SpawnEdges(tile_corner_in);
                    Vector3 position = Vector3.zero;
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset + corner_in_offset);
                    position.y -= (tile_size * 0.5f + edge_offset - corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, 180);
                    tile.position = position;

                    // The second piece reuses position after x and y are reset to the cell center.
                    // z stays 0 from the first piece.
                    tile = SpawnEdges(tile_corner_in);
                    position.x = ((c * tile_size - (numCol * tile_size) * 0.5f)) + tile_size * 0.5f + tile_offset.x;
                    position.y = ((r * -tile_size + (numRow * tile_size) * 0.5f)) - tile_size * 0.5f + tile_offset.y;

                    position.x += (tile_size * 0.5f - edge_offset - corner_in_offset);
                    position.y -= (tile_size * 0.5f + edge_offset + corner_in_offset);
                    tile.eulerAngles = new Vector3(0, 0, 0);
                    tile.position = position;

                }




            }
        }
    }

    /// <summary>
    /// Is the neighbour in the given direction inside the grid and filled
    /// </summary>
    public bool IsInAreaAndExist(int curRow, int curCol, Vector2 direction)
    {
        // Direction x steps columns and y steps rows. Example: row 2, column 3 with NW (-1,-1)
        // checks row 1, column 2.
        int areaRow = curRow + (int)direction.y;
        int areaCol = curCol + (int)direction.x;
        if (IsInArea(areaRow, areaCol))
        {
            // Only exactly 1 counts. Cells holding other non-zero values get floor tiles but count
            // as empty in the corner checks.
            if (mapGrid[areaRow][areaCol] == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether the neighbour in the given direction lies inside the grid, whatever its
    /// value.
    /// </summary>
    public bool IsInArea(int curRow, int curCol, Vector2 direction)
    {
        int areaRow = curRow + (int)direction.y;
        int areaCol = curCol + (int)direction.x;
        return IsInArea(areaRow, areaCol);
    }

    /// <summary>
    /// check boundary
    /// mapGrid.Length >> Row
    /// mapGrid[0].Length >> Col
    /// </summary>
    public bool IsInArea(int curRow, int curCol)
    {
        // Every row is bounded by row 0's width.
        int numCol = mapGrid[0].Length; // amount of row format
        int numRow = mapGrid.Length; // amount of row

        if (curRow >= 0 && curRow < numRow && curCol >= 0 && curCol < numCol)
            return true;
        return false;
    }

    /// <summary>
    /// Spawns a pooled copy of the given prefab and records it for ClearLevel. The caller sets its
    /// position and rotation.
    /// </summary>
    public Transform SpawnEdges(Transform edgeType)
    {
        Transform tile = battlePool.Spawn(edgeType.transform);
        tileEdgeObjects.Add(tile);
        return tile;
    }
}
