/*
 * Turns an incoming event into a sound: OnEvent builds an audio event from the configured data,
 * this object, its position, a zero vector and the toggle, then sends it to the audio manager if
 * one exists.
 */
using Fenvovia;
using UnityEngine;

[RequireComponent(typeof(EventTrigger))]
public class AudioEventDispatch : MonoBehaviour {
	public AudioData audioEvent;
	public AudioEventToggle eventToggle;

	private void OnEnable() {

	}

	private void OnDisable() {
		
	}

	public void OnEvent(EventBase e_) {
		if (AudioManager.Instance) {
			AudioManager.Instance.TriggerEvent(
				AudioEvent.Create(
					audioEvent,
					gameObject,
					transform.position,
					Vector2.zero,
					eventToggle
				)
			);
		}
	}
}
