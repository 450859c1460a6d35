// Stand-in for UnityEngine.RaycastHit2D (Unity is not to be had here).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }
}
