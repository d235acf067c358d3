/*
 * A pooled action button that stores a skill and its level and shows that skill's icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBattleActionSlot : MonoBehaviour
{
	public Image bg;
	public Image icon;
	private SOSkillData skillData;
	private int curSkillLevel;
	public Transform graphic;

	/// <summary>
	/// Copies the skill's icon into the slot image, so skillData must not be null.
	/// </summary>
	public void SetData(SOSkillData skillData, int level)
	{
		this.skillData = skillData;
		this.curSkillLevel = level;

		this.icon.sprite = skillData.icon;
	}
}
