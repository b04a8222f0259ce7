// Stand-in for the Spine runtime: a skeleton animation keeps its skeleton's colour and the animation set on each track.
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    private Spine.Skeleton skeletonData = new Spine.Skeleton();
    private Spine.AnimationState stateData = new Spine.AnimationState();

    public Spine.Skeleton skeleton { get { return skeletonData; } }
    public Spine.AnimationState state { get { return stateData; } }
}

namespace Spine
{
    public class Skeleton
    {
        public float R { get; private set; } = 1f;
        public float G { get; private set; } = 1f;
        public float B { get; private set; } = 1f;
        public float A { get; private set; } = 1f;

        // A spine-unity extension method in the real runtime.
        public void SetColor(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }
    }

    public class AnimationState
    {
        // The current animation of each track: its name and whether it loops.
        public class TrackEntry
        {
            public string Name { get; internal set; }
            public bool Loop { get; internal set; }
        }

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = new TrackEntry { Name = animationName, Loop = loop };
        }

        // Null when nothing was set on that track.
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }
}
