/*
 * Linear mapping of a value between ranges, given either as two floats or as a Vector2 with x as
 * the low end and y as the high end.
 */
using UnityEngine;

namespace Fenvovia
{
    public static class Math
    {
        public static float Normalize(float value_, float min_, float max_)
        {
            // 5 in [0,10] gives 0.5; values outside the range give results below 0 or above 1, and
            // equal bounds divide by zero.
            return (value_ - min_) / (max_ - min_);
        }

        public static float Normalize(float value_, Vector2 range_)
        {
            return Normalize(value_, range_.x, range_.y);
        }

        public static float NormalizeClamped(float value_, float min_, float max_)
        {
            return Mathf.Clamp01(Normalize(value_, min_, max_));
        }

        public static float NormalizeClamped(float value_, Vector2 range_)
        {
            return Mathf.Clamp01(Normalize(value_, range_));
        }

        public static float Remap(float value_, float from_low_, float from_high_, float to_low_, float to_high_)
        {
            // Not clamped: 5 mapped from [0,10] to [100,200] gives 150, and 15 gives 250.
            return (Normalize(value_, from_low_, from_high_) * (to_high_ - to_low_) + to_low_);
        }

        public static float Remap(float value_, Vector2 range_from_, Vector2 range_to_)
        {
            return (Normalize(value_, range_from_) * (range_to_.y - range_to_.x) + range_to_.x);
        }
    }
}
