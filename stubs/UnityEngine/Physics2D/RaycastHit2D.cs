// Stand-in for UnityEngine.RaycastHit2D (Unity is not to be had here).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public float fraction;

        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit_) { return hit_.collider != null; }
    }
}
