/*
 * Base for animated units. It keeps base and current stats, and runs a state machine whose
 * per-frame handler is picked in ChangeState and called from Update. Patrol or StartMoving
 * requests a path, and OnMovementPathFound hands the result to OnMove, which converts it to
 * isometric space and enters the walk state. ManageRun then steps along the path, and
 * FinishRunning schedules PatrolAgain, which asks BelviriaMainController for the next patrol,
 * closing the loop. Units, bubble dialogs and HP bars all use the "Battle" pool. The state
 * handlers here are empty virtual methods.
 */
using PathologicalGames;
using System.Collections;
using UnityEngine;

public class BelviriaUnit : MonoBehaviour
{
    protected SpawnPool battlePool;
    protected AudioSource audio;

    public BelviriaSpineAnimator animator;
    public BelviriaSpineAttacher eqAttacher;
    public SOUnitData unitData;

    [Header("Character Dynamic Data")]
    public string unitID;

    #region BATTLE PARAMETER
    [Header("Battle Var")]
    public int maxHP;
    public int maxMP;
    public int hpRegen;
    public int mpRegen;

    public float attackPower;
    public float magicPower;
    public float physicalDefense;
    public float magicDefense;
    public float movementSpeed;
    public float attackSpeed;
    public float criticalChance;
    public float evasion;
    public HGC.UnitAttackType weaponMode;
    public HGC.UnitDirection curDirection;

    public BelviriaHPBar hpBar;

    [Header("Dynamic Battle Var")]
    public int curHP;
    public int curMana;

    public float curAttackPower;
    public float curMagicPower;
    public float curPhysicalDefense;
    public float curMagicDefense;
    public float curMovementSpeed;
    public float curAttackSpeed;
    public float curEvasion;
    public float curCriticalChance;
    public int curHpRegen;
    public int curMPRegen;

    /// <summary>
    /// Regeneration timers, reset to zero in ResetParameter.
    /// </summary>
    protected float hpRegenDelay = 3f;
    protected float mpRegenDelay = 0.5f;
    protected float hpRegenElapsed = 0f;
    protected float mpRegenElapsed = 0f;
    protected bool IsEnableAttackDelaying = true;
    protected float attackDelayElapsed = 0f;
    protected float pickupDistance = 0.5f;
    protected float attackDistance = 0.86f;
    protected float attackDelay = 0.5f;
    #endregion

    #region UNIT STATE PARAM
    [Header("State Data")]
    public HGC.UnitState curState;
    public HGC.UnitState prevState;
    /// <summary>
    /// Per-frame handler of the current state, picked by ChangeState and called from Update.
    /// </summary>
    protected System.Action curStateFunction;
    protected float stateElapsed;
    #endregion

    #region BATTLE DYNAMIC PARAM
    [Header("Battle Dynamic Params")]
    protected Color32 normalColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Red tint with 0.8 alpha, shown while isHitted is set until hitDelay seconds have passed.
    /// </summary>
    protected Color hittedColor = new Color(1f, 0.2f, 0.2f, 0.8f);
    protected float hitElapsed = 0f;
    protected float hitDelay = 0.1f;
    #endregion

    #region GAME PARAM
    [Header("Game Flag States")]
    public bool IsAttacking = false;
    public bool isHitted = false;
    public bool isDead = false;

    public bool IsCastingSkill = false;
    public bool IsUsingSkill = false;
    #endregion

    #region BATTLE TARGET
    [Header("Battle Targets")]
    public Transform groundTransform;
    public Transform centerTransform;
    #endregion

    #region MOVEMENT AND PATHFINDING
    [Header("Path Finding")]
    protected Vector3[] movementPath;
    /// <summary>
    /// Index of currentWayPoint within movementPath.
    /// </summary>
    protected int movementPathTargetIndex = 0;
    public bool IsMovingAlongPath = false;

