// Stand-in replacement for the DOTween tween library (namespace DG.Tweening): transform tweens
// grouped in sequences, played in scaled time by a hidden runner object. Only the members the game
// calls are here; nested tweens must be Tweeners made by the Transform shortcuts below.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum RotateMode { LocalAxisAdd }
    public delegate void TweenCallback();

    public sealed class DOTweenInit
    {
        // Capacities are only a hint; the lists grow as needed.
        public DOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
    }

    public static class DOTween
    {
        static readonly List<Sequence> live = new List<Sequence>();
        static DOTweenRunner runner;

        public static DOTweenInit Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            // All three arguments are ignored, though DOTween itself applies recycling, safe mode
            // and the log level. Here Init only makes sure the runner object exists.
            Track(null);
            return new DOTweenInit();
        }

        public static Sequence Sequence() => new Sequence();

        // Keeps a sequence ticking and makes the runner (again) if it is missing or was destroyed.
        internal static void Track(Sequence s)
        {
            if (s != null && !live.Contains(s)) live.Add(s);
            if (runner != null) return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenRunner>();
        }

        internal static void Untrack(Sequence s) => live.Remove(s);

        internal static void Tick(float dt)
        {
            foreach (var s in live.ToArray()) s.Tick(dt);
        }
    }

    class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public abstract class Tween
    {
        /// <summary>
        /// Stays Linear when SetEase is never called, whereas DOTween's own default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease;
        internal float duration;

        internal static float Eval(Ease e, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (e)
            {
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return t;
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Transform target;
        internal Action begin;
        internal Action<float> set;
        internal bool started;

        // The start value is read here, the first time the playhead reaches the tween.
        internal void Start() { started = true; if (target != null) begin(); }
        internal void Set(float t) { if (target != null) set(Eval(ease, Mathf.Clamp01(t))); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<float> at = new List<float>();   // start times, kept sorted
        readonly List<Tweener> tw = new List<Tweener>();
        float pos;
        int loops = 1, loopsDone, frame;
        bool autoKill = true, playing = true, back, killed;
        TweenCallback onComplete;

        // Plays by itself, from the frame after the one it is made in.
        internal Sequence() { frame = Time.frameCount; DOTween.Track(this); }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            int i = at.Count;
            while (i > 0 && at[i - 1] > atPosition) i--;
            at.Insert(i, atPosition);
            tw.Insert(i, (Tweener)t);
            duration = Mathf.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence SetLoops(int loops) { this.loops = loops; return this; }
        public Sequence SetAutoKill(bool autoKillOnCompletion) { autoKill = autoKillOnCompletion; return this; }
        public Sequence OnComplete(TweenCallback action) { onComplete = action; return this; }
        public bool IsPlaying() => playing && !killed;
        public void Pause() => playing = false;
        public void PlayForward() { back = false; Play(); }
        public void PlayBackwards() { back = true; Play(); }

        /// <summary>
        /// includeDelay is ignored. This stub has no delays, while in DOTween the flag decides
        /// whether a tween's start delay plays again.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            if (killed) return;
            for (int i = tw.Count - 1; i >= 0; i--) if (tw[i].started) tw[i].Set(0);
            pos = 0; loopsDone = 0; back = false;
            Play();
        }

        public void Goto(float to, bool andPlay = false)
        {
            if (killed) return;
            pos = Mathf.Clamp(to, 0, duration);
            Render(pos);
            playing = false;
            if (andPlay) Play();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { Render(duration); onComplete?.Invoke(); }
            killed = true; playing = false;
            DOTween.Untrack(this);
        }

        void Play()
        {
            if (killed) return;
            playing = back ? pos > 0 : pos < duration || loops < 0;
            DOTween.Track(this);
        }

        // Puts every tween at playhead p: started tweens beyond p go back to their start (latest
        // first), then tweens up to p are started if needed and set, in order of start time.
        void Render(float p)
        {
            for (int i = tw.Count - 1; i >= 0; i--) if (at[i] > p && tw[i].started) tw[i].Set(0);
            for (int i = 0; i < tw.Count; i++)
            {
                if (at[i] > p) continue;
                if (!tw[i].started) tw[i].Start();
                tw[i].Set(tw[i].duration > 0 ? (p - at[i]) / tw[i].duration : 1);
            }
        }

        internal void Tick(float dt)
        {
            int n = tw.Count;
            for (int i = n - 1; i >= 0; i--) if (tw[i].target == null) { tw.RemoveAt(i); at.RemoveAt(i); }
            if (n > 0 && tw.Count == 0) { Kill(); return; }
            if (!playing || killed || frame == Time.frameCount) return;
            if (back)
            {
                pos -= dt;
                if (pos > 0) { Render(pos); return; }
                pos = 0; Render(0); playing = false;
                if (autoKill) Kill();
                return;
            }
            pos += dt;
            if (pos < duration) { Render(pos); return; }
            Render(duration);
            if (loops < 0 || ++loopsDone < loops)
            {
                pos = duration > 0 ? pos % duration : 0;
                Render(pos);
                return;
            }
            pos = duration; playing = false;
            onComplete?.Invoke();
            if (autoKill) Kill();
        }
    }

    public static class DOTweenExtensions
    {
        static Tweener Make(Transform t, float d, Action begin, Action<float> set) =>
            new Tweener { target = t, duration = d, begin = begin, set = set };

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 a = default;
            return Make(t, duration, () => a = t.localScale, e => t.localScale = Vector3.LerpUnclamped(a, Vector3.one * endValue, e));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 a = default;
            return Make(t, duration, () => a = t.position, e => t.position = Vector3.LerpUnclamped(a, endValue, e));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float a = 0;
            return Make(t, duration, () => a = t.localPosition.y, e =>
            {
                var p = t.localPosition;
                p.y = a + (endValue - a) * e;
                t.localPosition = p;
            });
        }

        // LocalAxisAdd: the rotation is added to the start rotation, about the local axes.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion a = Quaternion.identity;
            return Make(t, duration, () => a = t.localRotation, e => t.localRotation = a * Quaternion.Euler(endValue * e));
        }
    }
}
