/*
 * One entry on the battle bar, linking its icons to a unit and to that unit's saved character.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBattleBarSlot : MonoBehaviour
{
	public Image bg;
	public Image unitIcon;
	public Image statusIcon;
	public BelviriaUnit unit;
	public BelviriaSaveCharacter savChar;
}
