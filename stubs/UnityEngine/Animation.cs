// Stand-in for the Unity engine: Animator, Animation and their assets (nothing is animated; they hold play state).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopAll = 4 }
    public enum QueueMode { PlayNow = 2 }
    public enum WrapMode { Loop = 2, Default = 0 }

    public sealed class AnimationClip : Object
    {
        internal float m_Length;
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal bool m_Playing;
        public float length { get { return m_Clip != null ? m_Clip.m_Length : 0f; } }
        /// <summary>
        /// speed starts at 0 in this stub, unlike Unity, where a state plays at speed 1 by default.
        /// </summary>
        public float speed { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public float weight { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get { AnimationState s; return name != null && m_States.TryGetValue(name, out s) ? s : null; }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.m_Clip : null;
        }

        public void Stop() { foreach (AnimationState s in m_States.Values) s.m_Playing = false; }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.m_Playing = false; }

        /// <summary>
        /// fadeLength is ignored here, so the state switches on at once, while Unity blends weights
        /// over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            if (mode == PlayMode.StopAll) Stop();
            s.m_Playing = true;
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (queue == QueueMode.PlayNow) CrossFade(animation, fadeLength, mode);
            return s;
        }
    }

    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        // Unity's type here is UnityEngine.Avatar; src only copies the value, and a public type of that name would
        // clash with the game's Protocol.Avatar in files that use both namespaces.
        public Object avatar { get; set; }
        public bool applyRootMotion { get; set; }
        internal string m_State;

        public void Play(string stateName) { m_State = stateName; }
    }
}
