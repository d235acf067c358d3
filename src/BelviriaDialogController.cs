/*
 * Keeps a stack of dialogs spawned from the "UI" pool as copies of rootDialog, parented under
 * rootPanel. AddDialog spawns, fills and animates a dialog and pushes it, and the last one added
 * is the current dialog. Removal despawns dialogs, and once the list is empty the optional overlay
 * is hidden. "DialogActive" is broadcast on each add, and "DialogInactive" when no dialog is left.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

// Dialog kinds that callers pass to AddDialog by name: the BelviriaDialog type codes.
public enum DialogType { TypeO = BelviriaDialog.WAIT, Ok = BelviriaDialog.OK, OkCancel = BelviriaDialog.CONFIRM }

public class BelviriaDialogController : BelviriaMonoBehaviour 
{
    public BelviriaDialog rootDialog;
    public Transform rootPanel;
    public List<BelviriaDialog> activeDialogs = new List<BelviriaDialog>();
    public static BelviriaDialogController core;
    private PathologicalGames.SpawnPool uiPool;
    public GameObject overlay;
    public bool showOverlay;

    private void Awake()
    {
        core = this;
    }

    public void HideOverlay()
    {
        overlay.SetActive(false);
    }

    public void ShowOverlay()
    {
        // Also turns showOverlay on, so later adds and removals manage the overlay as well.
        // HideOverlay leaves the flag unchanged.
        showOverlay = true;
        overlay.SetActive(true);
    }

    /// <summary>
    /// Both members map to BelviriaDialog.CONFIRM, so either name yields the same dialog.
    /// </summary>
    public enum DialogType { OkCancel = BelviriaDialog.CONFIRM, PopupTwoSelections = BelviriaDialog.CONFIRM }

    // Callers that name the dialog kind with an enum get the same dialog as its int code.
    public void AddDialog(System.Enum _dialogType, string title, string text, int buttonMode = BelviriaDialog.NONE,
        System.Action leftCallback = null, System.Action rightCallback = null, string leftBtnText = "Ok",
        string rightBtnText = "Cancel")
    {
        // For example, the top-level DialogType.Ok converts to BelviriaDialog.OK, which is 1.
        AddDialog(System.Convert.ToInt32(_dialogType), title, text, buttonMode, leftCallback, rightCallback, leftBtnText, rightBtnText);
    }

    public void AddDialog(int _dialogType, string title, string text, int buttonMode = BelviriaDialog.NONE,
        System.Action leftCallback = null, System.Action rightCallback = null, string leftBtnText = "Ok",
        string rightBtnText = "Cancel")
    {
        if (uiPool == null)
        {
            uiPool = PoolManager.Pools["UI"];
        }

        BelviriaDialog dialog = uiPool.Spawn(rootDialog.transform).GetComponent<BelviriaDialog>();
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        dialog.transform.SetParent(rootPanel, false);
        dialog.SetType(_dialogType, title, text, buttonMode);
        dialog.SetLeftButton(leftBtnText, leftCallback);
        // Both buttons get labels and callbacks whatever buttonMode is; SetType has already hidden
        // the ones that mode does not use. Text and labels are shown as given, with no
        // translation.
        dialog.SetRightButton(rightBtnText, rightCallback);

        // A reused pooled instance may still be mid-tween, so it is stopped before its position
        // and scale are reset for the pop-in.
        if (DOTween.IsTweening(dialog.transform))
            dialog.transform.DOKill();

        dialog.transform.localPosition = Vector3.zero;
        dialog.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        dialog.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutElastic, 1.05f, 0f);

        // Checked before the Add, so the overlay is shown only for the first dialog of a stack.
        if (GetDialogLength() == 0 && showOverlay)
        {
            ShowOverlay();
        }

        activeDialogs.Add(dialog);

        Messenger<string>.Broadcast("DialogActive", string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);

    }

    public void RemoveAllDialog()
    {
        // Despawns from the front until the list is empty. Null entries, or ones the pool does not
        // report as spawned, are only dropped from the list.
        while (activeDialogs.Count > 0)
        {
            BelviriaDialog dialog = activeDialogs[0];
            if (dialog != null && uiPool.IsSpawned(dialog.transform))
            {
                uiPool.Despawn(dialog.transform);
            }
            activeDialogs.RemoveAt(0);
        }

        if (showOverlay)
        {
            HideOverlay();
        }

        // Sent even when the list was already empty.
        Messenger<string>.Broadcast("DialogInactive", string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public BelviriaDialog GetCurrentActiveDialog()
    {
        if (GetDialogLength() == 0)
            return null;
        // The most recently added dialog is the top of the stack.
        return activeDialogs[(activeDialogs.Count - 1)];
    }

    public void RemoveCurrentDialog()
    {
        if (GetDialogLength() == 0)
            return;

        RemoveDialog(activeDialogs[(activeDialogs.Count - 1)]);
    }

    public void RemoveDialog(BelviriaDialog dialog)
    {
        // Each step checks first, so a dialog that is not spawned or not listed is simply skipped
        // at that step.
        if (uiPool.IsSpawned(dialog.transform))
        {
            uiPool.Despawn(dialog.transform);
        }

        if (activeDialogs.Contains(dialog))
        {
            activeDialogs.Remove(dialog);
        }

        if (GetDialogLength() == 0)
        {
            if (showOverlay)
            {
                HideOverlay();
            }
            Messenger<string>.Broadcast("DialogInactive", string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public int GetDialogLength()
    {
        return activeDialogs.Count;
    }

    public bool IsDialogActive()
    {
        return activeDialogs.Count > 0;
    }
}
