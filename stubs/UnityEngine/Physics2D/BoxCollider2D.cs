// Stand-in for UnityEngine.BoxCollider2D (Unity is not to be had here).
namespace UnityEngine
{
    // Collides as the axis-aligned box around its (possibly rotated) corners.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape2D _Shape()
        {
            Vector2 h = size * 0.5f;
            return _BoxAround(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) });
        }
    }
}
