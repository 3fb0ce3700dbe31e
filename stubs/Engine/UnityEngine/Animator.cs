// Stand-in for UnityEngine (the Unity engine is not on this machine): Animator. A played state ends
// after a short clip (ClipTime of game time while the animator is active and enabled); then the
// clip's events are called: the public parameterless Anim.../_Anim... methods of the behaviours on
// its own object, or, if there are none, of the behaviours on the object whose field it fills. A
// clip with several events calls them EventGap apart, so what one shows stays up until the next.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        internal const float ClipTime = 0.5f;
        internal const float EventGap = 1.5f;

        // The behaviour whose serialized field was filled with this animator.
        internal MonoBehaviour owner;

        [NonSerialized]
        internal float clipLeft;

        [NonSerialized]
        private Queue<KeyValuePair<MonoBehaviour, MethodInfo>> pending;

        public void Play(string stateName)
        {
            Play(stateName, 0, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (Engine.IsLooping(stateName))
            {
                Engine.animators.Remove(this);
                return;
            }
            pending = null;
            clipLeft = ClipTime * (1f - Math.Max(0f, Math.Min(1f, normalizedTime)));
            if (!Engine.animators.Contains(this))
            {
                Engine.animators.Add(this);
            }
        }

        public void SetBool(string name, bool value)
        {
        }

        // Advances the clip by one frame (only while active and enabled); at its end the animator
        // leaves the playing list and the clip's events are called.
        internal void Tick()
        {
            if (destroyed)
            {
                Engine.animators.Remove(this);
                return;
            }
            if (!enabled || !go.activeInHierarchy)
            {
                return;
            }
            clipLeft -= Engine.FrameTime;
            if (clipLeft > 1e-4f)
            {
                return;
            }
            if (pending == null)
            {
                List<KeyValuePair<MonoBehaviour, MethodInfo>> calls = EventsOn(go);
                if (calls.Count == 0 && owner != null && owner.go != null)
                {
                    calls = EventsOn(owner.go);
                }
                pending = new Queue<KeyValuePair<MonoBehaviour, MethodInfo>>(calls);
            }
            if (pending.Count <= 1)
            {
                Engine.animators.Remove(this);
            }
            clipLeft = EventGap;
            if (pending.Count > 0)
            {
                KeyValuePair<MonoBehaviour, MethodInfo> call = pending.Dequeue();
                if (call.Key)
                {
                    Engine.Invoke(call.Key, call.Value);
                }
            }
        }

        private static List<KeyValuePair<MonoBehaviour, MethodInfo>> EventsOn(GameObject target)
        {
            List<KeyValuePair<MonoBehaviour, MethodInfo>> calls = new List<KeyValuePair<MonoBehaviour, MethodInfo>>();
            foreach (Component c in target.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                foreach (MethodInfo m in EngineMessages.AnimationEvents(mb.GetType()))
                {
                    calls.Add(new KeyValuePair<MonoBehaviour, MethodInfo>(mb, m));
                }
            }
            return calls;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor
        {
            get { return 1f; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Math.Max(0f, Math.Min(1f, value)); }
        }
    }
}
