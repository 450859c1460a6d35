// Stand-in for UnityEngine.Quaternion (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x_, float y_, float z_, float w_) { x = x_; y = y_; z = z_; w = w_; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float degrees_, Vector3 axis_)
        {
            Vector3 n = axis_.normalized;
            float half = degrees_ * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        // Degrees; as in Unity, z is applied first, then x, then y.
        public static Quaternion Euler(float x_, float y_, float z_)
        {
            return AngleAxis(y_, Vector3.up) * AngleAxis(x_, Vector3.right) * AngleAxis(z_, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler_) { return Euler(euler_.x, euler_.y, euler_.z); }

        // Degrees in 0..360, the inverse of Euler.
        public Vector3 eulerAngles
        {
            // Read only in this stub; Unity's eulerAngles can also be set.
            get
            {
                // Rotation matrix elements in double for precision.
                double qx = x, qy = y, qz = z, qw = w;
                double m00 = 1 - 2 * (qy * qy + qz * qz), m02 = 2 * (qx * qz + qw * qy), m10 = 2 * (qx * qy + qw * qz);
                double m11 = 1 - 2 * (qx * qx + qz * qz), m12 = 2 * (qy * qz - qw * qx), m20 = 2 * (qx * qz - qw * qy);
                double m22 = 1 - 2 * (qx * qx + qy * qy);
                double cx = Math.Sqrt(m02 * m02 + m22 * m22);
                double ex = Math.Atan2(-m12, cx), ey = 0, ez = 0;
                if (cx > 1e-6) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
                else { ey = Math.Atan2(-m20, m00); }
                return new Vector3(_Wrap(ex), _Wrap(ey), _Wrap(ez));
            }
        }

        private static float _Wrap(double radians_)
        {
            float d = Mathf.Repeat((float)(radians_ * 180.0 / Math.PI), 360f);
            return d >= 360f ? 0f : d;
        }

        public static Quaternion Inverse(Quaternion q_)
        {
            float n = q_.x * q_.x + q_.y * q_.y + q_.z * q_.z + q_.w * q_.w;
            return new Quaternion(-q_.x / n, -q_.y / n, -q_.z / n, q_.w / n);
        }

        public static Quaternion operator *(Quaternion a_, Quaternion b_)
        {
            return new Quaternion(
                a_.w * b_.x + a_.x * b_.w + a_.y * b_.z - a_.z * b_.y,
                a_.w * b_.y + a_.y * b_.w + a_.z * b_.x - a_.x * b_.z,
                a_.w * b_.z + a_.z * b_.w + a_.x * b_.y - a_.y * b_.x,
                a_.w * b_.w - a_.x * b_.x - a_.y * b_.y - a_.z * b_.z);
        }

        public static Vector3 operator *(Quaternion q_, Vector3 v_)
        {
            // v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
            Vector3 u = new Vector3(q_.x, q_.y, q_.z);
            Vector3 t = 2f * Vector3.Cross(u, v_);
            return v_ + q_.w * t + Vector3.Cross(u, t);
        }

        /// <summary>
        /// This stub has no == operator; Unity's == compares by dot product within a small
        /// tolerance, while Equals, here as in Unity, compares the four fields exactly.
        /// </summary>
        public bool Equals(Quaternion other_) { return x == other_.x && y == other_.y && z == other_.z && w == other_.w; }
        public override bool Equals(object other_) { return other_ is Quaternion q && Equals(q); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
    }
}
