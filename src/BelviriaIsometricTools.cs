using UnityEngine;

public class BelviriaIsometricTools : MonoBehaviour
{

    /*
     *  transform an iso vector3 into a cartesian vector3 
     */
    public static Vector3 IsoToCartesian(Vector3 pos)
    {
        Vector3 tmp = Vector3.zero;

        // Inverts CartesianToIso, e.g. iso (0, 1) gives cartesian (1, 1).
        tmp.x = (2f * pos.y + pos.x) / 2f;
        tmp.y = (2f * pos.y - pos.x) / 2f;
        tmp.z = 0;

        return tmp;
    }

    /*
     *  transform a cartesian vector3 into an iso vector3 
     */
    public static Vector3 CartesianToIso(Vector3 pos)
    {
        Vector3 tmp = Vector3.zero;

        // 2:1 diamond projection, e.g. cartesian (1, 1) becomes iso (0, 1). z copies y so tiles
        // further up sort behind.
        tmp.x = pos.x - pos.y;
        tmp.y = (pos.x + pos.y) / 2;
        tmp.z += tmp.y;

        return tmp;
    }

    /*
     * gets the tile coords of any given position    
     */
    public static Vector3 GetTileCoords(Vector3 pos, float tileSize)
    {
        Vector3 tmp = Vector3.zero;

        // Rounds to the nearest tile rather than flooring, so a position halfway across moves to
        // the next tile.
        tmp.x = Mathf.Round(pos.x / tileSize);
        tmp.y = Mathf.Round(pos.y / tileSize);

        return tmp;
    }

    /*
    * gets the position base on row and col
    */
    public static Vector3 GetPositionFromTileCoords(int row, int col, float tileSize)
    {
        Vector3 tmp = Vector3.zero;

        tmp.x = col * tileSize;
        tmp.y = row * tileSize;

        return tmp;
    }

    /// <summary>
    /// Converts an IsoDirection vector to a cartesian one
    /// </summary>
    /// <param name="dir">currentDirection</param>
    /// <returns></returns>
    public static Vector3 VectorToIsoDirection(IsoDirection dir)
    {
        // Maps each compass direction to a cartesian axis; unknown values give zero.
        switch (dir)
        {
            case IsoDirection.North:
                return Vector3.right;
            case IsoDirection.East:
                return Vector3.down;
            case IsoDirection.South:
                return Vector3.left;
            case IsoDirection.West:
                return Vector3.up;
            case IsoDirection.Up:
                return Vector3.forward;
            case IsoDirection.Down:
                return Vector3.back;
            default:
                return Vector3.zero;
        }
    }
}

public enum IsoDirection { North, East, South, West, Up, Down }
