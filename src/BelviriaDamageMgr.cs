/*
 * Spawns a pooled label showing the value at the target's position. It then tweens the label up
 * and forward over 0.7 s with OutQuint easing, and despawns it to the "Game" pool on completion.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class BelviriaDamageMgr : BelviriaMonoBehaviour
{
	public static BelviriaDamageMgr core;

	public BelviriaDamage damagePrefab;

	private SpawnPool gamePool;
	
	private void Awake()
	{
		core = this;
		gamePool = PoolManager.Pools["Game"];
	}

	public void Show(int val, bool crit, Transform target)
	{
		BelviriaDamage curDamage = gamePool.Spawn(damagePrefab.transform).GetComponent<BelviriaDamage>();
		curDamage.SetText(val.ToString());
		Vector3 position = target.position;
		curDamage.transform.position = target.position;
		// A single random offset in ±0.2 is added to both x and y, so the jitter runs diagonally.
		float offset = Random.Range(-0.2f, 0.2f);
		curDamage.transform.DOMove(new Vector3(position.x + offset, position.y + 1.3f + offset, position.z + 1.7f), 0.7f).SetEase(Ease.OutQuint).OnComplete(delegate
		{
			DamageComplete(curDamage);
		});
	}

	private void DamageComplete(BelviriaDamage curDmg)
	{
		// Checks that the label is still spawned before despawning it.
		if (gamePool.IsSpawned(curDmg.transform))
		{
			gamePool.Despawn(curDmg.transform);
		}
	}
}
