using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save data of one hero. BelviriaSavePlayer keeps one per SOUnitData (same index as
/// allUnitData) and writes it as "hero_[unitId]".
/// </summary>
public class BelviriaSaveCharacter
{
    /// <summary>
    /// A star raises the level cap by this many levels; promoting resets the level to 1.
    /// </summary>
    public const int LEVELS_PER_STAR = 20;
    public const int MAX_LEVEL = 100;

    public class Skills
    {
        public SOSkillData data;
        public int level;
    }

    public class Skills2048
    {
        public SOSkill2048Data data;
        public int level;
    }

    public class Equipments
    {
        public BelviriaSavePlayer.InventorySaveData data;
    }

    public class Runes
    {
        public SOItemData data;
    }

    public int charIndex;
    public string charID;
    public SOUnitData unitData;

    public int level = 1;
    public int exp;
    public int star = 1;

    public bool owned;
    public bool discovered;
    public bool IsLeader;

    /// <summary>
    /// Id of the hero this one was reborn into, "none" when not reborn.
    /// </summary>
    public string rebirthCharID = "none";

    public Skills[] skills;
    public Skills2048[] skills2048;

    /// <summary>
    /// One slot per equipment category (Weapon, Armor).
    /// </summary>
    public Equipments[] equipments;

    /// <summary>
    /// One slot per grade tier from Rare up (tier 2 is runes[0]).
    /// </summary>
    public Runes[] runes;

    /// <summary>
    /// Starting values: level 1, the unit's starting grade as stars, every unit skill at level 1,
    /// empty equipment and rune slots.
    /// </summary>
    public void SetInitialData()
    {
        this.level = 1;
        this.exp = 0;
        this.star = Mathf.Max(1, (int)this.unitData.startingGrade);
        this.rebirthCharID = "none";

        int length = this.unitData.skills != null ? this.unitData.skills.Length : 0;
        this.skills = new Skills[length];
        for (int i = 0; i < length; i++)
            this.skills[i] = new Skills { data = this.unitData.skills[i], level = 1 };

        length = this.unitData.skill2048s != null ? this.unitData.skill2048s.Length : 0;
        this.skills2048 = new Skills2048[length];
        for (int i = 0; i < length; i++)
            this.skills2048[i] = new Skills2048 { data = this.unitData.skill2048s[i], level = 1 };

        this.equipments = new Equipments[] { new Equipments(), new Equipments() };
        this.runes = new Runes[] { new Runes(), new Runes(), new Runes(), new Runes() };
    }

    public Skills2048 GetCharacterSkill2048Data(string skillID)
    {
        return System.Array.Find(this.skills2048, s => s.data != null && s.data.id == skillID);
    }

    /// <summary>
    /// Value of the attribute without equipment, or 0 if the unit has no such attribute.
    /// </summary>
    public int GetAttributeValue(HGC.UnitAttributes attr)
    {
        int index = System.Array.FindIndex(this.unitData.baseAttributes, a => a.attributes == attr);
        return index < 0 ? 0 : this.GetAttributeValue(index);
    }

    /// <summary>
    /// Value of unitData.baseAttributes[attrIndex] without equipment: baseLevelValue at the first
    /// level of one star, rising evenly to maxLevelValue at the last level of the top star.
    /// </summary>
    public int GetAttributeValue(int attrIndex)
    {
        BelviriaUnitBaseAttributeData attribute = this.unitData.baseAttributes[attrIndex];
        int totalLevel = Mathf.Clamp((this.star - 1) * LEVELS_PER_STAR + this.level, 1, MAX_LEVEL);

        return Mathf.RoundToInt(Mathf.Lerp(attribute.baseLevelValue, attribute.maxLevelValue, (totalLevel - 1) / (float)(MAX_LEVEL - 1)));
    }

    /// <summary>
    /// What the equipped items add to unitData.baseAttributes[attrIndex]: the item's attributes and
    /// the saved bonus rolls. Flat adds its value, Percentage adds that percent of the hero's own
    /// value, PercentageFrom that percent of the hero's fromAttribute.
    /// </summary>
    public int GetEquipmentsAttributeValue(int attrIndex)
    {
        HGC.UnitAttributes attr = this.unitData.baseAttributes[attrIndex].attributes;
        float total = 0;

        for (int i = 0; i < this.equipments.Length; i++)
        {
            BelviriaSavePlayer.InventorySaveData eq = this.equipments[i].data;
            if (eq == null || eq.item == null)
                continue;

            List<BelviriaAttributesBonusData> bonuses = new List<BelviriaAttributesBonusData>(eq.bonusData);
            if (eq.item.attributes != null)
                bonuses.AddRange(eq.item.attributes);

            foreach (BelviriaAttributesBonusData bonus in bonuses)
            {
                if (bonus.attributes != attr)
                    continue;

                if (bonus.addType == HGC.AdditionalType.Flat)
                    total += bonus.value;
                else if (bonus.addType == HGC.AdditionalType.Percentage)
                    total += this.GetAttributeValue(attrIndex) * bonus.value / 100f;
                else
                    total += this.GetAttributeValue(bonus.fromAttribute) * bonus.value / 100f;
            }
        }

        return Mathf.RoundToInt(total);
    }
}
