using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- Spine ----
public class SkeletonAnimation : MonoBehaviour
{
    public Spine.Skeleton skeleton => throw null;
    public Spine.AnimationState state => throw null;
}

namespace Spine
{
    public class Skeleton
    {
        public float R => throw null;
        public float G => throw null;
        public float B => throw null;
        public void SetColor(Color color) => throw null;   // spine-unity extension method in the real runtime
    }

    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop) => throw null;
    }
}
