/*
 * Runs the title screen by showing the version, starting the music and the scene fade, then
 * loading resources after a delay and fading in the login buttons; either login button loads the
 * Gameplay scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class BelviriaTitleScreenController : MonoBehaviour
{
    public BelviriaResourceLoader resourceLoader;
    public AudioClip titleScreenBGM;
    bool IsEnableTouch = false;
    public CanvasGroup buttonCG;
    public TextMeshProUGUI versionText;

    void Start()
    {
        versionText.text = "Ver. " + BelviriaGameData.GAME_VERSION_CODE;

        // Invoke looks methods up by name, so renaming PlayBGM or StartLoading would stop these
        // timers without a compile error.
        Invoke("PlayBGM", 0.15f);
        if (BelviriaSceneCover.core != null)
        {
            BelviriaSceneCover.core.FadeOut(0.1f, null);
        }

        // Loading starts 3.5 seconds after Start, and the buttons stay hidden until
        // FinishLoadingCallback runs.
        Invoke("StartLoading", 3.5f);
    }

    void StartLoading()
    {
        resourceLoader.StartLoading(FinishLoadingCallback);
    }

    void FinishLoadingCallback()
    {
        buttonCG.gameObject.SetActive(true);
        // The object is activated first so the DOTween alpha fade to 1 over 0.5 seconds is
        // visible.
        buttonCG.DOFade(1, 0.5f);
    }

    void PlayBGM()
    {
        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlayBGM(titleScreenBGM);
        }
    }

    void EnablingTouch()
    {
        IsEnableTouch = true;
    }

    public void RegulerLogin()
    {
        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }

        // Both login handlers play the select sound and request the Gameplay scene load with
        // identical arguments.
        BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, false);
    }

    public void FacebookLogin()
    {
        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }

        BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, false);
    }
}
