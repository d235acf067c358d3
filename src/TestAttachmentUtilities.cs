/*
 * On Start, swaps Spine skeleton attachments for Unity sprites. Each Replacement builds a new
 * region attachment, puts it on its slot and adds it to the default skin under the sprite's name.
 * Each RegionRemap points the slot's current attachment at the sprite's region. Non-PMA sprites
 * share materials and atlas pages through two caches, and the repack option then merges the skin
 * into one texture and material.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

public class TestAttachmentUtilities : MonoBehaviour {
    [System.Serializable]
    public class Replacement {
        [SpineSlot]
        public string slotName;
        public Sprite sprite;
        public bool applyPMA = true;
        /// <summary>
        /// Degrees written to the attachment's rotation; 0 skips both the rotation and the offset
        /// update.
        /// </summary>
        public float rotate = 90;
    }

    [System.Serializable]
    public class RegionRemap {
        [SpineSlot]
        public string slotName;
        public Sprite sprite;
        public bool applyPMA = true;
    }

    public SkeletonAnimation skeletonAnimation;
    public Shader shader;
    public List<Material> materialCache;

    [Space]
    public List<Replacement> replacements;
    public List<RegionRemap> remaps;

    [Space]
    public bool repack;

    public Texture2D repackedTexture;
    public Material repackedMaterial;

    readonly List<AtlasPage> pageCache = new List<AtlasPage>();

    Material GetCachedMaterial (Sprite sprite) {
        var texture = sprite.texture;
        // Matches on main texture, so two sprites cut from the same texture share one material
        // and, through GetCachedPage, one atlas page.
        foreach (var material in materialCache) {
            if (material.mainTexture == texture)
                return material;
        }

        var newMaterial = new Material(shader) { name = texture.name, mainTexture = texture };
        materialCache.Add(newMaterial);
        return newMaterial;
    }

    AtlasPage GetCachedPage (Sprite sprite) {
        var material = GetCachedMaterial(sprite);
        foreach (var page in pageCache) {
            if ((Material)page.rendererObject == material)
                return page;
        }

        var newPage = material.ToSpineAtlasPage();
        pageCache.Add(newPage);
        return newPage;
    }


    void Start () {
        var skeleton = skeletonAnimation.skeleton;
        var skin = skeletonAnimation.skeleton.data.defaultSkin;

        foreach (var replacement in replacements) {
            var sprite = replacement.sprite;
            // The PMA path builds a clone with a material made from the shader and does not use
            // either cache.
            var regionAttachment = replacement.applyPMA ?
                                    sprite.ToRegionAttachmentPMAClone(shader) :
                                    sprite.ToRegionAttachment(GetCachedPage(sprite));

            if (replacement.rotate != 0) {
                regionAttachment.rotation = replacement.rotate;
                // Offsets are recomputed after the rotation changes so the attachment's corners
                // follow the new angle.
                regionAttachment.UpdateOffset();
            }

            var slot = skeleton.FindSlot(replacement.slotName);
            slot.Attachment = regionAttachment;
            // Registering it in the default skin under the sprite name is what lets SetAttachment
            // find it again after repacking.
            skin.AddAttachment(skeleton.data.FindSlotIndex(replacement.slotName), sprite.name, regionAttachment);
        }

        foreach (var remap in remaps) {
            var sprite = remap.sprite;
            var atlasRegion = remap.applyPMA ?
                                sprite.ToAtlasRegionPMAClone(shader) :
                                sprite.ToAtlasRegion(GetCachedPage(sprite));

            var slot = skeleton.FindSlot(remap.slotName);
            // Keeps the slot's existing attachment and only changes the region it draws.
            slot.attachment.SetRegion(atlasRegion);
        }

        if (repack) {
            // The repacked material and texture are written to the public fields.
            skeleton.SetSkin(skin.GetRepackedSkin("repacked", shader, out repackedMaterial, out repackedTexture));
            // Resetting to the setup pose restores setup attachments and drops the ones placed on
            // slots above, so they are set again by sprite name below.
            skeleton.SetToSetupPose();
            skeletonAnimation.state.Apply(skeleton);

            foreach (var replacement in replacements) {
                skeleton.SetAttachment(replacement.slotName, replacement.sprite.name);
            }
        }
    }
}
