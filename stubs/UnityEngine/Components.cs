// Stand-in for the Unity engine (UnityEngine): built-in components and assets kept as data holders (Camera, Canvas, renderers, audio, sprites, physics 2D, GUI).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---- assets (blank placeholders unless loaded from Resources) ----
    public class Texture : Object { }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
        /// <summary>
        /// ReadPixels and Apply do nothing here. In Unity, ReadPixels copies pixels from the active
        /// render target into the texture, and Apply uploads the changes to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        public Texture2D texture => m_texture ??= new Texture2D(2, 2) { name = name };
    }
    public sealed class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name. Unity returns null when no shader
        /// of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }
    public sealed class Mesh : Object { }
    public sealed class AudioClip : Object { }
    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        internal TextAsset(string text) { m_text = text; }
        public string text => m_text;
        public override string ToString() => m_text;
    }

    // ---- components ----
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// When no camera is tagged MainCamera, this falls back to the first camera of any tag.
        /// Unity returns null in that case.
        /// </summary>
        public static Camera main
        {
            get
            {
                var cams = StandInPlayer.LiveObjects(typeof(Camera), false).Cast<Camera>().ToList();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// <summary>
        /// The setter ignores its value, and the getter always uses the fixed screen size. In
        /// Unity, setting aspect overrides the ratio until ResetAspect is called.
        /// </summary>
        public float aspect { get => (float)Screen.width / Screen.height; set { } }
        // Orthographic mapping around the camera's position (rotation ignored): viewport (0..1) <-> world.
        float HalfH => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 10f;
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position; float hh = HalfH, hw = hh * aspect;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * hw, p.y + (v.y - 0.5f) * 2f * hh, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position; float hh = HalfH, hw = hh * aspect;
            return new Vector3((w.x - p.x) / (2f * hw) + 0.5f, (w.y - p.y) / (2f * hh) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
    }
    [Flags] public enum AdditionalCanvasShaderChannels { TexCoord1 = 1, Normal = 8, Tangent = 16 }
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        Material m_material;
        public Material sharedMaterial { get => m_material ??= new Material((Shader)null) { name = "Default-Material" }; set => m_material = value; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class ParticleRenderer : Renderer { }
    public sealed class ParticleSystem : Component { }
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        /// <summary>Stand-in only (Unity keeps this in the controller asset and its clips): the animation events of the
        /// clip a trigger plays. Each calls functionName on this GameObject's behaviours `time` seconds (over speed) after
        /// the trigger, as the clip reaches it. Events with an empty
        /// trigger belong to the default state's clip, which plays each time the Animator becomes active and enabled.</summary>
        [Serializable] public sealed class StandInClipEvent { public string trigger = "", functionName = ""; public float time; }
        public StandInClipEvent[] standInClipEvents = new StandInClipEvent[0];
        static readonly List<(Animator animator, string function, double at)> playing = new List<(Animator, string, double)>();
        static Animator() { StandInPlayer.OnFrame += FireEvents; StandInPlayer.OnReset += playing.Clear; }
        public void SetTrigger(string name) => PlayClip(name);
        void PlayClip(string trigger)
        {
            if (!isActiveAndEnabled) return;
            foreach (var e in standInClipEvents.Where(e => e.trigger == trigger))
                playing.Add((this, e.functionName, StandInPlayer.time + e.time / Math.Max(speed, 0.001f)));
        }
        bool active;
        /// <summary>Becoming active and enabled (re)starts the default state; becoming inactive drops the clip playing.</summary>
        internal void Refresh()
        {
            if (active == isActiveAndEnabled) return;
            active = !active;
            playing.RemoveAll(p => p.animator == this);
            if (active) PlayClip("");
        }
        static void FireEvents()
        {
            foreach (var p in playing.Where(p => StandInPlayer.time >= p.at - 1e-9).ToList())
            {
                playing.Remove(p);
                if (p.animator != null && p.animator.isActiveAndEnabled)
                    foreach (var mb in p.animator.GetComponents<MonoBehaviour>()) StandInPlayer.CallMessage(mb, p.function);
            }
        }
    }
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>A clip "plays" until stopped (looping) or forever for the stand-in's purposes: the game polls it to restart BGM.</summary>
        public bool isPlaying => playing && clip != null && isActiveAndEnabled;
        public void Play() { playing = clip != null; }
        /// <summary>
        /// Does nothing here. Unity plays the clip once, on top of whatever the source is already
        /// playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { playing = false; }
    }

    // ---- physics 2D: colliders are axis-aligned boxes around the transform (size scaled by lossyScale) ----
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal virtual Vector2 Size => Vector2.one;
        public Bounds bounds
        {
            get { var s = transform.lossyScale; var size = Size; return new Bounds(transform.position + (Vector3)Vector2.Scale(offset, s), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f)); }
        }
        internal bool OverlapPoint(Vector2 point)
        {
            var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }
    public sealed class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; internal override Vector2 Size => size; }
    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
    public static class Physics2D
    {
        /// <summary>A point cast (direction zero, the only use): the enabled collider on an active object containing the point, nearest to the camera (lowest z) first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, -1);
        /// <summary>
        /// Direction and distance are never read. Unity casts along direction up to distance, and
        /// it also hits colliders the ray passes through, not only those containing origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = StandInPlayer.LiveObjects(typeof(Collider2D), false).Cast<Collider2D>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return hit == null ? default : new RaycastHit2D { collider = hit };
        }
    }

    // ---- immediate-mode GUI (debug overlays; draws nothing) ----
    public enum TextAnchor { UpperLeft = 0 }
    public class GUIStyleState { public Color textColor { get; set; } = Color.black; }
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
    public sealed class GUILayoutOption { }
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
        /// <summary>
        /// Always returns true. Unity returns false when the ray from the screen point does not hit
        /// the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z - cam.transform.position.z : 0f)) : (Vector3)screenPoint;
            if (rect != null) worldPoint.z = rect.position.z;
            return true;
        }
    }
}
