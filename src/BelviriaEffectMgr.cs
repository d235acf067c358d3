/*
 * Spawns a pooled effect and passes it its offsets, unit and follow flag. It places the effect at
 * the unit's position, or at the given coordinates, plus the offsets, applies the given scale, and
 * can randomize its z rotation.
 */
using PathologicalGames;
using UnityEngine;

public class BelviriaEffectMgr : BelviriaMonoBehaviour
{
	public static BelviriaEffectMgr core;

	private BelviriaEffect curEffect;

	private SpawnPool gamePool;

	/// <summary>
	/// Scratch vectors reused across calls. Show writes only x and y, so z stays 0.
	/// </summary>
	private Vector3 pos = new Vector3(0f, 0f, 0f);

	private Vector3 scale = new Vector3(1f, 1f, 1f);
	
	private void Awake()
	{
		core = this;
		gamePool = PoolManager.Pools["Game"];
	}

	public void Show(BelviriaEffect effect, BelviriaUnit unit = null, float targetX = 0f, float targetY = 0f, bool rotate = false, float offsetX = 0f, float offsetY = 0f, BelviriaSkill fromSkill = null, float delay = 0f, bool movingToUnit = false, BelviriaUnit casterUnit = null, bool following = false, float _scaleX = 1f, float _scaleY = 1f)
	{
		curEffect = gamePool.Spawn(effect.transform).gameObject.GetComponent<BelviriaEffect>();
		curEffect.offsetX = offsetX;
		curEffect.offsetY = offsetY;
		curEffect.unit = unit;
		curEffect.followingUnit = following;
		if (unit != null)
		{
			// A unit at (3, 1) with offsetY 0.5 places the effect at (3, 1.5, 0).
			pos.x = unit.transform.position.x + offsetX;
			pos.y = unit.transform.position.y + offsetY;
		}
		else
		{
			pos.x = targetX + offsetX;
			pos.y = targetY + offsetY;
		}
		scale.x = _scaleX;
		scale.y = _scaleY;
		curEffect.transform.localScale = scale;
		curEffect.transform.position = pos;
		if (rotate)
		{
			// The integer `Random.Range` yields a whole angle from 0 to 359.
			curEffect.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
		}
	}
}
