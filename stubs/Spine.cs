// Stand-in for the Spine runtime (Spine) and its Unity component (Spine.Unity): skeleton data read
// from a bundle, and an animation state on track 0 that the engine loop advances, firing the
// clips' timed events and their completion.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public string Name;
    }

    public class Event
    {
        public EventData Data;
        public string String;
        public float Time;
    }

    public class Animation
    {
        public string Name;
        public float Duration;
        public List<Event> Events = new List<Event>();
    }

    public class Bone
    {
        public string Name;
        public float WorldX;
        public float WorldY;
    }

    public class SkeletonData
    {
        public List<Bone> Bones = new List<Bone>();
        public List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string name) => Animations.Find(animation => animation.Name == name);
        public Bone FindBone(string name) => Bones.Find(bone => bone.Name == name);
    }

    public class TrackEntry
    {
        public Animation Animation;
        public bool Loop;
        public float TrackTime;
        internal bool Completed;
    }

    public class AnimationState
    {
        private readonly SkeletonData _data;
        private readonly Queue<TrackEntry> _queue = new Queue<TrackEntry>();
        private TrackEntry _current;
        public float TimeScale = 1;

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public event Action<TrackEntry, Event> Event;
        public event Action<TrackEntry> Complete;

        /// <summary>
        /// Every track index gives the one current entry in this stub, unlike Spine, which keeps a
        /// separate entry per track.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex) => _current;

        /// <summary>
        /// An unknown name leaves Animation null in this stub, unlike Spine, which throws an
        /// ArgumentException.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            _queue.Clear();
            return _current = new TrackEntry { Animation = _data.FindAnimation(animationName), Loop = loop };
        }

        /// <summary>
        /// The delay is ignored in this stub, and a queued entry starts only when the current
        /// non-looping one completes, unlike Spine, which uses the delay to time its start.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Animation = _data.FindAnimation(animationName), Loop = loop };
            if (_current == null)
            {
                _current = entry;
            }
            else
            {
                _queue.Enqueue(entry);
            }
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            _current = null;
            _queue.Clear();
        }

        public void Update(float delta)
        {
            var entry = _current;
            if (entry == null || entry.Completed) return;
            var from = entry.TrackTime;
            var duration = entry.Animation.Duration;
            entry.TrackTime += delta * TimeScale;
            foreach (var e in entry.Animation.Events)
            {
                if (e.Time < from || e.Time >= entry.TrackTime && entry.TrackTime < duration) continue;
                Event?.Invoke(entry, e);
                if (_current != entry) return;
            }
            if (entry.TrackTime < duration) return;
            Complete?.Invoke(entry);
            if (_current != entry) return;
            if (entry.Loop)
            {
                entry.TrackTime = duration > 0 ? entry.TrackTime % duration : 0;
            }
            else if (_queue.Count > 0)
            {
                _current = _queue.Dequeue();
            }
            else
            {
                entry.Completed = true;
            }
        }
    }
}

namespace Spine.Unity
{
    using UnityEngine;

    public class SkeletonDataAsset : Object
    {
        private readonly SkeletonData _skeletonData;

        public SkeletonDataAsset(SkeletonData skeletonData)
        {
            _skeletonData = skeletonData;
        }

        public SkeletonData GetSkeletonData(bool quiet) => _skeletonData;
    }

    /// <summary>
    /// Holds a skeleton's animation state and advances it every frame.
    /// </summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public AnimationState AnimationState { get; private set; }

        public void Initialize(bool overwrite)
        {
            AnimationState = skeletonDataAsset == null ? null : new AnimationState(skeletonDataAsset.GetSkeletonData(false));
        }

        private void Update()
        {
            AnimationState?.Update(Time.deltaTime);
        }
    }
}
