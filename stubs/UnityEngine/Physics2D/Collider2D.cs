// Stand-in for UnityEngine.Collider2D (Unity is not to be had here).
namespace UnityEngine
{
    // World shape of a collider: a circle, or an axis-aligned box.
    internal struct Shape2D
    {
        public bool circle;
        public Vector2 center;
        public float radius;
        public Vector2 min;
        public Vector2 max;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The Rigidbody2D on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) { return body; }
                }
                return null;
            }
        }

        internal abstract Shape2D _Shape();

        // --- helpers for the shapes

        // Axis-aligned box around the given local points, offset included.
        internal Shape2D _BoxAround(Vector2[] points_)
        {
            Vector2 lo = transform.TransformPoint(offset + (points_.Length > 0 ? points_[0] : Vector2.zero)), hi = lo;
            foreach (var p in points_)
            {
                Vector2 w = transform.TransformPoint(offset + p);
                lo = new Vector2(Mathf.Min(lo.x, w.x), Mathf.Min(lo.y, w.y));
                hi = new Vector2(Mathf.Max(hi.x, w.x), Mathf.Max(hi.y, w.y));
            }
            return new Shape2D { min = lo, max = hi, center = (lo + hi) * 0.5f };
        }
    }
}
