using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Button wrapper whose click runs one callback set from code. When coreBtn is null, state changes
/// and click wiring are skipped.
/// </summary>
public class BelviriaButton : BelviriaMonoBehaviour {
    
    public TextMeshProUGUI          text;
    public Button                   coreBtn;

    protected Action                callback;

    /// <summary>
    /// Hide button
    /// </summary>
    public void Hide(){
        // Made non-interactable before deactivation; activating it any way other than Show leaves
        // it disabled.
        SetDisabled();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show button
    /// </summary>
    public void Show(){
        this.gameObject.SetActive(true);
        SetEnabled();
    }

    /// <summary>
    /// Set the text value on label 
    /// </summary>
    /// <param name="value"></param>
    public void SetText(string text){
        this.text.text = text;
    }

    /// <summary>
    /// Disabled state button
    /// </summary>
    public void SetDisabled(){
        if(coreBtn!=null) coreBtn.interactable = false;
    }

    /// <summary>
    /// Enabled state button
    /// </summary>
    public void SetEnabled(){
        if(coreBtn!=null) coreBtn.interactable = true;
    }

    /// <summary>
    /// Set the callback
    /// </summary>
    /// <param name="callback"></param>
    public void SetCallback(Action callback){
        this.callback = callback;

        // Removes every listener, including ones added in the Inspector, so repeated calls never
        // stack handlers and only OnClick runs.
        if(coreBtn!=null) coreBtn.onClick.RemoveAllListeners();
        if(coreBtn!=null) coreBtn.onClick.AddListener(()=>{
            OnClick();
        });
    }

    /// <summary>
    /// Callback event when clicking btn (Default Behaviour)
    /// </summary>
    public virtual void OnClick(){
        // Subclasses override this; the base runs the stored callback and does nothing when none
        // is set.
        if(callback != null){
            callback();
        }
    }

    public virtual void Selected() { }
    public virtual void Deselected() { }

    public void Pressed(){

    }
}
