/*
 * Shows the hero rebirth list. Activate loads the scroll view, optionally focused on a unit id,
 * then scrolls to the row holding that unit or the last viewed unit. Tapping a hero opens the hero
 * info menu only if the player owns the unit it advances from. Awake publishes the instance
 * through the static core.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaRebirthMenu : BelviriaMenu {
    public BelviriaRebirthScrollView heroesScrollview;
    private bool playTabClickSound;
    public SOUnitData currentUnitData;
    public BelviriaRebirthItem selectedUnitItem;
    public BelviriaRebirthCellViewData selectedCellViewData;
    /// <summary>
    /// Fetched from the pool manager's "UI" pool on the first Activate and kept afterwards.
    /// </summary>
    private PathologicalGames.SpawnPool uiPool;
    public BelviriaHeroInfoMenu heroInfoMenu;
    public static BelviriaRebirthMenu core;
    void Awake() {
        core = this;
    }

    public override void Init() {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO, string selectedUnitID = "") {
        base.Activate(lastActiveGO, true);
        if (uiPool == null) {
            uiPool = PathologicalGames.PoolManager.Pools["UI"];
        }
        playTabClickSound = false;
        heroesScrollview.LoadData(selectedUnitID);
        heroesScrollview.NormalizePosition();

        // An empty id means no explicit target, so the last viewed unit is used when one is set.
        if (currentUnitData != null && selectedUnitID == string.Empty) {
            JumpToIndex(currentUnitData.id);
        } else {
            JumpToIndex(selectedUnitID);
        }
    }

    /// <summary>
    /// Reloads the list when the menu is re-enabled after a hero was tapped, so changes made in the
    /// hero info menu show. Deactivate clears selectedUnitItem, which skips this reload after a
    /// full close.
    /// </summary>
    void OnEnable() {
        if (selectedUnitItem != null) {
            Debug.Log("Enable Triggered !!");
            heroesScrollview.ReloadData();
        }
    }

    /// <summary>
    /// Each row holds several units. The search scans every row's units and jumps to the first row
    /// containing the id. With no match the scroll position is left as it is.
    /// </summary>
    private void JumpToIndex(string id) {
        int count = heroesScrollview._data.Count;
        for (int i = 0; i < count; i++) {
            int subCount = heroesScrollview._data[i].data.Count;
            for (int k = 0; k < subCount; k++) {
                if (heroesScrollview._data[i].data[k].id == id) {
                    heroesScrollview.scroller.JumpToDataIndex(i, 0.4f, 0);
                    return;
                }
            }
        }
    }

    public override void Deactivate() {
        base.Deactivate();
        selectedUnitItem = null;
        heroesScrollview.RemoveAllData();
    }

    public void OnClickHeroItem(BelviriaRebirthItem item) {
        SOUnitData unitData = item.itemData;
        selectedUnitItem = item;
        selectedCellViewData = selectedUnitItem.cellData;
        BelviriaSavePlayer saveUser = BelviriaUserData.GetSelectedPlayerData();
        // Ownership is checked on the unit's advancementFrom, not on the tapped unit itself.
        BelviriaSaveCharacter saveCharacterData = saveUser.GetCharacterData(selectedUnitItem.itemData.advancementFrom.id);
        if (saveCharacterData.owned) {
            heroInfoMenu.Activate(gameObject, unitData, HGC.HeroMenuInfo.Information, true);
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    protected override void DeactivateComplete() {
        base.DeactivateComplete();
    }

    protected override void DeactivateLastGO() {
        base.DeactivateLastGO();
    }
}
