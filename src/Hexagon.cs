using UnityEngine;

/// <summary>
/// A zone on its trigger collider that the player completes by entering it. Every entry invokes
/// OnCompleted again; GameManager counts each hexagon once.
/// </summary>
public class Hexagon : MonoBehaviour
{
    [CategoryHeader("Events")]
    public EventHook OnCompleted;

    private void OnTriggerEnter2D(Collider2D other_)
    {
        PlayerController player = other_.GetComponent<PlayerController>();
        if (player == null) return;

        if (OnCompleted != null)
        {
            EventBase e = new EventBase();
            e.origin = gameObject;
            e.target = player.gameObject;
            e.position = transform.position;
            OnCompleted.Invoke(e);
        }
    }
}
