// Stand-in for UnityEngine's YieldInstruction, Coroutine and AsyncOperation (Unity is not to be had here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

/// <summary>Always done: the stand-in loads and unloads scenes at once.</summary>
public class AsyncOperation : YieldInstruction
{
    public bool isDone => true;
}

/// <summary>
/// A stack of iterators: a yielded IEnumerator runs nested at once; null (or anything else) waits a
/// frame; a yielded Coroutine waits until it is done. It dies with its object or when that goes inactive.
/// </summary>
public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour _owner;
    internal bool _done;
    private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
    private object _wait;
    private int _frame;

    internal Coroutine(MonoBehaviour owner_, IEnumerator routine_)
    {
        _owner = owner_;
        _stack.Push(routine_);
    }

    // The frame's coroutine step; false once finished or dead.
    internal bool _Tick()
    {
        GameObject go = _owner ? _owner.gameObject : null;
        _done |= go == null || !go._running || !go.activeInHierarchy;
        if (_done) { return false; }
        if (_frame != Time.frameCount && !(_wait is Coroutine co && !co._done)) { _Step(); }
        return !_done;
    }

    internal void _Step()
    {
        _frame = Time.frameCount;
        while (!_done)
        {
            IEnumerator top = _stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e_)
            {
                Debug.LogException(e_);
                _done = true;
                return;
            }
            if (!more)
            {
                _stack.Pop();
                _done = _stack.Count == 0;
            }
            else if (top.Current is IEnumerator nested) { _stack.Push(nested); }
            else
            {
                _wait = top.Current;
                return;
            }
        }
    }
}
