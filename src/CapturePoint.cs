using UnityEngine;

/// <summary>
/// Begun once every hexagon of the level is completed; the scene hangs the capture's effects and
/// sounds on OnBegin. Restart makes it ready for the next level.
/// </summary>
public class CapturePoint : MonoBehaviour
{
    [CategoryHeader("Events")]
    public EventHook OnBegin;

    private bool _begun;

    public void Begin()
    {
        // Calling Begin again before Restart is ignored, so OnBegin fires once per level.
        if (_begun) return;

        _begun = true;

        if (OnBegin != null)
        {
            EventBase e = new EventBase();
            e.origin = gameObject;
            e.position = transform.position;
            OnBegin.Invoke(e);
        }
    }

    public void Restart()
    {
        _begun = false;
    }
}
