// Stand-in for UnityEngine.Vector2 (Unity is not to be had here).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float x_, float y_) { x = x_; y = y_; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 down { get { return new Vector2(0f, -1f); } }
        public static Vector2 left { get { return new Vector2(-1f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public void Normalize() { this = normalized; }

        public static float Dot(Vector2 a_, Vector2 b_) { return a_.x * b_.x + a_.y * b_.y; }
        public static float Distance(Vector2 a_, Vector2 b_) { return (a_ - b_).magnitude; }
        public static Vector2 Lerp(Vector2 a_, Vector2 b_, float t_) { return a_ + (b_ - a_) * Mathf.Clamp01(t_); }

        public static Vector2 ClampMagnitude(Vector2 v_, float max_)
        {
            float sqr = v_.sqrMagnitude;
            return sqr > max_ * max_ ? v_ / (float)Math.Sqrt(sqr) * max_ : v_;
        }

        // --- operators
        public static Vector2 operator +(Vector2 a_, Vector2 b_) { return new Vector2(a_.x + b_.x, a_.y + b_.y); }
        public static Vector2 operator -(Vector2 a_, Vector2 b_) { return new Vector2(a_.x - b_.x, a_.y - b_.y); }
        public static Vector2 operator -(Vector2 a_) { return new Vector2(-a_.x, -a_.y); }
        public static Vector2 operator *(Vector2 a_, float d_) { return new Vector2(a_.x * d_, a_.y * d_); }
        public static Vector2 operator *(float d_, Vector2 a_) { return new Vector2(a_.x * d_, a_.y * d_); }
        public static Vector2 operator /(Vector2 a_, float d_) { return new Vector2(a_.x / d_, a_.y / d_); }
        // Unity compares within 1e-5 per length.
        public static bool operator ==(Vector2 a_, Vector2 b_) { return (a_ - b_).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector2 a_, Vector2 b_) { return !(a_ == b_); }
        public static implicit operator Vector3(Vector2 v_) { return new Vector3(v_.x, v_.y, 0f); }
        public static implicit operator Vector2(Vector3 v_) { return new Vector2(v_.x, v_.y); }

        public bool Equals(Vector2 other_) { return x == other_.x && y == other_.y; }
        public override bool Equals(object other_) { return other_ is Vector2 v && Equals(v); }
        /// <summary>
        /// HashCode.Combine uses a seed chosen anew for each process, so these hashes, and thus the
        /// iteration order of hashed collections keyed by Vector2, can change from run to run;
        /// Unity's own hash, x's hash XOR y's hash shifted left by two, stays the same between
        /// runs.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(x, y); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }
}
