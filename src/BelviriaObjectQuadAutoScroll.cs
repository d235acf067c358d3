/*
 * Scrolls the main texture of this renderer's shared material over time, and offers fades, colour
 * changes and texture swaps on that same material. Start records the first offset, LateUpdate
 * advances it and OnDisable puts it back. Because the shared material is changed, every renderer
 * that uses it scrolls and fades together.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaObjectQuadAutoScroll : MonoBehaviour {
	public Vector2 speed = new Vector2(0.2f, 0.2f);

	private Vector2 startOffset;
	private float elapsed;

	private MeshRenderer renderer;

	public delegate void FadeAction(BelviriaObjectQuadAutoScroll bg);

	public FadeAction OnFadeComplete;

	private void Start () {
		if (renderer == null) {
			renderer = GetComponent<MeshRenderer>();
		}

		startOffset = renderer.sharedMaterial.GetTextureOffset("_MainTex");
		elapsed = 0f;
	}

	public void Activate() {
		gameObject.SetActive(true);
	}

	public void Deactivate() {
		gameObject.SetActive(false);
	}

	public void SetSpeed(Vector2 speed) {
		this.speed = speed;
	}

	public void SetBackground(Texture2D tex) {
		renderer.sharedMaterial.mainTexture = tex;
	}

	public void SetColor(Color color) {
		renderer.sharedMaterial.color = color;
	}

	private void LateUpdate () {
		elapsed += Time.deltaTime;

		// Repeat wraps the offset into [0, 1); at speed 0.2, after 6 seconds the raw value 1.2
		// becomes 0.2.
		float newOffsetX = Mathf.Repeat(elapsed * speed.x, 1f);
		float newOffsetY = Mathf.Repeat(elapsed * speed.y, 1f);

        Vector2 newOffset = new Vector2(newOffsetX, newOffsetY);
		renderer.sharedMaterial.SetTextureOffset("_MainTex", newOffset);
	}

	public void FadeIn(float time = 1f) {
		renderer.sharedMaterial.DOFade(1f, time);
	}

	public void FadeOut(float time = 1f) {
		// The callback gets this component, so one listener can tell which background finished.
		renderer.sharedMaterial.DOFade(0f, time).OnComplete(delegate() {
			OnFadeComplete(this);
		});
	}

	void OnDisable()
    {
        // Restores the offset recorded at Start. elapsed is not reset, so scrolling picks up its
        // earlier phase when the object is enabled again.
        renderer.sharedMaterial.SetTextureOffset("_MainTex", startOffset);
    }
	
}
