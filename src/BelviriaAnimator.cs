/*
 * Wraps character animation behind one virtual interface: BelviriaAnimator supplies inert defaults
 * (white color, sorting order 0, never paused, flip by mirroring local scale), and
 * BelviriaSpineAnimator overrides them to drive a Spine SkeletonAnimation. Init fills the private
 * renderer and skeleton references that SortingOrder, LayerName and GetSpriteColor read. Half a
 * second later, Init hooks Spine's event and completion callbacks so they reach OnAnimationEvent
 * and OnAnimationFinished as plain names. Pause and Resume share lastTimeScale, and SetAnimation
 * keeps currentAnimation to skip repeated requests.
 */
using System;
using UnityEngine;
using Spine.Unity;
 
using Spine;
public class BelviriaAnimator : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Both callbacks start as empty delegates, so the Spine handlers can invoke them without a
	/// null check even when nobody has subscribed.
	/// </summary>
	public Action<string> OnAnimationEvent = delegate(String a) { };	// Receive the name of the Event instead of TrackEntry and Event.
	public Action<string> OnAnimationFinished = delegate(String a) { }; // Animation event when an animation ends

    public virtual void Init()
    {
    }
    
    /// <summary>
    /// The base animation, color, sorting and pause members do nothing or return fixed defaults, so
    /// a subclass can override just the members its renderer supports.
    /// </summary>
    public virtual void SetAnimation(string id, bool loop = true, int trackIndex = 0, bool forceAnim = false)
    {
    }

	public virtual Color GetSpriteColor()
	{
		return Color.white;
	}

    public virtual void SetSpriteColor(Color col)
	{
	}

    public virtual void SetSpriteColor(Color32 col)
	{
	}

    public virtual int SortingOrder
    {
        get
        {
            return 0;
        }
        set
        {
            
        }
    }

    public virtual void Pause()
    {
        
    }

    public virtual void Resume()
    {
        
    }

    /// <summary>
    /// Replaces the whole local scale with (-1,1,1) or (1,1,1), so any other scale set on this
    /// transform is lost; the Spine subclass flips the skeleton instead.
    /// </summary>
    public virtual void FlipX(bool cond)
    {
        if (cond)
            transform.localScale = new Vector3(-1, 1, 1);
        else
            transform.localScale = Vector3.one;
    }

    public virtual bool IsPaused
    {
        get
        {
            return false;
        }
    }

    public virtual void StopAndResetFrame(string animID = "", bool loop = true)
    {
        
    }

	public virtual void SetSpriteScale(Vector3 scale)
	{

	}
}
public class BelviriaSpineAnimator : BelviriaAnimator
{
    public Spine.Unity.SkeletonAnimation skeletonAnimation;
	public Spine.Unity.SkeletonRenderer skeletonRenderer;
    private Renderer renderer;
    private Skeleton skeleton;
    private float lastTimeScale;

    /// <summary>
    /// Last id passed to SetAnimation, whatever the track; AddAnimation and StopAndResetFrame do
    /// not update it.
    /// </summary>
    string currentAnimation;
    string currentSkin;

    public bool Inited;
    public Color defaultColor = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Runs once per instance: the Inited flag makes later calls return immediately, and references
    /// already assigned in the inspector are kept.
    /// </summary>
    public override void Init()
    {
        if (Inited)
            return;

        Inited = true;

        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        }

        if (skeletonRenderer == null)
            skeletonRenderer = GetComponent<SkeletonRenderer>();

        // The renderer comes from the SkeletonRenderer's GameObject and backs SortingOrder and
        // LayerName, which therefore need Init to have run.
        if (renderer == null)
            renderer = skeletonRenderer.GetComponent<Renderer>();

		if (skeleton == null) {
			skeleton = skeletonRenderer.skeleton;
		}

        lastTimeScale = skeletonAnimation.timeScale;

        // The Event and Complete handlers are attached only after a 0.5 second delay, so Spine
        // events fired before then are not forwarded.
        Invoke("ActivateVisual", 0.5f);
        SetDefaultColor();
    }

    void ActivateVisual()
    {
        ActivateEvent();
    }

    void OnDestroy()
    {
        DeactivateEvent();
    }

    void ActivateEvent()
    {
        skeletonAnimation.state.Event += AnimationEventTrigger;
		skeletonAnimation.state.Complete += AnimatorComplete;
    }

    void DeactivateEvent()
    {
        skeletonAnimation.state.Event -= AnimationEventTrigger;
		skeletonAnimation.state.Complete -= AnimatorComplete;
	}

    public void SetDefaultColor()
    {
        SetSpriteColor(defaultColor);
    }

    public override void FlipX(bool cond)
    {
        skeletonAnimation.skeleton.FlipX = cond;
    }

    public void SetSkin(String id)
    {
        skeletonAnimation.skeleton.SetSkin(id);
        // Resets slots to the setup pose so attachments from the new skin replace those of the
        // previous one.
        skeletonAnimation.skeleton.SetSlotsToSetupPose();
    }

    public override void SetAnimation(string id, bool loop = true, int trackIndex = 0, bool forceAnim = false)
    {
        // Repeat requests for the id already set are ignored unless forceAnim is true; e.g.
        // calling SetAnimation("run") twice starts the animation once.
        if (currentAnimation == id && !forceAnim) return;
        currentAnimation = id;
        skeletonAnimation.state.SetAnimation(trackIndex, id, loop);
    }

    public void AddAnimation(string id, float delay = 0f, bool loop = true, int trackIndex = 0)
    {
        skeletonAnimation.state.AddAnimation(trackIndex, id, loop, delay);
    }

    public void AnimationEventTrigger(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        OnAnimationEvent(e.Data.name);
    }

	public void AnimatorComplete(Spine.TrackEntry trackEntry)
	{
		OnAnimationFinished (trackEntry.Animation.Name);
	}

    public override void SetSpriteColor(Color32 col)
    {
        skeletonRenderer.skeleton.SetColor(col);
    }

    public override void SetSpriteColor(Color col)
    {
        skeletonRenderer.skeleton.SetColor(col);
    }

	public override Color GetSpriteColor()
	{
		return new Color(skeleton.R, skeleton.G, skeleton.B, skeleton.A);
	}

    public override int SortingOrder
    {
        get
        {
            return renderer.sortingOrder;
        }
        set
        {
            renderer.sortingOrder = value;
        }
    }

    public string LayerName
    {
        get
        {
            return renderer.sortingLayerName;
        }
        set
        {
            renderer.sortingLayerName = value;
        }
    }

    public override void Resume()
    {
        // Restores the scale saved by the latest Pause, or by Init if Pause was never called.
        if (skeletonAnimation.timeScale != lastTimeScale)
            skeletonAnimation.timeScale = lastTimeScale;
    }

    public override void Pause()
    {
        // Saves the current time scale before zeroing it; IsPaused reports true exactly while the
        // scale is 0.
        lastTimeScale = skeletonAnimation.timeScale;
        skeletonAnimation.timeScale = 0;
    }

    public override bool IsPaused
    {
        get
        {
            return skeletonAnimation.timeScale == 0;
        }
    }

    public override void StopAndResetFrame(string animID = "", bool loop = true)
    {
        skeletonAnimation.state.SetAnimation(0, animID, loop);
    }

	public override void SetSpriteScale (Vector3 scale)
	{
		skeletonAnimation.transform.localScale = scale;
	}

	public SkeletonRenderer GetRenderer()
	{
		return skeletonRenderer;
	}
}
