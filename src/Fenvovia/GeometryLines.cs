using UnityEngine;

namespace Fenvovia
{
    public static partial class Geometry
    {
        /// <summary>
        /// Intersection of the infinite line through ps1 and pe1 with the one through ps2 and pe2.
        /// Parallel lines (or a line given by two equal points) have none: false is returned and
        /// intersection_ is left as it was. Example: (0,0)→(1,1) and (0,2)→(2,0) meet at (1,1).
        /// </summary>
        public static bool LineIntersection2D(Vector2 ps1_, Vector2 pe1_, Vector2 ps2_, Vector2 pe2_, ref Vector2 intersection_)
        {
            Vector2 d1 = pe1_ - ps1_;
            Vector2 d2 = pe2_ - ps2_;

            float denominator = d1.x * d2.y - d1.y * d2.x;
            if (Mathf.Approximately(denominator, 0.0f))
            {
                return false;
            }

            // Fraction along the first line, e.g. 0.5 is halfway from ps1 to pe1.
            Vector2 s = ps2_ - ps1_;
            float t = (s.x * d2.y - s.y * d2.x) / denominator;

            intersection_ = ps1_ + d1 * t;
            return true;
        }
    }
}
