// Stand-in for the Lean touch library (namespace Lean): turns the engine's touches into fingers and raises tap, drag and up callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        internal Vector2 start, position;
        internal float age;
        internal bool seen;

        public Vector2 ScaledTotalDeltaScreenPosition => (position - start) * (Screen.dpi > 0 ? 200f / Screen.dpi : 1f);
        public float ScaledTotalDeltaMagnitude => ScaledTotalDeltaScreenPosition.magnitude;
        /// <summary>
        /// Lean Touch sets this by raycasting the UI through the event system, but this stub always
        /// gives false, so callers never skip a finger that lies over UI.
        /// </summary>
        public bool IsOverGui => false; // no GUI raycasting here
    }

    public class LeanTouch : MonoBehaviour
    {
        public static LeanTouch Instance;
        public static Action<LeanFinger> OnFingerTap, OnFingerDrag, OnFingerUp;
        public float SwipeThreshold = 50;

        const float TapTime = 0.2f, TapMove = 10f;
        readonly Dictionary<int, LeanFinger> fingers = new Dictionary<int, LeanFinger>();

        void OnEnable() { Instance = this; }

        void Update()
        {
            foreach (var f in fingers.Values) f.seen = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (!fingers.TryGetValue(t.fingerId, out var f))
                    fingers[t.fingerId] = f = new LeanFinger { start = t.position, position = t.position };
                else f.age += Time.unscaledDeltaTime;
                f.seen = true;
                if (t.position != f.position) { f.position = t.position; OnFingerDrag?.Invoke(f); }
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    Release(t.fingerId, t.phase == TouchPhase.Ended);
            }
            // A finger gone from the touch list without an end phase is lifted as well.
            foreach (var id in new List<int>(fingers.Keys))
                if (!fingers[id].seen) Release(id, false);
        }

        void Release(int id, bool ended)
        {
            var f = fingers[id];
            fingers.Remove(id);
            if (ended && f.age < TapTime && f.ScaledTotalDeltaMagnitude < TapMove) OnFingerTap?.Invoke(f);
            OnFingerUp?.Invoke(f);
        }
    }
}
