// Stand-in for UnityEngine.Mathf (Unity is not to be had here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f_) { return Math.Abs(f_); }
        public static float Sign(float f_) { return f_ >= 0f ? 1f : -1f; }
        /// <summary>
        /// Two values only here; Unity's Min and Max also take a params array.
        /// </summary>
        public static float Min(float a_, float b_) { return a_ < b_ ? a_ : b_; }
        public static float Max(float a_, float b_) { return a_ > b_ ? a_ : b_; }
        public static int Max(int a_, int b_) { return a_ > b_ ? a_ : b_; }
        public static float Clamp(float v_, float min_, float max_) { return v_ < min_ ? min_ : v_ > max_ ? max_ : v_; }
        public static int Clamp(int v_, int min_, int max_) { return v_ < min_ ? min_ : v_ > max_ ? max_ : v_; }
        public static float Clamp01(float v_) { return Clamp(v_, 0f, 1f); }
        public static float Pow(float f_, float p_) { return (float)Math.Pow(f_, p_); }
        public static float Sqrt(float f_) { return (float)Math.Sqrt(f_); }
        public static float Sin(float f_) { return (float)Math.Sin(f_); }
        public static float Cos(float f_) { return (float)Math.Cos(f_); }
        public static float Atan2(float y_, float x_) { return (float)Math.Atan2(y_, x_); }
        public static float Log10(float f_) { return (float)Math.Log10(f_); }
        public static float Floor(float f_) { return (float)Math.Floor(f_); }
        public static int CeilToInt(float f_) { return (int)Math.Ceiling(f_); }
        // Math.Round rounds halves to even, as Unity's does.
        public static int RoundToInt(float f_) { return (int)Math.Round(f_); }
        public static float Repeat(float t_, float length_) { return Clamp(t_ - Floor(t_ / length_) * length_, 0f, length_); }

        public static bool Approximately(float a_, float b_)
        {
            return Abs(b_ - a_) < Max(1e-6f * Max(Abs(a_), Abs(b_)), Epsilon * 8f);
        }

        public static float DeltaAngle(float current_, float target_)
        {
            float delta = Repeat(target_ - current_, 360f);
            return delta > 180f ? delta - 360f : delta;
        }

        // --- critically damped smoothing (Game Programming Gems 4, as Unity does it)

        public static float SmoothDamp(float current_, float target_, ref float velocity_, float smooth_time_, float max_speed_, float delta_time_)
        {
            // Every argument is required here; Unity also has overloads defaulting max speed to
            // Infinity and the step to Time.deltaTime.
            smooth_time_ = Max(0.0001f, smooth_time_);
            float omega = 2f / smooth_time_;
            float x = omega * delta_time_;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float max_change = max_speed_ * smooth_time_;
            float change = Clamp(current_ - target_, -max_change, max_change);
            float original_to = target_;
            target_ = current_ - change;
            float temp = (velocity_ + omega * change) * delta_time_;
            velocity_ = (velocity_ - omega * temp) * exp;
            float output = target_ + (change + temp) * exp;
            // No overshoot past the original target.
            if (original_to - current_ > 0f == output > original_to)
            {
                output = original_to;
                velocity_ = (output - original_to) / delta_time_;
            }
            return output;
        }

        public static float SmoothDampAngle(float current_, float target_, ref float velocity_, float smooth_time_, float max_speed_, float delta_time_)
        {
            target_ = current_ + DeltaAngle(current_, target_);
            return SmoothDamp(current_, target_, ref velocity_, smooth_time_, max_speed_, delta_time_);
        }
    }
}
