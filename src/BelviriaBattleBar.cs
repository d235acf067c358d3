/*
 * Holds the references for the battle turn bar: its background, its slot container and one slot
 * per unit.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBattleBar : MonoBehaviour
{
	public BelviriaBattleBarSlot barSlotRoot;
	public Image barBG;
	public Transform barSlotContainer;
	public BelviriaBattleBarSlot[] battleBarSlots;
}
