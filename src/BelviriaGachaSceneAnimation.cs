/*
 * Plays a chest-opening reward sequence. Rewards are written to the player's save data as they are
 * added, then revealed one by one using pooled item widgets. Activate resets state and fades out a
 * cover overlay, after which the chest drops in and the chest button becomes clickable. A click
 * shifts earlier items right and fires the animator's OpenChest trigger. When ExecuteItem on the
 * helper component runs, the next item is spawned, and a short delay either repeats the cycle or
 * recentres the row and shows the back button. Rewards must be added after Activate, because
 * Activate clears the reward list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Forwards to the scene so the next chest reward is produced; gachaScene must be assigned for
/// ExecuteItem to work.
/// </summary>
public class ChestRewardAnimation : MonoBehaviour {
    public BelviriaGachaSceneAnimation gachaScene;

    public void ExecuteItem() {
        gachaScene.ProduceNextChestItem();
    }
}

public class BelviriaGachaSceneAnimation : BelviriaMenu {
    /// <summary>
    /// Rewards to reveal, in order; curChestItemIndex points at the entry that the next
    /// ProduceNextChestItem call shows.
    /// </summary>
    public List<BelviriaMaterialData> gachaRewardItems;

    public Animator gachaAnimator;

    /// <summary>
    /// Spawned widgets, one per revealed reward, in reveal order; their positions are shifted as
    /// later items arrive and once more at the end.
    /// </summary>
    public List<BelviriaRewardItem> rewardItems;

    public Transform rewardItemRoot;
    public Transform rewardItemParent;

    public RectTransform itemRewardAnimStartPos;
    public RectTransform itemRewardAnimEndPos;

    /// <summary>
    /// Looked up by name in Activate, so Activate must run before any item is spawned.
    /// </summary>
    private SpawnPool gachaPool;

    private int curChestItemIndex = 0;

    public Button chestButton;
    public Button backButton;

    private Sprite chestCloseSprite;
    private Sprite chestOpenSprite;

    public AudioClip showSfx;
    public AudioClip showDropSfx;
    public AudioClip preSpawnSfx;
    public AudioClip spawnSfx;
    public AudioClip endSfx;

    public float animatorSpeed = 1;

    public Transform tutorialClickTF;

    public CanvasGroup coverOverlay;

    /// <summary>
    /// Stores both chest sprites: the closed one is restored by Activate and by each chest
    /// animation, and the open one is shown while an item is produced.
    /// </summary>
    public void SetChestSprite(Sprite closeSprite, Sprite openSprite) {
        this.chestCloseSprite = closeSprite;
        this.chestOpenSprite = openSprite;
        this.chestButton.image.sprite = closeSprite;
        this.chestButton.image.SetNativeSize();
    }

    /// <summary>
    /// Persists the reward to the selected player's saved items immediately, before it is shown, so
    /// the grant does not depend on the animation finishing. Call this after Activate, which clears
    /// this list.
    /// </summary>
    public void AddGachaRewardItem(BelviriaMaterialData item) {
        gachaRewardItems.Add(item);
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        string newData = playerData.GetNewItemData(item.item.id, item.quantity);
        playerData.SaveItem(newData);
    }

    /// <summary>
    /// Resets everything left from a previous run and starts a 1-second overlay fade; AnimateChest
    /// follows when the fade completes, and the chest stays unclickable until its drop-in tween
    /// ends.
    /// </summary>
    public void Activate(GameObject lastObject) {
        Activate(lastObject, true);

        gachaPool = PoolManager.Pools["Gacha"];

        if (rewardItems != null) {
            rewardItems.Clear();
        }
        else { 
            rewardItems = new List<BelviriaRewardItem>();
        }

        if (gachaRewardItems != null) {
            gachaRewardItems.Clear();
        }
        else {
            gachaRewardItems = new List<BelviriaMaterialData>();
        }

        curChestItemIndex = 0;

        chestButton.enabled = false;

        chestButton.image.sprite = chestCloseSprite;
        chestButton.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

        backButton.gameObject.SetActive(false);

        gachaAnimator.speed = animatorSpeed;

        tutorialClickTF.gameObject.SetActive(false);

        RectTransform animatorRT = gachaAnimator.GetComponent<RectTransform>();
        // Parks the chest animator 800 units up so AnimateChest can drop it into view.
        animatorRT.anchoredPosition = new Vector2(0f, 800);

        coverOverlay.gameObject.SetActive( true );
        coverOverlay.alpha = 1f;
        coverOverlay.DOFade( 0f, 1f ).OnComplete( AnimateChest );
    }

    void AnimateChest() {
        coverOverlay.gameObject.SetActive( false );
        BelviriaResource.core.PlaySE( showSfx );

        RectTransform animatorRT = gachaAnimator.GetComponent<RectTransform>();
        // Bounces the chest down over one second; only when it lands does ActivateTutorialClick
        // make the chest button clickable and show the tutorial hint.
        animatorRT.DOAnchorPosY(-334.24f, 1f).SetEase(Ease.OutBounce).OnComplete(ActivateTutorialClick);

        // Plays the landing sound 0.4 s into the one-second bounce.
        Invoke ("PlayShowDropSfx", 0.4f);
    }

    private void PlayShowDropSfx() {
        BelviriaResource.core.PlaySE(showDropSfx);
    }

    private void ActivateTutorialClick() {
        chestButton.enabled = true;
        tutorialClickTF.gameObject.SetActive(true);
    }

    public void OnChestClicked() {
        chestButton.enabled = false;
        CancelInvoke("ActivateTutorialClick");
        tutorialClickTF.gameObject.SetActive(false);
        BelviriaResource.core.PlaySE(preSpawnSfx);

        Animate();
    }

    public void Animate() {
        StartCoroutine(IEAnimateChest());
    }

    /// <summary>
    /// With n items already shown, each slides 105 units right over 0.2 s to make room, then the
    /// OpenChest trigger replays the chest animation; on the first click the list is empty, so only
    /// the trigger fires.
    /// </summary>
    IEnumerator IEAnimateChest() {
        chestButton.image.sprite = chestCloseSprite;

        int ln = rewardItems.Count;

        for (int i = 0; i < ln; i++) {
            RectTransform trans = rewardItems[i].GetComponent<RectTransform>();
            Vector2 pos = trans.anchoredPosition;
            pos.x += 105;
            trans.DOAnchorPos(pos, 0.2f);
        }

        yield return new WaitForSeconds(0.2f);

        gachaAnimator.SetTrigger("OpenChest");
    }

    /// <summary>
    /// Reveals gachaRewardItems[curChestItemIndex]: spawns a pooled widget, reparents it without
    /// keeping world position, flattens z and resets scale, then tweens it from the start marker to
    /// the end marker over 0.25 s. The reward list needs at least one entry.
    /// </summary>
    public void ProduceNextChestItem() {
        chestButton.image.sprite = chestOpenSprite;
        chestButton.image.SetNativeSize ();

        SOItemData item = gachaRewardItems [curChestItemIndex].item;
        int quantity = gachaRewardItems [curChestItemIndex].quantity;

        BelviriaRewardItem rewardItem = gachaPool.Spawn(rewardItemRoot).GetComponent<BelviriaRewardItem>();
        rewardItem.SetItemData(item, quantity, true);
        rewardItem.transform.SetParent(rewardItemParent, false);
        Vector3 locPos = rewardItem.transform.localPosition;
        locPos.z = 0;
        rewardItem.transform.localPosition = locPos;

        rewardItem.transform.localScale = Vector3.one;
        rewardItems.Add(rewardItem);

        RectTransform rewardItemRT = rewardItem.GetComponent<RectTransform>();
        rewardItemRT.anchoredPosition = itemRewardAnimStartPos.anchoredPosition;
        rewardItemRT.DOAnchorPos(itemRewardAnimEndPos.anchoredPosition, 0.25f).SetEase(Ease.OutBack).OnComplete(ProduceItemAnimComplete);

        BelviriaResource.core.PlaySE(spawnSfx);
    }

    private void ProduceItemAnimComplete() {
        StartCoroutine(IECheckNextChestItem());
    }

    /// <summary>
    /// After a 0.2 s pause, advances to the next reward and replays the chest cycle, or finishes
    /// once the last index has been shown; with 3 rewards this calls Animate twice before
    /// ChestProduceAllItemComplete.
    /// </summary>
    IEnumerator IECheckNextChestItem() {
        yield return new WaitForSeconds(0.2f);

        if (curChestItemIndex < (gachaRewardItems.Count - 1)) {
            curChestItemIndex++;
            Animate();
        }
        else {
            ChestProduceAllItemComplete();
        }
    }

    /// <summary>
    /// Recentres the row. Each item moved 105 right for every later arrival, so shifting all of
    /// them left by 52.5·(n−1) makes the row symmetric around the end marker. With 3 items at
    /// E+210, E+105 and E, a 105 shift gives E+105, E and E−105.
    /// </summary>
    void ChestProduceAllItemComplete() {
        int ln = rewardItems.Count;

        for (int i = 0; i < ln; i++) {
            RectTransform trans = rewardItems[i].GetComponent<RectTransform>();
            Vector2 pos = trans.anchoredPosition;
            pos.x -= (52.5f * ln - 52.5f);
            trans.DOAnchorPos(pos, 0.2f);
        }
        BelviriaResource.core.PlaySE(endSfx);
        backButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fades the overlay in over 0.5 s and only then clears the rewards and closes the menu, so the
    /// reset happens behind the cover; afterwards the gacha shop's overlay is faded out if that
    /// shop exists.
    /// </summary>
    public override void Deactivate() {
        coverOverlay.gameObject.SetActive( true );
        coverOverlay.alpha = 0f;
        BelviriaResource.core.PlaySelectSFX();
        coverOverlay.DOFade( 1f, 0.5f ).OnComplete( () => { 
            RemoveAllData(); 
            base.Deactivate();

            if (BelviriaMenuGachaShop.core != null) {
                BelviriaMenuGachaShop.core.FadeOutCoverOverlay();
            }
        } );
    }

    /// <summary>
    /// Each pass pairs rewardItems[0] with gachaRewardItems[0]: the widget is returned to the pool
    /// if it is still spawned and is detached, and both entries are removed together.
    /// </summary>
    public void RemoveAllData() {
        while (gachaRewardItems.Count > 0) {
            if( gachaPool.IsSpawned( rewardItems[0].transform )) { gachaPool.Despawn(rewardItems[0].transform); }
            rewardItems[0].transform.SetParent(null);
            rewardItems.RemoveAt(0);

            gachaRewardItems[0] = null;
            gachaRewardItems.RemoveAt(0);
        }
        rewardItems.Clear();
        gachaRewardItems.Clear();
    }

}
