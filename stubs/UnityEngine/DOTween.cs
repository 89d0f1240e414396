// Stand-in for the DOTween package (DG.Tweening), written from the scripts' calls; not DOTween's code.
// Every DO... makes a real tween that Host.Frame advances: after SetDelay it takes the current value as
// its start, eases to the end value over the duration, loops (Restart / Yoyo, -1 forever) and calls back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core { internal static class Placeholder { } }
namespace DG.Tweening.Plugins.Options { internal static class Placeholder { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these five eases exist here; DOTween's Ease has many more, such as InSine or OutBounce.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutQuad, InBack, OutBack }
    /// <summary>
    /// Incremental is not offered here; DOTween's LoopType also has it.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Scripts cannot stop, pause or complete a single tween here; DOTween offers Kill, Pause and
    /// Complete on any tween as extension methods.
    /// </summary>
    public abstract class Tween
    {
        static readonly List<Tween> live = new List<Tween>();
        /// <summary>
        /// Tweens move only when Host.Frame ticks, by its fixed step, not on DOTween's own
        /// per-frame update.
        /// </summary>
        static Tween() => Host.tweens += Tick;

        internal Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        readonly Func<Action<float>> begin;   // takes the start value, returns the setter of the eased progress
        Action<float> apply;
        bool killed;

        internal Tween(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            live.Add(this);
        }

        // dt < 0 (Host.Reset) kills every tween. Callbacks may add or kill tweens: run over a snapshot.
        static void Tick(float dt)
        {
            if (dt < 0) { foreach (var t in live.ToList()) t.Kill(); return; }
            foreach (var t in live.ToList()) if (!t.killed) t.Advance(dt);
        }

        internal static int Kill(Object target, bool complete)
        {
            var mine = live.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in mine.Where(t => !t.killed))   // lazily: a completion callback may kill the next one
                if (complete && t.loops >= 0) t.Advance(float.PositiveInfinity);
                else t.Kill();
            return mine.Count;
        }

        void Kill() { killed = true; live.Remove(this); }

        void Advance(float dt)
        {
            if (!target) { Kill(); return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (apply == null)
            {
                apply = begin();
                onStart?.Invoke();
                if (killed) return;
            }
            float t = elapsed - delay;
            bool done = loops >= 0 && (duration <= 0 || t >= duration * loops);
            int loop = done ? loops - 1 : duration > 0 ? (int)(t / duration) : 0;
            float pos = done || duration <= 0 ? 1 : t / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = 1 - pos;
            apply(done ? pos : Evaluate(ease, pos));
            if (!done) return;
            Kill();
            onComplete?.Invoke();
        }

        const float Overshoot = 1.70158f;
        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
                case Ease.InBack: return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBack: t -= 1; return t * t * ((Overshoot + 1) * t + Overshoot) + 1;
                default: return -t * (t - 2);   // OutQuad, DOTween's default
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops < 0 ? -1 : Math.Max(1, loops); t.loopType = loopType; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float L(float a, float b, float k) => k == 1 ? b : a + (b - a) * k;
        static Vector3 L(Vector3 a, Vector3 b, float k) => k == 1 ? b : a + (b - a) * k;
        static Tweener To(Object target, float duration, Func<Action<float>> begin) => new Tweener(target, duration, begin);

        public static int DOKill(this Component target, bool complete = false) => Tween.Kill(target, complete);

        public static Tweener DOScale(this Transform t, float end, float duration) =>
            To(t, duration, () => { Vector3 from = t.localScale; return k => t.localScale = L(from, Vector3.one * end, k); });

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            To(t, duration, () =>
            {
                float from = t.localPosition.y;
                return k => t.localPosition = new Vector3(t.localPosition.x, L(from, end, k), t.localPosition.z);
            });

        // The shortest way round on each axis, as DOTween's default RotateMode.Fast.
        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () =>
            {
                Vector3 from = t.localEulerAngles;
                var delta = new Vector3(Turn(end.x - from.x), Turn(end.y - from.y), Turn(end.z - from.z));
                return k => t.localEulerAngles = k == 1 ? end : from + delta * k;
            });
        static float Turn(float d) => ((d % 360 + 540) % 360) - 180;

        // Random kicks of up to +-strength degrees on each axis (smaller as it goes with fadeOut), back to rest at the end.
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            To(t, duration, () =>
            {
                // randomness is never read here; in DOTween it sets how random the shake's
                // directions are.
                Vector3 rest = t.localEulerAngles;
                int n = Math.Max(2, (int)(vibrato * duration) + 1);   // segments: rest -> kicks -> rest
                var points = new Vector3[n];
                for (int i = 0; i < n - 1; i++)
                    points[i] = new Vector3(Kick(strength), Kick(strength), Kick(strength)) * (fadeOut ? 1 - (float)i / (n - 1) : 1);
                return k =>
                {
                    float s = Mathf.Clamp01(k) * n;
                    int i = Math.Min((int)s, n - 1);
                    Vector3 from = i == 0 ? Vector3.zero : points[i - 1];
                    t.localEulerAngles = k >= 1 ? rest : rest + L(from, points[i], s - i);
                };
            }).SetEase(Ease.Linear);
        static float Kick(float strength) => UnityEngine.Random.Range(-strength, strength);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false) =>
            To(t, duration, () =>
            {
                Vector2 from = t.anchoredPosition;
                return k => t.anchoredPosition = new Vector2(Snap(L(from.x, end.x, k), snapping), Snap(L(from.y, end.y, k), snapping));
            });

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false) =>
            To(t, duration, () =>
            {
                float from = t.anchoredPosition.x;
                return k => t.anchoredPosition = new Vector2(Snap(L(from, end, k), snapping), t.anchoredPosition.y);
            });

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false) =>
            To(t, duration, () =>
            {
                float from = t.anchoredPosition.y;
                return k => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Snap(L(from, end, k), snapping));
            });
        static float Snap(float v, bool snapping) => snapping ? MathF.Round(v) : v;

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            To(g, duration, () => { float from = g.color.a; return k => g.color = new Color(g.color.r, g.color.g, g.color.b, L(from, end, k)); });

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            To(r, duration, () => { float from = r.color.a; return k => r.color = new Color(r.color.r, r.color.g, r.color.b, L(from, end, k)); });

        public static Tweener DOFillAmount(this Image image, float end, float duration) =>
            To(image, duration, () => { float from = image.fillAmount; return k => image.fillAmount = L(from, end, k); });

        // Types endValue over the current text: the first round(p * length) characters of endValue, then the rest
        // of the old text. Rich text tags and scrambling are not handled (the scripts' texts have none).
        public static Tweener DOText(this Text text, string endValue, float duration, bool richTextEnabled = true) =>
            To(text, duration, () =>
            {
                string from = text.text ?? "";
                return k =>
                {
                    int n = Math.Clamp((int)Math.Round(endValue.Length * k), 0, endValue.Length);
                    text.text = endValue.Substring(0, n) + (n < endValue.Length && n < from.Length ? from.Substring(n) : "");
                };
            });
    }
}
