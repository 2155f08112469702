// Stand-in for DOTween's entry points (DOTween, DOVirtual, the callback and setter delegates, the enums the
// project names). As the library does, the first tween creates a hidden "[DOTween]" object kept across scene
// loads (DontDestroyOnLoad) whose component's Update advances every playing tween by Time.deltaTime. Safe mode:
// a tween whose target object was destroyed is killed, and an error thrown inside a tween's setter or callback
// kills that tween with a warning (it is also put in Player.Exceptions, so tests see it).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Linear, OutQuad, InOutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear }
    public enum PathMode { Ignore }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        /// <summary>Tweens the value from <paramref name="startValue"/> to <paramref name="endValue"/>, handing each step to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Add(new Tweener(null, duration, null, t => setter(startValue + (endValue - startValue) * t)));

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            if (component == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        /// <summary>A tween put into a sequence is played by the sequence, no longer by the manager.</summary>
        internal static void Detach(Tween tween) => tweens.Remove(tween);

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
                if (ReferenceEquals(t.target, target)) { t.KillNow(); count++; }
            return count;
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.KillNow(); continue; }
                try
                {
                    t.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    t.KillNow();
                    Player.Exceptions.Add(e);
                    Debug.LogWarning("DOTween: an error inside a tween killed it: " + e.GetType().Name + ": " + e.Message);
                }
            }
        }

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        /// <summary>The manager object is gone (Player.Reset destroys kept objects too): its tweens go with it.</summary>
        internal static void ManagerDestroyed(DOTweenComponent destroyed)
        {
            if (!ReferenceEquals(destroyed, component)) return;
            foreach (var t in tweens.ToArray()) t.KillNow();
            tweens.Clear();
            component = null;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Tweens a virtual float from <paramref name="from"/> to <paramref name="to"/>, calling back with each value.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            DOTween.Add(new Tweener(null, duration, null, t => onVirtualUpdate(from + (to - from) * t)));
    }
}

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The hidden manager's component: advances every tween each frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);

        void OnDestroy() => DOTween.ManagerDestroyed(this);
    }
}
