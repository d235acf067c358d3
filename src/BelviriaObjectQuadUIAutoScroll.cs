/*
 * Scrolls a UI background in one of two ways: by moving the main texture offset of a material, or
 * by sliding a RawImage's uvRect. It also offers fades, colour changes and texture swaps on the
 * material. The material comes from the inspector or, when that is empty, from the RawImage on
 * this object; if no material is found, every method here does nothing. Start records the first
 * offset, and OnDisable puts it back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaObjectQuadUIAutoScroll : MonoBehaviour {
	public Vector2 speed = new Vector2(0.2f, 0.2f);

	private Vector2 startOffset;
	private float elapsed;

	[SerializeField]
	private RawImage raw;

	[SerializeField]
	private Material material;

	public delegate void FadeAction(BelviriaObjectQuadUIAutoScroll bg);

	public FadeAction OnFadeComplete;

    public bool animateRawImageUVRect;

	private void Start () {
		// raw is looked up only when no material is assigned, so with an inspector material the
		// uvRect mode needs raw to be assigned there too.
		if (material == null) {
			raw = GetComponent<RawImage>();
			if (raw != null) {
				material = raw.material;
			}
		}

		if (material != null) {
			startOffset = material.GetTextureOffset("_MainTex");
		}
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
		if (material == null) {
			return;
		}

		material.mainTexture = tex;
	}

	public void SetColor(Color color) {
		if (material == null) {
			return;
		}

		material.color = color;
	}

    void LateUpdate () {
		// The uvRect mode also stops here when there is no material, even though it does not use
		// the material.
		if (material == null) {
			return;
		}

		elapsed += Time.deltaTime;

        float newOffsetX = Mathf.Repeat(elapsed * speed.x, 1f);
        float newOffsetY = Mathf.Repeat(elapsed * speed.y, 1f);

        Vector2 newOffset = new Vector2(newOffsetX, newOffsetY);

        if (!animateRawImageUVRect) {
            material.SetTextureOffset("_MainTex", newOffset);
        } else {
            // Only the rect's position changes; its width and height keep their values, so only
            // the sampled window moves.
            Rect newUV = raw.uvRect;
            newUV.x = newOffset.x;
            newUV.y = newOffset.y;
            raw.uvRect = newUV;
        }
    }

	public void FadeIn(float time = 1f) {
		if (material == null) {
			return;
		}

		material.DOFade(1f, time);
	}

	public void FadeOut(float time = 1f) {
		if (material == null) {
			return;
		}

		material.DOFade(0f, time).OnComplete(delegate() {
			OnFadeComplete(this);
		});
	}

	void OnDisable() {
		if (material != null) {
			// Only the material offset is restored; a uvRect moved in the other mode keeps its
			// last position.
			material.SetTextureOffset("_MainTex", startOffset);
		}
    }
	
}
