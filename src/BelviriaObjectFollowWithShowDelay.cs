/*
 * Shows this object for a limited time. SetActive calls the inherited UpdatePosition, records the
 * flag, resets the timer and toggles the GameObject. Update hides the object again once showDelay
 * seconds of active time have passed.
 */
using DG.Tweening;
using PathologicalGames;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BelviriaObjectFollowWithShowDelay : BelviriaObjectFollowTarget
{
    protected float showElapsed;
    public bool IsActive;
    public float showDelay = 1f;
    protected SpawnPool gp;

    public void SetActive(bool active) 
    {
        UpdatePosition();

        IsActive = active;
        showElapsed = 0f;

        if (active)
        {
            gameObject.SetActive(true);
        } else
        {
            gameObject.SetActive(false);
        }
    }

    void Update() {
        if (gameObject.activeSelf && showElapsed < showDelay)
        {
            showElapsed += Time.deltaTime;

            // With showDelay 1, the object hides on the first frame where the total reaches 1
            // second; hiding also resets the timer to 0.
            if (showElapsed >= showDelay) 
            {
                SetActive(false);
            }
        }
    }
}
