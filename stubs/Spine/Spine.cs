// Stand-in for the Spine runtime (Spine, Spine.Unity): a skeleton data asset lists its animations
// and their durations (a JSON .asset file); SkeletonGraphic's AnimationState plays them over game
// time and raises Complete at the end of each pass. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class Animation
    {
        public string Name { get; internal set; }
        public float Duration { get; internal set; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        internal bool loop;
        internal float time;
        internal bool completed;
    }

    public class SkeletonData
    {
        internal readonly List<Animation> animations = new List<Animation>();
        public Animation FindAnimation(string animationName) => animations.FirstOrDefault(a => a.Name == animationName);
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; internal set; }
    }

    public class AnimationState
    {
        readonly AnimationStateData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public event TrackEntryDelegate Complete;
        internal AnimationState(AnimationStateData data) { this.data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = data.SkeletonData.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            // The previous entry is simply replaced. Spine's AnimationState also raises Interrupt
            // and End for it and can mix from it; this stub has neither those events nor mixing.
            return tracks[trackIndex] = new TrackEntry { Animation = animation, loop = loop };
        }

        internal void Update(float delta)
        {
            foreach (var entry in tracks.Values.ToArray())
            {
                if (entry.completed) continue;
                float duration = Math.Max(entry.Animation.Duration, 0.0001f);
                int before = (int)(entry.time / duration);
                entry.time += delta;
                int after = (int)(entry.time / duration);
                for (int pass = before; pass < after && !entry.completed; pass++)
                {
                    entry.completed = !entry.loop;
                    Complete?.Invoke(entry);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration;
        }

        [SerializeField] AnimationInfo[] animations;

        public AnimationStateData GetAnimationStateData()
        {
            var skeleton = new SkeletonData();
            skeleton.animations.AddRange(animations.Select(a => new Animation { Name = a.name, Duration = a.duration }));
            return new AnimationStateData { SkeletonData = skeleton };
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] SkeletonDataAsset stateAsset;
        [NonSerialized] AnimationState state;

        /// <summary>The state of the current skeleton data; made anew when the data asset changes.</summary>
        public AnimationState AnimationState
        {
            get
            {
                if (state == null || stateAsset != skeletonDataAsset)
                {
                    stateAsset = skeletonDataAsset;
                    state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
                }
                return state;
            }
        }

        void Update() => state?.Update(Time.deltaTime);
    }
}
