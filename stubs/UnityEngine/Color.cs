// Stand-in for UnityEngine.Color (Unity is not to be had here).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r_, float g_, float b_, float a_) { r = r_; g = g_; b = b_; a = a_; }
        public Color(float r_, float g_, float b_) { r = r_; g = g_; b = b_; a = 1f; }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        public static Color Lerp(Color a_, Color b_, float t_)
        {
            t_ = Mathf.Clamp01(t_);
            return new Color(a_.r + (b_.r - a_.r) * t_, a_.g + (b_.g - a_.g) * t_, a_.b + (b_.b - a_.b) * t_, a_.a + (b_.a - a_.a) * t_);
        }

        /// <summary>
        /// Exact per channel here, while Unity's == compares as Vector4 and treats a squared
        /// difference under about 1e-10 as equal.
        /// </summary>
        public static bool operator ==(Color a_, Color b_) { return a_.Equals(b_); }
        public static bool operator !=(Color a_, Color b_) { return !a_.Equals(b_); }

        public bool Equals(Color other_) { return r == other_.r && g == other_.g && b == other_.b && a == other_.a; }
        public override bool Equals(object other_) { return other_ is Color c && Equals(c); }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
