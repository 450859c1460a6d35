// Stand-in for UnityEngine.Bounds (Unity is not to be had here).
namespace UnityEngine
{
    [System.Serializable]
    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center_, Vector3 size_) { _center = center_; _extents = size_ * 0.5f; }

        public Vector3 center { get { return _center; } }
        public Vector3 size { get { return _extents * 2f; } }
    }
}
