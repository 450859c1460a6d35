// Stand-in for DOTween's shortcut extensions (DG.Tweening), outside code not to be had here: the few shortcuts the game uses.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this SpriteRenderer target_, float endValue_, float duration_)
        {
            return new FloatTweener(target_, () => target_.color.a, alpha_ =>
            {
                Color color = target_.color;
                color.a = alpha_;
                target_.color = color;
            }, endValue_, duration_);
        }

        public static Tweener DOFade(this AudioSource target_, float endValue_, float duration_)
        {
            return new FloatTweener(target_, () => target_.volume, volume_ => target_.volume = volume_,
                Math.Clamp(endValue_, 0f, 1f), duration_);
        }

        public static Tweener DOPitch(this AudioSource target_, float endValue_, float duration_)
        {
            return new FloatTweener(target_, () => target_.pitch, pitch_ => target_.pitch = pitch_, endValue_, duration_);
        }

        /// <summary>Shakes the camera's local position around where it is at the tween's start and ends there.</summary>
        public static Tweener DOShakePosition(this Camera target_, float duration_, float strength_ = 3f, int vibrato_ = 10,
            float randomness_ = 90f, bool fadeOut_ = true)
        {
            return new ShakeTweener(target_, target_.transform, duration_, strength_, vibrato_, randomness_, fadeOut_);
        }

        /// <summary>Kills the tweens on this component (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target_, bool complete_ = false) { return DOTween.Kill(target_, complete_); }
    }

    // ---
    /// <summary>
    /// DOTween's shake in the XY plane: (int)(vibrato * duration) legs (at least 2), each to a point at `strength`
    /// from the start, in a direction turned about 180 +- randomness degrees from the last; with fadeOut the
    /// strength falls and the legs lengthen towards the end. The last leg returns to the start.
    /// </summary>
    internal sealed class ShakeTweener : Tweener
    {
        private readonly Transform _transform;
        private readonly Vector3[] _points;     // offsets from the start
        private readonly float[] _ends;         // where each leg ends, 0..1
        private Vector3 _origin;

        public ShakeTweener(object target_, Transform transform_, float duration_, float strength_, int vibrato_,
            float randomness_, bool fadeOut_) : base(target_, duration_)
        {
            _transform = transform_;
            int legs = Math.Max((int) (vibrato_ * duration_), 2);
            _points = new Vector3[legs];
            _ends = new float[legs];

            float total = 0f;
            for (int i = 0; i < legs; ++i)
                total += _ends[i] = fadeOut_ ? (i + 1) / (float) legs : 1f;
            float sum = 0f;
            for (int i = 0; i < legs; ++i)
                _ends[i] = (sum += _ends[i]) / total;
            _ends[legs - 1] = 1f;

            float magnitude = strength_;
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < legs - 1; ++i)
            {
                if (i > 0)
                    angle = angle - 180f + UnityEngine.Random.Range(-randomness_, randomness_);
                float radians = angle * (float) Math.PI / 180f;
                _points[i] = new Vector3(magnitude * (float) Math.Cos(radians), magnitude * (float) Math.Sin(radians), 0f);
                if (fadeOut_)
                    magnitude -= strength_ / legs;
            }
            _points[legs - 1] = Vector3.zero;
        }

        protected override void _Begin()
        {
            _started = true;
            _origin = _transform.localPosition;
        }

        protected override void _Apply(float position_)
        {
            if (position_ >= 1f)
            {
                _transform.localPosition = _origin;
                return;
            }
            int leg = 0;
            while (leg < _ends.Length - 1 && position_ > _ends[leg])
                ++leg;
            float start = leg == 0 ? 0f : _ends[leg - 1];
            Vector3 from = leg == 0 ? Vector3.zero : _points[leg - 1];
            float t = _ends[leg] > start ? Math.Clamp((position_ - start) / (_ends[leg] - start), 0f, 1f) : 1f;
            _transform.localPosition = _origin + from + (_points[leg] - from) * t;
        }

        /// <summary>DOTween does not retarget shakes either.</summary>
        protected override void _SetEnd(object end_) { }
    }
}
