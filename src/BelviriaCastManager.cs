/*
 * Runs a pooled cast bar. Init places it, stores the callback and resets the fill; it must run
 * before Disable because it fetches the "Game" pool. Update fills the bar by elapsed time, so a 2
 * s delay shows 0.25 after 0.5 s. At full, Finish runs the callback and then despawns the bar. A
 * delay of zero or less never fills.
 */
using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCastManager : BelviriaMonoBehaviour
{
	public Image bg;

	public Image castBar;

	private float castElapsed;

	private float castDelay;

	private const float scaleY = 0.75f;

	private bool IsCasting;

	private Action callback;

	private SpawnPool gamePool;
	
	private void Update()
	{
		if (IsCasting && castElapsed < castDelay)
		{
			castElapsed += Time.deltaTime;
			castBar.fillAmount = castElapsed / castDelay;
			if (castElapsed >= castDelay)
			{
				castBar.fillAmount = 1f;
				Finish();
			}
		}
	}

	public void Init(float delay, Vector3 pos, Action _callback = null)
	{
		base.transform.position = pos;
		callback = _callback;
		castDelay = delay;
		castElapsed = 0f;
		castBar.fillAmount = 0f;
		IsCasting = true;
		if (gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
		}
	}

	public void Disable()
	{
		// The IsCasting guard keeps the bar from being despawned twice.
		if (IsCasting)
		{
			IsCasting = false;
			gamePool.Despawn(base.transform);
			callback = null;
		}
	}

	private void Finish()
	{
		if (callback != null)
		{
			callback();
		}
		Disable();
	}
}
