// Stand-in for DOTween (DG.Tweening), which no registry here serves: tweens that run each frame by
// Time.deltaTime from an updater object of their own, with their ease, loops and OnComplete.
// Not DOTween's code; only what the game scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuart, OutQuart, OutQuad }
    public enum LoopType { Restart }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal float elapsed;
        internal int loops = 1, done;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true, killed;
        internal Action onComplete;
        internal virtual float Duration => 0;
        internal virtual void Goto(float time) { }

        internal void Update(float dt)
        {
            elapsed += dt;
            while (elapsed >= Duration && !killed)
            {
                if (loops != -1 && ++done >= loops) { Kill(true); return; }
                if (Duration <= 0) break;
                elapsed -= Duration;
            }
            Goto(elapsed);
        }

        public bool IsPlaying() => playing && !killed;
        public void Pause() => playing = false;
        public void Play() => playing = true;
        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (!complete) return;
            Goto(Duration);
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        internal Tweener(float duration, Func<Action<float>> begin) { this.duration = duration; this.begin = begin; DOTween.Add(this); }
        internal override float Duration => duration;
        internal override void Goto(float time)
        {
            apply ??= begin();
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            apply(ease == Ease.Linear ? t : ease == Ease.InQuart ? t * t * t * t : ease == Ease.OutQuart ? 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t) : 1 - (1 - t) * (1 - t));
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> steps = new List<Tween>();
        internal Sequence() { DOTween.Add(this); }
        internal override float Duration { get { float d = 0; foreach (var s in steps) d += s.Duration; return d; } }
        /// <summary>
        /// Once appended, a tween is only moved by the sequence's Goto, so its own OnComplete and
        /// loops never run, unlike in DOTween.
        /// </summary>
        public Sequence Append(Tween t) { DOTween.tweens.Remove(t); steps.Add(t); return this; }
        internal override void Goto(float time)
        {
            foreach (var s in steps)
            {
                if (time < 0) return;
                s.Goto(Math.Min(time, s.Duration));
                time -= s.Duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Updater updater;
        class Updater : MonoBehaviour
        {
            void Update() { foreach (var t in tweens.ToArray()) if (t.playing && !t.killed) t.Update(Time.deltaTime); tweens.RemoveAll(t => t.killed); }
        }
        internal static void Add(Tween t)
        {
            if (!updater) { tweens.Clear(); updater = new GameObject("[DOTween]").AddComponent<Updater>(); }
            tweens.Add(t);
        }
        public static Sequence Sequence() => new Sequence();
        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(duration, () => { var from = target.alpha; return e => target.alpha = Mathf.LerpUnclamped(from, endValue, e); });
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(duration, () => { var from = target.color.a; return e => { var c = target.color; c.a = Mathf.LerpUnclamped(from, endValue, e); target.color = c; }; });
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            new Tweener(duration, () => { var from = target.volume; return e => target.volume = Mathf.LerpUnclamped(from, endValue, e); });
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(duration, () => { var from = target.localPosition; return e => target.localPosition = new Vector3(from.x, Mathf.LerpUnclamped(from.y, endValue, e), from.z); });
        /// <summary>
        /// The mode is ignored and the Euler angles move in a straight line, so going from 350 to
        /// 10 degrees turns back through 180 rather than taking the short way across zero as
        /// DOTween's Fast does.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(duration, () => { var from = target.localEulerAngles; return e => target.localEulerAngles = from + (endValue - from) * e; });
        // Swings about the start rotation, vibrato times, growing weaker to the end when fadeOut is set.
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // randomness is never read: every swing is along strength alone, where DOTween varies
            // the direction at random.
            var t = new Tweener(duration, () => { var from = target.localEulerAngles; return e => target.localEulerAngles = from + strength * (Mathf.Sin(e * vibrato * 2 * Mathf.PI) * (fadeOut ? 1 - e : 1)); });
            t.ease = Ease.Linear;
            return t;
        }
    }
}
