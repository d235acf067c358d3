// Stand-in for spine-unity (Spine.Unity and Spine.Unity.Modules.AttachmentTools): the skeleton components keep a
// Skeleton and an AnimationState and advance the state in Update on game time; nothing is drawn. A component without a
// SkeletonDataAsset gets a blank one (see SkeletonData.Blank); AttachmentTools builds regions/attachments from sprites.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;
        AnimationStateData stateData;

        public SkeletonData GetSkeletonData(bool quiet) => skeletonData ??= SkeletonData.Blank();
        internal AnimationStateData GetAnimationStateData() => stateData ??= new AnimationStateData(GetSkeletonData(true));
        internal static SkeletonDataAsset OrBlank(ref SkeletonDataAsset asset)
            => asset != null ? asset : asset = CreateInstance<SkeletonDataAsset>();
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton skeleton;
        // Instance the state was built for: Instantiate copies the stand-ins' fields, so a copy rebuilds its own.
        [NonSerialized] int builtFor;

        public SkeletonDataAsset SkeletonDataAsset => SkeletonDataAsset.OrBlank(ref skeletonDataAsset);
        internal bool valid => skeleton != null && builtFor == instanceId;

        public virtual void Awake() { Initialize(false); }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            skeleton = new Skeleton(SkeletonDataAsset.GetSkeletonData(false));
            builtFor = instanceId;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;
        public float timeScale = 1f;

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(SkeletonDataAsset.GetAnimationStateData());
        }

        void Update()
        {
            if (!valid) return;
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        [NonSerialized] Skeleton skeleton;
        [NonSerialized] AnimationState state;
        [NonSerialized] int builtFor;

        public SkeletonDataAsset SkeletonDataAsset => SkeletonDataAsset.OrBlank(ref skeletonDataAsset);
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        bool IsValid => skeleton != null && builtFor == instanceId;

        void Awake() { Initialize(false); }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            skeleton = new Skeleton(SkeletonDataAsset.GetSkeletonData(false));
            state = new AnimationState(SkeletonDataAsset.GetAnimationStateData());
            builtFor = instanceId;
            // Always plays without looping, while SkeletonGraphic in spine-unity uses its
            // startingLoop setting.
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, false);
        }

        void Update()
        {
            if (!IsValid) return;
            state.Update(Time.deltaTime);
            state.Apply(skeleton);
        }
    }

    /// <summary>Follows a bone of a skeleton; the stand-in has no bones, so the transform is left where it is.</summary>
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        public SkeletonRenderer SkeletonRenderer { get => skeletonRenderer; set => skeletonRenderer = value; }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color) { skeleton.R = color.r; skeleton.G = color.g; skeleton.B = color.b; skeleton.A = color.a; }
        public static void SetColor(this Skeleton skeleton, Color32 color) => SetColor(skeleton, (Color)color);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : PropertyAttribute
    {
        /// <summary>
        /// Discards every argument, while spine-unity keeps them for its inspector slot picker.
        /// </summary>
        public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true, bool fallbackToTextField = false) { }
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class SpriteAtlasRegionExtensions
    {
        public static AtlasPage ToSpineAtlasPage(this Material m) => new AtlasPage { rendererObject = m };
    }

    public static class AttachmentRegionExtensions
    {
        /// <summary>
        /// Gives an empty region that ignores the sprite and page, while spine-unity fills the
        /// region from the sprite's texture coordinates and size.
        /// </summary>
        public static AtlasRegion ToAtlasRegion(this Sprite s, AtlasPage page) => new AtlasRegion();

        public static AtlasRegion ToAtlasRegionPMAClone(this Sprite s, Shader shader, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipmaps = false, Material materialPropertySource = null)
            => s.ToAtlasRegion(new Material(shader) { name = s.name, mainTexture = s.texture }.ToSpineAtlasPage());

        public static RegionAttachment ToRegionAttachment(this Sprite sprite, AtlasPage page, float rotation = 0f)
        {
            var att = new RegionAttachment(sprite.name) { rotation = rotation };
            att.SetRegion(sprite.ToAtlasRegion(page));
            return att;
        }

        public static RegionAttachment ToRegionAttachmentPMAClone(this Sprite sprite, Shader shader, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipmaps = false, Material materialPropertySource = null, float rotation = 0f)
            => sprite.ToRegionAttachment(new Material(shader) { name = sprite.name, mainTexture = sprite.texture }.ToSpineAtlasPage(), rotation);

        public static void SetRegion(this Attachment attachment, AtlasRegion region, bool updateOffset = true)
        {
            // Only calls UpdateOffset, while spine-unity first sets the attachment's renderer
            // object, UVs and region sizes from the region.
            if (attachment is RegionAttachment ra && updateOffset) ra.UpdateOffset();
        }
    }

    public static class AtlasUtilities
    {
        /// <summary>A copy of the skin (same attachments) named newName, with a material on one new texture.</summary>
        public static Skin GetRepackedSkin(this Skin o, string newName, Shader shader, out Material outputMaterial, out Texture2D outputTexture,
            int maxAtlasSize = 1024, int padding = 2, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipmaps = false,
            Material materialPropertySource = null, bool clearCache = false)
        {
            var skin = new Skin(newName);
            foreach (var kv in o.Attachments) skin.AddAttachment(kv.Key.Item1, kv.Key.Item2, kv.Value);
            // Attachments are shared with the source skin and the texture is blank at
            // maxAtlasSize, while spine-unity packs the attachments' images into the texture and
            // gives the new skin remapped copies.
            outputTexture = new Texture2D(maxAtlasSize, maxAtlasSize, textureFormat, mipmaps) { name = newName };
            outputMaterial = new Material(materialPropertySource != null ? materialPropertySource.shader : shader) { name = newName, mainTexture = outputTexture };
            return skin;
        }
    }
}