    protected Vector3 startPos = Vector3.zero;
    protected Vector3 targetPos = Vector3.zero;
    protected Vector3 currentWayPoint;
    /// <summary>
    /// Its X and Y are set to -1 when a walk finishes.
    /// </summary>
    protected Vector3 lastWayPoint;
    protected float curMoveDistance;
    protected float curMoveTime;
    protected float moveElapsed;

    public int listIndex;
    #endregion

    #region RANDOM TALK FEATURE
    [Header("Random Talk")]
    protected BelviriaBubbleDialog bubbleDialog;
    public HGC.Personality personalityType;
    #endregion

    #region UNIT SPECIAL BEHAVIOUR PARAMETERS
    [Range(0f, 0.2f)]
    public float blinkDuration = 0.05f;
    #endregion

    #region UNITY CALLBACKS

    protected virtual void Awake()
    {
        // Fetched in Awake so that Despawn, the bubble dialog and InitHPBar can use it.
        // GetComponent gives null if there is no AudioSource.
        battlePool = PathologicalGames.PoolManager.Pools["Battle"];
        audio = GetComponent<AudioSource>();
    }
    #endregion

    #region COMMON EXECUTE METHODS
    public void SetSkin(string id)
    {
        animator.SetSkin(id);
    }

    public void ShowRandomDialog(HGC.RandomTalkMode _mode)
    {
        // Only one bubble is shown at a time: any current bubble is returned to the pool first.
        DestroyBubbleDialog();

        int personalityType = (int)this.personalityType;
        int dialogMode = (int)_mode;

        string dialogText = BelviriaRandomTalkMgr.GetRandomTalkDataText(personalityType, dialogMode);

        // With no text for this personality and mode, nothing is spawned.
        if (!string.IsNullOrEmpty(dialogText))
        {
            bubbleDialog = battlePool.Spawn(BelviriaGameResource.core.bubbleDialog.transform).GetComponent<BelviriaBubbleDialog>();
            bubbleDialog.Show(dialogText, gameObject);

            // Removes the bubble after five seconds through DestroyBubbleDialog.
            StartCoroutine(IEBubbleShowing());
        }
    }

    public void SetInBattleField(bool cond = true)
    {
        // Full size when in the battlefield and 0.6 otherwise. Only the animator's transform is
        // scaled, so the unit transform keeps its scale.
        if (cond)
            animator.transform.localScale = Vector3.one;
        else
            animator.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    }

    public void DestroyBubbleDialog()
    {
        if (bubbleDialog != null)
        {
            StopCoroutine(IEBubbleShowing());
            battlePool.Despawn(bubbleDialog.transform);
            // Cleared so that PatrolAgain's bubble check sees no bubble.
            bubbleDialog = null;
        }
    }

    IEnumerator IEBubbleShowing()
    {
        yield return new WaitForSeconds(5f);
        DestroyBubbleDialog();
    }

