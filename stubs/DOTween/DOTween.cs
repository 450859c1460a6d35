// Stand-in for DOTween (DG.Tweening), outside code not to be had here: a small working replacement.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Named by src's usings only (an empty namespace would not be seen from another assembly).</summary>
    public struct FloatOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // ---
    /// <summary>Keeps the live tweens; the engine's frame loop ticks them once per frame after LateUpdate.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        public static void Init() { }

        /// <summary>Advances every live tween by `deltaTime_`; tweens made during the pass start on the next.</summary>
        public static void ManualUpdate(float deltaTime_, float unscaledDeltaTime_)
        {
            int count = _tweens.Count;
            for (int i = 0; i < count && i < _tweens.Count; ++i)
                _tweens[i]._Step(deltaTime_);
            _tweens.RemoveAll(tween_ => !tween_._active);
        }

        /// <summary>Kills the tweens on `target_` (completing them first if asked); returns how many.</summary>
        public static int Kill(object target_, bool complete_ = false)
        {
            int killed = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween._active || !ReferenceEquals(tween.target, target_))
                    continue;
                tween.Kill(complete_);
                ++killed;
            }
            return killed;
        }

        internal static void _Add(Tween tween_) { _tweens.Add(tween_); }

        internal static void ResetWorld()
        {
            foreach (Tween tween in _tweens)
                tween._active = false;
            _tweens.Clear();
        }
    }

    // ---
    /// <summary>
    /// Moves a value from where it is at its first update to its end over its duration (DOTween's default
    /// ease, OutQuad), then calls OnComplete once and dies. A tween whose target was destroyed dies silently.
    /// </summary>
    public abstract class Tween
    {
        public readonly object target;
        internal bool _active = true;
        protected float _duration;
        protected float _elapsed;
        protected bool _started;
        private bool _complete;
        private TweenCallback _on_update;
        private TweenCallback _on_complete;

        internal Tween(object target_, float duration_)
        {
            target = target_;
            _duration = Math.Max(duration_, 0f);
            DOTween._Add(this);
        }

        public float Duration(bool includeLoops_ = true) => _duration;
        public float Elapsed(bool includeLoops_ = true) => _elapsed;

        /// <summary>Jumps to the end value and completes (OnComplete once).</summary>
        public void Complete()
        {
            if (!_active || _complete)
                return;
            if (!_started)
                _Begin();
            _elapsed = _duration;
            _Apply(1f);
            _Finish();
        }

        public void Kill(bool complete_ = false)
        {
            if (complete_)
                Complete();
            _active = false;
        }

        internal void _SetOnUpdate(TweenCallback action_) => _on_update = action_;
        internal void _SetOnComplete(TweenCallback action_) => _on_complete = action_;

        internal void _Step(float deltaTime_)
        {
            if (!_active)
                return;
            if (target is UnityEngine.Object obj && obj == null)
            {
                _active = false;
                return;
            }
            if (!_started)
                _Begin();

            _elapsed = Math.Min(_elapsed + deltaTime_, _duration);
            _Apply(_duration > 0f ? _elapsed / _duration : 1f);
            _on_update?.Invoke();
            // OnUpdate may have completed, killed or restarted (ChangeEndValue) the tween.
            if (_active && !_complete && _elapsed >= _duration)
                _Finish();
        }

        private void _Finish()
        {
            _complete = true;
            _on_complete?.Invoke();
            _active = false;
        }

        /// <summary>Called at the first update: takes the start value.</summary>
        protected abstract void _Begin();
        /// <summary>Sets the value for the linear position `position_` (0..1).</summary>
        protected abstract void _Apply(float position_);
    }

    // ---
    public abstract class Tweener : Tween
    {
        internal Tweener(object target_, float duration_) : base(target_, duration_) { }

        /// <summary>
        /// Restarts towards `newEndValue` over `newDuration` (if > 0, else the old duration), from the target's
        /// current value when `snapStartValue` is set (else from the old start value).
        /// </summary>
        public Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false)
        {
            if (!_active)
                return this;
            if (!_started || snapStartValue)
                _Begin();
            _SetEnd(newEndValue);
            if (newDuration > 0f)
                _duration = newDuration;
            _elapsed = 0f;
            _Apply(0f);
            return this;
        }

        protected abstract void _SetEnd(object end_);
    }

    // ---
    internal sealed class FloatTweener : Tweener
    {
        private readonly DOGetter<float> _getter;
        private readonly DOSetter<float> _setter;
        private float _from;
        private float _to;

        public FloatTweener(object target_, DOGetter<float> getter_, DOSetter<float> setter_, float to_, float duration_)
            : base(target_, duration_)
        {
            _getter = getter_;
            _setter = setter_;
            _to = to_;
        }

        protected override void _Begin()
        {
            _started = true;
            _from = _getter();
        }

        protected override void _Apply(float position_)
        {
            float eased = position_ * (2f - position_);     // OutQuad
            _setter(position_ >= 1f ? _to : _from + (_to - _from) * eased);
        }

        protected override void _SetEnd(object end_) { _to = Convert.ToSingle(end_); }
    }

    // ---
    public static class TweenSettingsExtensions
    {
        public static T OnUpdate<T>(this T tween_, TweenCallback action_) where T : Tween
        {
            tween_._SetOnUpdate(action_);
            return tween_;
        }

        public static T OnComplete<T>(this T tween_, TweenCallback action_) where T : Tween
        {
            tween_._SetOnComplete(action_);
            return tween_;
        }
    }
}
