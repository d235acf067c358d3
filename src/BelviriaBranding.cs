/*
 * Plays a splash sequence and then loads NextScene. In the sprite path, each entry of
 * brandTextures is copied under this object, faded in, held and faded out, one after another. In
 * the video path, an audio clip plays for a fixed time instead. Start picks the path. The
 * BrandSequence coroutine times each brand and chains to NextSequece or BrandFinish. Update ramps
 * the sprite alpha each frame through the shared fade flags, unless a scene cover does the fading.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class BelviriaBranding : BelviriaMonoBehaviour {
	public string 				NextScene;
	/// <summary>
	/// Shown in array order. On the sprite path this needs at least one entry, because
	/// StartSequence reads index 0 before any check.
	/// </summary>
	public SpriteRenderer[] 	brandTextures;
	
	[Range(0.1f, 5f)]
	public float 				preBrandDelay	= 0.1f;
	[Range(0.1f, 5f)]
	public float 				fadeInDelay		= 0.2f;
	[Range(0.1f, 5f)]
	public float				showDelay		= 0.5f;
	[Range(0.1f, 5f)]
	public float				fadeOutDelay	= 0.2f;
	[Range(0.1f, 5f)]
	public float				postBrandDelay	= 0.2f;
	
	public bool					UseSceneCover	= false;
	public bool					SkipBranding	= false;
	
	/// <summary>
	/// Seconds into the current fade. Update only advances it while it is below fadeDelay, so it
	/// must be zeroed before each new fade.
	/// </summary>
	protected float				stateElapsed	= 0f;
	protected int 				curBrandIndex	= 0;
	protected int 				totalBrandTexture= 0;
	protected SpriteRenderer 	curBrandTexture	= null;

	protected BelviriaSceneCover 	sceneCover		= null;
	
	public bool					IsFading		= false;
	public bool					IsFadeIn		= false;
	public bool					IsFadeOut		= false;
	protected float 			fadeDelay		= 0f;

	public bool useVideo = false;
	public float videoDelay = 6f;
	public RawImage videoImage;

	private void Start() {
		curBrandIndex = 0;
		totalBrandTexture = brandTextures.Length;
		
		if( !SkipBranding){
			if (!useVideo) {
				StartSequence();
			}
			else {
				StartVideo();
			}
		}
		else{
			BrandFinish();
		}
	}

	/// <summary>
	/// Plays the AudioSource on this same object and calls BrandFinish by name after videoDelay
	/// seconds, with no sprites or fading.
	/// </summary>
	void StartVideo () {
		GetComponent<AudioSource>().Play();
		Invoke("BrandFinish", videoDelay);
	}
	
	protected virtual void Update() {
		if( IsFading) {
			if( stateElapsed < fadeDelay) {
				stateElapsed += Time.deltaTime;
				
				// Example: with fadeDelay 0.2 and 0.05 s frames, time goes 0.25, 0.5, 0.75 and
				// then 1, and fading stops on that last frame.
				float time = stateElapsed / fadeDelay;
				float alpha = 0f;
				
				if( stateElapsed >= fadeDelay) {
					time = 1f;
					IsFading = false;
				}
				
				if( IsFadeIn) {
					alpha = time;
				}
				else if( IsFadeOut) {
					alpha = 1f - time;
				}
				
				if( curBrandTexture != null) {
					curBrandTexture.color = new Color( 1f, 1f, 1f, alpha);
				}
			}
		}
	}
	
	public virtual void StartSequence() {
		stateElapsed = 0f;
		
		curBrandTexture = Instantiate( brandTextures[ curBrandIndex]) as SpriteRenderer;
		if( curBrandTexture != null) {
			curBrandTexture.transform.parent = this.transform;
			curBrandTexture.gameObject.layer = this.gameObject.layer;
		}
		
		// The cover is fetched from BelviriaSceneCover.core and shown only on the first brand;
		// later brands reuse it.
		if( UseSceneCover == true && sceneCover == null) {
			sceneCover = BelviriaSceneCover.core;
			sceneCover.Show();
		}
		
		// Without a cover the sprite fades itself, so it starts fully transparent. With a cover,
		// the cover's FadeOut reveals the sprite at its own color.
		if( sceneCover == null) {
			curBrandTexture.color = new Color( 1f, 1f, 1f, 0f);
		}
		
		StartCoroutine ( BrandSequence());
	}
	
	protected void NextSequece() {
		++curBrandIndex;
		if( curBrandTexture != null) {
			Destroy( curBrandTexture);
		}
		StartSequence();
	}
	
	/// <summary>
	/// Per-brand timeline: preBrandDelay, fade in, showDelay, fade out, then preBrandDelay again.
	/// The defaults give 0.1+0.2+0.5+0.2+0.1 = 1.1 seconds per brand.
	/// </summary>
	protected IEnumerator BrandSequence() {
		if( stateElapsed != 0f) {
			stateElapsed = 0f;
		}
		
		yield return new WaitForSeconds( preBrandDelay);
		
		if( sceneCover == null) {
			IsFading = true;
			IsFadeIn = true;
			IsFadeOut = false;
			
			fadeDelay = fadeInDelay;
		}
		else {
			sceneCover.FadeOut( fadeInDelay, null);
		}
			
		yield return new WaitForSeconds( fadeInDelay);
		
		if( stateElapsed != 0f) {
			stateElapsed = 0f;
		}
		
		yield return new WaitForSeconds( showDelay);
		
		if( sceneCover == null) {
			IsFading = true;
			IsFadeIn = false;
			IsFadeOut = true;
			
			fadeDelay = fadeOutDelay;
		}
		else {
			sceneCover.FadeIn( fadeOutDelay, null);
		}
			
		yield return new WaitForSeconds( fadeOutDelay);
		
		yield return new WaitForSeconds( preBrandDelay);
		
		// With 3 textures, indices 0 and 1 move on to the next brand, and index 2 finishes.
		if( curBrandIndex < totalBrandTexture - 1) {
			NextSequece();
		}
		else {
			BrandFinish();
		}
	}
	
	/// <summary>
	/// Does nothing while NextScene is empty. Otherwise it destroys the current renderer, hides and
	/// drops the cover, and asks BelviriaRootController to load NextScene.
	/// </summary>
	protected virtual void BrandFinish() {
		if( NextScene != string.Empty) {
			if( curBrandTexture != null) {
				Destroy( curBrandTexture);
			}
			
			if( sceneCover != null) {
				sceneCover.Hide();
			}
			
			sceneCover = null;
			curBrandTexture = null;
			
			BelviriaRootController.instance.LoadScene( NextScene,0f,false,true,false,true);
		}
	}
}
