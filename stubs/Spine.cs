// Stand-in for the Spine 2.x runtime (SkeletonAnimation, AnimationState, Skeleton, Bone): a headless
// skeleton that has every animation it is asked for; each pass of an animation lasts a fixed short
// time, raises its Event half way and Complete at the end. Bones are found by name at the object's position.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public Animation(string name) { Name = name; }
    }

    public class SkeletonData
    {
        /// <summary>
        /// Any non-empty name gives a new Animation in this stub, unlike Spine, whose FindAnimation
        /// returns null for a name the skeleton data does not have; a null or empty name gives null
        /// here.
        /// </summary>
        public Animation FindAnimation(string animationName) { return string.IsNullOrEmpty(animationName) ? null : new Animation(animationName); }
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; private set; }
        public AnimationStateData(SkeletonData data) { SkeletonData = data; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        internal float time;
        internal int loops;
        internal bool eventRaised;
    }

    public class Event
    {
        public string String { get; internal set; }
    }

    public class AnimationState
    {
        /// <summary>The length of one pass of any animation, in seconds.</summary>
        public const float PassTime = 0.5f;
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public event CompleteDelegate Complete;
        public event EventDelegate Event;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationStateData Data { get; private set; }
        public AnimationState(AnimationStateData data) { Data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = new TrackEntry { Animation = Data.SkeletonData.FindAnimation(animationName), Loop = loop };
            tracks[trackIndex] = e;
            return e;
        }
        public TrackEntry GetCurrent(int trackIndex) { TrackEntry e; return tracks.TryGetValue(trackIndex, out e) ? e : null; }
        public void ClearTracks() { tracks.Clear(); }

        public void Update(float delta)
        {
            foreach (KeyValuePair<int, TrackEntry> kv in new List<KeyValuePair<int, TrackEntry>>(tracks))
            {
                TrackEntry e = kv.Value;
                e.time += delta;
                // Each pass raises exactly one Event, with an empty String, once its time reaches
                // half of PassTime (0.25 s); Spine instead raises the events keyed in the
                // animation's own timeline, at their own times.
                if (!e.eventRaised && e.time >= PassTime / 2)
                {
                    e.eventRaised = true;
                    if (Event != null) Event(this, kv.Key, new Event { String = "" });
                }
                if (e.time < PassTime) continue;
                e.time -= PassTime;
                e.eventRaised = false;
                e.loops++;
                if (!e.Loop) tracks.Remove(kv.Key);
                if (Complete != null) Complete(this, kv.Key, e.loops);
            }
        }
    }

    public class Bone
    {
        public string name;
        public float worldX, worldY;
    }

    public class Skeleton
    {
        internal Transform owner;
        public Bone FindBone(string boneName)
        {
            // Any non-empty name gives a new Bone at the owner's position in this stub, unlike
            // Spine, whose FindBone returns null when the skeleton has no bone of that name.
            if (string.IsNullOrEmpty(boneName)) return null;
            Vector3 p = owner == null ? Vector3.zero : owner.position;
            return new Bone { name = boneName, worldX = p.x, worldY = p.y };
        }
    }
}

public class SkeletonRenderer : MonoBehaviour
{
    [System.NonSerialized] public Spine.Skeleton skeleton;
    public virtual void Reset() { skeleton = new Spine.Skeleton { owner = transform }; }
}

public class SkeletonAnimation : SkeletonRenderer
{
    [System.NonSerialized] public Spine.AnimationState state;
    public string animationName;
    public bool loop = true;

    public string AnimationName
    {
        get
        {
            Spine.TrackEntry e = state == null ? null : state.GetCurrent(0);
            return e == null || e.Animation == null ? null : e.Animation.Name;
        }
        set { animationName = value; if (state != null) state.SetAnimation(0, value, loop); }
    }

    void Awake() { if (state == null) Reset(); }

    public override void Reset()
    {
        base.Reset();
        if (state == null) state = new Spine.AnimationState(new Spine.AnimationStateData(new Spine.SkeletonData()));
        state.ClearTracks();
        if (!string.IsNullOrEmpty(animationName)) state.SetAnimation(0, animationName, loop);
    }

    void Update() { state.Update(Time.deltaTime); }
}
