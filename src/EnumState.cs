/*
 * Stores a set of enum flags as one 32-bit mask, along with the mask it held before the latest
 * change, so callers can test both the current and the previous state. Every mutator copies the
 * current mask into the previous one before changing it, so the Was tests see only the single step
 * before. Enum values go through Convert.ToInt32, so members meant to be combined need distinct
 * bits.
 */
using UnityEngine;

[System.Serializable]
public class EnumState<T>
    where T : struct, System.IComparable, System.IConvertible, System.IFormattable
{
    [SerializeField]
    private int _state;
    [SerializeField]
    private int _previous_state;

    public EnumState()
    {
    }

    public EnumState(T state_)
    {
        Set(state_);
    }

    public int value
    {
        get { return _state; }
    }

    public int previousValue
    {
        get { return _previous_state; }
    }

    public int count
    {
        get { return _Count(_state); }
    }

    public int previousCount
    {
        get { return _Count(_previous_state); }
    }

    public void Clear()
    {
        _previous_state = _state;
        _state = 0;
    }

    public void Set(T state_)
    {
        // Set replaces the whole mask, while Add ORs bits into it; both record the old mask first.
        _previous_state = _state;
        _state = System.Convert.ToInt32(state_);
    }

    public void Add(T state_)
    {
        _previous_state = _state;
        _state |= System.Convert.ToInt32(state_);
    }

    public void Remove(T state_)
    {
        _previous_state = _state;
        _state &= ~System.Convert.ToInt32(state_);
    }

    public void Toggle(T state_)
    {
        _previous_state = _state;
        _state ^= System.Convert.ToInt32(state_);
    }

    public bool Is(T state_)
    {
        // True when any bit of the argument is set, so a two-bit argument passes when either bit
        // is present; IsOnly needs an exact match.
        return (_state & System.Convert.ToInt32(state_)) != 0 ? true : false;
    }

    public bool IsOnly(T state_)
    {
        return _state == System.Convert.ToInt32(state_) ? true : false;
    }

    public bool IsNone()
    {
        return _state == 0 ? true : false;
    }

    public bool Was(T state_)
    {
        return (_previous_state & System.Convert.ToInt32(state_)) != 0 ? true : false;
    }

    public bool WasOnly(T state_)
    {
        return _previous_state == System.Convert.ToInt32(state_) ? true : false;
    }

    public bool Any()
    {
        return _state != 0 ? true : false;
    }

    public bool WasAny()
    {
        return _previous_state != 0 ? true : false;
    }

    public string ToString()
    {
        // Characters run from bit 31 on the left to bit 0 on the right, so a mask of 5 ends in
        // ...0101.
        char[] bits = new char[32];

        int b = 31;
        for (int i = 0; i < 32; ++i)
        {
            bool flagSet = ((_state & (1 << i)) != 0);
            bits[b--] = flagSet == true ? '1' : '0';
        }

        return new string(bits);
    }

    /// <summary>
    /// Parallel bit count: bits are summed in pairs, then in nibbles, and the multiply gathers the
    /// byte totals into the top byte. For 0b1011 (11) the result is 3.
    /// </summary>
    private int _Count(int state_)
    {
        int i = state_;
        i = state_ - ((i >> 1) & 0x55555555);

        i = (i & 0x33333333) + ((i >> 2) & 0x33333333);

        return (((i + (i >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
    }
}
