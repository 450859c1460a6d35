/*
 * Static 2D helpers for Unity vectors: conversions between angles in degrees and unit vectors,
 * line normals and side tests, averages and polygon centroids, and segment tests. SmoothDampNormal
 * and RotateVector2 work through the angle conversions. The segment and polygon tests build on
 * LineIntersection2D. LiangBarsky clips a segment to the x and y extent of a Bounds and writes the
 * clipped ends only when part of the segment lies inside.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenvovia
{
    public static partial class Geometry
    {
        public static Vector2 VectorFromAngle(float degrees_)
        {
            // convert from degrees to radians via multiplication by PI/180        
            float radians = Mathf.Deg2Rad * degrees_;

            return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
        }

        /// <summary>
        /// Atan2 gives -180 to 180 degrees, measured counterclockwise from +x; (0,1) gives 90.
        /// </summary>
        public static float AngleFromVector(Vector2 vector_)
        {
            // convert from radians to degress via multiplication by 180/pi
            return Mathf.Atan2(vector_.y, vector_.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Rotates b - a by 90 degrees counterclockwise and normalizes it: a=(0,0), b=(2,0) gives
        /// (0,1). Equal points give a zero vector, since Unity's normalized returns zero for tiny
        /// vectors.
        /// </summary>
        public static Vector2 NormalOfLine(Vector2 a_, Vector2 b_)
        {
            return new Vector2(a_.y - b_.y, b_.x - a_.x).normalized;
        }

        /// <summary>
        /// Signed cross product of (b - a) and (v - a), positive when v lies left of a→b. It is
        /// scaled by the segment length rather than divided by it: a=(0,0), b=(2,0), v=(0,1) gives
        /// 2.
        /// </summary>
        public static float DistanceFromLine(Vector2 v_, Vector2 a_, Vector2 b_)
        {
            return (b_.x - a_.x) * (v_.y - a_.y) - (b_.y - a_.y) * (v_.x - a_.x);
        }

        /// <summary>
        /// Works on angles so SmoothDampAngle takes the short way across ±180. The caller must keep
        /// velocity_ between calls, and the result is always unit length whatever the input
        /// lengths.
        /// </summary>
        public static Vector2 SmoothDampNormal(Vector2 normal_, Vector2 target_, ref float velocity_, float smooth_time_, float max_speed_, float delta_time_)
        {
            float target_angle = AngleFromVector(target_);
            float normal_angle = AngleFromVector(normal_);
            normal_angle = Mathf.SmoothDampAngle(normal_angle, target_angle, ref velocity_, smooth_time_, max_speed_, delta_time_);
            return VectorFromAngle(normal_angle);
        }

        public static Vector2 Avg(List<Vector2> points)
        {
            int count = points.Count;
            // An empty list gives zero instead of dividing by zero.
            if (count == 0)
            {
                return Vector2.zero;
            }

            Vector2 sum = new Vector2();
            for (int i = 0; i < count; ++i)
            {
                sum += points[i];
            }

            return sum / count;
        }

        public static Vector2 MiddlePoint(Vector2 point1, Vector2 point2)
        {
            return Vector2.Lerp(point1, point2, 0.5f);
        }

        public static Vector2 RotateVector2(this Vector2 vec_, float degrees_)
        {
            // Adds the rotation to the vector's own angle and rebuilds it at the same length; a
            // zero vector stays zero because its magnitude is 0.
            degrees_ = Mathf.Deg2Rad * degrees_ + Mathf.Atan2(vec_.y, vec_.x);
            return (new Vector2(Mathf.Cos(degrees_), Mathf.Sin(degrees_))) * vec_.magnitude;
        }

        public static Vector2 Vector2Polar(float magnitude_, float degrees_)
        {
            return new Vector2(Mathf.Cos(Mathf.Deg2Rad * degrees_), Mathf.Sin(Mathf.Deg2Rad * degrees_)) * magnitude_;
        }

        /// <summary>
        /// Shoelace centroid: each edge from pi to pj adds cross(pi, pj) to area_ and weights the
        /// edge's coordinate sum by it. area_ comes back as three times the summed crosses, which
        /// is six times the signed area and is negative for clockwise input. The centroid is the
        /// same for either orientation. Unit square (0,0),(1,0),(1,1),(0,1): crosses sum to 2,
        /// area_ = 6, centroid sums are (3,3), result (0.5,0.5).
        /// </summary>
        public static Vector2 ComputeCentroid(Vector2[] list_, ref float area_)
        {
            int count = list_.Length;
            if (count > 1)
            {
                area_ = 0;

                Vector2 centroid = Vector2.zero;
                // Starting pi at the last vertex closes the polygon with the edge from last to
                // first.
                Vector2 pi = list_[count - 1];
                for (int i = 0; i < count; ++i)
                {
                    Vector2 pj = list_[i];
                    float d = pj.y * pi.x - pj.x * pi.y; // common factor
                    area_ = area_ + d; // area_ is just an intermediate result here
                    centroid.x += (pj.x + pi.x) * d;
                    centroid.y += (pj.y + pi.y) * d;
                    pi = pj;
                }

                area_ = (area_ * 3);
                // Collinear or repeated points give zero area, and the centroid falls back to
                // zero.
                return Mathf.Approximately(area_, 0) ? Vector2.zero : centroid / area_;
            }
            // One point returns itself; an empty array returns zero and leaves area_ unchanged.
            return count > 0 ? list_[0] : Vector2.zero;
        }

        public static bool SegmentIntersection2D(Vector2 ps1_, Vector2 pe1_, Vector2 ps2_, Vector2 pe2_, ref Vector2 intersection_)
        {
            // Accepts the crossing from LineIntersection2D only if it lies within both segments' x
            // and y spans.
            bool intersects = LineIntersection2D(ps1_, pe1_, ps2_, pe2_, ref intersection_);
            if (intersects)
            {
                // Each coordinate passes when it lies strictly between start and end, or roughly
                // equals the start. The equality case lets a vertical or horizontal segment, whose
                // span on one axis is empty, pass that axis.
                bool xeq1 = Mathf.Approximately(intersection_.x, ps1_.x);
                bool yeq1 = Mathf.Approximately(intersection_.y, ps1_.y);
                bool on_line1 = (intersection_.x > ps1_.x && intersection_.x < pe1_.x) ||
                                (intersection_.x < ps1_.x && intersection_.x > pe1_.x) || xeq1;
                bool on_line2 = (intersection_.y > ps1_.y && intersection_.y < pe1_.y) ||
                                (intersection_.y < ps1_.y && intersection_.y > pe1_.y) || yeq1;

                bool xeq2 = Mathf.Approximately(intersection_.x, ps2_.x);
                bool yeq2 = Mathf.Approximately(intersection_.y, ps2_.y);
                bool on_line3 = (intersection_.x > ps2_.x && intersection_.x < pe2_.x) ||
                                (intersection_.x < ps2_.x && intersection_.x > pe2_.x) || xeq2;
                bool on_line4 = (intersection_.y > ps2_.y && intersection_.y < pe2_.y) ||
                                (intersection_.y < ps2_.y && intersection_.y > pe2_.y) || yeq2;

                return on_line1 && on_line2 && on_line3 && on_line4;

            }

            return false;
        }

        public static List<Vector2> SegmentPolygonIntersection2D(Vector2 ps1_, Vector2 ps2_, List<Vector2> polygon)
        {
            List<Vector2> res = new List<Vector2>();
            Vector2 r = new Vector2();
            // Only edges between consecutive entries are tested, so a closed outline needs its
            // first point repeated at the end. Crossings are added in edge order.
            for (int i = 1; i < polygon.Count; ++i)
            {
                bool intsc = SegmentIntersection2D(ps1_, ps2_, polygon[i - 1], polygon[i], ref r);
                if (intsc == true)
                {
                    res.Add(r);
                }
            }

            return res;
        }

        public static bool SegmentContainsPoint(Vector2 ps1_, Vector2 ps2_, Vector2 point, int precission_ = 5)
        {
            // Coordinates are rounded to precission_ decimals, and the distances are compared with
            // Approximately, since square roots of a point on the segment rarely add up exactly.
            // Each coordinate times 10^precission_ must fit in an int, which means magnitudes below
            // about 21474 at the default of 5.
            float prec = Mathf.Pow(10.0f, precission_);
            float x1 = Mathf.RoundToInt(ps1_.x * prec) / prec;
            float x2 = Mathf.RoundToInt(ps2_.x * prec) / prec;
            float y1 = Mathf.RoundToInt(ps1_.y * prec) / prec;
            float y2 = Mathf.RoundToInt(ps2_.y * prec) / prec;
            float px = Mathf.RoundToInt(point.x * prec) / prec;
            float py = Mathf.RoundToInt(point.y * prec) / prec;

            float d1 = Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            float d2 = Mathf.Sqrt((px - x1) * (px - x1) + (py - y1) * (py - y1));
            float d3 = Mathf.Sqrt((x2 - px) * (x2 - px) + (y2 - py) * (y2 - py));
            // On the segment the two part lengths add up to the whole: (0,0)-(4,0) with point
            // (2,0) gives 4 = 2 + 2, while (2,1) gives about 4.47.
            return Mathf.Approximately(d1, d2 + d3);
        }

        /// <summary>
        /// Treats the segment as p0 + t·(p1 - p0) and narrows t from [0,1] against each edge; pi is
        /// the direction toward the outside and qi the distance to the edge. Bounds centered on 0
        /// with size 2 and segment (-2,0)→(2,0): the left edge raises t0 to 0.25, the right edge
        /// lowers t1 to 0.75, and the clipped ends are (-1,0) and (1,0).
        /// </summary>
        public static bool LiangBarsky(Bounds bounds_, Vector2 p0_, Vector2 p1_, ref Vector2 clip0_, ref Vector2 clip1_)
        {
            //Define the x-axis and y-axis range
            float xmin = bounds_.center.x - bounds_.size.x * 0.5f;
            float xmax = bounds_.center.x + bounds_.size.x * 0.5f;
            float ymin = bounds_.center.y - bounds_.size.y * 0.5f;
            float ymax = bounds_.center.y + bounds_.size.y * 0.5f;
            float t0 = 0.0f;
            float t1 = 1.0f;
            float qi = 0.0f;
            float pi = 0.0f;

            float xdelta = p1_.x - p0_.x;
            float ydelta = p1_.y - p0_.y;

            for (int edge = 0; edge < 4; edge++)
            { //Traverse through left, right, bottom, top edges.    
                if (edge == 0) { pi = -xdelta; qi = -(xmin - p0_.x); }
                if (edge == 1) { pi = xdelta; qi = xmax - p0_.x; }
                if (edge == 2) { pi = -ydelta; qi = -(ymin - p0_.y); }
                if (edge == 3) { pi = ydelta; qi = ymax - p0_.y; }

                if (pi == 0.0f && qi < 0.0f)
                { //Line is parallel to clipping window
                    return false;
                }
                // When pi is zero the quotient is not used, since neither branch below runs.
                qi = qi / pi;
                if (pi < 0.0f)
                {            //Line is going outside -> inside
                    if (qi > t1) return false;     //Line is outside bounds
                    else if (qi > t0) t0 = qi;     //Line is clipped
                }
                else if (pi > 0.0f)
                {         //Line is going inside -> outside
                    if (qi < t0) return false;     //Line is outside bounds
                    else if (qi < t1) t1 = qi;     //Line is clipped
                }
            }

            //Compute the intersection values of t0 and t1   
            clip0_.x = p0_.x + t0 * xdelta;
            // The clip outputs are written only on success.
            clip0_.y = p0_.y + t0 * ydelta;
            clip1_.x = p0_.x + t1 * xdelta;
            clip1_.y = p0_.y + t1 * ydelta;

            return true;
        }
    }
}
