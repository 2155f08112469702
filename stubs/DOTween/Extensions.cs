// Stand-in for DOTween's chained settings and controls (TweenSettingsExtensions, TweenExtensions): the ones
// the project calls. Settings return the tween itself, so they chain; called on a null tween they throw.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.duration, t, null);
            return s;
        }

        /// <summary>Adds the tween at the start time of the last thing added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.lastAt, t, null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.duration, null, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good, without calling OnComplete.</summary>
        public static void Kill(this Tween t)
        {
            if (t.active) t.KillNow();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        /// <summary>Rewinds to the start (with the delay, unless told otherwise) and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) =>
            t.Restart(includeDelay, changeDelayTo);
    }
}
