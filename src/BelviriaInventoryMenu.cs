/*
 * Runs the inventory list: opening it for an optional hero with a category filter, switching tabs,
 * showing the item count and opening the item detail panel when an item is clicked. Activate picks
 * the default tab, resizes the main panel, loads the scroll view through OnInventoryTabSelected
 * and can jump to a given saved item. Clicking an item selects it and shows it in the detail
 * panel, which is loaded from resources when no instance exists yet and is otherwise reused. The
 * category and subCategory fields are also the filter the detail panel compares against before
 * enabling Equip. Deactivate clears the selection and list data, closes the detail panel if it is
 * open, and then hides or releases itself.
 */
using EnhancedUI.EnhancedScroller;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaInventoryMenu : MonoBehaviour {
    #region Tab Management
    public BelviriaTabListInventory[] allTabs;
    #endregion

    #region Inventory Scroll View
    public BelviriaInventoryScrollView inventoryScrollview;
    #endregion

    public Button infoCloseButton;
    /// <summary>
    /// Reset to false in Activate so the tab selection Activate performs itself stays silent; the
    /// first selection then sets it to true.
    /// </summary>
    private bool playTabClickSound;

    public BelviriaSavePlayer.InventorySaveData selectedSavedItem;
    public BelviriaItem selectedItem;

    public SOUnitData unitData;
    public HGC.ItemCategory category;
    public HGC.ItemSubCategory subCategory;

    private BelviriaTabListInventory currentSelectedTab;
    private BelviriaTabListInventory defaultTab;

    private SpawnPool uiPool;

    public TextMeshProUGUI quantityText;

    public static BelviriaInventoryMenu core;
    public RectTransform mainPanel;


    public BelviriaMenuResourcesRef.MenuName resourceMenuName;
    public bool IsLoadFromResource;

    private void Awake() {
        core = this;
    }

    public void Activate(SOUnitData unitData, HGC.ItemCategory category, HGC.ItemSubCategory subCategory, BelviriaSavePlayer.InventorySaveData savData = null) {
        if (gameObject.activeSelf) {

            // Reopening an already open menu with the same unit and filter does nothing.
            if (this.category == category && this.subCategory == subCategory && this.unitData == unitData) {
                return;
            }

            // Deselecting here stops OnInventoryTabSelected from returning early when the default
            // tab is the one already selected.
            if (this.currentSelectedTab != null) {
                this.currentSelectedTab.Deselected();
                this.currentSelectedTab = null;
            }
        }

        gameObject.SetActive(true);

        this.unitData = unitData;
        this.category = category;
        this.subCategory = subCategory;
        this.selectedSavedItem = savData;

        if (uiPool == null) {
            uiPool = PoolManager.Pools["UI"];
        }

        playTabClickSound = false;

        #region Character Information
        // With a hero, the second tab is enabled and used as default and the panel's top edge sits
        // 387 units down; without one, the first tab is the default, the second is disabled, the
        // top edge sits 100 down and main animations pause until Deactivate.
        if (unitData != null) {
            allTabs[1].button.interactable = true;

            this.defaultTab = allTabs[1];
            this.mainPanel.offsetMin = new Vector2(0, 0);
            this.mainPanel.offsetMax = new Vector2(0, -387);
        } else {
            defaultTab = allTabs[0];

            allTabs[1].button.interactable = false;

            this.mainPanel.offsetMin = new Vector2(0, 0);
            this.mainPanel.offsetMax = new Vector2(0, -100);

            if (BelviriaMainController.core != null) {
                BelviriaMainController.core.PauseAllAnimation();
            }
        }
        #endregion

        OnInventoryTabSelected(defaultTab);

        this.inventoryScrollview.NormalizePosition();

        UpdateQuantity();

        if (savData != null) {
            JumpToIndex(savData);
        }

        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial23")) {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial24");
        }
    }

    /// <summary>
    /// Searches every row's data for the saved item's id and jumps to the index of the row
    /// containing it; if no row matches, the list stays where it is.
    /// </summary>
    private void JumpToIndex(BelviriaSavePlayer.InventorySaveData savData) {
        int catCount = inventoryScrollview._data.Count;

        for (int i = 0; i < catCount; i++) {
            int dataCount = inventoryScrollview._data[i].data.Count;

            for (int a = 0; a < dataCount; a++) {
                if (inventoryScrollview._data[i].data[a].id == savData.id) {
                    inventoryScrollview.scroller.JumpToDataIndex(i, 0.4f);
                    return;
                }
            }
        }
    }

    public void OnAddInventoryButton() {

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void UpdateQuantity() {
        // Shows the player's total saved item count over the starting slot constant, not over the
        // items visible in the current tab.
        this.quantityText.text = BelviriaUserData.GetSelectedPlayerData().inventorySaveData.Count + "/" + BelviriaGameData.STARTING_INVENTORY_SLOT;
    }

    /// <summary>
    /// playSound only affects the cancel sound this method plays itself; an open detail panel plays
    /// its own on closing.
    /// </summary>
    public void Deactivate(bool playSound = true) {
        if (selectedItem != null) {
            selectedItem.Deselected();
        }

        selectedItem = null;
        selectedSavedItem = null;

        if (currentSelectedTab != null) {
            currentSelectedTab.Deselected();
        }

        currentSelectedTab = null;

        if (infoCloseButton != null) {
            infoCloseButton.interactable = true;
        }

        inventoryScrollview.RemoveAllData();

        // Main animations were paused in Activate only when no hero was given, so they are
        // restarted under the same condition.
        if (this.unitData == null && BelviriaMainController.core != null) {
            BelviriaMainController.core.InitAnimation();
        }

        if (BelviriaHeroInfoMenu.core != null) {
            BelviriaHeroInfoMenu.core.DeselectCurrentItemList();
        }

        var infoHandle = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);

        if (infoHandle != null) {
            BelviriaInventoryItemInfoMenu infoPanel = infoHandle.GetComponent<BelviriaInventoryItemInfoMenu>();

            if (infoPanel != null) {
                // An open detail panel is closed, and its own Deactivate plays the cancel sound.
                if (infoPanel.gameObject.activeSelf) {
                    infoPanel.Deactivate();
                } else {
                    if (BelviriaResource.core != null) {
                        if (playSound) {
                            BelviriaResource.core.PlayCancelSFX();
                        }
                    }
                }
            }
        } else {
            if (BelviriaResource.core != null) {
                if (playSound) {
                    BelviriaResource.core.PlayCancelSFX();
                }
            }
        }

        if (!IsLoadFromResource) {
            this.gameObject.SetActive(false);
        } else {
            IsLoadFromResource = false;
            BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
        }
    }

    /// <summary>
    /// Selecting the current tab again does nothing. Any selected item is deselected because the
    /// list is reloaded.
    /// </summary>
    public void OnInventoryTabSelected(BelviriaTabListInventory selectedTab) {
        if (this.currentSelectedTab != null) {
            if (this.currentSelectedTab == selectedTab) {
                return;
            }

            this.currentSelectedTab.Deselected();
        }

        if (this.selectedItem != null) {
            this.selectedItem.Deselected();
        }

        this.selectedItem = null;

        this.currentSelectedTab = selectedTab;

        currentSelectedTab.Selected();

        // The All tab ignores the filter and lists every item; other tabs use the category and
        // subcategory passed to Activate.
        if (currentSelectedTab.category == HGC.InventoryTab.All) {
            inventoryScrollview.LoadData(unitData, HGC.ItemCategory.All, HGC.ItemSubCategory.All);
        } else {
            inventoryScrollview.LoadData(unitData, category, subCategory);
        }

        inventoryScrollview.NormalizePosition();

        if (playTabClickSound) {
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlayItemSelectSFX();
            }
        } else {
            playTabClickSound = true;
        }
    }

    /// <summary>
    /// Clicking the already selected item while the detail panel is open does nothing; any other
    /// click moves the selection and updates or opens the panel.
    /// </summary>
    public void OnClickInventoryItem(BelviriaItem item) {
        var gData = item.itemSavData;

        if (selectedSavedItem != null) {
            bool isActive = false;

            var handle = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);

            if (handle != null) {
                isActive = handle.gameObject.activeSelf;
            }

            if (gData.id == selectedSavedItem.id) {
                if (isActive) {
                    return;
                }
            }

            if (selectedItem != null) {
                selectedItem.Deselected();
            }
        }

        selectedItem = item;

        selectedItem.Selected();

        this.selectedSavedItem = item.itemSavData;

        // With no panel instance yet, one is loaded from resources, marked for resource release,
        // and given this menu's close button to lock while it is open.
        if (BelviriaInventoryItemInfoMenu.core == null) {
            GameObject dialog = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);

            if (dialog != null) {
                BelviriaInventoryItemInfoMenu infoMenu = dialog.GetComponent<BelviriaInventoryItemInfoMenu>();

                infoMenu.IsLoadFromResource = true;
                infoMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo;

                infoMenu.inventoryCloseButton = infoCloseButton;

                infoMenu.Activate(selectedSavedItem.item, unitData, selectedSavedItem);
            }
        } else {
            BelviriaInventoryItemInfoMenu.core.Activate(selectedSavedItem.item, unitData, selectedSavedItem);
        }

        if (playTabClickSound) {
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlayItemSelectSFX();
            }
        } else {
            playTabClickSound = true;
        }
    }
}
