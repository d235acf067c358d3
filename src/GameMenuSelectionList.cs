/*
 * A menu entry that shows its highlight when selected and hides it on deselect unless
 * lockSelection is set. It recolours its text and background for the enabled and disabled states,
 * and can attach click callbacks to its Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

// The Selected/Deselected pair that menu lists and tabs share.
public interface BelviriaMenuList { void Selected(); void Deselected(); }

public class GameMenuSelectionList : BelviriaMonoBehaviour, BelviriaMenuList {

	public int id;
	public string stringID;
	public Image bg;
	public Image highlight;
	public bool lockSelection;
	public CanvasGroup cg;
	public RectTransform rt;
	public Text text;
	public Color enableColor = Color.white;
	public Color disableColor = Color.grey;

	public virtual void Selected() {
		if(highlight != null) {
			highlight.gameObject.SetActive(true);
		}
	}
	
	public virtual void Deselected() {
		// A locked entry keeps its highlight once it is shown.
		if(!lockSelection && highlight != null) {
			highlight.gameObject.SetActive(false);
		}
	}

	public void Enable() {
		if(text != null) {
			text.color = enableColor;
		}
		if(bg != null) {
			bg.color = enableColor;
		}
	}

	public void Disable() {
		if(text != null) {
			text.color = disableColor;
		}
		if(bg != null) {
			bg.color = disableColor;
		}
	}
	

	public void AddClickEventHandler(UnityEngine.Events.UnityAction callback){
		// If this object has no Button, the callback is not attached; each call adds one more
		// listener.
		Button button = GetComponent<Button> ();
		if (button != null){
			button.onClick.AddListener(() => {
				// on button clicked.
				callback();
			});
		}
	}

	/// <summary>
	/// Empty hook for subclasses to override.
	/// </summary>
	public virtual void OnClick () {
		
	}
}
