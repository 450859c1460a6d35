// Stand-in for UnityEngine.Rect (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x_, float y_, float width_, float height_) { x = x_; y = y_; width = width_; height = height_; }
        public Rect(Vector2 position_, Vector2 size_) : this(position_.x, position_.y, size_.x, size_.y) { }

        public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
        public Vector2 center { get { return new Vector2(x + width * 0.5f, y + height * 0.5f); } }

    }
}
