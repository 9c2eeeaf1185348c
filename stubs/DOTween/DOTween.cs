// A small working replacement for the DOTween package, written from the game scripts' calls and
// not from the package: linear tweens and sequences, driven on the Unity stand-in's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options {
    // The scripts only open this namespace.
    public struct StringOptions {
    }
}

namespace DG.Tweening {

    public delegate void TweenCallback();

    /// <summary>
    /// Only Linear exists here; DOTween's Ease has many curves.
    /// </summary>
    public enum Ease { Linear }

    public enum ScrambleMode { None, All, Numerals }

    public class Tween {
        internal float duration, elapsed;
        internal int madeInFrame = Time.frameCount;
        internal bool started, done;
        internal TweenCallback onComplete;

        internal Tween() { DOTween.Driver().tweens.Add(this); }

        internal virtual void Begin() { started = true; }
        internal virtual void Apply(float progress) { }

        // Moves on by the seconds given; true once the tween has reached its end.
        internal bool Advance(float seconds) {
            if (!started) Begin();
            elapsed = Math.Min(duration, elapsed + seconds);
            Apply(duration > 0 ? elapsed / duration : 1);
            if (elapsed >= duration && !done) {
                done = true;
                if (onComplete != null) onComplete();
            }
            return done;
        }

        public void Kill(bool complete = false) {
            DOTween.Driver().tweens.Remove(this);
            if (complete && !done) Advance(duration);
            done = true;
        }
    }

    public class Tweener : Tween {
        internal Action begin;
        internal Action<float> apply;
        internal override void Begin() { base.Begin(); begin(); }
        internal override void Apply(float progress) { apply(progress); }
    }

    public class Sequence : Tween {
        List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastStart;

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastStart, t); }

        Sequence Insert(float at, Tween t) {
            DOTween.Driver().tweens.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(at, t));
            lastStart = at;
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal override void Apply(float progress) {
            foreach (KeyValuePair<float, Tween> item in items)
                if (elapsed >= item.Key && !item.Value.done) item.Value.Advance(elapsed - item.Key - item.Value.elapsed);
        }
    }

    public static class DOTween {
        internal class Runner : MonoBehaviour {
            internal List<Tween> tweens = new List<Tween>();
            void Update() {
                foreach (Tween t in tweens.Where(t => t.madeInFrame < Time.frameCount).ToList())
                    if (tweens.Contains(t) && t.Advance(Time.deltaTime)) tweens.Remove(t);
            }
        }

        static Runner runner;

        // The hidden object, kept across scenes, that drives every tween.
        internal static Runner Driver() {
            if (!runner) {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            return runner;
        }

        public static Sequence Sequence() { return new Sequence(); }

        internal static Tweener To(float duration, Action begin, Action<float> apply) {
            return new Tweener { duration = duration, begin = begin, apply = apply };
        }
    }

    public static class TweenSettingsExtensions {
        /// <summary>
        /// The ease is ignored, so every tween here runs linearly, whereas DOTween applies the
        /// chosen curve and uses OutQuad when none is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions {
        static float Lerp(float from, float to, float progress) { return progress >= 1 ? to : from + (to - from) * progress; }

        /// <summary>
        /// The snapping flag is ignored here; in DOTween it rounds each tweened value to a whole
        /// number.
        /// </summary>
        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) {
            float from = 0;
            return DOTween.To(duration, () => from = target.verticalNormalizedPosition, p => target.verticalNormalizedPosition = Lerp(from, endValue, p));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) {
            float from = 0;
            return DOTween.To(duration, () => from = target.localScale.x, p => target.localScale = new Vector3(Lerp(from, endValue, p), target.localScale.y, target.localScale.z));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) {
            float from = 0;
            return DOTween.To(duration, () => from = target.localScale.y, p => target.localScale = new Vector3(target.localScale.x, Lerp(from, endValue, p), target.localScale.z));
        }

        // Shakes the scale about its start by the punch, vibrato times, dying away back to the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
            Vector3 from = Vector3.zero;
            return DOTween.To(duration, () => from = target.localScale, p => {
                float swing = (float)Math.Sin(2 * Math.PI * vibrato * p) * (1 - p);
                target.localScale = p >= 1 ? from : from + punch * (swing < 0 ? swing * elasticity : swing);
            });
        }

        // Reveals the end text from the left; the rest is filled with random characters of the mode.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None) {
            string chars = scrambleMode == ScrambleMode.All ? "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789" : "0123456789";
            return DOTween.To(duration, () => { }, p => {
                int shown = p >= 1 ? endValue.Length : (int)(endValue.Length * p);
                StringBuilder text = new StringBuilder(endValue.Substring(0, shown));
                if (scrambleMode != ScrambleMode.None)
                    while (text.Length < endValue.Length) text.Append(chars[UnityEngine.Random.Range(0, chars.Length)]);
                target.text = text.ToString();
            });
        }
    }
}
