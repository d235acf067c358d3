/*
 * Swaps sprites into a Spine skeleton at runtime. ReloadAttachment turns each Replacement sprite
 * into a new region attachment placed on its slot and in the default skin, and points each
 * RegionRemap slot's current attachment at the sprite's region. With repack set, the default skin
 * is then packed into one texture and material. Non-PMA sprites share one material per texture and
 * one atlas page per material through the two caches.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
public class BelviriaSpineAttacher : UnityEngine.MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    [Serializable]
    public class Replacement
    {
        [SpineSlot]
        public string slotName;
        public UnityEngine.Sprite sprite;
        public bool applyPMA = true;
        public float rotate = 90;
    }

    [Serializable]
    public class RegionRemap
    {
        [SpineSlot]
        public string slotName;
        public UnityEngine.Sprite sprite;
        public bool applyPMA = true;

    }

    readonly List<AtlasPage> pageCache = new List<AtlasPage>();
    public UnityEngine.Shader shader;
    public List<UnityEngine.Material> materialCache;
    /// <summary>
    /// Linear search by texture; a miss creates a material with the given shader and keeps it, so
    /// later sprites from the same texture reuse it.
    /// </summary>
    UnityEngine.Material GetCachedMaterial(UnityEngine.Sprite sprite)
    {
        var tex = sprite.texture;

        foreach (var mat in materialCache)
        {
            if (mat.mainTexture == tex) return mat;
        }

        var newMat = new UnityEngine.Material(shader);
        newMat.name = tex.name;
        newMat.mainTexture = tex;

        materialCache.Add(newMat);
        return newMat;
    }
    AtlasPage GetCachedPage(UnityEngine.Sprite sprite)
    {
        var texMat = GetCachedMaterial(sprite);

        foreach (var page in pageCache)
            if ((UnityEngine.Material)page.rendererObject == texMat) return page;

        var newPage = texMat.ToSpineAtlasPage();
        pageCache.Add(newPage);
        return newPage;
    }

    [UnityEngine.Space]
    public List<Replacement> replacements;
    public List<RegionRemap> remaps;
    public bool attachOnStart;

    void Start()
    {
        if (attachOnStart)
            ReloadAttachment();
    }

    [UnityEngine.Space]
    public bool repack = false;
    public UnityEngine.Texture2D repackedTexture;
    public UnityEngine.Material repackedMaterial;

    public void ReloadAttachment()
    {
        var skeleton = skeletonAnimation.skeleton;
        var defaultSkin = skeletonAnimation.skeleton.Data.DefaultSkin;

        foreach (var item in replacements)
        {
            var spr = item.sprite;
            // PMA sprites get a cloned attachment built with the shader; the others reuse the
            // cached atlas page for their texture.
            RegionAttachment attach = item.applyPMA
                                ? spr.ToRegionAttachmentPMAClone(shader)
                                : spr.ToRegionAttachment(GetCachedPage(spr));

            if(item.rotate != 0)
            {
                attach.Rotation = item.rotate;
                attach.UpdateOffset();
            }
            var slot = skeleton.FindSlot(item.slotName);

            slot.Attachment = attach;
            // Also registered in the default skin under the sprite's name, which is the key the
            // repack step uses to re-apply it.
            defaultSkin.AddAttachment(skeleton.data.FindSlotIndex(item.slotName), spr.name, attach);
        }
        foreach (var item in remaps)
        {
            var spr = item.sprite;
            AtlasRegion region = item.applyPMA
                                ? spr.ToAtlasRegionPMAClone(shader)
                                : spr.ToAtlasRegion(GetCachedPage(spr));

            var slot = skeleton.FindSlot(item.slotName);
            slot.attachment.SetRegion(region, true);
        }

        if (repack)
        {
            skeleton.SetSkin(defaultSkin.GetRepackedSkin("repacked", shader, out repackedMaterial, out repackedTexture));

            // The setup pose resets slot attachments, so the replacements are set again by sprite
            // name from the repacked skin.
            skeleton.SetToSetupPose();
            skeletonAnimation.state.Apply(skeleton);

            foreach (var item in replacements)
                skeleton.SetAttachment(item.slotName, item.sprite.name);
        }
    }
}
