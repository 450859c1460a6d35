// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time_, float value_) { time = time_; value = value_; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time_, float value_, float in_tangent_, float out_tangent_)
        {
            time = time_; value = value_; inTangent = in_tangent_; outTangent = out_tangent_;
        }
    }

    // Evaluates linearly between keys (tangents are kept but not used), clamped at both ends.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys_) { keys = keys_; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a_, b_) => a_.time.CompareTo(b_.time));
            }
        }

        public int length { get { return m_Keys.Length; } }

        public float Evaluate(float time_)
        {
            if (m_Keys.Length == 0) { return 0f; }
            if (time_ <= m_Keys[0].time) { return m_Keys[0].value; }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time_ <= b.time)
                {
                    return b.time > a.time ? a.value + (b.value - a.value) * (time_ - a.time) / (b.time - a.time) : b.value;
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float time_start_, float value_start_, float time_end_, float value_end_)
        {
            return new AnimationCurve(new Keyframe(time_start_, value_start_), new Keyframe(time_end_, value_end_));
        }
    }
}
