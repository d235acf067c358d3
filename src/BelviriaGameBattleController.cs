/*
 * Sets up a battle scene and exposes itself through the static core field, which Awake sets. Start
 * fetches the "Battle" pool and the selected player's save. For each filled slot of the first hero
 * team, it spawns a portrait card and a field unit. It then clears the action menu and, after one
 * second, builds the menu for the first character. Heroes are added to allHeroes in slot order,
 * and the menu update reads the first of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaGameBattleController : MonoBehaviour {
    public static BelviriaGameBattleController core;

    [Header("Audio")]
    public AudioClip gameplayBGM;

    [Header("References")]
    public Transform unitBattleUI;

    [Header("Background")]
    public SpriteRenderer[] backgrounds;

    [Header("Container")]
    public Transform unitContainer;
    public Transform battleMainContainer;
    public Transform[] teamLeftSpawnPositions;
    public Transform[] teamRightSpawnPositions;

    [Header("Battle UI")]
    public BelviriaBattleActionUI battleActionUI;
    public BelviriaBattleBar battleBar;
    public TMPro.TextMeshProUGUI battleTurnTimerText;

    private PathologicalGames.SpawnPool       battlePool;
    private BelviriaSavePlayer                    savPlayer;

    [Header("Battle Units")]
    public List<BelviriaUnit> allHeroes = new List<BelviriaUnit>();
    public List<BelviriaUnit> allEnemies = new List<BelviriaUnit>();

    private Vector3 one = Vector3.one;

    void Awake()
    {
        core = this;
    }

    public void InitBattle()
    {

    }

    void Start()
    {
        if (battlePool == null)
        {
            battlePool = PathologicalGames.PoolManager.Pools["Battle"];
        }

        this.savPlayer = BelviriaUserData.GetSelectedPlayerData();
        this.InitHeroes();
        this.battleActionUI.Reset();
        // Invoke calls the method by name after one second, so renaming UpdateBattleAction without
        // changing this string stops the menu from being built.
        this.Invoke("UpdateBattleAction", 1);
        this.PlayBGM();
    }

    private void PlayBGM()
    {
        BelviriaResource.core.PlayGameBGM(gameplayBGM);
    }

    private void InitHeroes()
    {
        // Cards start at x 57 and step 280 to the right per slot index; for example, slot 2 sits
        // at x 617.
        Vector2 startAnchorPos = new Vector2(57f, -58.5f);
        float iconOffsetX = 280f;
        BelviriaSavePlayer.HeroSlotSaveData heroSlot = this.savPlayer.heroSlotSaveData[0];
        int letLen= heroSlot.unit.Length;
        for (int i = 0; i < letLen; i++)
        {
            BelviriaSaveCharacter savChar = heroSlot.unit[i];
            // Empty slots are skipped but keep their index, which leaves a gap in both the card
            // positions and the spawn positions.
            if (savChar != null && savChar.unitData != null)
            {
                BelviriaBattleUnitInfo unitInfo = this.battlePool.Spawn(this.unitBattleUI).GetComponent<BelviriaBattleUnitInfo>();
                unitInfo.transform.SetParent(this.battleMainContainer, false);
                unitInfo.transform.localScale = this.one;
                unitInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(startAnchorPos.x + i * iconOffsetX, startAnchorPos.y);
                unitInfo.SetData(savChar);

                // A random villager prefab is spawned and then reskinned from charID.
                // teamLeftSpawnPositions needs an entry for every slot index that is used.
                BelviriaUnit unit = this.battlePool.Spawn(BelviriaResource.core.villagers[Random.Range(0, BelviriaResource.core.villagers.Length)].transform).GetComponent<BelviriaUnit>();
                unit.animator.FlipX(false);
                unit.transform.position = this.teamLeftSpawnPositions[i].position;
                unit.SetSkin(savChar.charID);
                unit.SetInBattleField(true);
                this.allHeroes.Add(unit);
            }
        }
    }   

    [ContextMenu("Update Battle Action")]
    public void UpdateBattleAction()
    {
        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
        if (savPlayer != null)
        {
            // Uses the first stored character and the first spawned hero, so allHeroes must not be
            // empty when this runs.
            BelviriaSaveCharacter savCharacter = savPlayer.characterDatas[0];
            this.battleActionUI.SetBattleSlots(savCharacter, this.allHeroes[0]);
        }
    }

    [ContextMenu ("Update Battle Action")]
    public void UpdateBattleActionC()
    {
        // Clears the menu first, then rebuilds it after the same one-second delay that Start uses.
        this.battleActionUI.Reset();
        this.Invoke("UpdateBattleAction", 1);        
    }

}
