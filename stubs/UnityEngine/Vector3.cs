// Stand-in for UnityEngine.Vector3 (Unity is not to be had here).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x_, float y_, float z_) { x = x_; y = y_; z = z_; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Dot(Vector3 a_, Vector3 b_) { return a_.x * b_.x + a_.y * b_.y + a_.z * b_.z; }
        public static Vector3 Cross(Vector3 a_, Vector3 b_)
        {
            return new Vector3(a_.y * b_.z - a_.z * b_.y, a_.z * b_.x - a_.x * b_.z, a_.x * b_.y - a_.y * b_.x);
        }
        public static Vector3 Scale(Vector3 a_, Vector3 b_) { return new Vector3(a_.x * b_.x, a_.y * b_.y, a_.z * b_.z); }

        public static Vector3 ClampMagnitude(Vector3 v_, float max_)
        {
            float sqr = v_.sqrMagnitude;
            return sqr > max_ * max_ ? v_ / (float)Math.Sqrt(sqr) * max_ : v_;
        }

        // Unity's critically damped smoothing; the change is capped at maxSpeed * smoothTime.
        public static Vector3 SmoothDamp(Vector3 current_, Vector3 target_, ref Vector3 velocity_, float smooth_time_, float max_speed_, float delta_time_)
        {
            // Every argument is required in this stub; Unity's overloads default maxSpeed to
            // infinity and deltaTime to Time.deltaTime.
            smooth_time_ = Mathf.Max(0.0001f, smooth_time_);
            float omega = 2f / smooth_time_;
            float x = omega * delta_time_;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 change = ClampMagnitude(current_ - target_, max_speed_ * smooth_time_);
            Vector3 original_to = target_;
            target_ = current_ - change;
            Vector3 temp = (velocity_ + omega * change) * delta_time_;
            velocity_ = (velocity_ - omega * temp) * exp;
            Vector3 output = target_ + (change + temp) * exp;
            // No overshoot past the original target.
            if (Dot(original_to - current_, output - original_to) > 0f)
            {
                output = original_to;
                velocity_ = (output - original_to) / delta_time_;
            }
            return output;
        }

        // --- operators
        public static Vector3 operator +(Vector3 a_, Vector3 b_) { return new Vector3(a_.x + b_.x, a_.y + b_.y, a_.z + b_.z); }
        /// <summary>
        /// Unity's Vector3 also defines unary minus; this stub does not.
        /// </summary>
        public static Vector3 operator -(Vector3 a_, Vector3 b_) { return new Vector3(a_.x - b_.x, a_.y - b_.y, a_.z - b_.z); }
        public static Vector3 operator *(Vector3 a_, float d_) { return new Vector3(a_.x * d_, a_.y * d_, a_.z * d_); }
        public static Vector3 operator *(float d_, Vector3 a_) { return new Vector3(a_.x * d_, a_.y * d_, a_.z * d_); }
        public static Vector3 operator /(Vector3 a_, float d_) { return new Vector3(a_.x / d_, a_.y / d_, a_.z / d_); }
        // Unity compares within 1e-5 per length.
        public static bool operator ==(Vector3 a_, Vector3 b_) { return (a_ - b_).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a_, Vector3 b_) { return !(a_ == b_); }

        public bool Equals(Vector3 other_) { return x == other_.x && y == other_.y && z == other_.z; }
        public override bool Equals(object other_) { return other_ is Vector3 v && Equals(v); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }
}
