// Stand-in for UnityEngine.CircleCollider2D (Unity is not to be had here).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // The radius grows with the larger of the x and y world scales.
        internal override Shape2D _Shape()
        {
            Vector3 scale = transform.lossyScale;
            float grow = Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Shape2D { circle = true, center = transform.TransformPoint(offset), radius = radius * grow };
        }
    }
}