    IEnumerator Blink()
    {
        // Loops forever, waiting a random 0.25 to 3 seconds and then blinkDuration; it changes
        // nothing itself.
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.25f, 3f));
            yield return new WaitForSeconds(blinkDuration);
        }
    }

    protected virtual void AnimationEventTrigger(string animID)
    {

    }

    protected virtual void AnimationEventFinished(string animID)
    {
        // Finishing a greeting_ or attack animation returns the unit to idle. A lose_ animation
        // leaves the state as it is, even if its ID also contains "attack".
        if (animID.Contains("greeting_"))
        {
            ChangeState(HGC.UnitState.idle);
        }

        if (animID.Contains("lose_"))
        {

        }
        else if (animID.Contains("attack"))
        {
            ChangeState(HGC.UnitState.idle);
        }
    }

    protected virtual void Update()
    {
        // Runs the handler chosen by the last ChangeState, then updates the hit tint.
        if (curStateFunction != null)
            curStateFunction();

        ManageHitted();
    }

    protected virtual void ManageHitted()
    {
        if (isHitted)
        {
            // The tint applies while isHitted is set and is removed once hitElapsed reaches
            // hitDelay.
            hitElapsed += Time.deltaTime;

            // Compares first, so the color is pushed only when it differs.
            if (animator.GetSpriteColor() != hittedColor)
            {
                animator.SetSpriteColor(hittedColor);
            }

            if (hitElapsed >= hitDelay)
            {
                animator.SetSpriteColor(normalColor);
                isHitted = false;
            }
        }
    }

    public virtual void Spawn()
    {
        if (animator != null)
        {
            animator.Init();
            // Animator events are routed to the two hooks; AnimationEventFinished returns greeting
            // and attack animations to idle.
            animator.OnAnimationEvent += AnimationEventTrigger;
            animator.OnAnimationFinished += AnimationEventFinished;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        isDead = false;

        // Copies base stats into the current stats and enters idle.
        ResetParameter();

        int personalityLength = System.Enum.GetValues(typeof(HGC.Personality)).Length;
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to the number
        // of Personality members minus one before the cast.
        personalityType = (HGC.Personality)Random.Range(0, personalityLength);
    }

    public virtual void Despawn()
    {
        // Pool-spawned units return to the Battle pool. Other units, and any unit when the pool is
        // missing, are destroyed.
        if (battlePool != null)
        {
            if (battlePool.IsSpawned(transform))
            {
                battlePool.Despawn(transform);
            }
            else
            {
                Destroy(gameObject);
            }   
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void InitHPBar()
    {
        hpBar = battlePool.Spawn(BelviriaResource.core.unitHPBar.transform).GetComponent<BelviriaHPBar>();
        // The bar is attached above the unit at a Y offset of 1.23.
        hpBar.Init(gameObject, new Vector3(0, 1.23f, 0));
    }

    public virtual void ResetParameter()
    {
        curHP = maxHP;
        curMana = maxMP;

        curAttackPower = attackPower;
        curMagicPower = magicPower;
        curPhysicalDefense = physicalDefense;
        curMagicDefense = magicDefense;
        curMovementSpeed = movementSpeed;
        curAttackSpeed = attackSpeed;
        curEvasion = evasion;
        curCriticalChance = criticalChance;
        curHpRegen = hpRegen;
        curMPRegen = mpRegen;

        prevState = HGC.UnitState.idle;
        ChangeState(HGC.UnitState.idle);

        hpRegenElapsed = 0f;
        mpRegenElapsed = 0f;

        // A paused animator is resumed, so a reused unit animates again.
        if (animator != null)
        {
            if (animator.IsPaused)
            {
                animator.Resume();
            }
        }
    }

    public virtual void ResetAction()
    {

    }

    public virtual void GetDamage(int damage, Transform attacker, int weaponType, int attackType)
    {

    }

    protected virtual void PlayDamageSFX(HGC.UnitDamageMode weaponType)
    {
        if (weaponType == HGC.UnitDamageMode.Sword)
        {

        }
        else if (weaponType == HGC.UnitDamageMode.Staff)
        {

        }
    }

    public virtual void Died()
    {
        // Sets HP to zero and flags death; no state change happens here.
        curHP = 0;
        isDead = true;
    }

    public void ShowHPBar()
    {
        // Does nothing until InitHPBar has created a bar.
        if (hpBar != null)
        {
            hpBar.UpdateHP(curHP, maxHP);
        }
    }

    public void ChangeState(HGC.UnitState state, bool loop = true, int trackIndex = 0)
    {
        // prevState takes the old state before the attack check below, so it records the state
        // exactly as it was last set.
        prevState = curState;
        curState = state;

        string prevSuffix = string.Empty;
        string curSuffix = string.Empty;
        HGC.UnitDirection animDirection = HGC.UnitDirection.Down;

        if (curState != HGC.UnitState.DeathForward)
        {
            if (animDirection == HGC.UnitDirection.Left || animDirection == HGC.UnitDirection.Right)
            {
                animDirection = HGC.UnitDirection.Side;
            }

            curSuffix = "_" + (int)animDirection;
        }

        // Any state whose name contains the attack state's name is treated as attack, so every
        // attack variant shares ManageAttack and plays the attack animation.
        if (state.ToString().IndexOf(HGC.UnitState.attack.ToString()) != -1)
        {
            curState = HGC.UnitState.attack;
        }

        // EnterState runs with curState already set, and before stateElapsed is reset and the
        // handler is switched.
        EnterState();
        stateElapsed = 0f;

        // States missing from this switch keep the previous handler.
        switch (curState)
        {
            case HGC.UnitState.idle:
                curStateFunction = ManageIdle;
                break;
            case HGC.UnitState.Stanby:
                curStateFunction = ManageStanby;
                break;
            case HGC.UnitState.walk:
                curStateFunction = ManageRun;
                break;
            case HGC.UnitState.attack:
                curStateFunction = ManageAttack;
                break;
            case HGC.UnitState.Flinch:
                curStateFunction = ManageFlinch;
                break;
            case HGC.UnitState.Cast:
                curStateFunction = ManageCast;
                break;
            case HGC.UnitState.Skill:
                curStateFunction = ManageUsingSkill;
                break;
            case HGC.UnitState.DeathForward:
                curStateFunction = ManageDied;
                break;
        }

        // The animation is looked up by the state's enum name.
        PlayAnim(curState.ToString(), loop, trackIndex);
    }

    public virtual void ChangeAnimationDirection()
    {

    }

    protected virtual void PlayAnim(string _curState, bool loop = true, int trackIndex = 0)
    {
        animator.SetAnimation(_curState, loop, trackIndex);
    }

    protected virtual void EnterState() { }
    protected virtual void ManageIdle() { }
    protected virtual void ManageStanby() { }
    protected virtual void ManageAttack() { }
    protected virtual void ManageFlinch() { }
    protected virtual void ManageCast() { }
    protected virtual void ManageDied() { }
    protected virtual void ManageUsingSkill() { }
    #endregion

    #region MOVEMENT AND PATHFINDING

    public void Patrol(Vector2 targetCoords, float tileSize)
    {
        Vector3 startPos = transform.position;
        // Lifts the start point by 0.32, undoing the 0.32 drop that OnMove applies to each
        // waypoint.
        startPos.y += 0.32f;
        // Tile coordinates are passed Y first, then X.
        Vector3 target = BelviriaIsometricTools.GetPositionFromTileCoords((int)targetCoords.y, (int)targetCoords.x, tileSize);

        StartMoving(startPos.x, startPos.y, target.x, target.y);
    }

    public void StartMoving(float startX, float startY, float targetX, float targetY)
    {
        // The start point is converted from isometric to cartesian, while the target is passed as
        // given, with its Z set to its Y.
        Vector3 startPos = BelviriaIsometricTools.IsoToCartesian(new Vector3(startX, startY, 0));
        Vector3 target = new Vector3(targetX, targetY, targetY);

        // The result arrives through OnMovementPathFound.
        BelviriaPathRequestMgr.RequestPath(startPos, target, OnMovementPathFound);
    }

    public void OnMovementPathFound(Vector3[] newPath, bool pathSuccessful, bool onPosition)
    {
        if (pathSuccessful)
        {
            // A successful but empty path does nothing, so the unit stays where it is and no retry
            // is scheduled.
            if (newPath.Length > 0)
            {
                OnMove(newPath);
            }
        }
        else
        {
            if (onPosition)
            {
            }
            // A failed request retries through PatrolAgain after 0.5 to 1.5 seconds. Invoke finds
            // the method by name, so renaming PatrolAgain breaks the retry.
            Invoke("PatrolAgain", Random.Range(0.5f, 1.5f));
        }
    }

    public void OnMove(Vector3[] movementPath)
    {
        this.movementPath = movementPath;
        movementPathTargetIndex = 0;

        int length = movementPath.Length;

        for (int i = 0; i < length; i++)
        {
            // Rewrites the received array in place: each point is converted to isometric space,
            // dropped 0.32 in Y, and given a Z equal to its Y.
            movementPath[i] = BelviriaIsometricTools.CartesianToIso(movementPath[i]);
            movementPath[i].y -= 0.32f;
            movementPath[i].z = movementPath[i].y;
        }

        // Needs at least one point; OnMovementPathFound checks the length before calling.
        currentWayPoint = movementPath[0];
        lastWayPoint = movementPath[movementPath.Length - 1];

        IsMovingAlongPath = true;

        TransformCharacterDirection(transform.position, currentWayPoint);

        // Skips ChangeState when the unit is already walking, so the walk animation is not
        // restarted for a new path.
        if (curState != HGC.UnitState.walk)
        {
            ChangeState(HGC.UnitState.walk);
        }
    }

    public Vector3 GetLastWayPoint()
    {
        return lastWayPoint;
    }

    public Vector3[] GetCurrentMovementPath()
    {
        return movementPath;
    }

    public void TransformCharacterDirection(Vector3 startPos, Vector3 targetPos)
    {
        float differX = targetPos.x - startPos.x;
        float differY = targetPos.y - startPos.y;
        // Only the sign of X decides facing: a positive X difference picks Left, anything else
        // picks Right.
        int offsetX = differX > 0f ? 1 : -1;
        int offsetY = differY > 0f ? 1 : -1;

        differX = differX > 0f ? differX : -differX;
        differY = differY > 0f ? differY : -differY;

        if (offsetX >= 0f)
        {
            TransformCharacterDirection(HGC.UnitDirection.Left);
        }
        else
        {
            TransformCharacterDirection(HGC.UnitDirection.Right);
        }
    }

    public void TransformCharacterDirection(HGC.UnitDirection dir)
    {
        bool IsFlip = false;

        curDirection = dir;
        HGC.UnitDirection animDirection = curDirection;

        if (curDirection == HGC.UnitDirection.Left)
        {
            animDirection = HGC.UnitDirection.Side;
        }
        else if (curDirection == HGC.UnitDirection.Right)
        {
            animDirection = HGC.UnitDirection.Side;
            // Right uses the side animation mirrored.
            IsFlip = true;
        }

        animator.FlipX(IsFlip);

        // After the flip, curDirection is stored as Down, whatever direction was passed in.
        curDirection = HGC.UnitDirection.Down;

        animDirection = curDirection;

        ChangeAnimationDirection();
    }

    protected virtual void ManageRun()
    {
        bool IsEndPoint = false;
        bool IsContinue = true;

        // Unity's Vector3 equality is approximate, and MoveTowards lands exactly on its target, so
        // a waypoint counts as reached on the frame the step arrives on it.
        if (transform.position == currentWayPoint)
        {
            movementPathTargetIndex++;

            // Past the last waypoint, this frame still moves toward the final point, a
            // zero-distance step, before FinishRunning runs.
            if (movementPathTargetIndex >= movementPath.Length)
            {
                IsEndPoint = true;
            }
            else
            {
                currentWayPoint = movementPath[movementPathTargetIndex];
                TransformCharacterDirection(transform.position, currentWayPoint);
            }
        }

        if (IsContinue)
        {
            // Each step is limited to curMovementSpeed times the frame time: at speed 2 and a 0.02
            // s frame, the unit moves at most 0.04 units.
            Vector3 currentPosition = Vector3.MoveTowards(transform.position, currentWayPoint, curMovementSpeed * Time.deltaTime);
            // Z follows Y, as it does in OnMove.
            currentPosition.z = currentPosition.y;
            transform.position = currentPosition;
        }

        if (IsEndPoint)
        {
            FinishRunning();
        }
    }

    public void FinishRunning()
    {
        IsMovingAlongPath = false;

        // Only a walking unit goes idle and schedules its next patrol after 1 to 4 seconds.
        // Otherwise only the moving flag is cleared.
        if (curState == HGC.UnitState.walk)
        {
            ChangeState(HGC.UnitState.idle);
            lastWayPoint.x = -1f;
            lastWayPoint.y = -1f;
            movementPath = null;

            Invoke("PatrolAgain", Random.Range(1f, 4f));
        }
    }

    void PatrolAgain()
    {
        // The int range excludes 101, giving 0 to 100. Values up to 10 are 11 of the 101, so a
        // unit with no bubble up talks about 11 percent of the time.
        int randValue = Random.Range(0, 101);

        if (randValue <= 10 && bubbleDialog == null)
        {
            ShowRandomDialog(HGC.RandomTalkMode.Random);
        }

        // Asks BelviriaMainController for the next patrol, whether or not a bubble was shown.
        BelviriaMainController.core.VillagerRandomPatrol(this);
    }
    #endregion

    #region GETTER
    public HGC.UnitState GetState()
    {
        return curState;
    }

    public HGC.UnitState GetPrevState()
    {
        return prevState;
    }
    #endregion

    #region FADE OUT
    public virtual void EnableUnit()
    {
        // Restores full opacity and shows the ground object; DisableUnit does the reverse, with
        // alpha 0.
        animator.SetSpriteColor(Color.white);
        groundTransform.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public virtual void DisableUnit()
    {
        animator.SetSpriteColor(new Color(1f, 1f, 1f, 0f));
        groundTransform.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void FadeOutUnit()
    {
        StartCoroutine(FadeOutSprite());
    }

    IEnumerator FadeOutSprite()
    {
        float fadeDelay = 1f;
        float fadeElapsed = 0f;
        float alpha = 1f;

        while (fadeElapsed < fadeDelay)
        {
            fadeElapsed += Time.deltaTime;

            // The fade is linear: after 0.25 s of a 1 s fade, alpha is 0.75, and the last frame
            // sets it to exactly 0.
            alpha = 1f - (fadeElapsed / fadeDelay);

            if (fadeElapsed >= fadeDelay)
            {
                alpha = 0f;
            }

            animator.SetSpriteColor(new Color(1f, 1f, 1f, alpha));
            yield return null;
        }

        // The unit ends deactivated, the same way DisableUnit leaves it, so EnableUnit brings it
        // back.
        groundTransform.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    #endregion

    #region EQUIPMENT FUNCTION
    public void RemoveAllDisplayEquipment()
    {
        // Clears every replacement and then rebuilds, so the removed sprites disappear.
        eqAttacher.replacements.Clear();
        ReloadAttachment();
    }

    public void SetEquipment(BelviriaHeroItemList item)
    {
        // An item that is null, or that lacks save data or item data, is ignored.
        if (item != null && item.savData != null && item.savData.item != null)
            SetEquipment(item.savData.item);
    }

    public void SetEquipment(SOItemData item)
    {
        // Items without a game sprite add nothing, but attachments are still reloaded.
        if (item.gameSprite != null)
        {
            BelviriaSpineAttacher.Replacement rep = new BelviriaSpineAttacher.Replacement();

            rep.sprite = item.gameSprite;
            rep.slotName = item.slotName;
            rep.applyPMA = item.applyPMA;
            rep.rotate = item.rotate;

            eqAttacher.replacements.Add(rep);

            if (item.subCategory == HGC.ItemSubCategory.Weapon)
            {
                // Adding the enum to a string gives the attack state's name followed by
                // animationSuffix, which plays once without looping.
                animator.SetAnimation(HGC.UnitState.attack + "" + item.animationSuffix, false);
            }
        }

        ReloadAttachment();
    }

    [ContextMenu("Reload Attachment")]
    public void ReloadAttachment()
    {
        // The ContextMenu attribute lets this run from the inspector.
        eqAttacher.ReloadAttachment();
    }

    public void SetEquipment(Sprite eqSprite,string slot)
    {
    }

    public void SetEquipment(Sprite eqSprite, string slot, string skin)
    {
    }
    #endregion
}
