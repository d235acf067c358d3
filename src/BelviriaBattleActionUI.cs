/*
 * Builds the radial action menu shown above a battle unit. Reset returns every spawned slot to the
 * "Game" pool and collapses the ring. SetBattleSlots then moves the menu over the unit, animates
 * the ring open and spawns three default slots plus one slot per learned skill. Each slot is
 * rotated about the menu's centre so the slots fan out. Reset must run before SetBattleSlots,
 * because Reset is where the pool reference is fetched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class BelviriaBattleActionUI : MonoBehaviour
{
	public BelviriaBattleActionSlot slotPrefab;
	public List<BelviriaBattleActionSlot> defaultSlots;
	public List<BelviriaBattleActionSlot> skillSlots;
	public Image actionCircle;
	public BelviriaUnit unit;
    private PathologicalGames.SpawnPool gamePool;

	private Vector3 oneScale = Vector3.one;
	private Vector2 zeroPos = Vector2.zero;
	private Vector3 zeroPos3 = Vector3.zero;

	private Vector3 unitOffset = new Vector3(0, 0.7f,0);
	/// <summary>
	/// Final Z rotations of the three default slots, indexed by the loop counter.
	/// </summary>
	private float[] defaultSlotDegrees = new float[] {-45f, -90f, -135f};

	public void Reset()
	{

		if (gamePool == null)
		{
			gamePool = PathologicalGames.PoolManager.Pools["Game"];
		}

		if (defaultSlots == null)
		{
			defaultSlots = new List<BelviriaBattleActionSlot>();
		}
		else
		{
			// Despawns from the front until the list is empty, so no pooled object stays listed
			// after Reset.
			while (defaultSlots.Count > 0)
			{
				gamePool.Despawn(defaultSlots[0].transform);
				defaultSlots.RemoveAt(0);
			}
		}

		if (skillSlots == null)
		{
			skillSlots = new List<BelviriaBattleActionSlot>();
		}
		else
		{
			while (skillSlots.Count > 0)
			{
				gamePool.Despawn(skillSlots[0].transform);
				skillSlots.RemoveAt(0);
			}
		}

		this.actionCircle.fillAmount = 0;
		this.actionCircle.transform.eulerAngles = zeroPos3;

	}
	public void SetBattleSlots(BelviriaSaveCharacter savCharacter, BelviriaUnit unit)
	{
		// The offset lifts the menu 0.7 units above the unit, and Z is flattened to 0 before the
		// result is used as the menu's local position.
		Vector3 pos = unit.transform.position + unitOffset;

		pos.z = 0;
		this.transform.localPosition = pos;
		// Over 0.2 seconds the ring spins to 180 degrees while filling, starting from the zero
		// angle and zero fill that Reset set.
		this.actionCircle.transform.DORotate(new Vector3(0,0,180), 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad);
		this.actionCircle.DOFillAmount(1, 0.2f).SetEase(Ease.OutQuad);

		int availSlot = 3;
		float radius = 180f / (availSlot + 1);
		for (int i = 0; i < 3; i++)
		{
			BelviriaBattleActionSlot slot = gamePool.Spawn(slotPrefab.transform).GetComponent<BelviriaBattleActionSlot>();
			if (slot != null)
			{
				// Each slot starts at the menu centre with no rotation, so the tween below swings
				// it out from the same pivot.
				slot.transform.eulerAngles = zeroPos3;
				slot.transform.SetParent(this.transform, false);
				slot.transform.localScale = this.oneScale;
				slot.transform.localPosition = zeroPos3;
				defaultSlots.Add(slot);

				RectTransform grRect = slot.graphic.GetComponent<RectTransform>();
				Vector2 anchorPos = zeroPos;
				// cos(1.57) is near 0 and sin(1.57) is near 1, so the graphic sits about 112 units
				// straight above the slot pivot, and the slot's rotation then carries it around
				// the ring.
				float angle = 1.57f;
				anchorPos.x = Mathf.Cos(angle) * 112;
				anchorPos.y = Mathf.Sin(angle) * 112;
				grRect.anchoredPosition = anchorPos;

				slot.transform.DORotate(new Vector3(0,0,defaultSlotDegrees[i]), 0.4f, RotateMode.Fast).SetEase(Ease.OutBack);

			}
		}

		int totalSkill = savCharacter.skills.Length;
		// This is integer division: with 3 skills, 180/4 = 45, so the skill slots rotate to 45, 90
		// and 135 degrees. A skipped skill still uses up its index, which leaves a gap at that
		// angle.
		radius = 180/(totalSkill+1);
		for (int i = 0; i < totalSkill; i++)
		{
			BelviriaSaveCharacter.Skills skill = savCharacter.skills[i];
			// Skills at level 0 or below get no slot.
			if (skill.level > 0)
			{

				BelviriaBattleActionSlot slot = gamePool.Spawn(slotPrefab.transform).GetComponent<BelviriaBattleActionSlot>();
				if (slot != null)
				{
					slot.transform.eulerAngles = zeroPos3;
					slot.transform.SetParent(this.transform, false);
					slot.transform.localScale = this.oneScale;
					slot.transform.localPosition = zeroPos3;
					slot.SetData(skill.data, skill.level);
					skillSlots.Add(slot);

					RectTransform grRect = slot.graphic.GetComponent<RectTransform>();
					Vector2 anchorPos = zeroPos;
					float angle = 1.57f;
					anchorPos.x = Mathf.Cos(angle) * 112;
					anchorPos.y = Mathf.Sin(angle) * 112;
					grRect.anchoredPosition = anchorPos;
					slot.transform.DORotate(new Vector3(0,0,(i+1) * radius), 0.4f, RotateMode.Fast).SetEase(Ease.OutBack);
				}
			}
		}
	}
}
