/*
 * A modal dialog that is filled in by SetType, SetLeftButton and SetRightButton. SetType sets
 * title and text and lays out the buttons by button mode. The button setters store callbacks and
 * wire both buttons to CallLeftCallback and CallRightCallback. Those play the select sound, run
 * their callback once, clear it and ask BelviriaDialogController to remove the dialog. SelectUp
 * and SelectDown move a highlight through selectionList, and OKBtnHandler confirms the highlighted
 * entry.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDialog : MonoBehaviour {
    public int buttonType;

    public Image bg;
    public TextMeshProUGUI dialogTitle;
    public TextMeshProUGUI dialogText;

    public BelviriaButton leftButton;
    public BelviriaButton rightButton;
    protected Action leftCallback;
    protected Action rightCallback;

    public const int WAIT = 0;
    public const int OK = 1;
    public const int CONFIRM = 2;
    public const int INPUT = 3;
    public const int PASSWORD = 4;
    public int dialogType = -1;

    public const int NONE = 0;
    public const int ONE_BUTTON = 1;
    public const int TWO_BUTTON = 2;

    /// <summary>
    /// Local positions used by SetType. With the defaults, two-button mode puts the buttons at x =
    /// -80 and x = 80, and one-button mode uses midBtnX and midBtnY.
    /// </summary>
    public float leftBtnY;
    public float leftBtnX = -80;
    public float rightBtnY;
    public float rightBtnX = 80;
    public float midBtnX;
    public float midBtnY;

    public GameMenuSelectionList[] selectionList;
    private GameMenuSelectionList curSelectedList;
    /// <summary>
    /// Index into selectionList of the highlighted entry; SetType resets it to 0.
    /// </summary>
    private int curIndex = 0;

    public bool IsActive;

    public void SelectLeft()
    {

    }

    public void SelectRight()
    {
        
    }

    public void SelectUp()
    {
        if (curIndex == 0) return;
        if (buttonType == ONE_BUTTON) return;

        BelviriaResource.core.PlaySelectSFX();
        curIndex--;
        SelectList();

    }

    public void SelectDown()
    {
        // Moves stay within 0..selectionList.Length - 1 and are ignored in one-button mode. With
        // an empty list, 0 >= -1 holds and this returns.
        if (curIndex >= selectionList.Length - 1) return;
        if (buttonType == ONE_BUTTON) return;

        BelviriaResource.core.PlaySelectSFX();
        curIndex++;
        SelectList();

    }

    public void OKBtnHandler()
    {
        if (curSelectedList != null)
        {
            // An entry whose stringID is "ok" acts as the left button, and any other entry acts as
            // the right one. Nothing happens until an entry has been selected.
            if (curSelectedList.stringID == "ok")
                CallLeftCallback();
            else
                CallRightCallback();
        }
    }

    public void CancelBtnHandler()
    {
        // Closes without running either callback.
        BelviriaDialogController.core.RemoveDialog(this);
        IsActive = false;
    }

    public void SelectList()
    {
        // Un-highlights the previous entry first so only one entry shows as selected.
        if (curSelectedList != null)
            curSelectedList.Deselected();

        curSelectedList = selectionList[curIndex];
        curSelectedList.Selected();
    }


    public void SetType(int _dialogType, string title, string text, int buttonMode = 0, bool translateID = false)
    {
        // Highlights the first entry on every setup, because a pooled dialog may still hold the
        // index from its last use.
        curIndex = 0;
        if (selectionList.Length > 0)
            SelectList();

        dialogType = _dialogType;
        buttonType = buttonMode;

        dialogTitle.text = title;

        // With translateID the text is treated as an ID and passed to GetTranslateFromID under
        // "DIALOG".
        if (!translateID)
            dialogText.text = text;
        else
            dialogText.GetTranslateFromID(text, "DIALOG");

        IsActive = true;

        switch (dialogType)
        {
            case WAIT:

                break;
            case OK:

                break;
            case CONFIRM:

                break;
            case INPUT:

                break;
            case PASSWORD:

                break;
        }

        switch (buttonMode)
        {
            case NONE:
                leftButton.Hide();
                rightButton.Hide();
                break;
            case ONE_BUTTON:
                leftButton.Show();
                rightButton.Hide();
                Vector3 leftPos = leftButton.transform.localPosition;
                leftPos.x = midBtnX;
                leftPos.y = midBtnY;
                leftButton.transform.localPosition = leftPos;
                break;
            case TWO_BUTTON:
                leftButton.Show();
                rightButton.Show();
                Vector3 pos = leftButton.transform.localPosition;
                pos.x = leftBtnX;
                pos.y = leftBtnY;
                leftButton.transform.localPosition = pos;

                pos = rightButton.transform.localPosition;
                pos.x = rightBtnX;
                pos.y = rightBtnY;
                rightButton.transform.localPosition = pos;
                break;
        }

    }

    public virtual void SetLeftButton(string label = "ok", Action callback = null, bool translateID = false)
    {
        leftCallback = callback;

        if (!translateID)
            leftButton.SetText(label);
        else
            leftButton.text.GetTranslateFromID(label, "CONTROL");

        // The button calls CallLeftCallback rather than the caller's action, so the sound, the
        // one-time callback and the removal always happen together.
        leftButton.SetCallback(CallLeftCallback);
    }

    public virtual void SetRightButton(string label = "cancel", Action callback = null, bool translateID = false)
    {
        rightCallback = callback;

        if (!translateID)
            rightButton.SetText(label);
        else
            rightButton.text.GetTranslateFromID(label, "CONTROL");

        rightButton.SetCallback(CallRightCallback);
    }


    public void CallLeftCallback()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        if (leftCallback != null)
        {
            leftCallback();
            // Cleared after running so a second press or a later reuse of this pooled dialog
            // cannot fire it again.
            leftCallback = null;
        }
        IsActive = false;

        // Removal comes after the callback. If the callback opens another dialog, this one is
        // still listed, so AddDialog sees a count of 1 and does not show the overlay again.
        // Removing this one then leaves a count of 1, so the overlay stays up.
        BelviriaDialogController.core.RemoveDialog(this);
    }

    public void CallRightCallback()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        if (rightCallback != null)
        {
            rightCallback();
            rightCallback = null;
        }
        IsActive = false;

        BelviriaDialogController.core.RemoveDialog(this);
    }

}
