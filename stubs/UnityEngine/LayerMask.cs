// Stand-in for UnityEngine.LayerMask (Unity is not to be had here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public int value { get { return m_Mask; } }

        public static implicit operator int(LayerMask mask_) { return mask_.m_Mask; }
        public static implicit operator LayerMask(int value_) { return new LayerMask { m_Mask = value_ }; }
    }
}
