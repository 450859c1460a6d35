using UnityEngine;

/// <summary>
/// What an EventHook passes to its listeners: the object that raised it, the object it concerns
/// and where it happened. Hooks may also pass null.
/// </summary>
public class EventBase
{
    public GameObject origin;
    public GameObject target;
    public Vector2 position;
}
