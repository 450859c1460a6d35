using UnityEngine;

/// <summary>
/// A zone on its trigger collider that invokes OnEvent each time an object with triggerTag enters
/// it; an empty triggerTag lets any object in.
/// </summary>
public class EventTrigger : MonoBehaviour
{
    [UnityTag(true)]
    public string triggerTag;

    [CategoryHeader("Events")]
    public EventHook OnEvent;

    private void OnTriggerEnter2D(Collider2D other_)
    {
        GameObject other = other_.gameObject;
        bool any = string.IsNullOrEmpty(triggerTag);
        if (any == false && other.CompareTag(triggerTag) == false) return;

        if (OnEvent != null)
        {
            EventBase e = new EventBase();
            e.origin = gameObject;
            e.target = other;
            e.position = transform.position;
            OnEvent.Invoke(e);
        }
    }
}
