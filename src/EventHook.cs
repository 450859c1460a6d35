using System;
using UnityEngine.Events;

/// <summary>
/// A UnityEvent that listeners join with += and leave with -=. Both work on a hook that is still
/// null: += creates it, -= leaves it null.
/// </summary>
[Serializable]
public class EventHook : UnityEvent<EventBase>
{
    public static EventHook operator +(EventHook hook_, UnityAction<EventBase> action_)
    {
        if (hook_ == null)
        {
            hook_ = new EventHook();
        }

        hook_.AddListener(action_);
        return hook_;
    }

    public static EventHook operator -(EventHook hook_, UnityAction<EventBase> action_)
    {
        if (hook_ != null)
        {
            hook_.RemoveListener(action_);
        }

        return hook_;
    }
}
