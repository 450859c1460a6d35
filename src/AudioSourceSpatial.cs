/*
 * Keeps an AudioSource's object on a target's position and sets the source's volume and stereo pan
 * from the player's 2D offset, measured against range.x and range.y. ForceUpdate applies the
 * current offset at once, while Update reapplies it only when the distance changes. GetVolume
 * reports the volume for the last offset, so a fade can aim at it.
 */
using UnityEngine;
using Fenvovia;

public class AudioSourceSpatial : MonoBehaviour
{
    public Transform target;
    public AudioSource source;
    public bool updateVolume = true;
    public bool updatePan = true;
    public Vector2 range = AudioManager.defaultRange;
    public float targetVolume = 1.0f;

    private Vector2 _old_heading = Vector2.zero;

    // ========================================================================
    public void ForceUpdate()
    {
        transform.position = target.position;
        _old_heading = _GetClosestHeading();
        _UpdateSource(_old_heading);
    }
    public float GetVolume()
    {
        // Uses the same formula as _UpdateSource, so it still gives an answer while updateVolume
        // is off.
        return targetVolume * (1.0f - _GetNormalizedValue(_old_heading));
    }
    // ========================================================================

    void Start() {
        if (target == null)
            D.LogError("AudioSourceSpatial does not have a target Transform");
        if (source == null)
            D.LogError("AudioSourceSpatial does not have a target AudioSource");

        if (!GameManager.HasInstance)
            D.LogError("AudioSourceSpatial needs a GameManager in the scene");
    }

    void Update()
    {
        transform.position = target.position;

        // Update source when distance changes
        var heading = _GetClosestHeading();
        // Only squared distance is compared, so a change of direction alone leaves volume and pan
        // as they were.
        if (!Mathf.Approximately(_old_heading.sqrMagnitude, heading.sqrMagnitude))
            _UpdateSource(heading);
    }

    void OnDrawGizmos()
    {
        float normalized_value = _GetNormalizedValue(_old_heading);
        Gizmos.color = Color.Lerp(Color.green, Color.red, normalized_value);
        Gizmos.DrawWireSphere(transform.position, _old_heading.magnitude);
    }

    void _UpdateSource(Vector2 heading_)
    {
        float normalized_value = _GetNormalizedValue(heading_);
        if (updateVolume)
        {
            source.volume = targetVolume * (1.0f - normalized_value);
        }

        if (updatePan)
        {
            // Inside range.x horizontally the sound is centered. Beyond it, a player to the right
            // (heading.x > 0) pans the sound left by the normalized amount, and a player to the
            // left pans it right.
            if (Mathf.Abs(heading_.x) > range.x)
            {
                if (heading_.x > 0.0f)
                {
                    source.panStereo = -1.0f * normalized_value;
                }
                else if (heading_.x < 0.0f)
                {
                    source.panStereo = normalized_value;
                }
            }
            else
                source.panStereo = 0.0f;
        }

        _old_heading = heading_;
    } //_UpdateSource

    Vector2 _GetClosestHeading()
    {
        // Without a player the last heading is kept.
        if (!GameManager.Instance.player)
            return _old_heading;
        return GameManager.Instance.player.body.position - (Vector2)transform.position;
    }

    float _GetNormalizedValue(Vector2 heading_)
    {
        // Comparing squared distance against squared bounds gives the same ordering without a
        // square root.
        return Math.NormalizeClamped(heading_.sqrMagnitude,
            range.x * range.x, range.y * range.y);
    }
}
