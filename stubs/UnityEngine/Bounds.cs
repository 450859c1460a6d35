// Stand-in for UnityEngine.Bounds (Unity is not to be had here).
namespace UnityEngine
{
    [System.Serializable]
    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center_, Vector3 size_) { _center = center_; _extents = size_ * 0.5f; }

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 extents { get { return _extents; } set { _extents = value; } }
        public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
        public Vector3 min { get { return _center - _extents; } }
        public Vector3 max { get { return _center + _extents; } }

        public void SetMinMax(Vector3 min_, Vector3 max_)
        {
            _extents = (max_ - min_) * 0.5f;
            _center = min_ + _extents;
        }

        public bool Contains(Vector3 point_)
        {
            Vector3 lo = min, hi = max;
            return point_.x >= lo.x && point_.x <= hi.x && point_.y >= lo.y && point_.y <= hi.y && point_.z >= lo.z && point_.z <= hi.z;
        }

        public void Encapsulate(Vector3 point_)
        {
            Vector3 lo = min, hi = max;
            SetMinMax(new Vector3(Mathf.Min(lo.x, point_.x), Mathf.Min(lo.y, point_.y), Mathf.Min(lo.z, point_.z)),
                      new Vector3(Mathf.Max(hi.x, point_.x), Mathf.Max(hi.y, point_.y), Mathf.Max(hi.z, point_.z)));
        }

        public override string ToString() { return "Center: " + _center + ", Extents: " + _extents; }
    }
}
