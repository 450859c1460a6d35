/*
 * Builds world-space outlines of 2D circles and boxes from a transform or a matrix, dropping z
 * when the 3D results are stored as Vector2. The Transform overloads build a TRS matrix and pass
 * it to the matrix versions, which generate the local points and transform each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenvovia
{
    public static class GraphicUtils
    {
        //---------------------------------------------------------

        /// <summary>
        /// This is useful for casting ray in given local space.
        /// </summary>
        ///
        /// <param name="transform_">Local transform space</param>
        /// <param name="point_">Raw coord</param>
        ///
        /// <returns>The raw point transformed into given local space</returns>
        static public Vector2 MultiplyPoint(Transform transform_, Vector2 point_)
        {
            // The matrix uses world position with local rotation and scale, while the CirclePoints
            // and BoxCorners overloads use world rotation.
            return Matrix4x4.TRS(transform_.position, transform_.localRotation, transform_.localScale).MultiplyPoint3x4(point_);
        }

        static public List<Vector2> CirclePoints(Transform transform_, Vector2 center_, float radius_)
        {
            Matrix4x4 mat = Matrix4x4.TRS(transform_.position, transform_.rotation, transform_.localScale);
            return CirclePoints(mat, center_, radius_);
        }

        /// <summary>
        /// Returns 18 points: angle 0 twice at the start, then 22.5° steps, then a last point at 2π
        /// that matches the first up to rounding. Drawing consecutive pairs therefore closes the
        /// circle.
        /// </summary>
        static public List<Vector2> CirclePoints(Matrix4x4 mat_, Vector2 center_, float radius_)
        {
            List<Vector2> ps = new List<Vector2>();
            float a = 0.0f;
            Vector2 p = Vector2.zero;
            Vector2 pi = center_ + new Vector2(Mathf.Cos(a) * radius_, Mathf.Sin(a) * radius_);
            ps.Add(mat_.MultiplyPoint3x4(pi));

            for (int i = 0; i < STEPS_CIRCLE; ++i)
            {
                p = center_ + new Vector2(Mathf.Cos(a) * radius_, Mathf.Sin(a) * radius_);
                ps.Add(mat_.MultiplyPoint3x4(p));
                a += STEPS_ANGLE;
            }

            p = center_ + new Vector2(Mathf.Cos(a) * radius_, Mathf.Sin(a) * radius_);
            ps.Add(mat_.MultiplyPoint3x4(p));
            return ps;
        }

        static public List<Vector2> BoxCorners(Transform transform_, Vector2 center_, Vector2 size_)
        {
            Matrix4x4 mat = Matrix4x4.TRS(transform_.position, transform_.rotation, transform_.localScale);
            return BoxCorners(mat, center_, size_);
        }

        /// <summary>
        /// Corners go top-right, bottom-right, bottom-left, top-left in local space; size (2,4)
        /// gives offsets of ±1 in x and ±2 in y.
        /// </summary>
        static public List<Vector2> BoxCorners(Matrix4x4 mat_, Vector2 center_, Vector2 size_)
        {
            Vector2 ab = size_ * 0.5f;
            Vector2 c0 = mat_.MultiplyPoint3x4(center_ + new Vector2(ab.x, ab.y));
            Vector2 c1 = mat_.MultiplyPoint3x4(center_ + new Vector2(ab.x, -ab.y));
            Vector2 c2 = mat_.MultiplyPoint3x4(center_ + new Vector2(-ab.x, -ab.y));
            Vector2 c3 = mat_.MultiplyPoint3x4(center_ + new Vector2(-ab.x, ab.y));

            return new List<Vector2>(new Vector2[]{ c0, c1, c2, c3 });
        }

        private const int STEPS_CIRCLE = 16;
        private const float STEPS_ANGLE = 2.0f * Mathf.PI / STEPS_CIRCLE;
    }
}
