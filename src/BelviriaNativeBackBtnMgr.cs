/*
 * Turns each release of the Escape key into a single back action across the game's screens. Each
 * press first logs a snapshot of the menu state, then does nothing further while a menu event is
 * playing. With no dialog open, it closes the first open screen in a fixed priority order: item
 * info, inventory, daily rewards, the topmost active menu, the map selection menu, then the battle
 * game-over menu. If none of those apply, it falls back to the exit dialog or a return to the
 * village. With a dialog open, it answers the current dialog through one of its callbacks instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaNativeBackBtnMgr : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // GetKeyUp fires only on the frame the key is released, so holding the key gives one back
        // action, not one per frame.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            string status = "Current Menu Status :";
            status += "\nDialog Length : " + BelviriaDialogController.core.GetDialogLength();
            status += "\nMenu Freeze Escape : " + BelviriaMenu.freezeEscapeBtn;
            status += "\nMenu Count : " + BelviriaMenu.activeMenus.Count;
            status += "\nMain Menu Controller Core : " + BelviriaMainController.core;
            status += "\nBelviria Game Daily Rewards Core : " + BelviriaGameDailyRewards.core;
            status += "\n===========================================";
            Debug.Log(status);

            // The state is still logged, but the press is ignored while a menu event plays.
            if (BelviriaMenuEvents.core != null && BelviriaMenuEvents.core.IsPlaying())
            {
                return;
            }

            // An open dialog takes precedence over every menu, so Escape answers the dialog rather
            // than closing anything underneath it.
            if (BelviriaDialogController.core.GetDialogLength() == 0)
            {
                bool isPlaySFX = false;
                bool overrideEvent = false;

                // freezeEscapeBtn blocks all menu closing and the fallback, but not the dialog
                // branch below.
                if (!BelviriaMenu.freezeEscapeBtn)
                {
                    // The order of this chain sets priority, for example the item info panel
                    // closes before the inventory behind it, and only one screen closes per press.
                    if (BelviriaInventoryItemInfoMenu.core != null)
                    {
                        BelviriaInventoryItemInfoMenu.core.Deactivate();
                    }
                    else if (BelviriaInventoryMenu.core != null)
                    {
                        BelviriaInventoryMenu.core.Deactivate(true);
                    }
                    else if (BelviriaGameDailyRewards.core != null)
                    {
                        BelviriaGameDailyRewards.core.Deactivate();
                    }
                    else if (BelviriaMenu.activeMenus.Count > 0)
                    {
                        // activeMenus is used as a stack, so the most recently added menu closes
                        // first.
                        BelviriaMenu menu = BelviriaMenu.activeMenus[BelviriaMenu.activeMenus.Count - 1];
                        menu.Deactivate();
                    }
                    else if (BelviriaMapLevelSelectionController.core != null)
                    {
                        if (BelviriaMapLevelSelectionController.core.mapSelectMenu.gameObject.activeSelf)
                        {
                            BelviriaMapLevelSelectionController.core.mapSelectMenu.Deactivate();
                        }
                        else
                        {
                            // On the map screen with no selection menu showing, Escape drops
                            // through to the fallback below.
                            overrideEvent = true;
                        }
                    }
                    else if (BelviriaBattleFieldMgr.core != null)
                    {
                        // On a game-over screen, Escape presses whichever of next or retry is
                        // visible, checking next first; otherwise nothing happens.
                        if (BelviriaBattleFieldMgr.core.gameOverMenu.gameObject.activeSelf)
                        {
                            if (BelviriaBattleFieldMgr.core.gameOverMenu.nextBtn.gameObject.activeSelf)
                            {
                                BelviriaBattleFieldMgr.core.gameOverMenu.OnNextTriggered();
                            }
                            else if (BelviriaBattleFieldMgr.core.gameOverMenu.loseRetryBtn.gameObject.activeSelf)
                            {
                                BelviriaBattleFieldMgr.core.gameOverMenu.OnRetryTriggered();
                            }
                        }
                    }
                    else
                    {
                        overrideEvent = true;
                    }

                    if (overrideEvent)
                    {
                        // The exit dialog is used when the main controller exists, and
                        // BackToVillage runs only when it does not.
                        if (BelviriaMainController.core != null)
                        {
                            BelviriaMainController.core.OnExitDialogTriggered();
                        }
                        else if (BelviriaMapLevelSelectionController.core != null) 
                        {
                            BelviriaMapLevelSelectionController.core.BackToVillage();
                        }
                    }
                }

                if (isPlaySFX && BelviriaResource.core != null)
                {
                    BelviriaResource.core.PlaySelectSFX();
                }
            }
            else
            {
                BelviriaDialog dialog = BelviriaDialogController.core.GetCurrentActiveDialog();
                if (dialog != null)
                {
                    // Type 2 dialogs answer with the right callback and type 1 with the left; any
                    // other type ignores the press.
                    if (dialog.dialogType == 2)
                    {
                        dialog.CallRightCallback();
                    }
                    else if (dialog.dialogType == 1)
                    {
                        dialog.CallLeftCallback();
                    }
                }
            }
        }
    }
}
