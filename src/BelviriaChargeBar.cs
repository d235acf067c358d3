/*
 * Runs a timed fill bar that tracks a target's position plus an offset and fires an optional
 * callback once full. After that it either despawns into the "Game" pool at once or blinks an
 * overlay until FinishCharge is called. Charge resets all state and has to run before Update does
 * any work, because Update reads target and offset. Charge must also come before FinishCharge or
 * Disabled, because only Charge looks up the pool.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaChargeBar : MonoBehaviour
{
    public Image bg;
    public Image chargeBar;
    public Image blinkBar;
    //prev ref
    public GameObject target;
    Vector3 offset = Vector3.zero;
    SpawnPool gamePool;
    float curTime;
    float chargeTime;

    public bool IsCharging;
    public bool IsBlinkWhileMax;
    public bool IsChargeMax = false;
    public bool IsBlinking = false;

    Action callback;

    float chargeElapsed;

    /// <summary>
    /// This is the blink half-period in seconds. The overlay toggles every 0.04 s, which is 12.5
    /// full on/off cycles per second.
    /// </summary>
    float blinkDelay = (1f / 25f);
    float blinkElapsed;

    /// <summary>
    /// The blink toggle compares blinkBar.color against this exact value. Any other color counts as
    /// hidden and is switched to this one.
    /// </summary>
    Color blinkNormalColor = new Color(1f, 1f, 1f, 0.8f);
    Color blinkHideColor = new Color(1f, 1f, 1f, 0f);

    public void Charge(GameObject target, Vector3 offset, float chargeTime, bool blinkWhileMax = false, Action callback = null)
    {
        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Game"];
        }

        this.target = target;
        this.offset = offset;
        this.chargeTime = chargeTime;
        // Snaps to the target right away instead of waiting for the next Update to move the bar.
        transform.position = target.transform.position + offset;

        chargeElapsed = 0f;
        chargeBar.fillAmount = 0f;

        blinkElapsed = 0f;
        // The overlay starts hidden. Update toggles it only after max charge is reached with
        // blinking enabled.
        blinkBar.color = blinkHideColor;

        IsBlinkWhileMax = blinkWhileMax;

        IsChargeMax = false;
        IsCharging = true;
        IsBlinking = false;

        this.callback = callback;
    }
    public void FinishCharge()
    {
        IsCharging = false;
        IsBlinking = false;

        Disabled();
    }

    public void Disabled()
    {
        if (gamePool.IsSpawned(transform))
        {
            gamePool.Despawn(transform);
        }
    }

    void Update()
    {
        if (IsCharging)
        {
            //update positon follow target
            transform.position = target.transform.position + offset;

            // Once elapsed reaches chargeTime this branch stops running, so the callback and max
            // handling happen once per Charge. If chargeTime is zero or less, the branch never
            // runs: the bar never fills and the callback never fires.
            if (chargeElapsed < chargeTime)
            {
                //charge phase
                chargeElapsed += Time.deltaTime;
                // For example, chargeTime 2 with 0.5 s elapsed gives a fill of 0.25. The last
                // frame's overshoot past chargeTime is replaced by 1 below.
                float fillAmount = chargeElapsed / chargeTime;

                if (chargeElapsed >= chargeTime)
                {
                    //reach max charge
                    IsChargeMax = true;

                    if (callback != null)
                    {
                        callback();
                        // The callback is dropped after one call, so the reference is not held
                        // once charging has finished.
                        callback = null;
                    }

                    fillAmount = 1f;

                    if (IsBlinkWhileMax)
                    {
                        blinkElapsed = 0f;
                        IsBlinking = true;
                    }
                    else
                    {
                        // Without blinking, the bar returns to the pool as soon as it is full.
                        FinishCharge();
                    }
                }
                chargeBar.fillAmount = fillAmount;
            }
        }

        // Blinking runs every frame until FinishCharge clears IsBlinking.
        if (IsBlinking)
        {
            // blinkElapsed goes back to 0 on each toggle, so this test holds on every blinking
            // frame. At about 0.016 s per frame the color flips every third frame; at more than
            // 0.04 s per frame it flips every frame.
            if (blinkElapsed < blinkDelay)
            {
                blinkElapsed += Time.deltaTime;
                if (blinkElapsed >= blinkDelay)
                {
                    //change color
                    blinkElapsed = 0f;
                    if (blinkBar.color == blinkNormalColor)
                    {
                        blinkBar.color = blinkHideColor;
                    }
                    else
                    {
                        blinkBar.color = blinkNormalColor;
                    }
                }
            }
        }
    }
}
