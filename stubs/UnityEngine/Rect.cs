// Stand-in for UnityEngine.Rect (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float width;
        public float height;

        public Vector2 size { get { return new Vector2(width, height); } }

    }
}
