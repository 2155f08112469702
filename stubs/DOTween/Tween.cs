// Stand-in for DOTween's Tween, Tweener and Sequence: a timeline with a delay, loops (Restart or Yoyo, -1 for
// ever) and an ease applied within each loop (new Tweeners ease OutQuad, DOTween's default; Sequences Linear).
// A Tweener reads its start value on its first update, as DOTween's do. A Sequence plays the tweens and
// callbacks put into it on its own timeline. Completion calls OnComplete once and kills the tween; a killed
// tween does nothing more and never calls OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool isPlaying = true;

        float delayElapsed;
        float elapsed;
        bool started;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>One frame of the manager: the delay first, then the timeline.</summary>
        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            bool first = !started;
            started = true;
            bool done;
            if (duration <= 0f)
            {
                // A zero-length timeline plays one loop a frame when it loops for ever, else all its loops at once.
                for (int i = loops < 0 ? 1 : loops; i > 0 && active; i--) Render(1f, 1f, true);
                done = loops >= 0;
            }
            else
            {
                float from = elapsed;
                elapsed = Math.Min(elapsed + dt, FullDuration);
                Goto(from, elapsed, first);
                done = elapsed >= FullDuration;
            }
            if (!done || !active) return;
            isPlaying = false;
            onComplete?.Invoke();
            KillNow();
        }

        /// <summary>
        /// Moves the timeline from <paramref name="from"/> to <paramref name="to"/> (time into the loops, either
        /// way), rendering each loop passed over; a yoyo loop of odd index plays backward.
        /// </summary>
        internal void Goto(float from, float to, bool includeStart)
        {
            if (duration <= 0f) { Render(1f, 1f, true); return; }
            int last = loops < 0 ? int.MaxValue : loops - 1;
            int la = Math.Min((int)(from / duration), last), lb = Math.Min((int)(to / duration), last);
            int step = lb >= la ? 1 : -1;
            for (int l = la; ; l += step)
            {
                float a = l == la ? from - l * duration : (step > 0 ? 0f : duration);
                float b = l == lb ? to - l * duration : (step > 0 ? duration : 0f);
                bool back = loopType == LoopType.Yoyo && (l & 1) == 1;
                Render(Eased(back ? 1f - a / duration : a / duration), Eased(back ? 1f - b / duration : b / duration), includeStart || l != la);
                if (l == lb || !active) break;
            }
        }

        float Eased(float t)
        {
            t = t < 0f ? 0f : t > 1f ? 1f : t;
            switch (easeType)
            {
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return t;
            }
        }

        /// <summary>Renders the part of one loop between two eased positions (0 = start, 1 = end).</summary>
        internal abstract void Render(float from, float to, bool includeStart);

        /// <summary>Puts back the start state of what has already played.</summary>
        internal abstract void RenderStart();

        internal void Restart(bool includeDelay, float changeDelayTo)
        {
            if (!active) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            delayElapsed = includeDelay ? 0f : delay;
            elapsed = 0f;
            started = false;
            RenderStart();
            isPlaying = true;
        }

        internal virtual void KillNow()
        {
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;
        bool startupDone;

        /// <param name="startup">Reads the start value, on the first update.</param>
        /// <param name="apply">Sets the value for an eased position from 0 (start) to 1 (end).</param>
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            easeType = Ease.OutQuad;
        }

        internal override void Render(float from, float to, bool includeStart)
        {
            if (!startupDone)
            {
                startupDone = true;
                startup?.Invoke();
            }
            apply(to);
        }

        internal override void RenderStart()
        {
            if (startupDone) apply(0f);
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        internal float lastAt;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null) DOTween.Detach(tween);
            items.Add(new Item { at = at, tween = tween, callback = callback });
            lastAt = at;
            duration = Math.Max(duration, at + (tween != null ? tween.FullDuration : 0f));
        }

        internal override bool TargetGone => items.Any(i => i.tween != null && i.tween.TargetGone);

        /// <summary>
        /// Plays the nested tweens whose time the span touches, in order (reversed when going backward), and
        /// calls the callbacks it passes.
        /// </summary>
        internal override void Render(float from, float to, bool includeStart)
        {
            float a = from * duration, b = to * duration;
            bool forward = b >= a;
            float lo = Math.Min(a, b), hi = Math.Max(a, b);
            for (int k = 0; k < items.Count && active; k++)
            {
                Item item = items[forward ? k : items.Count - 1 - k];
                if (item.callback != null)
                {
                    if (item.at >= lo && item.at <= hi && (includeStart || item.at != a)) item.callback();
                    continue;
                }
                float full = item.tween.FullDuration;
                if (hi < item.at || lo > item.at + full) continue;
                item.tween.Goto(Clamp(a - item.at, full), Clamp(b - item.at, full), includeStart);
            }
        }

        static float Clamp(float t, float max) => t < 0f ? 0f : t > max ? max : t;

        internal override void RenderStart()
        {
            for (int k = items.Count - 1; k >= 0; k--) items[k].tween?.RenderStart();
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (var item in items) if (item.tween != null) item.tween.active = false;
        }
    }
}
