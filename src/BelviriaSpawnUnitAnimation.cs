/*
 * Plays the summon reveal for a new unit. Activate hides every effect and fades the cover overlay
 * out over 1 second, then starts a timed coroutine. The coroutine shows the sky ray, ground effect
 * and flash, reveals and fills in the unit under the flash, plays its greeting, and finally shows
 * the OK button, 6.75 seconds after the fade ends. Deactivate fades the cover back in before
 * closing and tells the hero info menu to fade its own overlay.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaSpawnUnitAnimation : BelviriaMenu
{
    public GameObject characterGO;

    public BelviriaUnit characterGraphics;

    private SpawnPool gamePool;

    private SOUnitData curDisplayedUnit;

    public TextMeshProUGUI nameText;

    public GameObject skyRayEffectTF;

    public GameObject groundEffectTF;

    public CanvasGroup flashScreen;

    public Transform okBtn;

    /// <summary>
    /// Stored by Activate and read later by the coroutine, so Activate must run before the sequence
    /// starts.
    /// </summary>
    private SOUnitData summonedUnitData;

    public CanvasGroup coverOverlay;

    public AudioClip skyRaySfx;
    public AudioClip groundSfx;
    public AudioClip flashSfx;
    public AudioClip doneSfx;

    public GameObject doneVisualEffect;

    public void SetUnit(SOUnitData unit)
    {
        curDisplayedUnit = unit;
        characterGraphics.unitData = unit;
        characterGraphics.SetSkin(unit.id);
        characterGraphics.Spawn();

        string unitName = HinolanguageMgr.core.GetTranslateFromID(curDisplayedUnit.id, "UNIT");
        string className = HinolanguageMgr.core.GetTranslateFromID(curDisplayedUnit.job.id.ToString(), "CLASSES");
        // The class name is wrapped in a rich-text color tag, on its own line below the unit name.
        nameText.text = "You got\n" + unitName + "\n<color=#F9FF94FF>(" + className + ")</color>";

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("Summon_Unit_" + curDisplayedUnit.id, "Debug");
    }

    private void AnimateUnit()
    {
        // The greeting animation plays once and does not loop. Its name comes from the unit's
        // animId.
        characterGraphics.animator.SetAnimation("greeting_" + characterGraphics.unitData.animId, loop: false);
    }

    public void Activate(GameObject lastActiveGO, SOUnitData unitData)
    {
        base.Activate(lastActiveGO);
        groundEffectTF.SetActive(false);
        skyRayEffectTF.SetActive(false);
        doneVisualEffect.SetActive(false);
        summonedUnitData = unitData;
        flashScreen.alpha = 0f;
        flashScreen.gameObject.SetActive(false);
        okBtn.gameObject.SetActive(false);
        characterGO.SetActive(false);
        nameText.gameObject.SetActive(false);
        coverOverlay.gameObject.SetActive(true);
        coverOverlay.alpha = 1f;
        // The sequence starts only after the cover has fully faded, so it runs about 1 second
        // after Activate.
        coverOverlay.DOFade(0f, 1f).OnComplete(delegate
        {
            coverOverlay.gameObject.SetActive(false);
            StartCoroutine(IEAnimationTime());
        });
    }

    private IEnumerator IEAnimationTime()
    {
        yield return new WaitForSeconds(0.5f);
        skyRayEffectTF.SetActive(true);
        BelviriaResource.core.PlaySE(skyRaySfx);

        yield return new WaitForSeconds(2f);
        groundEffectTF.SetActive(true);
        BelviriaResource.core.PlaySE(groundSfx);

        yield return new WaitForSeconds(1.5f);
        flashScreen.gameObject.SetActive(true);
        BelviriaResource.core.PlaySE(flashSfx);

        // The flash reaches full opacity after 1 second. The 1.3-second wait below ensures it is
        // fully opaque before the character appears.
        flashScreen.DOFade(1f, 1f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(1.3f);

        characterGO.SetActive(true);
        // The name text is turned on 0.2 seconds before SetUnit fills it, while the flash still
        // covers the screen.
        nameText.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        SetUnit(summonedUnitData);
        flashScreen.DOFade(0f, 0.5f).SetEase(Ease.InQuad);
        BelviriaResource.core.PlaySE(doneSfx);
        doneVisualEffect.SetActive(true);

        yield return new WaitForSeconds(0.75f);
        flashScreen.gameObject.SetActive(false);
        AnimateUnit();

        yield return new WaitForSeconds(0.5f);
        okBtn.gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        coverOverlay.gameObject.SetActive(true);
        coverOverlay.alpha = 0f;
        BelviriaResource.core.PlaySelectSFX();
        // The menu closes only once the cover is fully opaque, 0.5 seconds later, so the screen is
        // hidden while it switches.
        coverOverlay.DOFade(1f, 0.5f).OnComplete(delegate
        {
            base.Deactivate();
            if (BelviriaHeroInfoMenu.core != null)
                BelviriaHeroInfoMenu.core.FadeOutCoverOverlay();
        });
    }

}
