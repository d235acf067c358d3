/*
 * Base for skills. Tuning arrays are indexed by Level, and Init fetches the "Game" pool only on
 * its first call. Execute stores the caster, target, callback and coordinates, resets
 * skillElapsed, marks the skill executing and plays executeSfx. SkillFinish clears IsExecuting,
 * runs the callback once and clears it, then plays finishSfx. Subclasses override the empty hooks.
 */
using System;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class BelviriaSkill : BelviriaMonoBehaviour
{
	public int maxLevel = 1;

	public int Level = 1;

	public int curDamage;

	protected float targetX;

	protected float targetY;

	protected float targetRadius = 200f;

	/// <summary>
	/// Each table has six slots, with slot 0 zeroed and slots 1–5 for levels. A Level outside 0–5
	/// throws when indexed.
	/// </summary>
	public float[] damage = new float[6] { 0f, 5000f, 5000f, 5000f, 5000f, 5000f };

	public int[] manaCost = new int[6] { 0, 50, 50, 50, 50, 50 };

	public int[] castTime = new int[6] { 0, 700, 700, 700, 700, 700 };

	public int[] coolDown = new int[6] { 0, 3000, 3000, 3000, 3000, 3000 };

	public int[] effect1 = new int[6];

	public int[] effect2 = new int[6];

	public int[] effect3 = new int[6];

	public int[] infectDuration = new int[6];

	public BelviriaUnit caster;

	public BelviriaUnit targetUnit;

	protected Transform spriteTransform;

	public AudioClip executeSfx;

	public AudioClip effectSfx;

	public AudioClip hitSfx;

	public AudioClip finishSfx;

	public bool IsExecuting;

	protected float coolDownElapsed;

	protected float skillElapsed;

	protected float skillDuration;

	protected Vector3 startPosition;

	protected Vector3 targetPosition;

	protected SpawnPool gamePool;

	protected bool inited;

	protected Action callback;

	protected virtual void Awake()
	{
	}

	public virtual void Init(Transform refTransform)
	{
		if (!inited)
		{
			inited = true;
			gamePool = PoolManager.Pools["Game"];
		}
	}

	public virtual void Execute(BelviriaUnit unit, Action callback = null, BelviriaUnit targetUnit = null, float targetX = 0f, float targetY = 0f)
	{
		caster = unit;
		this.targetUnit = targetUnit;
		this.callback = callback;
		this.targetX = targetX;
		this.targetY = targetY;
		skillElapsed = 0f;
		IsExecuting = true;
		if (executeSfx != null)
		{
			BelviriaResource.core.PlaySE(executeSfx);
		}
	}

	protected virtual void AttackTarget()
	{
	}

	/// <summary>
	/// Planar distance from spriteTransform, which this class never assigns. With dx 120 and dy 160
	/// the distance is exactly 200, which still counts as a hit.
	/// </summary>
	protected virtual bool HitEnemy(BelviriaUnit en)
	{
		float dx = en.transform.position.x - spriteTransform.position.x;
		float dy = en.transform.position.y - spriteTransform.position.y;
		float distance = Mathf.Sqrt(dx * dx + dy * dy);
		return distance <= targetRadius;
	}

	public virtual void DoDamage(BelviriaUnit unit)
	{
		float damageRoll = UnityEngine.Random.Range(damage[Level] * 0.75f, damage[Level] * 1.25f);
		damageRoll = UnityEngine.Random.Range(50, 150);
	}

	protected virtual void ShowDamageEffect(BelviriaUnit unit)
	{
	}

	protected virtual void SkillFinish()
	{
		IsExecuting = false;
		if (callback != null)
		{
			callback();
			callback = null;
		}
		if (finishSfx != null)
		{
			BelviriaResource.core.PlaySE(finishSfx);
		}
	}
}
