/*
 * Scene singleton that holds the game database, prefabs, sprites and audio, and plays music and
 * sound effects. Lookup methods scan the database arrays or sprite list linearly by id and return
 * null when nothing matches. BelviriaResourceLoader fills database, gameBGM01 and villagers at
 * load time. Music goes through bgmSource and gameBgmSource, whose play calls swap clips only when
 * the clip changes and whose fades are DOTween tweens. Sound effects go through sfxSource, with
 * Update counting down a short timer that suppresses repeats of the same clip.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaResource : BelviriaMonoBehaviour
{
    public static BelviriaResource core;

    public SOGameDatabase database;

    public BelviriaUnit[] villagers = null;

    [Header("Sprites")]
    public Sprite[] gameItemSprites;

    [Header("Attributes")]
    public BelviriaHPBar unitHPBar = null;

    [Header("BGM and Audios")]
    public AudioClip mainMenuBGM;
    public AudioClip gameBGM01;
    public AudioClip dungeonBGM;
    public AudioClip selectSfx;
    public AudioClip itemSelectSfx;
    public AudioClip cancelSfx;
    public AudioClip getItemSFX;
    public AudioClip fanfareSFX;
    public AudioClip getGoldSfx;
    public AudioClip teleportSfx;
    public AudioClip getSingleCoinSfx;
    public AudioClip craftItemSfx;
    public AudioClip upgradeBuildingSfx;
    public AudioClip placeBuildingSfx;

    [Header("Basic Visual Effects")]
    [Header("Basic Weapon Sound Effects")]
    public Transform confettiEffect = null;
    public Transform pickupEffect = null;
    public Transform confusedEffect = null;
    public Transform placeBuildingEffect = null;

    [Header("Audio Sources")]
    public AudioSource bgmSource;
    public AudioSource gameBgmSource;
    public AudioSource sfxSource;
    public AudioSource voiceFxSource;
    public AudioSource ambienceSource;

    public UnityEngine.Audio.AudioMixer masterMixer;
    public List<AudioClip> allChatAudio;

    /// <summary>
    /// Remaining suppression time in seconds; zero means the next PlaySE call plays.
    /// </summary>
    float sfxElapsed = 0;
    float sfxDelay = 0.002f;
    AudioClip lastSEClip = null;

    private void Awake()
    {
        // A second instance removes only this component, leaving its GameObject and the existing
        // core in place.
        if (core != null && core != this)
        {
            Destroy(this);
            return;
        }
        core = this;
    }

    /// <summary>
    /// Matches on id alone; the category arguments do not take part in the search.
    /// </summary>
    public SOBuildingData GetSOBuildingData(string id, HGC.ShopCategory category, HGC.ShopSubCategory subCategory) 
    {
        for (int i = 0, iMax = database.allBuildingData.Length; i < iMax; i++)
        {
            if (database.allBuildingData[i].id == id)
                return database.allBuildingData[i];
        }
        return null;
    }

    /// <summary>
    /// level is 1-based: level 1 reads upgradeData[0]; a level of 0, or one above the array length,
    /// throws.
    /// </summary>
    public BelviriaBuilding GetBuildingObject(string id, HGC.ShopCategory category, HGC.ShopSubCategory subCategory, int level = 1) 
    {

        for (int i = 0, iMax = database.allBuildingData.Length; i < iMax; i++)
        {
            if (database.allBuildingData[i].id == id)
                return database.allBuildingData[i].upgradeData[level - 1].buildingObject.GetComponent<BelviriaBuilding>();
        }
        return null;
    }


    public SOFarmSeedData GetSOFarmSeedData(string id) 
    {
        for (int i = 0, iMax = database.allFarmSeedData.Length; i < iMax; i++)
        {
            if (database.allFarmSeedData[i].id == id)
                return database.allFarmSeedData[i];
        }
        return null;
    }


    void Update()
    {
        //SE subtraction
        if (sfxElapsed > 0)
        {
            sfxElapsed -= Time.deltaTime;

            // Clamped so PlaySE's != 0 test sees an exact zero once the delay has passed.
            if (sfxElapsed <= 0)
            {
                sfxElapsed = 0;
            }
        }
    }

    /// <summary>
    /// Asking for the clip already assigned only resumes it if stopped and leaves the volume alone.
    /// A new clip first cancels running tweens on the source, such as a fade-out, before the swap.
    /// </summary>
    public void PlayBGM(AudioClip clip) 
    {
        if (bgmSource.clip != clip)
        {
            if (DOTween.IsTweening(bgmSource))
                DOTween.Kill(bgmSource);
            bgmSource.Stop();
            bgmSource.clip = clip;
        }
        else 
        {
            if (!bgmSource.isPlaying)
                bgmSource.Play();
            return;
        }

        // Saved "bgmValue" preference, or full volume when none is stored.
        float targetFadeVolume = 1;
        if (PlayerPrefs.HasKey("bgmValue"))
        {
            targetFadeVolume = PlayerPrefs.GetFloat("bgmValue");
        }

        bgmSource.Play();
        bgmSource.volume = targetFadeVolume;
    }

    public void PlayGameBGM(AudioClip clip)
    {
        if (gameBgmSource.clip != clip)
        {
            if (DOTween.IsTweening(gameBgmSource))
                DOTween.Kill(gameBgmSource);
            gameBgmSource.Stop();
            gameBgmSource.clip = clip;
        }
        else
        {
            if (!gameBgmSource.isPlaying)
                gameBgmSource.Play();
            return;
        }

        gameBgmSource.Play();
        float targetFadeVolume = 1;
        if (PlayerPrefs.HasKey("bgmValue"))
        {
            targetFadeVolume = PlayerPrefs.GetFloat("bgmValue");
        }

        // Starts silent and fades up to the saved volume over 3 seconds, for example to 0.6 if
        // that is stored.
        gameBgmSource.volume = 0;
        gameBgmSource.DOFade(targetFadeVolume, 3f);//fade to ori volume in 3f
    }

    /// <summary>
    /// On completion the clip is cleared, so the next PlayBGM with the same clip counts as a change
    /// and restarts it.
    /// </summary>
    public void FadeOutBGM(float targetVolume = 0, float duration = 0.5f) 
    {
        bgmSource.DOFade(targetVolume, duration).OnComplete(FadeOutBGMComplete);
    }

    public void FadeOutGameBGM(float targetVolume = 0, float duration = 0.5f)
    {
        gameBgmSource.DOFade(targetVolume, duration).OnComplete(FadeOutGameBGMComplete);
    }

    void FadeOutBGMComplete() {
        bgmSource.Stop();
        bgmSource.clip = null;
    }

    void FadeOutGameBGMComplete()
    {
        gameBgmSource.Stop();
        gameBgmSource.clip = null;
    }

    public void SetBGMVolume(float volume, bool fading = false) {
        if (!fading)
        {
            bgmSource.volume = volume;
        }
        else
            bgmSource.DOFade(volume, 0.3f);
    }

    public void PlaySE(AudioClip clip)
    {
        // The same clip requested again before Update has run the 0.002 s down is dropped; a
        // different clip plays and restarts the timer.
        if ((sfxElapsed != 0) && (clip == lastSEClip)) {
            return;
        }

        sfxElapsed = sfxDelay;
        lastSEClip = clip;

        sfxSource.PlayOneShot(clip);
    }

    public void PlayVoice(AudioClip clip)
    {
        voiceFxSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Plays the first clip in allChatAudio whose name equals id; no match plays nothing.
    /// </summary>
    public void PlayChatSE(string id) 
    {

        for (int i = 0, iMax = allChatAudio.Count; i < iMax; i++)
        {
            AudioClip clip = allChatAudio[i];
            if (id == clip.name)
            {
                voiceFxSource.PlayOneShot(clip);
                break;
            }
        }
    }

    /// <summary>
    /// Searches allChatAudio like PlayChatSE but plays on sfxSource, without the repeat suppression
    /// of PlaySE(AudioClip).
    /// </summary>
    public void PlaySE(string id)
    {

        for (int i = 0, iMax = allChatAudio.Count; i < iMax; i++)
        {
            AudioClip clip = allChatAudio[i];
            if (id == clip.name)
            {
                sfxSource.PlayOneShot(clip);
                break;
            }
        }
    }

    /// <summary>
    /// Null slots in the array are skipped.
    /// </summary>
    public Sprite GetItemSprite(string id)
    {
        for (int i = 0, iMax = gameItemSprites.Length; i < iMax; i++)
        {
            Sprite spr = gameItemSprites[i];
            if (spr != null && spr.name == id)
            {
                return spr;
            }
        }
        return null;
    }

    public void PlaySelectSFX() {
        PlaySE(selectSfx);
    }

    public void PlayItemSelectSFX(){
        PlaySE(itemSelectSfx);
    }

    public void PlayCancelSFX() {
        PlaySE(cancelSfx);
    }

    public void PlayGetGoldSFX() {
        PlaySE(getGoldSfx);
    }

    /// <summary>
    /// Returns null if no SOBuildingData exists at that path.
    /// </summary>
    public SOBuildingData GetTilePack(string id)
    {
        // in Resource's folder name
        return Resources.Load("ScriptableObjects/Buildings/" + id, typeof(SOBuildingData)) as SOBuildingData;
    }

}
