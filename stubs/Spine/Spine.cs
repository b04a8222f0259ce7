// Stand-in for the Spine runtime: a skeleton animation keeps its skeleton's colour; its animation state takes
// the animation to play (nothing here draws it).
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
        public void SetAnimation(int trackIndex, string animationName, bool loop) { }
    }
}
