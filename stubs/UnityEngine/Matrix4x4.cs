// Stand-in for UnityEngine.Matrix4x4 (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        /// <summary>
        /// Three rows only, unlike Unity's, which also has m30 to m33, so no projective transform
        /// can be held.
        /// </summary>
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;

        public static Matrix4x4 identity
        {
            get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f }; }
        }

        // Translation, then rotation, then scale applied to a point: T * R * S.
        public static Matrix4x4 TRS(Vector3 position_, Quaternion rotation_, Vector3 scale_)
        {
            Vector3 c0 = rotation_ * new Vector3(scale_.x, 0f, 0f);
            Vector3 c1 = rotation_ * new Vector3(0f, scale_.y, 0f);
            Vector3 c2 = rotation_ * new Vector3(0f, 0f, scale_.z);
            return new Matrix4x4
            {
                m00 = c0.x, m01 = c1.x, m02 = c2.x, m03 = position_.x,
                m10 = c0.y, m11 = c1.y, m12 = c2.y, m13 = position_.y,
                m20 = c0.z, m21 = c1.z, m22 = c2.z, m23 = position_.z,
            };
        }

        public Vector3 MultiplyPoint3x4(Vector3 p_)
        {
            return new Vector3(
                m00 * p_.x + m01 * p_.y + m02 * p_.z + m03,
                m10 * p_.x + m11 * p_.y + m12 * p_.z + m13,
                m20 * p_.x + m21 * p_.y + m22 * p_.z + m23);
        }
    }
}
