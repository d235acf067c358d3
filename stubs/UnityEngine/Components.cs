// Stand-in for the Unity engine (UnityEngine): built-in components and assets kept as data holders (Camera, Canvas, renderers, audio, sprites, physics 2D, GUI).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---- assets (blank placeholders unless loaded from Resources) ----
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public byte[] EncodeToPNG() => new byte[0];
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) => Color.white;
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };
    }
    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        public Texture2D texture => m_texture ??= new Texture2D(2, 2) { name = name };
        public Rect rect { get; internal set; } = new Rect(0f, 0f, 2f, 2f);
        public Rect textureRect => rect;
        public Vector2 pivot { get; internal set; } = new Vector2(1f, 1f);
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { m_texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }
    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; } }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; if (name == "_Color") color = value; }
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : name == "_Color" ? color : Color.white;
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTexture(string name, Texture value) { props[name] = value; if (name == "_MainTex") mainTexture = value; }
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : name == "_MainTex" ? mainTexture : null;
        public bool HasProperty(string name) => true;
    }
    public sealed class Mesh : Object { }
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public int samples => 44100; public int channels => 2; public int frequency => 44100;
    }
    public class TextAsset : Object
    {
        readonly string m_text; readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; m_bytes = System.Text.Encoding.UTF8.GetBytes(m_text); }
        internal TextAsset(string text, byte[] bytes) { m_text = text; m_bytes = bytes; }
        public string text => m_text;
        public byte[] bytes => m_bytes;
        public override string ToString() => m_text;
    }

    // ---- components ----
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var cams = StandInPlayer.LiveObjects(typeof(Camera), false).Cast<Camera>().ToList();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        public static Camera[] allCameras => StandInPlayer.LiveObjects(typeof(Camera), false).Cast<Camera>().ToArray();
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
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
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public static void ForceUpdateCanvases() { }
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        Material m_material;
        public Material sharedMaterial { get => m_material ??= new Material((Shader)null) { name = "Default-Material" }; set => m_material = value; }
        public Material material { get => sharedMaterial; set => m_material = value; }
        public Material[] sharedMaterials { get => new[] { sharedMaterial }; set => m_material = value?.FirstOrDefault(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }
    public sealed class ParticleRenderer : Renderer { }
    public sealed class ParticleSystemRenderer : Renderer { }
    public sealed class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public bool isStopped => !playing;
        public bool isPaused { get; private set; }
        public bool loop { get; set; }
        public float duration { get; set; } = 1f;
        public int particleCount => playing ? 1 : 0;
        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; isPaused = false; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { isPaused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
        public bool IsAlive() => playing;
        public bool IsAlive(bool withChildren) => playing;
    }
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        /// <summary>Stand-in only (Unity keeps this in the controller asset and its clips): the animation events of the
        /// clip a trigger plays. Each calls functionName on this GameObject's behaviours `time` seconds (over speed) after
        /// the trigger, as the clip reaches it; a trigger with events is used up by playing its clip. Events with an empty
        /// trigger belong to the default state's clip, which plays each time the Animator becomes active and enabled.</summary>
        [Serializable] public sealed class StandInClipEvent { public string trigger = "", functionName = ""; public float time; }
        public StandInClipEvent[] standInClipEvents = new StandInClipEvent[0];
        static readonly List<(Animator animator, string function, double at)> playing = new List<(Animator, string, double)>();
        static Animator() { StandInPlayer.OnFrame += FireEvents; StandInPlayer.OnReset += playing.Clear; }
        public void SetTrigger(string name)
        {
            if (!PlayClip(name)) parameters[name] = true;
        }
        bool PlayClip(string trigger)
        {
            var events = standInClipEvents.Where(e => e.trigger == trigger).ToList();
            if (events.Count == 0 || !isActiveAndEnabled) return false;
            foreach (var e in events) playing.Add((this, e.functionName, StandInPlayer.time + e.time / Math.Max(speed, 0.001f)));
            return true;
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
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void Rebind() { }
    }
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>A clip "plays" until stopped (looping) or forever for the stand-in's purposes: the game polls it to restart BGM.</summary>
        public bool isPlaying => playing && clip != null && isActiveAndEnabled;
        public void Play() { playing = clip != null; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = clip != null; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
    public sealed class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    // ---- physics 2D: colliders are axis-aligned boxes around the transform (size scaled by lossyScale) ----
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        internal virtual Vector2 Size => Vector2.one;
        public Bounds bounds
        {
            get { var s = transform.lossyScale; var size = Size; return new Bounds(transform.position + (Vector3)Vector2.Scale(offset, s), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f)); }
        }
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }
    public sealed class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; internal override Vector2 Size => size; }
    public sealed class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; internal override Vector2 Size => new Vector2(radius * 2f, radius * 2f); }
    public sealed class PolygonCollider2D : Collider2D { }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.GetComponent<Rigidbody2D>() : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
    public static class Physics2D
    {
        /// <summary>A point cast (direction zero, the only use): the enabled collider on an active object containing the point, nearest to the camera (lowest z) first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, -1);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = StandInPlayer.LiveObjects(typeof(Collider2D), false).Cast<Collider2D>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return hit == null ? default : new RaycastHit2D { collider = hit, point = origin };
        }
        public static Collider2D OverlapPoint(Vector2 point) => Raycast(point, Vector2.zero).collider;
    }

    // ---- immediate-mode GUI (debug overlays; draws nothing) ----
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public class Font : Object { }
    public class GUIStyleState { public Color textColor { get; set; } = Color.black; public Texture2D background { get; set; } }
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { alignment = other.alignment; fontSize = other.fontSize; } }
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public bool wordWrap { get; set; }
    }
    public sealed class GUILayoutOption { }
    public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) => false;
        public static void Box(Rect position, string text) { }
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z - cam.transform.position.z : 0f)) : (Vector3)screenPoint;
            if (rect != null) worldPoint.z = rect.position.z;
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w);
            localPoint = rect != null ? (Vector2)rect.InverseTransformPoint(w) : (Vector2)w;
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var lp);
            return rect != null && rect.rect.Contains(lp);
        }
    }
}
