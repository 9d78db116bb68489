// Stand-in for DOTween (DG.Tweening): tweens, sequences and shortcut extensions, moved by the host's frame clock through DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here. DOTween has the full set, including sine, cubic, elastic and
    /// bounce.
    /// </summary>
    public enum Ease
    {
        Linear, OutQuad, OutExpo, InBack, OutBack
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onStart, onKill, onRewind;
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float delay, duration, position, delayElapsed, insertAt;
        internal bool autoKill = true, isPlaying = true, isBackwards, isStarted, isComplete, isKilled;

        // Reads the start values (once, when the tween starts).
        internal abstract void Startup();

        // Shows the state at pos (0..duration).
        internal abstract void Render(float pos);

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal void Update(float dt)
        {
            if (!isStarted)
            {
                if (isBackwards)
                {
                    isPlaying = false;
                    Call(onRewind);
                    return;
                }
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
                isStarted = true;
                Startup();
                Call(onStart);
                if (isKilled || !isPlaying)
                {
                    return;
                }
            }
            position = Math.Clamp(position + (isBackwards ? -dt : dt), 0f, duration);
            Render(position);
            if (!isBackwards && position >= duration)
            {
                Complete();
            }
            else if (isBackwards && position <= 0)
            {
                isPlaying = false;
                Call(onRewind);
            }
        }

        // Goes to the end and fires OnComplete (no OnStart, as DOTween's Complete).
        internal void Complete()
        {
            if (!isStarted)
            {
                isStarted = true;
                Startup();
            }
            position = duration;
            Render(duration);
            isComplete = true;
            isPlaying = false;
            Call(onComplete);
            if (autoKill)
            {
                DoKill(false);
            }
        }

        internal void DoKill(bool complete)
        {
            if (isKilled)
            {
                return;
            }
            if (complete && !isComplete)
            {
                Complete();
            }
            if (isKilled)
            {
                return;
            }
            isKilled = true;
            isPlaying = false;
            Call(onKill);
        }

        internal void Rewind()
        {
            isPlaying = false;
            isComplete = false;
            isBackwards = false;
            if (isStarted && position > 0)
            {
                position = 0;
                Render(0);
                Call(onRewind);
            }
        }

        // Callback errors are reported and the frame goes on, as DOTween's safe mode does.
        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                HostPlayer.Report(e);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        // setup reads the start value and returns what sets the value for an eased progress 0..1.
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup()
        {
            apply = setup();
        }

        internal override void Render(float pos)
        {
            apply(Evaluate(ease, duration > 0 ? pos / duration : 1));
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            if (t <= 0 || t >= 1)
            {
                return t <= 0 ? 0 : 1;
            }
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        // The inserted tween is driven by the sequence; its own delay offsets it inside.
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            t.insertAt = atPosition;
            children.Add(t);
            return this;
        }

        internal override void Startup()
        {
            foreach (Tween t in children)
            {
                duration = Math.Max(duration, t.insertAt + t.delay + t.duration);
            }
        }

        // Children not reached yet are left alone; once started they follow the sequence both ways.
        internal override void Render(float pos)
        {
            // Unlike DOTween, children's OnStart and OnComplete never fire here, because the
            // sequence calls their Startup and Render directly. The sequence's own ease is also
            // never applied, since pos goes to the children uneased. So SetEase on a Sequence has
            // no effect, while DOTween eases the whole sequence.
            foreach (Tween t in children)
            {
                float local = pos - t.insertAt - t.delay;
                if ((local < 0 && !t.isStarted) || t.TargetGone)
                {
                    continue;
                }
                if (!t.isStarted)
                {
                    t.isStarted = true;
                    t.Startup();
                }
                t.position = Math.Clamp(local, 0f, t.duration);
                t.Render(t.position);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float from = getter();
                return t => setter(from + (endValue - from) * t);
            }));
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            active.Add(s);
            return s;
        }

        // A tweener with zero duration (and no delay yet) gets its end value at once and completes.
        internal static Tweener Add(Tweener t)
        {
            active.Add(t);
            // This runs inside creation, before any chained SetDelay or OnComplete. So those
            // settings come too late: the delay is skipped and such a callback never fires.
            // DOTween instead completes a zero-duration tween on its next update, after chained
            // settings apply.
            if (t.duration <= 0)
            {
                t.Complete();
            }
            return t;
        }

        /// <summary>
        /// unscaledDeltaTime is ignored, and every tween advances by deltaTime. This stub has no
        /// SetUpdate for tweens that run independently of the time scale.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.TargetGone)
                {
                    t.isKilled = true;
                }
                if (!t.isKilled && t.isPlaying)
                {
                    t.Update(deltaTime);
                }
            }
            active.RemoveAll(t => t.isKilled);
        }

        public static int KillAll(bool complete = false)
        {
            int count = Kill(t => true, complete);
            active.Clear();
            return count;
        }

        // Kills the live tweens that match; ones on destroyed targets go silently.
        internal static int Kill(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.isKilled || !match(t))
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.isKilled = true;
                    continue;
                }
                t.DoKill(complete);
                count++;
            }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onRewind = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return !t.isKilled;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.isKilled && !(t.isBackwards ? t.position <= 0 : t.isComplete))
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (!t.isKilled)
            {
                t.isBackwards = true;
                t.isComplete = false;
                t.isPlaying = true;
            }
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }
    }

    public static class ShortcutExtensions
    {
        static float L(float a, float b, float t, bool snap = false)
        {
            float v = a + (b - a) * t;
            return snap ? (float)Math.Round(v) : v;
        }

        static Tweener Make(object target, float duration, Func<Action<float>> setup)
        {
            return DOTween.Add(new Tweener(target, duration, setup));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.color.a;
                return t =>
                {
                    Color c = target.color;
                    c.a = L(from, endValue, t);
                    target.color = c;
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.alpha;
                return t => target.alpha = L(from, endValue, t);
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                Vector2 from = target.sizeDelta;
                return t => target.sizeDelta = new Vector2(L(from.x, endValue.x, t, snapping), L(from.y, endValue.y, t, snapping));
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                return t => target.localPosition = new Vector3(L(a.x, endValue.x, t, snapping), L(a.y, endValue.y, t, snapping), L(a.z, endValue.z, t, snapping));
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(L(from, endValue, t, snapping), p.y, p.z);
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, L(from, endValue, t, snapping), p.z);
                };
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                // Each Euler angle is interpolated on its own. Going from 350 to 10 on one axis
                // therefore turns 340 degrees back through 180, while DOTween's default
                // RotateMode.Fast turns the short 20 degrees.
                Vector3 a = target.localEulerAngles;
                return t => target.localEulerAngles = new Vector3(L(a.x, endValue.x, t), L(a.y, endValue.y, t), L(a.z, endValue.z, t));
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 a = target.localScale;
                return t => target.localScale = new Vector3(L(a.x, endValue.x, t), L(a.y, endValue.y, t), L(a.z, endValue.z, t));
            });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(t => ReferenceEquals(t.target, target), complete);
        }

        public static int DORewind(this Component target)
        {
            int count = 0;
            foreach (Tween t in DOTween.active.ToArray())
            {
                if (!t.isKilled && ReferenceEquals(t.target, target))
                {
                    t.Rewind();
                    count++;
                }
            }
            return count;
        }
    }
}
