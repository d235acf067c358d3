/*
 * Runs the startup loading sequence as a coroutine and reports progress on a bar and label.
 * StartLoading stores the callback and starts the coroutine. It loads the game database, the game
 * BGM clip and the character prefab from Resources one after another, handing each to
 * BelviriaResource.core. It then initialises the XML asset and the quest and saved-game services.
 * LoadingFinish hides the loading UI and fires the callback, and BelviriaResource.core must
 * already be set before the loads finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System;
using DG.Tweening;

public class BelviriaResourceLoader : MonoBehaviour
{
    public BelviriaXmlAsset xmlAsset;
    public BelviriaResource resource;
    public Image loadingBG;

    public Image loadingBar;
    public TextMeshProUGUI loadingText;

    Action finishCallback = null;

    public void StartLoading(Action callback)
    {
        Debug.Log("Start Loading !!");
        finishCallback = callback;
        StartCoroutine(IEStartLoading());
    }

    IEnumerator IEStartLoading()
    {
        // Each of the three Resources loads owns one third of the bar.
        float totalLoader = 3f;
        float targetPerloader = 1f / totalLoader;
        float currentProgress = 0;
        float currentLoaderIndex = 0;

        loadingText.text = "Fetching Data (0/100) %";

        yield return new WaitForSeconds(1f);

        string loadPath = "ScriptableObjects/GameDatabase";
        ResourceRequest request = Resources.LoadAsync(loadPath, typeof(SOGameDatabase));
        while (!request.isDone)
        {
            // Progress is the finished slices plus the current request's share of its slice.
            // During the second load at request progress 0.5 this is 1/3 + 0.5/3 = 0.5, shown as
            // 50/100.
            currentProgress = currentLoaderIndex * targetPerloader + request.progress * targetPerloader;
            loadingText.text = "Loading Database (" + Mathf.RoundToInt(currentProgress * 100) + "/100) %";
            loadingBar.fillAmount = currentProgress;
            yield return null;
        }

        // Snaps to the end of the slice, since the loop exits without drawing the final value.
        currentProgress = currentLoaderIndex * targetPerloader + 1 * targetPerloader;
        loadingText.text = "Loading Database (" + Mathf.RoundToInt(currentProgress * 100) + "/100) %";
        loadingBar.fillAmount = currentProgress;

        currentLoaderIndex++;
        // The asset is cast with as, so a missing or mismatched asset leaves the database null.
        BelviriaResource.core.database = request.asset as SOGameDatabase;

        yield return new WaitForSeconds(0.2f);

        loadPath = "Audios/BGM/rpg_08_loop";
        request = Resources.LoadAsync(loadPath, typeof(AudioClip));
        while (!request.isDone)
        {
            currentProgress = currentLoaderIndex * targetPerloader + request.progress * targetPerloader;
            loadingText.text = "Loading Game BGM (" + Mathf.RoundToInt(currentProgress * 100) + "/100) %";
            loadingBar.fillAmount = currentProgress;
            yield return null;
        }

        currentProgress = currentLoaderIndex * targetPerloader + 1 * targetPerloader;
        loadingText.text = "Loading Game BGM (" + Mathf.RoundToInt(currentProgress * 100) + "/100) %";
        loadingBar.fillAmount = currentProgress;

        currentLoaderIndex++;
        BelviriaResource.core.gameBGM01 = request.asset as AudioClip;

        yield return new WaitForSeconds(0.2f);

        loadPath = "Characters/character";
        request = Resources.LoadAsync(loadPath, typeof(BelviriaUnit));
        while (!request.isDone)
        {
            currentProgress = currentLoaderIndex * targetPerloader + request.progress * targetPerloader;
            loadingText.text = "Loading Characters (" + Mathf.RoundToInt(currentProgress * 100) + "/100) %";
            loadingBar.fillAmount = currentProgress;
            yield return null;
        }

        currentProgress = currentLoaderIndex * targetPerloader + 1 * targetPerloader;
        loadingText.text = "Loading Characters (" + Mathf.RoundToInt(currentProgress * 100) + "/100) %";
        loadingBar.fillAmount = currentProgress;
        currentLoaderIndex++;

        BelviriaUnit heroPrefab = request.asset as BelviriaUnit;
        // The loaded prefab becomes the only villager entry.
        BelviriaResource.core.villagers = new BelviriaUnit[] { heroPrefab };

        yield return new WaitForSeconds(0.2f);

        loadingText.text = "Initializing Data";

        xmlAsset.Init();

        yield return new WaitForSeconds(0.5f);

        //firsttime or player uninstall while in service connected
        if (!BelviriaSavePref.HasKey("firstTime") || BelviriaSavePref.HasKey("serviceConnected"))
        {
            // Reached on a first launch or while serviceConnected is still stored. Deleting that
            // key and saving firstTime means later launches skip this block unless
            // serviceConnected is set again.
            if (BelviriaSavePref.HasKey("serviceConnected"))
            {
                BelviriaSavePref.DeleteKey("serviceConnected");
            }
            BelviriaSavePref.Save("firstTime", 1, 0);
            // Flushes PlayerPrefs to storage immediately.
            PlayerPrefs.Save();
            ActivateGameCenter();
        }

        BelviriaServiceQuestsAndEvents.core.Init();
        BelviriaServiceSavedGames.core.Init();
        
        loadingText.text = "Connecting to Google Services";
        yield return new WaitForSeconds(1f);
        loadingText.text = "Loading Complete!";
        yield return new WaitForSeconds(1f);
        LoadingFinish();
    }

    void ActivateGameCenter()
    {
        BelviriaServiceCenter.core.Activate();
    }

    public void LoadingFinish()
    {
        loadingBG.gameObject.SetActive(false);
        loadingBar.gameObject.SetActive(false);
        loadingText.gameObject.SetActive(false);

        // Cleared after the call so a repeated LoadingFinish does not invoke it again.
        if (finishCallback != null)
        {
            finishCallback();
            finishCallback = null;
        }
    }
}
