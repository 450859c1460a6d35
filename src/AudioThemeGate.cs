using UnityEngine;

[RequireComponent(typeof(EventTrigger))]
public class AudioThemeGate : MonoBehaviour
{
    public AudioThemeData audioTheme;
    /// <summary>
    /// Sent unchanged; AudioTheme clamps it to the number of clips it has.
    /// </summary>
    [HideInInspector] public int themeIntensity = 1;	// NOTE: This is only a value and not a range, remember that it starts from 1!

    public void OnEvent(EventBase e_)
    {
        if (AudioManager.Instance)
            AudioManager.Instance.TriggerThemeEvent(audioTheme, themeIntensity);
    }
}
