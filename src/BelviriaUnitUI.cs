/*
 * Shows a unit's Spine skeleton in the UI. SetSkin applies a skin and resets the slots to setup
 * pose so the new skin's attachments show, and Animate restarts the skeleton on a given animation.
 */
using UnityEngine;
using PathologicalGames;
using Spine.Unity;

public class BelviriaUnitUI : MonoBehaviour {

    public string unitID;
    public Transform graphics;
    public SkeletonGraphic animator;
    private PathologicalGames.SpawnPool uiPool;

    void Awake () {
        this.uiPool = PoolManager.Pools["UI"];
    }

    public void SetSkin (string id) {
        this.animator.Skeleton.SetSkin (id);
        this.animator.Skeleton.SetSlotsToSetupPose ();
    }

    public void Animate (string animID) {
        this.animator.startingAnimation = animID;
        this.animator.Initialize (true);
    }

}
