// Stand-in for DOTween (DG.Tweening): transform shakes run by a "[DOTween]" runner on the frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal TweenCallback onComplete;
        internal bool active = true;

        // Advances by dt; returns true when done.
        internal abstract bool Step(float dt);
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenRunner _runner;

        public static bool IsTweening(object targetOrId)
        {
            if (_runner == null)
            {
                _tweens.Clear();
            }
            foreach (Tween t in _tweens)
            {
                if (t.active && ReferenceEquals(t.target, targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Add(Tween t)
        {
            if (_runner == null)
            {
                _tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenRunner>();
            }
            _tweens.Add(t);
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                Object unityTarget = t.target as Object;
                if (t.target is Object && unityTarget == null)
                {
                    t.active = false;
                }
                else if (t.Step(dt))
                {
                    t.active = false;
                    if (t.onComplete != null)
                    {
                        t.onComplete();
                    }
                }
            }
            _tweens.RemoveAll(t => !t.active);
        }

        internal static void RunnerDestroyed()
        {
            _tweens.Clear();
            _runner = null;
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            DOTween.RunnerDestroyed();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // Shakes localPosition around where it started, fading out, then puts it back.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f)
        {
            ShakeTweener t = new ShakeTweener(target, duration, strength);
            DOTween.Add(t);
            return t;
        }
    }

    internal class ShakeTweener : Tweener
    {
        private readonly Transform _transform;
        private readonly float _duration;
        private readonly float _strength;
        private readonly Vector3 _start;
        private float _elapsed;

        internal ShakeTweener(Transform transform, float duration, float strength)
        {
            target = transform;
            _transform = transform;
            _duration = duration;
            _strength = strength;
            _start = transform.localPosition;
        }

        internal override bool Step(float dt)
        {
            _elapsed += dt;
            if (_elapsed >= _duration)
            {
                _transform.localPosition = _start;
                return true;
            }
            float amount = _strength * (1f - _elapsed / _duration);
            // A fresh random offset is drawn every frame here. DOTween's DOShakePosition instead
            // moves through a fixed number of shake points set by its vibrato argument, 10 by
            // default. It also takes randomness, snapping and fadeOut arguments, which this stub
            // lacks.
            _transform.localPosition = _start + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), Random.Range(-amount, amount));
            return false;
        }
    }
}
