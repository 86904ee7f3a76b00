// Stand-in for DOTween (DG.Tweening), which no registry serves: a small working replacement with the
// calls the game makes (DOVirtual.DelayedCall, DOFade, DOScale, SetDelay, OnComplete), stepped every
// frame by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float delay, duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool started;

        internal bool Step(float dt)
        {
            elapsed += dt;
            // Frame steps of 1/60 add up a hair short of whole seconds: a tiny tolerance keeps time.
            if (elapsed < delay - 0.0001f) return false;
            // Progress is linear here, with no easing; DOTween eases tweens by default (OutQuad),
            // so values between the start and the end differ from the library's.
            float t = duration <= 0 ? 1f : Mathf01((elapsed - delay + 0.0001f) / duration);
            try
            {
                apply?.Invoke(t);
                if (t >= 1f) onComplete?.Invoke();
            }
            catch (Exception e)
            {
                // As DOTween's safe mode: a failing tween is killed with a warning.
                Debug.LogWarning("DOTween: " + e.Message);
                return true;
            }
            return t >= 1f;
        }

        static float Mathf01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            var tw = new Tweener { duration = duration };
            tw.apply = t => { if (!tw.started) { tw.started = true; from = target.alpha; } target.alpha = from + (endValue - from) * t; };
            return TweenRunner.Add(tw);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            var tw = new Tweener { duration = duration };
            tw.apply = t => { if (!tw.started) { tw.started = true; from = target.localScale; } target.localScale = from + (endValue - from) * t; };
            return TweenRunner.Add(tw);
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// DOTween's DelayedCall also takes an ignoreTimeScale flag; this one has none and waits on
        /// the same frame time as every other tween.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            TweenRunner.Add(new Tween { delay = delay, onComplete = callback });
    }

    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var tw in tweens.ToArray())
                if (tw.Step(Time.deltaTime)) tweens.Remove(tw);
        }
    }
}
