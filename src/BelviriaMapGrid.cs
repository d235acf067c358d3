using UnityEngine;

/// <summary>
/// One cell of the village's walkable grid. gridX is the row (first index of gridData), gridY the
/// column, as BelviriaMainController indexes them; worldPosition is the cell's cartesian position
/// (column * tileSize, row * tileSize).
/// </summary>
public class BelviriaMapNode {
	public bool walkable;
	public int gridX;
	public int gridY;
	public Vector3 worldPosition;

	public BelviriaMapNode(bool walkable, Vector3 worldPosition, int gridX, int gridY) {
		this.walkable = walkable;
		this.worldPosition = worldPosition;
		this.gridX = gridX;
		this.gridY = gridY;
	}
}

/// <summary>
/// The village's walkable grid, indexed [row, col] like BelviriaIsometricMgr.tiles. Positions are
/// cartesian (BelviriaIsometricTools.IsoToCartesian of a world position).
/// </summary>
public class BelviriaMapGrid : BelviriaMonoBehaviour {

	public BelviriaMapNode[,] gridData;
	/// <summary>Row count (first index).</summary>
	public int gridSizeX;
	/// <summary>Column count (second index).</summary>
	public int gridSizeY;
	public float tileSize = 1f;

	/// <summary>gridSetting is [row, col]; 0 is walkable, anything else is not.</summary>
	public void OverrideGridSettings(int[,] gridSetting, float tileSize) {
		this.tileSize = tileSize;
		gridSizeX = gridSetting.GetLength(0);
		gridSizeY = gridSetting.GetLength(1);
		gridData = new BelviriaMapNode[gridSizeX, gridSizeY];
		for (int x = 0; x < gridSizeX; x++) {
			for (int y = 0; y < gridSizeY; y++) {
				Vector3 pos = BelviriaIsometricTools.GetPositionFromTileCoords(x, y, tileSize);
				gridData[x, y] = new BelviriaMapNode(gridSetting[x, y] == 0, pos, x, y);
			}
		}
	}

	/// <summary>The node nearest to a cartesian position, clamped to the grid's edge.</summary>
	public BelviriaMapNode NodeFromWorldPoint(Vector3 worldPos) {
		Vector3 coords = BelviriaIsometricTools.GetTileCoords(worldPos, tileSize);
		int x = Mathf.Clamp((int)coords.y, 0, gridSizeX - 1);
		int y = Mathf.Clamp((int)coords.x, 0, gridSizeY - 1);
		return gridData[x, y];
	}
}
