// Stand-in for UnityEngine.PolygonCollider2D (Unity is not to be had here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Collides as the axis-aligned box around its paths' points.
    public class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> _paths = new List<Vector2[]>();

        public int pathCount
        {
            get { return _paths.Count; }
            set
            {
                while (_paths.Count < value) { _paths.Add(new Vector2[0]); }
                if (_paths.Count > value) { _paths.RemoveRange(value, _paths.Count - value); }
            }
        }

        public Vector2[] GetPath(int index_) { return (Vector2[])_paths[index_].Clone(); }

        public void SetPath(int index_, Vector2[] points_)
        {
            if (index_ >= pathCount) { pathCount = index_ + 1; }
            _paths[index_] = (Vector2[])points_.Clone();
        }

        internal override Shape2D _Shape() { return _BoxAround(_paths.SelectMany(p_ => p_).ToArray()); }
    }
}
