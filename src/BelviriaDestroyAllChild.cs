/*
 * Destroys every child under this transform, then destroys and recreates the "Game" spawn pool so
 * it starts empty.
 */
using System;
using UnityEngine;
using PathologicalGames;

public class BelviriaDestroyAllChild : BelviriaMonoBehaviour {

	public void Destroy() {
		int children = transform.childCount;
		for (int i = children - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy(transform.GetChild (i).gameObject);
		}

		PoolManager.Pools.Destroy ("Game");
		PoolManager.Pools.Create ("Game");
	}

}
