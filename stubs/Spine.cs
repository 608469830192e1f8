// Stand-in for the Spine animation runtime (a renderer, not rebuilt): an animation plays for one
// second; a non-looping one raises Complete when it ends.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;

        internal const float Duration = 1f;
        internal string _name;
        internal bool _loop;
        internal float _time;
        int _track;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            _track = trackIndex;
            _name = animationName;
            _loop = loop;
            _time = 0;
        }

        internal void Update(float delta)
        {
            // A looping animation never raises Complete here, whereas Spine raises it at the end
            // of each loop.
            if (_name == null || _loop) return;
            _time += delta;
            if (_time >= Duration)
            {
                _name = null;
                if (Complete != null) Complete(this, _track, 1);
            }
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        AnimationState _state;

        public AnimationState state
        {
            get { return _state ?? (_state = new AnimationState()); }
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
