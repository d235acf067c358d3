/*
 * Quit confirmation. Awake stores the instance in the static core, OnExit quits the application,
 * and closing plays the cancel sound.
 */
using UnityEngine;

public class BelviriaExitDialog : BelviriaCustomDialog
{
    public static BelviriaExitDialog core;

    private void Awake()
    {
        core = this;
    }

    public void OnExit()
    {
        Application.Quit();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }
}
