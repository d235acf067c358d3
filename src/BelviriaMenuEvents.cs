/*
 * Drives tutorial and story events through a Fungus flowchart. ExecuteEvent runs a named block
 * unless developer mode, a freeze, a running block or a saved "event_" key stops it, and
 * EventFinish saves that key and clears the playing flag. The SetToTutorial methods raise a UI
 * element, a unit or a sprite renderer above the tutorial overlay by changing its sorting, and
 * they keep what they need to restore it later. The matching Remove methods undo each change.
 * Helpers that take a name look the object up with GameObject.Find and do nothing if it isn't
 * found. The player name is kept in the flowchart variable "PlayerName".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Fungus;

public class BelviriaMenuEvents : MonoBehaviour {
  /// <summary>
  /// Set in Awake; if several instances exist, the last one to wake is used.
  /// </summary>
  public static BelviriaMenuEvents core;
  public Flowchart flowChart;

  private BelviriaSavePlayer savPlayer;
  private RectTransform lastTutorialUIObject;
  private BelviriaUnit lastTutorialUnitObject;
  private SpriteRenderer lastTutorialSpriteRendererObject;

  public string tutorialObjectLayerName;
  public int tutorialObjectSortOrder;  
  public string tutorialObjectUnitLayerName;
  public int tutorialObjectUnitSortOrder;
  public string tutorialObjectSpriteRendererLayerName;
  public int tutorialObjectSpriteRendererSortOrder;

  private string lastTutorialObjectUnitLayerName;
  private int lastTutorialObjectUnitSortOrder;
  private string lastTutorialObjectSpriteRendererLayerName;
  private int lastTutorialObjectSpriteRendererSortOrder;

  public GameObject tutorialClickParticle;
  public GameObject tutorialArrowParticle;
  public CanvasGroup tutorialInfoCG;
  public Image tutorialImg;
  public Image overlayImg;

  public TMP_InputField inputField;

  public bool testMode;
  public bool freezeEvents;

  /// <summary>
  /// Set by ExecuteEvent and cleared by EventFinish.
  /// </summary>
  public bool _IsPlaying;

  void Awake() {
    core = this;
  }

  void Start() {
    savPlayer = BelviriaUserData.GetSelectedPlayerData();
    tutorialClickParticle.gameObject.SetActive(false);

    InitializePlayerName();
  }

  public bool IsPlaying() {
    // Also counts as playing while the click or arrow particle is visible.
    return _IsPlaying || tutorialClickParticle.gameObject.activeSelf || tutorialArrowParticle.gameObject.activeSelf;
  }

  public void ExecuteEvent(string eventName) {
    if(BelviriaGameConfig.DeveloperMode) return;
    if(freezeEvents) return;
    // A request made while a block is running is dropped, not queued.
    if(flowChart.HasExecutingBlocks()) return;
    // Events that are already completed never run again.
    if(BelviriaSavePref.HasKey("event_" + eventName)) return;

    _IsPlaying = true;
    flowChart.ExecuteBlock(eventName);
  }

  public bool IsEventCompleted(string eventName) {
    return BelviriaSavePref.HasKey("event_" + eventName);
  }

  public void EventFinish(string eventName) {
    // In test mode completion isn't saved, so the same event can run again.
    if(!testMode) {
      BelviriaSavePref.Save("event_" + eventName, 1);
    }
    
    _IsPlaying = false;
  }

  public void SetToTutorialObject(RectTransform uiObject) {
    lastTutorialUIObject = uiObject;

    // A nested Canvas with overrideSorting draws the element in the tutorial sorting layer and
    // order, above the overlay. The GraphicRaycaster lets clicks still reach the element's
    // graphics on the new canvas.
    Canvas canvas = lastTutorialUIObject.GetOrAddComponent<Canvas>();
    GraphicRaycaster gr = lastTutorialUIObject.GetOrAddComponent<GraphicRaycaster>();
    canvas.pixelPerfect = false;
    canvas.overrideSorting = true;
    canvas.sortingLayerName = tutorialObjectLayerName;
    canvas.sortingOrder = tutorialObjectSortOrder;
    canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.TexCoord1 | AdditionalCanvasShaderChannels.Normal | AdditionalCanvasShaderChannels.Tangent;
    tutorialClickParticle.gameObject.SetActive(true);
    // Parenting without keeping world position and then zeroing the local position puts the
    // particle on the element's pivot.
    tutorialClickParticle.transform.SetParent(uiObject.transform, false);
    tutorialClickParticle.transform.localPosition = Vector3.zero;
    tutorialClickParticle.transform.localScale = Vector3.one;
  }

  /// <summary>
  /// Lifts the element in the same way as SetToTutorialObject, but points at it with the root
  /// tutorial hand pointer instead of the click particle.
  /// </summary>
  public void SetToTutorialRootObject(RectTransform uiObject) {
    lastTutorialUIObject = uiObject;
    Canvas canvas = lastTutorialUIObject.GetOrAddComponent<Canvas>();
    GraphicRaycaster gr = lastTutorialUIObject.GetOrAddComponent<GraphicRaycaster>();
    canvas.pixelPerfect = false;
    canvas.overrideSorting = true;
    canvas.sortingLayerName = tutorialObjectLayerName;
    canvas.sortingOrder = tutorialObjectSortOrder;
    canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.TexCoord1 | AdditionalCanvasShaderChannels.Normal | AdditionalCanvasShaderChannels.Tangent;
    BelviriaRootTutorialUI.core.handPointer.gameObject.SetActive(true);
    BelviriaRootTutorialUI.core.handPointer.SetParent(uiObject.transform, false);
    BelviriaRootTutorialUI.core.handPointer.localPosition = Vector3.zero;
    BelviriaRootTutorialUI.core.handPointer.localScale = Vector3.one;
  }
  
  public void SetToTutorialUnitObject(BelviriaUnit unitObject) {
    // Only the most recent unit and its original layer and order are remembered, so remove it
    // before highlighting another.
    lastTutorialUnitObject = unitObject;
    lastTutorialObjectUnitLayerName = unitObject.animator.LayerName;
    lastTutorialObjectUnitSortOrder = unitObject.animator.SortingOrder;
    unitObject.animator.LayerName = tutorialObjectUnitLayerName;
    unitObject.animator.SortingOrder = tutorialObjectUnitSortOrder;
  }
  
  public void SetToTutorialSpriteRendererObject(SpriteRenderer spriteRendererObject) {
    // Only the most recent renderer is remembered, along with its original sorting layer and
    // order.
    lastTutorialSpriteRendererObject = spriteRendererObject;
    lastTutorialObjectSpriteRendererLayerName = spriteRendererObject.sortingLayerName;
    lastTutorialObjectSpriteRendererSortOrder = spriteRendererObject.sortingOrder;
    spriteRendererObject.sortingLayerName = tutorialObjectSpriteRendererLayerName;
    spriteRendererObject.sortingOrder = tutorialObjectSpriteRendererSortOrder;
  }

  public void RemoveLastTutorialUIObject() {
    tutorialClickParticle.gameObject.SetActive(false);
    // Unparented so the particle no longer follows the highlighted element.
    tutorialClickParticle.transform.SetParent(null);
    if(lastTutorialUIObject != null) {
      // The raycaster is destroyed first because GraphicRaycaster requires a Canvas on the same
      // object.
      Destroy(lastTutorialUIObject.GetComponent<GraphicRaycaster>());
      Destroy(lastTutorialUIObject.GetComponent<Canvas>());
      lastTutorialUIObject = null;
    }

    // The hand pointer is hidden whichever Set method was used.
    BelviriaRootTutorialUI.core.handPointer.gameObject.SetActive(false);
    BelviriaRootTutorialUI.core.handPointer.SetParent(null);
  }

  public void RemoveLastTutorialUnitObject() {
    if(lastTutorialUnitObject != null) {
      lastTutorialUnitObject.animator.LayerName =	 lastTutorialObjectUnitLayerName;
      lastTutorialUnitObject.animator.SortingOrder = lastTutorialObjectUnitSortOrder;
      lastTutorialUnitObject = null;
    }
  }

  public void RemoveLastTutorialSpriteRendererObject() {
    if(lastTutorialSpriteRendererObject != null) {
      lastTutorialSpriteRendererObject.sortingLayerName = lastTutorialObjectSpriteRendererLayerName;
      lastTutorialSpriteRendererObject.sortingOrder = lastTutorialObjectSpriteRendererSortOrder;
      lastTutorialSpriteRendererObject = null;
    }
  }

  public void RemoveAllTutorialObject() {
    RemoveLastTutorialUIObject();
    RemoveLastTutorialUnitObject();
    RemoveLastTutorialSpriteRendererObject();
  }

  /// <summary>
  /// An empty name shows a dialog and nothing else happens. Otherwise the name goes into the
  /// flowchart and the save before targetEvent runs, and ExecuteEvent's guards still apply.
  /// </summary>
  public void CheckPlayerNameInput(string targetEvent) {
    Debug.Log("Input Name : " + inputField.text);

    if(!string.IsNullOrEmpty(inputField.text)) {
      flowChart.SetStringVariable("PlayerName", inputField.text);
      
      savPlayer.playerName = inputField.text;
      savPlayer.SavePlayerName();

      ExecuteEvent(targetEvent);
    } else {
      BelviriaDialogController.core.AddDialog(DialogType.Ok, string.Empty, "Please fill in your name.", BelviriaDialog.ONE_BUTTON);
    }
  }

  public void SetToTutorialObjectByName(string objectName) {
    // GameObject.Find only returns active objects, so an inactive target does nothing.
    GameObject uiObj = GameObject.Find(objectName);
    if(uiObj != null) {
      RectTransform rect = uiObj.GetComponent<RectTransform>();
      SetToTutorialObject(rect);
    }
  }

  public void SetToTutorialRootObjectByName(string objectName) {
    GameObject uiObj = GameObject.Find(objectName);
    if(uiObj != null) {
      RectTransform rect = uiObj.GetComponent<RectTransform>();
      SetToTutorialRootObject(rect);
    }    
  }

  public void FadeCanvasGroupByName(string cgName, float to, float time) {
    GameObject cgObj = GameObject.Find(cgName);
    if(cgObj != null) {
      CanvasGroup cg = cgObj.GetComponent<CanvasGroup>();
      FadeCanvasGroup(cg, to, time);
    }
  }

  public void FadeCanvasGroup(CanvasGroup cg, float to, float time) {
    cg.DOFade(to, time);
  }
  
  public void SetActiveGameObjectByName(string goName, bool cond) {
    GameObject go = GameObject.Find(goName);    
    if(go != null) {
      SetActiveGameObject(go, cond);
    }
  }

  public void SetActiveGameObject(GameObject go, bool cond) {
    go.SetActive(cond);
  }

  public void SetActiveRootTutorialOverlay(bool cond) {
    BelviriaRootTutorialUI.core.overlay.gameObject.SetActive(cond);
  }

  public void ShowTutorialArrowParticle(RectTransform uiObject, float eulerAngleZ) {
    tutorialArrowParticle.gameObject.SetActive(true);
    tutorialArrowParticle.transform.SetParent(uiObject.transform, false);
    tutorialArrowParticle.transform.localPosition = Vector3.zero;
    tutorialArrowParticle.transform.localScale = Vector3.one;
    // Rotates the arrow about the z axis; for example, 90 turns it a quarter turn.
    tutorialArrowParticle.transform.localEulerAngles = new Vector3(0f, 0f, eulerAngleZ);
  }

  public void ShowTutorialArrowParticleByName(string objectName, float eulerAngleZ) {
    GameObject uiObj = GameObject.Find(objectName);
    if(uiObj != null) {
      RectTransform rect = uiObj.GetComponent<RectTransform>();
      ShowTutorialArrowParticle(rect, eulerAngleZ);
    }
  }

  public void HideTutorialArrowParticle() {
    tutorialArrowParticle.gameObject.SetActive(false);
    tutorialArrowParticle.transform.SetParent(null);
  }

  public void ShowTutorialImg(Sprite img, float scale = 1f) {
    // Alpha is set to 0 before activating, so the panel fades in from invisible over 0.35 seconds.
    tutorialInfoCG.alpha = 0f;
    tutorialInfoCG.gameObject.SetActive(true);
    tutorialImg.sprite = img;
    tutorialImg.SetNativeSize();
    // Applied after SetNativeSize, so scale multiplies the sprite's native size.
    tutorialImg.transform.localScale = new Vector3(scale, scale, scale);
    tutorialInfoCG.DOFade(1 , 0.35f);
  }

  public void HideTutorialButtonTriggered() {
    BelviriaResource.core.PlaySelectSFX();
    HideTutorialImg();
  }

  public void HideTutorialImg() {
    // Each object is deactivated only when its fade finishes.
    tutorialInfoCG.DOFade(0f, 0.2f).OnComplete(()=> { tutorialInfoCG.gameObject.SetActive(false); });
    overlayImg.DOFade(0f, 0.35f).OnComplete(()=> { overlayImg.gameObject.SetActive(false); });
  }

  public void InitializePlayerName() {
    if(BelviriaSavePref.HasKey("playerName")) {
      string playerName = BelviriaSavePref.LoadString("playerName");
      // The flowchart variable is set only when the saved name is present and not empty.
      if(!string.IsNullOrEmpty(playerName))
        flowChart.SetStringVariable("PlayerName", playerName);
    }
  }
}
