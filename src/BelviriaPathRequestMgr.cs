using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds a villager's path over the village grid (BelviriaMainController.core.mapGrid) with A*,
/// eight directions, no corner cutting. Positions are cartesian. The callback gets the waypoints
/// after the start node up to the target, whether a path was found, and whether the start is
/// already on the target node.
/// </summary>
public static class BelviriaPathRequestMgr {

	public static void RequestPath(Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool, bool> callback) {
		BelviriaMapGrid grid = BelviriaMainController.core != null ? BelviriaMainController.core.mapGrid : null;
		if (grid == null || grid.gridData == null) {
			callback(new Vector3[0], false, false);
			return;
		}

		BelviriaMapNode start = grid.NodeFromWorldPoint(pathStart);
		BelviriaMapNode target = grid.NodeFromWorldPoint(pathEnd);
		if (start == target) {
			callback(new Vector3[0], false, true);
			return;
		}
		if (!target.walkable) {
			callback(new Vector3[0], false, false);
			return;
		}

		Vector3[] path = FindPath(grid, start, target);
		callback(path ?? new Vector3[0], path != null, false);
	}

	private static Vector3[] FindPath(BelviriaMapGrid grid, BelviriaMapNode start, BelviriaMapNode target) {
		int sx = grid.gridSizeX, sy = grid.gridSizeY;
		int[,] cost = new int[sx, sy];
		bool[,] closed = new bool[sx, sy];
		BelviriaMapNode[,] parent = new BelviriaMapNode[sx, sy];
		for (int x = 0; x < sx; x++)
			for (int y = 0; y < sy; y++)
				cost[x, y] = int.MaxValue;

		List<BelviriaMapNode> open = new List<BelviriaMapNode>();
		cost[start.gridX, start.gridY] = 0;
		open.Add(start);

		while (open.Count > 0) {
			int best = 0;
			int bestF = int.MaxValue;
			for (int i = 0; i < open.Count; i++) {
				int f = cost[open[i].gridX, open[i].gridY] + Distance(open[i], target);
				if (f < bestF) { bestF = f; best = i; }
			}
			BelviriaMapNode node = open[best];
			open.RemoveAt(best);
			if (closed[node.gridX, node.gridY]) continue;
			closed[node.gridX, node.gridY] = true;

			if (node == target) {
				List<Vector3> points = new List<Vector3>();
				for (BelviriaMapNode n = target; n != start; n = parent[n.gridX, n.gridY])
					points.Add(n.worldPosition);
				points.Reverse();
				return points.ToArray();
			}

			for (int dx = -1; dx <= 1; dx++) {
				for (int dy = -1; dy <= 1; dy++) {
					if (dx == 0 && dy == 0) continue;
					int nx = node.gridX + dx, ny = node.gridY + dy;
					if (nx < 0 || ny < 0 || nx >= sx || ny >= sy) continue;
					BelviriaMapNode next = grid.gridData[nx, ny];
					if (!next.walkable || closed[nx, ny]) continue;
					// A diagonal step needs both side cells free, so paths do not clip building corners.
					if (dx != 0 && dy != 0 && (!grid.gridData[node.gridX + dx, node.gridY].walkable || !grid.gridData[node.gridX, node.gridY + dy].walkable))
						continue;
					int newCost = cost[node.gridX, node.gridY] + Distance(node, next);
					if (newCost < cost[nx, ny]) {
						cost[nx, ny] = newCost;
						parent[nx, ny] = node;
						open.Add(next);
					}
				}
			}
		}
		return null;
	}

	/// <summary>Octile distance: 10 per straight step, 14 per diagonal step.</summary>
	private static int Distance(BelviriaMapNode a, BelviriaMapNode b) {
		int dx = Math.Abs(a.gridX - b.gridX);
		int dy = Math.Abs(a.gridY - b.gridY);
		return dx > dy ? 14 * dy + 10 * (dx - dy) : 14 * dx + 10 * (dy - dx);
	}
}
