/*
 * Sends audio events for this object's AudioData through the AudioManager, using the player's 2D
 * distance against maxRange to decide when. In ToggleOnAndOff mode, Update sends an On when an
 * active trigger's player comes within maxRange. It sends an Off when the player leaves, when the
 * trigger is deactivated or when the component is disabled. Other modes send only through Trigger.
 * Each event carries (minRange, maxRange) as its range and the current toggle.
 */
using UnityEngine;

public class AudioEventTrigger : MonoBehaviour
{
    public enum BehaviourType
    {
        AlwaysTrigger = 0,
        TriggerOnce = 1,
        ToggleOnAndOff = 2,
    }

    public BehaviourType behaviour;
    public AudioData audioData = new AudioData();
    public float minRange = 10.0f;
    public float maxRange = 12.0f;

    // Internal ---------------------------------------------------------------
    private bool _is_active;
    /// <summary>
    /// Starts Off, and only AlwaysTrigger sets it On in OnEnable, so TriggerOnce events carry Off.
    /// </summary>
    private AudioEventToggle _toggle = AudioEventToggle.Off;
    // ------------------------------------------------------------------------
    public bool isActive { get { return _is_active; } }
    public void Activate() { _is_active = true; }
    public void Deactivate() { _is_active = false; }
    public void Trigger()
    {
        float distance = _GetClosestDistance();
        if (distance <= maxRange)
            _TriggerEvent(distance);
    }
    // ------------------------------------------------------------------------

    void OnEnable()
    {
        if (behaviour == BehaviourType.AlwaysTrigger)
            _toggle = AudioEventToggle.On;
    }

    void OnDisable()
    {
        // Sends Off whatever the current toggle was, even if no On was ever sent; a looping
        // listener then simply finds nothing to end.
        if (behaviour == BehaviourType.ToggleOnAndOff)
        {
            _toggle = AudioEventToggle.Off;
            _TriggerEvent(_GetClosestDistance());
        }
    }

    void Update()
    {
        if (behaviour == BehaviourType.ToggleOnAndOff)
        {
            float distance = _GetClosestDistance();
            // Events go out only when the toggle changes, not every frame: with maxRange 12, a
            // player moving from 15 to 11 sends one On, and staying at 11 sends nothing more.
            if (_is_active)
            {
                if (distance <= maxRange)
                {
                    if (_toggle == AudioEventToggle.Off)
                    {
                        _toggle = AudioEventToggle.On;
                        _TriggerEvent(distance);
                    }
                }
                else if (distance > maxRange && _toggle == AudioEventToggle.On)
                {
                    _toggle = AudioEventToggle.Off;
                    _TriggerEvent(distance);
                }
            }
            else if (_toggle == AudioEventToggle.On)
            {
                // Deactivation while On sends an Off even though the player may still be in range.
                _toggle = AudioEventToggle.Off;
                _TriggerEvent(distance);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, minRange);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, maxRange);
    }


    float _GetClosestDistance()
    {
        // Without a GameManager or player the distance is float.MaxValue; range checks never pass.
        float distance = float.MaxValue;
        if (GameManager.HasInstance && GameManager.Instance.player)
        {
            distance = Vector2.Distance(transform.position, GameManager.Instance.player.body.position);
        }
        return distance;
    } //_GetClosestDistance

    void _TriggerEvent(float distance_)
    {
        if (AudioManager.HasInstance)
            AudioManager.Instance.TriggerEvent(AudioEvent.Create(audioData, gameObject, transform.position,
                new Vector2(minRange, maxRange), _toggle));
    } //_TriggerEvent
}
