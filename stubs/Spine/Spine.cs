// Stand-in for the Spine runtime (spine-csharp, namespace Spine): skeleton data, skins, slots, attachments and the
// AnimationState timing model. Nothing is posed or drawn; skins, slots and animation names unknown to the data are added
// on first use, and AnimationState raises Complete on game time as Spine does (the blank data has no event keys, so
// Event never fires).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : List<T> { }

    public class EventData
    {
        public string name;
    }

    public class Event
    {
        public EventData Data { get; }
    }

    public class Animation
    {
        public string name;
        public float duration;
        public string Name => name;
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }

    public abstract class Attachment
    {
        protected Attachment(string name) { }
    }

    public class RegionAttachment : Attachment
    {
        public float rotation;
        public float Rotation { get => rotation; set => rotation = value; }
        public RegionAttachment(string name) : base(name) { }
        /// <summary>Spine recomputes the quad's vertex offsets here; nothing is drawn in the stand-in.</summary>
        public void UpdateOffset() { }
    }

    public class AtlasPage { public object rendererObject; }

    public class AtlasRegion { }

    public class SlotData
    {
        public int index;
        public string name;
        public SlotData(int index, string name) { this.index = index; this.name = name; }
    }

    public class Slot
    {
        public SlotData data;
        public Attachment attachment;
        public Slot(SlotData data) { this.data = data; }
        public Attachment Attachment { get => attachment; set => attachment = value; }
    }

    public class Skin
    {
        public string name;
        readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();
        public string Name => name;
        public Skin(string name) { this.name = name; }
        public void AddAttachment(int slotIndex, string name, Attachment attachment) { attachments[(slotIndex, name)] = attachment; }
        internal Attachment GetAttachment(int slotIndex, string name) => attachments.TryGetValue((slotIndex, name), out var a) ? a : null;
        internal IEnumerable<KeyValuePair<(int, string), Attachment>> Attachments => attachments;
    }

    public class SkeletonData
    {
        public ExposedList<SlotData> slots = new ExposedList<SlotData>();
        public ExposedList<Skin> skins = new ExposedList<Skin>();
        public Skin defaultSkin;
        public ExposedList<Animation> animations = new ExposedList<Animation>();
        public Skin DefaultSkin => defaultSkin;

        /// <summary>Index of the slot; a slot the data does not know is added (the stand-in has no setup data for it).</summary>
        public int FindSlotIndex(string slotName)
        {
            int i = slots.FindIndex(s => s.name == slotName);
            if (i >= 0) return i;
            slots.Add(new SlotData(slots.Count, slotName));
            return slots.Count - 1;
        }
        internal Skin FindSkin(string skinName) => skins.Find(s => s.name == skinName);
        internal Animation FindAnimation(string animationName) => animations.Find(a => a.name == animationName);

        /// <summary>The stand-in has no skeleton files: the data has the "default" skin and one more ("stand-in"); slots,
        /// skins and animations asked for by name are added on first use.</summary>
        internal static SkeletonData Blank()
        {
            var d = new SkeletonData();
            d.skins.Add(d.defaultSkin = new Skin("default"));
            d.skins.Add(new Skin("stand-in"));
            return d;
        }
    }

    public class Skeleton
    {
        public SkeletonData data;
        public ExposedList<Slot> slots = new ExposedList<Slot>();
        public Skin skin;
        float r = 1f, g = 1f, b = 1f, a = 1f;
        bool flipX;

        public Skeleton(SkeletonData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
            SyncSlots();
        }
        public SkeletonData Data => data;
        public float R { get => r; set => r = value; }
        public float G { get => g; set => g = value; }
        public float B { get => b; set => b = value; }
        public float A { get => a; set => a = value; }
        public bool FlipX { get => flipX; set => flipX = value; }

        // Slots the shared data gained after this skeleton was built (see SkeletonData.FindSlotIndex).
        void SyncSlots() { for (int i = slots.Count; i < data.slots.Count; i++) slots.Add(new Slot(data.slots[i])); }

        /// <summary>The slot of that name; a name the data does not know gets a new empty slot.</summary>
        public Slot FindSlot(string slotName)
        {
            int i = data.FindSlotIndex(slotName);
            SyncSlots();
            return slots[i];
        }
        /// <summary>A skin the data does not know is added to it (empty), as there is no real skeleton data to check.</summary>
        public void SetSkin(string skinName)
        {
            var s = data.FindSkin(skinName);
            if (s == null) data.skins.Add(s = new Skin(skinName));
            SetSkin(s);
        }
        public void SetSkin(Skin newSkin) { skin = newSkin; }
        Attachment GetAttachment(int slotIndex, string attachmentName)
            => skin?.GetAttachment(slotIndex, attachmentName) ?? data.defaultSkin?.GetAttachment(slotIndex, attachmentName);
        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            slot.attachment = attachmentName == null ? null : GetAttachment(slot.data.index, attachmentName)
                ?? throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
        }
        public void SetToSetupPose() => SetSlotsToSetupPose();
        /// <summary>The blank data gives no slot a setup attachment: every slot is emptied.</summary>
        public void SetSlotsToSetupPose() { foreach (var slot in slots) slot.attachment = null; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class TrackEntry
    {
        internal TrackEntry next;
        internal Animation animation;
        internal bool loop;
        internal float delay, trackTime;
        public Animation Animation => animation;
    }

    public class AnimationStateData
    {
        internal SkeletonData skeletonData;
        public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
    }

    /// <summary>Tracks of entries timed on the deltas given to Update: a queued entry starts when the current one reaches
    /// its delay; Complete fires each time an entry reaches the end of its animation (every loop when looping).
    /// Listeners run after the state change.</summary>
    public class AnimationState
    {
        readonly AnimationStateData data;
        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
        readonly List<Action> queue = new List<Action>();
        bool draining;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public AnimationState(AnimationStateData data) { this.data = data ?? throw new ArgumentNullException(nameof(data)); }
        TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        /// <summary>Finds the animation; a name the data does not know becomes a 1 s animation.</summary>
        Animation Find(string animationName)
        {
            var sd = data.skeletonData;
            var anim = sd.FindAnimation(animationName);
            if (anim == null) sd.animations.Add(anim = new Animation(animationName, 1f));
            return anim;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { animation = animation, loop = loop };
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) => AddAnimation(trackIndex, Find(animationName), loop, delay);
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animation, loop);
                first.delay = delay;
                return first;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0f)
            {
                float d = last.animation.duration;
                delay = d == 0f ? 0f : delay + (last.loop ? d * (1 + (int)(last.trackTime / d)) : d);
            }
            return last.next = new TrackEntry { animation = animation, loop = loop, delay = delay };
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var cur = tracks[i];
                if (cur == null) continue;
                float d = delta;
                if (cur.delay > 0f)
                {
                    cur.delay -= d;
                    if (cur.delay > 0f) continue;
                    d = -cur.delay;
                    cur.delay = 0f;
                }
                float last = cur.trackTime, now = last + d, dur = cur.animation.duration;
                cur.trackTime = now;
                if (dur > 0f && (cur.loop ? Math.Floor(now / dur) > Math.Floor(last / dur) : last < dur && now >= dur))
                    Enqueue(() => Complete?.Invoke(cur));
                var next = cur.next;
                if (next != null && now >= next.delay)
                {
                    next.trackTime = now - next.delay;
                    next.delay = 0f;
                    cur.next = null;
                    tracks[i] = next;
                }
            }
            Drain();
        }

        /// <summary>Poses the skeleton from the current entries: the stand-in has no timelines, so nothing changes.</summary>
        public bool Apply(Skeleton skeleton)
        {
            if (skeleton == null) throw new ArgumentNullException(nameof(skeleton));
            return tracks.Exists(t => t != null);
        }

        void Enqueue(Action a) => queue.Add(a);
        void Drain()
        {
            if (draining) return;
            draining = true;
            try { for (int i = 0; i < queue.Count; i++) queue[i](); }
            finally { queue.Clear(); draining = false; }
        }
    }
}
