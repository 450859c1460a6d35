/*
 * Three serializable value-plus-spread types, for int, float and Vector2, that produce a random
 * value around value and cache it. constant returns the cached draw, drawing once on first read or
 * after value or range changes. random and Recalculate always draw again and make the new result
 * the cached one.
 */
using UnityEngine;

[System.Serializable]
public class IntRange
{
    [SerializeField]
    private int _value;
    [SerializeField]
    private int _range;
    private int _constant;
    private bool _recalculate = true;

    public IntRange(int value_, int range_)
    {
        _value = value_;
        _range = range_;
    }

    public int value
    {
        get { return _value; }
        set
        {
            // Only marks the cache stale; the next constant read draws again.
            _recalculate = true;
            _value = value;
        }
    }

    public int range
    {
        get { return _range; }
        set
        {
            _recalculate = true;
            _range = value;
        }
    }

    public int constant
    {
        get { return _Calculate(); }
    }

    public int random
    {
        get { return Recalculate(); }
    }

    public int Recalculate()
    {
        _recalculate = true;
        return _Calculate();
    }

    private int _Calculate()
    {
        if (_recalculate)
        {
            _recalculate = false;
            // The int Random.Range excludes its upper bound, so value 10 with range 3 gives 7 to
            // 12, never 13; range 0 gives value itself.
            _constant = _value + Random.Range(-_range, _range);
        }
        return _constant;
    }
}

[System.Serializable]
public class FloatRange
{
    [SerializeField]
    private float _value;
    [SerializeField]
    private float _range;
    private float _constant;
    private bool _recalculate = true;

    public FloatRange(float value_, float range_)
    {
        _value = value_;
        _range = range_;
    }

    public float value
    {
        get { return _value; }
        set
        {
            _recalculate = true;
            _value = value;
        }
    }

    public float range
    {
        get { return _range; }
        set
        {
            _recalculate = true;
            _range = value;
        }
    }

    public float constant
    {
        get { return _Calculate(); }
    }

    public float random
    {
        get { return Recalculate(); }
    }

    public float Recalculate()
    {
        _recalculate = true;
        return _Calculate();
    }

    private float _Calculate()
    {
        if (_recalculate)
        {
            _recalculate = false;
            // The float Random.Range includes both ends, so value 1 with range 0.5 gives 0.5 to
            // 1.5.
            _constant = _value + Random.Range(-_range, _range);
        }
        return _constant;
    }
}

[System.Serializable]
public class Vector2Range
{
    [SerializeField]
    private Vector2 _value;
    [SerializeField]
    private Vector2 _range;
    private Vector2 _random;
    private bool _recalculate = true;

    public Vector2Range(Vector2 value_, Vector2 range_)
    {
        _value = value_;
        _range = range_;
    }

    public Vector2 value
    {
        get { return _value; }
        set
        {
            _recalculate = true;
            _value = value;
        }
    }

    public Vector2 range
    {
        get { return _range; }
        set
        {
            _recalculate = true;
            _range = value;
        }
    }

    public Vector2 constant
    {
        get { return _Calculate(); }
    }

    public Vector2 random
    {
        get { return Recalculate(); }
    }

    public Vector2 Recalculate()
    {
        _recalculate = true;
        return _Calculate();
    }

    private Vector2 _Calculate()
    {
        if (_recalculate)
        {
            _recalculate = false;
            // Each axis is offset independently, so results fill a rectangle of half-size range
            // around value, not a circle.
            float x = Random.Range(-_range.x, _range.x);
            float y = Random.Range(-_range.y, _range.y);
            _random = _value + new Vector2(x, y);
        }
        return _random;
    }
}
