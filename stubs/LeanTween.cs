// Stand-in replacement for the LeanTween tween library (namespace InAudioLeanTween): single
// GameObject tweens played in scaled time by a hidden runner object. Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InAudioLeanTween
{
    public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInOutSine }

    public class LTDescr
    {
        internal GameObject go;
        internal float time, elapsed;
        internal int frame;
        internal bool started;
        internal LeanTweenType ease = LeanTweenType.linear;
        internal Action begin, onComplete;
        internal Action<float> set;

        public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
        public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

        internal float Eval(float t)
        {
            if (t >= 1) return 1;
            switch (ease)
            {
                case LeanTweenType.easeInQuad: return t * t;
                case LeanTweenType.easeOutQuad: return t * (2 - t);
                case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case LeanTweenType.easeInOutSine: return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
                default: return t;
            }
        }
    }

    public static class LeanTween
    {
        static readonly List<LTDescr> live = new List<LTDescr>();
        static LeanTweenRunner runner;

        // The size is only a hint; the list grows as needed.
        public static void init(int maxSimultaneousTweens) => Ensure();

        static void Ensure()
        {
            if (runner != null) return;
            var go = new GameObject("[LeanTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }

        // Starts from the frame after this one; the start value is read on that first step.
        static LTDescr Add(GameObject go, float time, Action begin, Action<float> set)
        {
            Ensure();
            var d = new LTDescr { go = go, time = time, begin = begin, set = set, frame = Time.frameCount };
            live.Add(d);
            return d;
        }

        public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        {
            var t = gameObject.transform;
            Vector3 a = default;
            return Add(gameObject, time, () => a = t.localScale, e => t.localScale = Vector3.LerpUnclamped(a, to, e));
        }

        public static LTDescr moveX(GameObject gameObject, float to, float time)
        {
            var t = gameObject.transform;
            float a = 0;
            return Add(gameObject, time, () => a = t.position.x, e =>
            {
                var p = t.position;
                p.x = a + (to - a) * e;
                t.position = p;
            });
        }

        // Lerps the euler angle vector itself, so 720 degrees more on an axis is two full turns.
        public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
        {
            var t = gameObject.transform;
            Vector3 a = default;
            return Add(gameObject, time, () => a = t.localEulerAngles, e => t.localEulerAngles = Vector3.LerpUnclamped(a, to, e));
        }

        // Runs whether or not the target is active; drops tweens whose target was destroyed.
        internal static void Tick(float dt)
        {
            foreach (var d in live.ToArray())
            {
                if (d.go == null) { live.Remove(d); continue; }
                if (d.frame == Time.frameCount) continue;
                if (!d.started) { d.started = true; d.begin(); }
                d.elapsed += dt;
                float t = d.time > 0 ? Mathf.Clamp01(d.elapsed / d.time) : 1;
                d.set(d.Eval(t));
                if (t < 1) continue;
                live.Remove(d);
                d.onComplete?.Invoke();
            }
        }
    }

    class LeanTweenRunner : MonoBehaviour
    {
        void Update() => LeanTween.Tick(Time.deltaTime);
    }
}
