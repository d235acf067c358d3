/*
 * Drives scene changes with an optional cover fade, an optional waiting delay with cycling "Please
 * Wait" text, and either a direct load or an async load that feeds a fill bar. LoadScene stores
 * the per-call flags, then runs ExecuteLoadScene at once or passes it as the fade-in callback.
 * ExecuteLoadScene loads now or after IELoadingWaitingDelay. The async path holds activation back
 * until FinishLoading allows it, clears dialogs and fades the cover out. The stored
 * customTransition chooses between BelviriaSceneCover and BelviriaTransition for each fade.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BelviriaRootController : BelviriaMonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies remove themselves.
    /// </summary>
    public static BelviriaRootController instance;

    public GameObject staticLoadingGO;

    public float transitionDelay = 0.2f;
    [Tooltip("If current mode set to custom, it will set to basic fade in/out, vice versa")]
    public bool reverseTransitionMode = false;

    #region BEFORE TRANSITION SETTINGS
    private float beforeTransitionDelay = 0f;
    private float beforeTransitionElapsed = 0f;
    #endregion

    #region INTRO SCENE SETTINGS
    private bool customTransition = false;
    private bool showStaticLoading = false;
    #endregion

    #region DEBUGGING MEMORY CONST
    private bool showMemoryItems = false;
    #endregion

    #region LOADING SCREEN AND BAR
    private int curLoadingTextIndex;

    private float frameFreq = 30.0f;
    /// <summary>
    /// Both waiting coroutines cycle these entries in order, wrapping from the last entry back to
    /// the first.
    /// </summary>
    private string[] loadingTexts = { "Please Wait", ". Please Wait .", ". . Please Wait . .", ". . . Please Wait . . ." };
    private int loadingTextLength;
    private float textDelay = 0.2f;

    public Image loadingBar;
    public TextMeshProUGUI loadingText;
    private string currentLoadedScene = string.Empty;

    #region AUTO FADE IN AFTER SCENE CHANGE
    private bool autoFadeInAfterSceneChange = true;
    #endregion

    #region LOADING BAR CUSTOM ANIMATION CHECKER
    /// <summary>
    /// Set when the async bar reaches its stall point and cleared at the start of every LoadScene.
    /// </summary>
    private bool IsCheckLoadingBarComplete = false;
    private bool IsFinishDelay = false;
    private float completeLoadBarDelay = 0.5f;
    private float afterLoadBarDelay = 0.5f;
    private float completeLoadBarElapsed = 0f;
    private float afterLoadBarElapsed = 0f;
    #endregion

    private int curLoadingValue = 0;
    #endregion

    /// <summary>
    /// Non-null from the start of LoadingScene until FinishLoading clears it, so activation is
    /// granted only once.
    /// </summary>
    private AsyncOperation loadAsync;

    #region USING ASYNC LOADING
    public bool useAsyncLoading = false;
    #endregion

    #region UNITY CALLBACK
    private void Awake()
    {
        if (instance != null && instance != this) // prevent duplicate instance if restart app on any scene
        {
            // Destroys only this component, not its GameObject, and skips the rest of setup so the
            // existing instance keeps its state.
            Destroy(this);
            return;
        }
        else
        {
            instance = this;
        }

        loadingTextLength = loadingTexts.Length;

        // Runs once, for the surviving instance only, because duplicates return above.
        DOTween.Init(false, false, LogBehaviour.ErrorsOnly);
    }

    private void OnGUI()
    {
        if (showMemoryItems)
        {
            MemoryItem();
        }
    }
    #endregion

    #region METHODS

    public void ForceShowStaticSceneLoading()
    {
        if(showStaticLoading)
        {
            staticLoadingGO.SetActive(true);
        }
    }

    public void LoadScene(string scene, float delay = 0f, bool customTransition = false, bool fadeOutFirst = false, bool showStaticLoading = true, bool autoFadeIn = true)
    {
        this.customTransition = customTransition;
        // The choice is flipped after it is stored. With reverseTransitionMode on, a call asking
        // for the basic cover uses BelviriaTransition, and a custom request uses
        // BelviriaSceneCover.
        if (reverseTransitionMode)
        {
            customTransition = !customTransition;
            this.customTransition = customTransition;
        }
        this.showStaticLoading = showStaticLoading;
        autoFadeInAfterSceneChange = autoFadeIn;

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Load Scene " + scene);
        }

        currentLoadedScene = scene;
        // Resets the text index, so the first entry of loadingTexts is shown first.
        curLoadingValue = 0;

        if (loadingText != null)
        {
            loadingText.text = loadingTexts[curLoadingValue];
        }

        if (loadingBar != null)
        {
            loadingBar.fillAmount = 0f;
        }

        // Kept in a field because ExecuteLoadScene takes no arguments and may run later as a fade
        // callback.
        beforeTransitionDelay = delay;

        IsCheckLoadingBarComplete = false;
        IsFinishDelay = false;

        // Without fadeOutFirst, loading starts this frame. Otherwise the chosen cover fades in
        // over transitionDelay and ExecuteLoadScene runs when the fade completes.
        if (!fadeOutFirst)
        {
            ExecuteLoadScene();
        }
        else
        {
            if (!customTransition)
            {
                BelviriaSceneCover.core.FadeIn(transitionDelay, ExecuteLoadScene);
            }
            else
            {
                BelviriaTransition.core.FadeIn(transitionDelay, ExecuteLoadScene);
            }
        }
    }

    private void ExecuteLoadScene()
    {
        ForceShowStaticSceneLoading();
        // Starts freeing assets that are no longer referenced before the next scene is loaded.
        Resources.UnloadUnusedAssets();

        // This is an exact comparison: only a delay of exactly zero loads immediately, and any
        // positive delay, however small, goes through the waiting coroutine.
        if (beforeTransitionDelay == 0f)
        {
            beforeTransitionElapsed = beforeTransitionDelay;

            if (useAsyncLoading)
            {
                StartCoroutine(LoadingScene());
            }
            else
            {
                // A synchronous load switches scenes at the next frame, so the static loading
                // object is hidden right away.
                SceneManager.LoadScene(currentLoadedScene);
                staticLoadingGO.SetActive(false);
                showStaticLoading = false;
            }
        }
        else
        {
            StartCoroutine(IELoadingWaitingDelay(beforeTransitionDelay));
        }
    }

    private IEnumerator IELoadingWaitingDelay(float delay)
    {
        float elapsed = 0f;
        float textElapsed = 0f;

        // The do-while runs at least one frame, even for a tiny delay. With a delay of 1 and
        // textDelay 0.2, the text advances about five times, stepping indices 1, 2, 3, 0, 1 before
        // loading starts.
        do
        {
            elapsed += Time.deltaTime;

            if (loadingText != null)
            {
                textElapsed += Time.deltaTime;

                if (textElapsed >= textDelay)
                {
                    textElapsed = 0f;
                    curLoadingValue++;

                    // Equality is enough here, because LoadScene resets the index to 0 and this
                    // loop only ever raises it by one.
                    if (curLoadingValue == loadingTextLength)
                    {
                        curLoadingValue = 0;
                    }

                    loadingText.text = loadingTexts[curLoadingValue];
                }
            }

            yield return null;
        }
        while (elapsed < delay);

        LoadSceneFromTransitionDelay();
    }

    private void LoadSceneFromTransitionDelay()
    {
        if (useAsyncLoading)
        {
            StartCoroutine(LoadingScene());
        }
        else
        {
            SceneManager.LoadScene(currentLoadedScene);
            staticLoadingGO.SetActive(false);
            showStaticLoading = false;
        }
    }

    public void FadeOutLoading()
    {
        // Uses the customTransition stored by LoadScene, including any reversal, so the fade-out
        // matches the cover that faded in.
        if (!customTransition)
        {
            BelviriaSceneCover.core.FadeOut(transitionDelay);
        }
        else
        {
            BelviriaTransition.core.FadeOut(transitionDelay);
        }
    }

    private IEnumerator LoadingScene()
    {
        loadAsync = SceneManager.LoadSceneAsync(currentLoadedScene);

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Loading Scene : " + currentLoadedScene);
        }

        // While activation is held back, Unity stops progress at 0.9 and isDone stays false. The
        // loop therefore exits through the fill check below rather than through isDone.
        loadAsync.allowSceneActivation = false;
        float textElapsed = 0f;

        while (!loadAsync.isDone)
        {
            // Below 0.8 the bar eases toward progress. At fill 0.5, progress 0.9 and a 0.016 s
            // frame, it covers 0.096 of the gap and reaches about 0.538. From 0.8 on, the bar
            // tracks progress exactly. This path reads loadingBar without a null check, so the bar
            // must be assigned.
            if (loadingBar.fillAmount < 0.8f)
            {
                loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, loadAsync.progress, 6f * Time.deltaTime);
            }
            else
            {
                loadingBar.fillAmount = loadAsync.progress;
            }

            // Reuses curLoadingValue as a whole percentage, so 0.538 becomes 54. The text cycling
            // below uses its own index.
            curLoadingValue = Mathf.CeilToInt((loadingBar.fillAmount * 100f));

            if (loadingText != null)
            {
                textElapsed += Time.deltaTime;

                if (textElapsed >= textDelay)
                {
                    textElapsed = 0f;
                    curLoadingTextIndex++;

                    if (curLoadingTextIndex >= loadingTextLength)
                    {
                        curLoadingTextIndex = 0;
                    }

                    loadingText.text = loadingTexts[curLoadingTextIndex];
                }
            }

            // Progress stops at 0.9 while activation is held, so this check is what ends the wait.
            if (loadingBar.fillAmount >= 0.9f)
            {
                break;
            }

            yield return null;
        }

        staticLoadingGO.SetActive(false);
        showStaticLoading = false;

        // Activation is still off at this point. The new scene appears only after FinishLoading
        // sets allowSceneActivation.
        InitDelayAfterLoading();
    }

    private void InitDelayAfterLoading()
    {
        IsCheckLoadingBarComplete = true;
        completeLoadBarElapsed = 0f;
    }

    private void FinishLoading()
    {
        // This guard makes repeated calls harmless, because loadAsync is cleared at the end.
        if (loadAsync != null)
        {
            BelviriaDialogController.core.RemoveAllDialog();
            loadAsync.allowSceneActivation = true;

            // With autoFadeIn false, the cover stays up after the scene switches, and
            // FadeOutLoading must be called to reveal the scene.
            if (autoFadeInAfterSceneChange)
            {
                if (!customTransition)
                {
                    BelviriaSceneCover.core.FadeOut(transitionDelay);
                }
                else
                {
                    BelviriaTransition.core.FadeOut(transitionDelay);
                }
            }

            staticLoadingGO.SetActive(false);
            showStaticLoading = false;

            loadAsync = null;
        }
    }
    #endregion



    #region UTILITIES
    private void MemoryItem()
    {
        // Each line scans every loaded object of that type, including assets. OnGUI can run
        // several times per frame, so this is costly while showMemoryItems is on.
        GUILayout.Label("All " + Resources.FindObjectsOfTypeAll(typeof(Object)).Length);
        GUILayout.Label("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
        GUILayout.Label("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
        GUILayout.Label("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
        GUILayout.Label("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
        GUILayout.Label("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
        GUILayout.Label("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
    }
    #endregion
}
