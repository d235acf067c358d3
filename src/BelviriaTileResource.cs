/*
 * Singleton holder of tile sprites, obstacle prefabs and special tile transforms, registered as
 * core in Awake. GetTileSprite picks the sprite array that matches a tile value and then takes the
 * entry at the given type index.
 */
using UnityEngine;

public class BelviriaTileResource : MonoBehaviour {
	public static BelviriaTileResource core;
	public GameObject tileGO;
	public Sprite[] GO2;
	public Sprite[] GO4;
	public Sprite[] GO8;
	public Sprite[] GO16;
	public Sprite[] GO32;
	public Sprite[] GO64;
	public Sprite[] GO128;
	public Sprite[] GO256;
	public Sprite[] GO512;
	public Sprite[] GO1024;
	public Sprite[] GO2048;

	public GameObject[] obstacleGO;

	public Transform starTile;
	public Transform rainbowNormal;
	public Transform rainbowVertical;
	public Transform rainbowHorizontal;
	public Transform rainbowCross;
	public Transform rainbowHammer;
	public Transform rainbowHammerVertical;
	public Transform rainbowHammerHorizontal;
	public Transform rainbowHammerCross;
	private void Awake()
	{
		core = this;
	}
	/// <summary>
	/// Only the powers of two from 2 to 2048 match, and any other tile value returns null. type
	/// must be a valid index into the matched array; for example, tile 64 with type 1 returns
	/// GO64[1].
	/// </summary>
	public Sprite GetTileSprite(int tile, int type)
	{
		Sprite sprColor = null;
		switch (tile)
		{
		case 2: 	sprColor = GO2[type]; break;
		case 4:     sprColor = GO4[type]; break;
		case 8:     sprColor = GO8[type]; break;
		case 16:    sprColor = GO16[type]; break;
		case 32:    sprColor = GO32[type]; break;
		case 64:    sprColor = GO64[type]; break;
		case 128:   sprColor = GO128[type]; break;
		case 256:   sprColor = GO256[type]; break;
		case 512:   sprColor = GO512[type]; break;
		case 1024:  sprColor = GO1024[type]; break;
		case 2048:  sprColor = GO2048[type]; break;
		}
		return sprColor;
	}
}
