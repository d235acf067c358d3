/*
 * Defines Unity ScriptableObject assets for items, news, personalities, premium shop entries,
 * 2048-board skills, battle skills, units and village upgrades, plus two MonoBehaviours for the
 * world map. Most asset classes pair serialized fields with inspector helpers: Visibility
 * predicates choose which fields the inspector shows, and Inspector-marked methods rename the
 * asset or fill in data from its id or icon. SOSkill2048Data turns its per-level arrays into
 * rich-text descriptions and unlock levels, clamping the level into each array's range.
 * BelviriaMapLevelList reads the selected player's saved progress for one level and sets its
 * label, lock state, platform sprite and stars from it. SOVillageData keeps one upgrade entry per
 * village level, which OptimizeAllBuildingUpgradeData builds in order so that
 * GetTotalAvailableBuilding can index it by level minus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using EasyEditor;
using static HGC;

#region Base Data Class
/// <summary>
/// Base Item Class for All Item Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Item Asset")]
public class SOItemData : ScriptableObject
{
  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public string id;

  public string itemName;
  public string itemDesc;

  [Sprite]
  public Sprite icon;

  [Sprite]
  public Sprite gameSprite;

  public GradeTier grade;
  public UnitClass availableClass;
  public bool stackable;

  public float goldPrice;
  public float diamondPrice;

  [Space(20)]
  public ItemSource source;

  public ItemCategory category;
  public ItemSubCategory subCategory;
  [Visibility("category", ItemCategory.Equipment)]
  public EquipmentCategory equipmentCategory;

  [Visibility("subCategory", ItemSubCategory.Weapon)]
  public WeaponCategory weaponCategory;

  [Space(20)]
  public SOSkillData[] skills;
  public SOSkill2048Data[] skill2048s;

  // == Item
  [Space(20)]
  public ItemEffect effect;

  /// <summary>
  /// Shown only while IsAttributeModification returns true, that is, while effect is anything other
  /// than None.
  /// </summary>
  [Visibility("IsAttributeModification")]
  public BelviriaAttributesBonusData[] attributes;

  // == Override Data Value

  [Space(20)]
  public string stringValue;
  public int intValue;
  public bool boolValue;
  public float floatValue;

  [Space(20)]
  public BelviriaMaterialData[] craftingRequirement;

  [Space(20)]
  public string slotName;
  public bool applyPMA;
  public float rotate;
  public string animationSuffix;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #region Inspector

  /// <summary>
  /// Attribute visibility inspector.
  /// </summary>
  private bool IsAttributeModification()
  {
    // The string in the Visibility attribute on attributes must match this method's name for the
    // field to follow effect.
    return effect != ItemEffect.None;
  }

  #endregion

  #region Utilities

  [Inspector]
  public void ChangeFileNameBasedOnItemID()
  {
    string value = string.Empty;

    // A null or empty id gives the placeholder; otherwise the id is used as is, so id "sword_01"
    // names the asset "sword_01".
    if (string.IsNullOrEmpty(id))
      value = "New Item";
    else
      value = id;

    // This class declares no field called name, so this writes the inherited asset name.
    name = value;
  }

  [Inspector]
  public void ChangeFileNameBasedIcon()
  {
    string value = string.Empty;

    // Nothing changes when no icon is assigned, since every later step reads icon.name.
    if (icon == null)
      return;

    if (string.IsNullOrEmpty(icon.name))
      value = "New Item";
    else
      value = id;

    string find = "icon_";

    // Cuts as many leading characters as "icon_" has, without checking that the name starts with
    // it, so the icon name must be at least that long; "icon_sword_01" gives "sword_01", which
    // becomes both id and asset name.
    value = icon.name.Substring(find.Length, icon.name.Length - find.Length);

    id = value;
    name = value;

    find = "img_item_";

    // When the name contains "img_item_", id and name are recomputed by cutting that prefix's
    // length from the start instead, so "img_item_potion" gives "potion", and no category or class
    // is inferred.
    if (icon.name.Contains(find))
    {
      value = icon.name.Substring(find.Length, icon.name.Length - find.Length);

      id = value;
      name = value;
    }
    else
    {
      // Otherwise the sub category comes from keywords in the icon name, with Weapon as the
      // fallback when neither armor nor headgear appears.
      if (icon.name.Contains("armor"))
        subCategory = ItemSubCategory.Armor;
      else if (icon.name.Contains("headgear"))
        subCategory = ItemSubCategory.Headgear;
      else
        subCategory = ItemSubCategory.Weapon;

      // Class inference runs as two separate chains, so a keyword in the second chain overrides
      // book or axe from the first; "icon_book_bow" ends as Archer. When no keyword matches,
      // availableClass keeps its previous value.
      if (icon.name.Contains("book"))
        availableClass = UnitClass.Healer;
      else if (icon.name.Contains("axe"))
        availableClass = UnitClass.Merchant;

      if (icon.name.Contains("bow"))
        availableClass = UnitClass.Archer;
      else if (icon.name.Contains("gun"))
        availableClass = UnitClass.Gunslinger;
      else if (icon.name.Contains("lance"))
        availableClass = UnitClass.Lancer;
      else if (icon.name.Contains("sword"))
        availableClass = UnitClass.Warrior;
      else if (icon.name.Contains("wand"))
        availableClass = UnitClass.Mage;
    }
  }

  #endregion
}
/// <summary>
/// Base News Class for All News Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/News Asset")]
public class SONewsData : ScriptableObject
{
  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public string id;

  [Sprite]
  public Sprite icon;

  /// <summary>
  /// Display title of the entry; declaring it hides the inherited asset name inside this class.
  /// </summary>
  public string name;
  public string description;
  public string url;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #region Utilities

  [Inspector]
  public void ChangeFileNameBasedOnNewsID()
  {
    string value = string.Empty;

    if (string.IsNullOrEmpty(id))
      value = "New News";
    else
      value = id;

    // Because this class declares its own name field, this assignment writes that field rather
    // than the inherited asset name.
    name = value;
  }

  #endregion
}
/// <summary>
/// Base Personality Class for All Personality Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Personality Asset")]
public class SOPersonalityData : ScriptableObject
{
  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public Personality id;

  [Sprite]
  public Sprite icon;

  public Color color = Color.white;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #region Utilities

  [Inspector]
  public void ChangeFileNameBasedOnPersonalityID()
  {
    string value = string.Empty;

    // The enum value's ToString text becomes the asset name.
    if (string.IsNullOrEmpty(id.ToString()))
      value = "New Personality";
    else
      value = id.ToString();

    name = value;
  }

  #endregion
}
/// <summary>
/// Base Premium Shop Class for All Premium Shop Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Premium Shop Asset")]
public class SOPremiumShopData : ScriptableObject
{
  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public string id;

  [Sprite]
  public Sprite icon;

  /// <summary>
  /// Declared on this class, so it hides the inherited asset name here.
  /// </summary>
  public string name;
  public string description;
  public ItemSubCategory itemSubCategory;

  public BelviriaMaterialShopData shopItemData;
  public int bonusQuantity;
  public float usdPrice;

  public bool isSale;
  /// <summary>
  /// Percentage kept between 0 and 100 in the inspector and shown only while isSale is true.
  /// </summary>
  [Range(0, 100)]
  [Visibility("isSale", true)]
  public float salePercentage;

  public bool bestDeal;
  public bool bestSeller;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #region Utilities

  [Inspector]
  public void ChangeFileNameBasedOnPremiumShopID()
  {
    string value = string.Empty;

    if (string.IsNullOrEmpty(id))
      value = "New Premium Shop Item";
    else
      value = id;

    // Writes the name field declared on this class, not the inherited asset name.
    name = value;
  }

  #endregion
}
/// <summary>
/// Base Skill Class for All Skill Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Skill 2048 Asset")]
public class SOSkill2048Data : ScriptableObject
{
  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public string id;

  public string skillName;

  public string skillDesc;

  [Sprite]
  public Sprite icon;

  [Sprite]
  public Sprite additionalIcon;
  public Transform additionalObject;

  public GradeTier grade;

  [Space(20)]
  public Skill2048Type skillType;
  [Visibility("skillType", Skill2048Type.SpawnTile)]
  public Skill2048TileType skillTileType;
  [Visibility("skillType", Skill2048Type.Field)]
  public Skill2048FieldType skillFieldType;

  public Skill2048Category skillCategory;
  [Visibility("skillCategory", Skill2048Category.Passive)]
  public Skill2048Time skillExecutionTime;

  public Skill2048ExecuteMode skillExecuteMode;

  [Header("Upgrade Material")]
  public BelviriaMaterialData upgradeMaterial;

  /// <summary>
  /// Per-level arrays: GetAutomatedDescription reads entry level - 1 and clamps to the last entry,
  /// so a shorter array repeats its final value for higher levels.
  /// </summary>
  [Space(20)]
  public LevelTileTypeCombo[] tileTypeValue;

  public int[] totalCountValue;

  public int[] damageValue;

  public float[] percentageValue;

  public float[] skillChargeValue;

  public int maxLevel = 5;
  /// <summary>
  /// Read by LevelToUnlock with the same level - 1 indexing and clamping.
  /// </summary>
  public int[] levelToUnlock;

  [Space(20)]
  [Message(text = "Skill value is increasing based on level", messageType = MessageType.Info)]
  public float skillValueGradeMultiplier;

  [Message(text = "Skill percentage is increasing based on level", messageType = MessageType.Info)]
  public float skillPercentageGradeMultiplier;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #region Utilities

  public string GetAutomatedDescription(int level = 1)
  {
    // Level 0 is treated as level 1, so an unset level still reads the first entry.
    if (level == 0)
    {
      level = 1;
    }

    string desc = string.Empty;

    int index = 0;

    // The header is the translated category name inside a colour tag; a category other than
    // Passive or Active gets no header.
    if (skillCategory == Skill2048Category.Passive)
    {
      desc += "<color=#72AEFFFF>[" + HinolanguageMgr.core.GetTranslateFromID(skillCategory.ToString(), "SKILL") + "]</color>\n";
    }
    else if (skillCategory == Skill2048Category.Active)
    {
      desc += "<color=#FF6E44FF>[" + HinolanguageMgr.core.GetTranslateFromID(skillCategory.ToString(), "SKILL") + "]</color>\n";
    }

    int amount;
    LevelTileTypeCombo combo;

    if (skillType == Skill2048Type.SpawnTile)
    {
      if (skillTileType == Skill2048TileType.MultipleTheSmallestTile)
      {
        desc += "Multiple the smallest value tiles.";
      }
      else if (skillTileType == Skill2048TileType.SpawnTile)
      {
        // Each array is clamped on its own: with level 7 and a five-entry totalCountValue the
        // index becomes 4; an empty array gives index -1, which the next check lifts to 0.
        index = level - 1;
        if (index >= totalCountValue.Length)
        {
          index = totalCountValue.Length - 1;
        }
        if (index < 0)
        {
          index = 0;
        }

        // Falls back to one spawn when totalCountValue is empty.
        amount = 1;
        if (totalCountValue.Length > 0)
        {
          amount = totalCountValue[index];
        }


        // tileTypeValue is read with no length check after clamping, so it must hold at least one
        // entry for this tile type.
        index = level - 1;
        if (index >= tileTypeValue.Length)
        {
          index = tileTypeValue.Length - 1;
        }
        if (index < 0)
        {
          index = 0;
        }
        combo = tileTypeValue[index];

        // The tile combo's ToString text is the translation key in the TILE group.
        desc += "Spawn " + HinolanguageMgr.core.GetTranslateFromID(combo.ToString(), "TILE") + " tile(s) " + amount + " times.";
      }
    }
    else if (skillType == Skill2048Type.DestroyObstacle)
    {
      index = level - 1;
      if (index >= totalCountValue.Length)
      {
        index = totalCountValue.Length - 1;
      }
      if (index < 0)
      {
        index = 0;
      }

      int amt = 1;
      if (totalCountValue.Length > 0)
      {
        amt = totalCountValue[index];
      }

      index = level - 1;
      if (index >= damageValue.Length)
      {
        index = damageValue.Length - 1;
      }
      if (index < 0)
      {
        index = 0;
      }

      // Damage power falls back to 1 when damageValue is empty, just as the count does for
      // totalCountValue.
      int dmg = 1;
      if (damageValue.Length > 0)
      {
        dmg = damageValue[index];
      }

      // Auto and Manual differ only in wording; any other execute mode adds nothing after the
      // header.
      if (skillExecuteMode == Skill2048ExecuteMode.Auto)
      {
        desc += "Damage random obstacle(s) " + amt + " times.\n<color=#00FF00FF>Damage Power : " + dmg + "</color>";
      }
      else if (skillExecuteMode == Skill2048ExecuteMode.Manual)
      {
        desc += "Damage the choosen obstacle(s) " + amt + " times.\n<color=#00FF00FF>Damage Power : " + dmg + "</color>";
      }
    }
    else if (skillType == Skill2048Type.Field)
    {
      // Field skills use fixed sentences and read no per-level data.
      if (skillFieldType == Skill2048FieldType.ReArrangeTiles)
      {
        desc += "Rearrange tile(s) from the lowest to highest value.";
      }
      else if (skillFieldType == Skill2048FieldType.SuffleAllTiles)
      {
        desc += "Suffle tile(s).";
      }
      else if (skillFieldType == Skill2048FieldType.SwapAnyDesirableTiles)
      {
        desc += "Swap 2 choosen tiles.";
      }
    }
    else if (skillType == Skill2048Type.Movement)
    {
      index = level - 1;
      if (index >= totalCountValue.Length)
      {
        index = totalCountValue.Length - 1;
      }
      if (index < 0)
      {
        index = 0;
      }

      // Movement falls back to +1 when totalCountValue is empty.
      int movement = 1;
      if (totalCountValue.Length > 0)
      {
        movement = totalCountValue[index];
      }

      desc += "Movement <color=#00FF00FF>+" + movement + "</color>.";
    }
    else if (skillType == Skill2048Type.Score)
    {
      index = level - 1;
      if (index >= percentageValue.Length)
      {
        index = percentageValue.Length - 1;
      }
      if (index < 0)
      {
        index = 0;
      }

      // Score and Gold fall back to 0 percent when percentageValue is empty; percentageValue {5,
      // 10} at level 3 clamps to index 1 and shows +10%.
      float scorePerc = 0;
      if (percentageValue.Length > 0)
      {
        scorePerc = percentageValue[index];
      }

      desc += "Game Score <color=#00FF00FF>+" + scorePerc + "%</color>.";
    }
    else if (skillType == Skill2048Type.Gold)
    {
      index = level - 1;
      if (index >= percentageValue.Length)
      {
        index = percentageValue.Length - 1;
      }
      if (index < 0)
      {
        index = 0;
      }

      float goldPerc = 0;
      if (percentageValue.Length > 0)
      {
        goldPerc = percentageValue[index];
      }

      desc += "Obtained Gold <color=#00FF00FF>+" + goldPerc + "%</color>.";
    }

    // A skill type not matched above returns only the header, or an empty string when there is no
    // header.
    return desc;
  }

  public int LevelToUnlock(int level = 1)
  {
    if (level == 0)
    {
      level = 1;
    }

    // Converts the level to a zero-based index into levelToUnlock.
    level -= 1;

    if(level == -1)
    {
      return level;
    }

    // Returns -1 when no unlock levels are configured, whether the array is null or empty.
    if(levelToUnlock == null)
    {
      return -1;
    }
    else
    {
      if(levelToUnlock.Length == 0)
      {
        return -1;
      }
      else
      {
        // Clamped like the description arrays: levelToUnlock {1, 5, 10} gives 5 for level 2 and 10
        // for level 9, and negative input falls back to the first entry.
        int index = level;
        if (index >= levelToUnlock.Length)
        {
          index = levelToUnlock.Length - 1;
        }
        if (index < 0)
        {
          index = 0;
        }

        return levelToUnlock[index];
      }
    }
  }

  [Inspector]
  public void ChangeFileNameBasedOnSkillID()
  {
    string value = string.Empty;

    if (string.IsNullOrEmpty(id))
      value = "New Skill 2048";
    else
      value = id;

    name = value;
  }

  #endregion
}
/// <summary>
/// Base Skill Class for All Skill Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Skill Asset")]
public class SOSkillData : ScriptableObject
{
  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public string id;

  public string skillName;

  public string skillDesc;

  [Sprite]
  public Sprite icon;

  public GradeTier grade;

  [Message(text = "Physical Range Damage Based Skill",
           messageType = MessageType.Info,
           id = "attackType",
           value = UnitAttackType.PhysicalRange)]
  [Message(text = "Magical Damage Based Skill",
           messageType = MessageType.Info,
           id = "attackType",
           value = UnitAttackType.Magic)]
  [Message(text = "Physical Damage Based Skill",
           messageType = MessageType.Info,
           id = "attackType",
           value = UnitAttackType.Physical)]
  [Message(text = "Magical Melee Damage Based Skill",
           messageType = MessageType.Info,
           id = "attackType",
           value = UnitAttackType.MagicMelee)]

  public UnitAttackType attackType;

  // == Skill Settings

  [Space(20)]
  public SkillType type;

  /// <summary>
  /// castTime and coolDown appear only for active skills, chance only for passive ones.
  /// </summary>
  [Visibility("type", SkillType.Active)]
  public SkillCastDelay castTime;

  [Visibility("type", SkillType.Active)]
  public float coolDown;

  [Visibility("type", SkillType.Passive)]
  public float chance;

  [Space(20)]
  public SkillMode mode;

  [Visibility("mode", SkillMode.DamageOverTime)]
  public float lifeTime;

  [Visibility("mode", SkillMode.ContinuousDamage)]
  public int count;

  /// <summary>
  /// Interval appears for DamageOverTime and ContinuousDamage, the two modes that repeat their
  /// effect.
  /// </summary>
  [Visibility("IsUsingInterval")]
  public float interval;

  /// <summary>
  /// The damage fields and the attribute fields are never shown together, since IsGivesDamage is
  /// the negation of IsAttributeModification.
  /// </summary>
  [Visibility("IsGivesDamage")]
  public float damage;

  [Visibility("IsGivesDamage")]
  public AdditionalType damageType;

  [Visibility("IsAttributeModification")]
  public UnitAttributes affectedAttribute;

  [Visibility("IsAttributeModification")]
  public AdditionalType affectedAttributeType;

  [Visibility("IsAttributeModification")]
  public float threshold;

  [Space(20)]
  public SkillTarget target;
  public SkillTargetMode targetMode;

  [Space(20)]
  public SkillDelivery delivery;
  [Visibility("delivery", SkillDelivery.Projectile)]
  public BelviriaSkillProjectile projectileObject;

  [Message(text = "This will ignore the Damage Value in Skill Mode Settings",
           messageType = MessageType.Warning,
           id = "impact",
           value = SkillImpact.AbnormalStatusOnly)]
  [Space(20)]
  public SkillImpact impact;
  [Visibility("IsInflictAbnormalStatus")]
  public AbnormalStatus abnormalStatus;
  [Visibility("IsInflictAbnormalStatus")]
  public float abnormalLifeTime;

  // == Override Data Value

  [Space(20)]
  public string stringValue;
  public int intValue;
  public bool boolValue;
  public float floatValue;

  public int maxLevel = 5;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #region Inspector

  /// <summary>
  /// Visibility Inspector.
  /// </summary>
  private bool IsInflictAbnormalStatus()
  {
    // abnormalStatus and its lifetime show for either impact value that inflicts a status.
    return impact == SkillImpact.DamageAndAbnormalStatus || impact == SkillImpact.AbnormalStatusOnly;
  }

  /// <summary>
  /// Visibility Inspector.
  /// </summary>
  private bool IsAttributeModification()
  {
    // A passive skill always counts as modifying an attribute whatever its mode, so passive skills
    // never show damage fields.
    return mode == SkillMode.Buff || mode == SkillMode.Debuff || type == SkillType.Passive;
  }

  /// <summary>
  /// Visibility Inspector.
  /// </summary>
  private bool IsGivesDamage()
  {
    return !IsAttributeModification();
  }

  /// <summary>
  /// Visibility Inspector.
  /// </summary>
  private bool IsUsingInterval()
  {
    return mode == SkillMode.DamageOverTime || mode == SkillMode.ContinuousDamage;
  }

  #endregion

  #region Utilities

  [Inspector]
  public void ChangeFileNameBasedOnSkillID()
  {
    string value = string.Empty;

    if (string.IsNullOrEmpty(id))
      value = "New Skill";
    else
      value = id;

    name = value;
  }

  #endregion
}
/// <summary>
/// Base Unit Class for All Unit Asset.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Unit Asset")]
public class SOUnitData : ScriptableObject
{
  #region Base Variable

  // == Basic Settings

  [Inspector(group = "Basic Settings")]
  public string id;
  public string animId;

  public int formationIndex;

  public string unitStory;

  [Sprite]
  public Sprite rectSprite;

  [Sprite]
  public Sprite cardSprite;

  public string introductionTextID;

  [Space(20)]
  public SOClassesData job;
  public UnitGender gender;
  public Personality personality;
  public Expressions expression;
  public GradeTier startingGrade;

  // == Object Reference

  [Space(20)]
  public BelviriaUnit unitObject;

  // == Skills

  [Space(20)]
  public SOSkillData[] skills;
  public SOSkill2048Data[] skill2048s;

  // == Base Attributes

  public BelviriaUnitBaseAttributeData[] baseAttributes;

  // == Upgrade Unit Card

  [Space(20)]
  public BelviriaUnitUpgradeData[] advancements;

  /// <summary>
  /// Used for getting Unit Data that can be advanced.
  /// </summary>
  public SOUnitData advancementFrom;

  // == Material Required

  [Space(20)]
  public BelviriaMaterialData[] craftFragmentData;
  public BelviriaMaterialData[] levelUpRequirementData;

  // == Menu Setting

  [Space(20)]
  public Vector2 menuDisplayOffset;
  public Vector2 iconDisplayOffset;

  // == Audio Settings

  [Space(20)]
  public AudioClip greetingSfx;
  public AudioClip skillSfx;
  public AudioClip loseSfx;
  public AudioClip winSfx;
  public AudioClip inDangerSfx;

  // == Info -- Custom Asset Menu

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  #endregion

  #region Inspector

  /// <summary>
  /// Visibility inspector.
  /// </summary>
  private bool IsAttributeNotInitialized()
  {
    // The initialize button stays visible until baseAttributes holds exactly one entry per
    // UnitAttributes value.
    return baseAttributes.Length != Enum.GetValues(typeof(UnitAttributes)).Length;
  }

  #endregion

  #region Class Data

  /// <summary>
  /// Attribute values initialization.
  /// </summary>
  [Visibility("IsAttributeNotInitialized")]
  [Inspector]
  public void InitializeAttributeData()
  {
    int length = Enum.GetValues(typeof(UnitAttributes)).Length;

    // Replaces the whole array, so any values already entered are discarded.
    baseAttributes = new BelviriaUnitBaseAttributeData[length];

    for (int i = 0; i < length; i++)
    {
      baseAttributes[i] = new BelviriaUnitBaseAttributeData();

      // The loop index is cast straight to UnitAttributes, which pairs each entry with its value
      // only when the enum's values run 0, 1, 2 and so on in order.
      baseAttributes[i].attributes = (UnitAttributes)i;
      // Every attribute starts with the same cap value.
      baseAttributes[i].maxLevelValue = 99999;
    }
  }

  #endregion

  #region Utilities

  [Inspector]
  public void ChangeFileNameBasedOnUnitID()
  {
    string value = string.Empty;

    if (string.IsNullOrEmpty(id))
      value = "New Unit";
    else
      value = id;

    name = value;
  }

  #endregion
}
#endregion

#region Sub Class
/// <summary>
/// Base MAP Building Class.
/// </summary>
public class BelviriaMapBuilding : MonoBehaviour
{
  void Start()
  {
  }

  void Update()
  {
  }
}
/// <summary>
/// Base MAP Level Class.
/// </summary>
public class BelviriaMapLevelList : MonoBehaviour
{
  // == Components 

  public Transform graphic;
  public Transform playerPosition;
  public TMPro.TextMeshProUGUI levelText;
  public UnityEngine.UI.Image[] stars;
  public Transform lockTF;
  public Transform starTF;
  public UnityEngine.UI.Button coreBtn;

  // == Data

  public BelviriaMapList mapList;
  public BelviriaLevelData levelData;

  /// <summary>
  /// Set the current data of each map level.
  /// </summary>
  public void SetData(BelviriaLevelData _data)
  {
    levelData = _data;

    // Progress comes from the selected player's save, looked up by the world and chapter IDs on
    // mapList and this level's ID, so mapList must be assigned before SetData.
    BelviriaSavePlayer selectedPlayer = BelviriaUserData.GetSelectedPlayerData();

    BelviriaSavePlayer.LevelSaveData levelSave = selectedPlayer.GetLevelSaveData(mapList.worldData.worldID, mapList.chapterData.chapterID, levelData.levelID);

    // The label joins chapter and level with a dash, so chapter 2, level 5 gives "2-5".
    levelText.text = mapList.chapterData.chapterID + "-" + levelData.levelID;
    
    // SetLocked runs after SetFinished and sets the button sprite in both branches, so the sprite
    // it picks is the one left on the button.
    SetFinished(levelSave.finished);
    SetLocked(levelSave.locked);

    for (int i = 0, iLen = stars.Length; i < iLen; ++i)
    {
      // Stars fill from the left: with star 2 and three images, indices 0 and 1 get the enabled
      // sprite and index 2 the disabled one.
      if (i + 1 <= levelSave.star)
      {
        stars[i].sprite = BelviriaMenuReferences.core.star_enable;
      }
      else
      {
        stars[i].sprite = BelviriaMenuReferences.core.star_disable;
      }
    }
  }

  /// <summary>
  /// Set Visual of the level.
  /// </summary>
  public void SetLocked(bool cond)
  {
    // A locked level shows the lock, hides the stars, cannot be pressed and uses the grey platform
    // sprite.
    if (cond)
    {
      lockTF.gameObject.SetActive(true);
      starTF.gameObject.SetActive(false);

      coreBtn.interactable = false;

      coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.platformGrey;
    }
    else
    {
      lockTF.gameObject.SetActive(false);
      starTF.gameObject.SetActive(true);

      coreBtn.interactable = true;

      coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.platformBlue;
    }
  }

  /// <summary>
  /// Set Visual of the level.
  /// </summary>
  public void SetFinished(bool cond)
  {
    // A finished level gets the platformYellow sprite, an unfinished one platformBlue.
    if (cond)
    {
      coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.platformYellow;
    }
    else
    {
      coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.platformBlue;
    }
  }
}
/// <summary>
/// Base Village Data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Village Data Asset")]
public class SOVillageData : ScriptableObject
{
  // == Data Configuration

  public int maxLevel;
  /// <summary>
  /// One entry per village level; GetTotalAvailableBuilding indexes it as level - 1, so the list
  /// must run from level 1 upward, which OptimizeAllBuildingUpgradeData produces.
  /// </summary>
  public List<BelviriaVillageUpgradeData> upgradeData;

  public SOGameDatabase database;

  [Image(alignement = ImageAlignement.Center, size = 60)]
  public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

  public int GetTotalAvailableBuilding(int villageLevel, string buildingId)
  {
    // villageLevel must lie between 1 and the list count; the entry's own level field is not
    // checked here.
    List<BelviriaBuildingLimitData> dataList = upgradeData[villageLevel - 1].buildingLimitData;

    for (int i = 0, iLen = dataList.Count; i < iLen; ++i)
    {
      if (dataList[i].building.id == buildingId)
      {
        return dataList[i].total;
      }
    }

    // -1 means the building has no limit entry at this village level.
    return -1;
  }

  public BelviriaVillageUpgradeData GetVillageUpgradeData(int level)
  {
    // Unlike GetTotalAvailableBuilding, this matches the stored level field, so list order does
    // not matter; returns null when no entry has that level.
    for (int i = 0, iLen = upgradeData.Count; i < iLen; ++i)
    {
      if (upgradeData[i].level == level)
      {
        return upgradeData[i];
      }
    }

    return null;
  }

  #region Utilities
  [Comment("Fix and Optimize Missing Building Data. Validate every level of Upgrades including the total Building Limitation")]
  [Inspector]
  public void OptimizeAllBuildingUpgradeData()
  {
    int current = upgradeData.Count;

    // Does nothing when the list already has more levels than maxLevel, so entries are never
    // removed.
    if (maxLevel < current)
    {
      return;
    }

    SOBuildingData[] allData = database.allBuildingData;

    BelviriaVillageUpgradeData last = null;
    BelviriaVillageUpgradeData previous = null;

    // last is the final entry that existed before this run; newly created levels copy their limits
    // from it.
    if (current > 0)
    {
      last = upgradeData[current - 1];
    }

    for (int i = 0; i < maxLevel; ++i)
    {
      bool isCreated = false;

      // Missing levels are appended until the list holds maxLevel entries.
      if (i >= current)
      {
        BelviriaVillageUpgradeData creatVillage = new BelviriaVillageUpgradeData();
        upgradeData.Add(creatVillage);

        isCreated = true;
      }

      // Every level, old or new, is renamed and renumbered from its position, so index 2 becomes
      // "Level 3" with level 3.
      upgradeData[i]._name = "Level " + (i + 1);
      upgradeData[i].level = i + 1;

      bool exist;

      for (int j = 0, jLen = allData.Length; j < jLen; ++j)
      {
        SOBuildingData b = allData[j];

        if (b.subCategory == ShopSubCategory.Decor || b.subCategory == ShopSubCategory.Free)
          continue; // === Skip Deco or Free

        if (upgradeData[i].buildingLimitData == null)
          upgradeData[i].buildingLimitData = new List<BelviriaBuildingLimitData>();

        exist = false;

        // A building counts as present when any entry already points to a building with the same
        // id; existing entries keep their totals.
        for (int k = 0, kLen = upgradeData[i].buildingLimitData.Count; k < kLen; k++)
        {
          if (upgradeData[i].buildingLimitData[k].building.id == b.id)
          {
            exist = true;
            break;
          }
        }

        if (!exist)
        {
          BelviriaBuildingLimitData newBuilding = new BelviriaBuildingLimitData();
          newBuilding.building = b;

          // A building added to a newly created level takes its total from the last pre-existing
          // level when that level lists it; one added to an existing level, or when no level
          // existed before, starts at 0.
          if (isCreated && last != null)
          {
            for (int x = 0, xLen = last.buildingLimitData.Count; x < xLen; ++x)
            {
              if (last.buildingLimitData[x].building.id == newBuilding.building.id)
              {
                newBuilding.total = last.buildingLimitData[x].total;
                break;
              }
            }
          }
          else
          {
            newBuilding.total = 0;
          }

          upgradeData[i].buildingLimitData.Add(newBuilding);
        }
      }

      // Totals are then raised so no level allows fewer of a building than the level below it: if
      // level 1 allows 3 houses and level 2 allows 1, level 2 is set to 3.
      if (previous != null)
      {
        for (int x = 0, xLen = upgradeData[i].buildingLimitData.Count; x < xLen; ++x)
        {
          for (int y = 0, yLen = previous.buildingLimitData.Count; y < yLen; ++y)
          {
            if (previous.buildingLimitData[y].building.id == upgradeData[i].buildingLimitData[x].building.id)
            {
              if (previous.buildingLimitData[y].total > upgradeData[i].buildingLimitData[x].total)
              {
                upgradeData[i].buildingLimitData[x].total = previous.buildingLimitData[y].total;
              }
              break;
            }
          }
        }
      }

      // previous is updated after the raise, so a raised total carries on to every later level.
      previous = upgradeData[i];
    }
  }

  #endregion
}
#endregion
