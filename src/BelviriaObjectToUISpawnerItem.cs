/*
 * Holds the SpriteRenderer that the spawner sets each queued sprite on.
 */
using UnityEngine;
using PathologicalGames;

public class BelviriaObjectToUISpawnerItem : MonoBehaviour {
	public SpriteRenderer item;
}
