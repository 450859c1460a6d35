// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time_, float value_) { time = time_; value = value_; }
    }

    // Evaluates linearly between keys, clamped at both ends.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys_) { keys = keys_; }

        public Keyframe[] keys
        {
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a_, b_) => a_.time.CompareTo(b_.time));
            }
        }

        public float Evaluate(float time_)
        {
            if (m_Keys.Length == 0) { return 0f; }
            if (time_ <= m_Keys[0].time) { return m_Keys[0].value; }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time_ <= b.time)
                {
                    // Unity uses key tangents, zero here, so for keys (0,1) and (1,0) Unity gives
                    // 0.84 at 0.25, this gives 0.75.
                    return b.time > a.time ? a.value + (b.value - a.value) * (time_ - a.time) / (b.time - a.time) : b.value;
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
